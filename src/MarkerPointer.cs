/*
 * Puts the marker at a cell in local x and y, with z at 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MarkerPointer : MonoBehaviour
{
    public void SetPosition(Vector2 pos)
    {
        this.transform.localPosition = new Vector3(pos.x, pos.y, 0);
    }
}

/*
 * One per screen. It drives the session's per-frame work (back key, loading image) through
 * DrakeLife, and Work tells whether a modal panel (pause, lose, win) is up.
 */
using UnityEngine;

public class NavController : MonoBehaviour
{
    public bool Work;

    public void Init()
    {
        Work = false;
    }

    void Update()
    {
        DrakeLife.Update();
    }

    void OnGUI()
    {
        DrakeLife.OnGUI();
    }
}

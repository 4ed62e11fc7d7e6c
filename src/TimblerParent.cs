/*
 * Listener base class on a timbler's object. OnMoveStep receives each movement delta and sign and
 * must be overridden. OnMoveStop runs on arrival.
 */
using UnityEngine;

public class TimblerParent : MonoBehaviour
{
    public virtual void OnMoveStep(Vector3 posDif, int moveDir)
    {
        Debug.LogError("Зацеп '" + gameObject.name + "' не переопределил метод 'OnMoveStep', реагирующий на движение зацепа.");
    }

    public virtual void OnMoveStop()
    {
        
    }
}

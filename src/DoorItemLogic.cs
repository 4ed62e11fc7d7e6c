/*
 * Registers itself with Door at Start; subclasses override DoorOpened to react when that door
 * opens.
 */
using UnityEngine;

public class DoorItemLogic : MonoBehaviour
{
    public DoorLogic Door;

    public virtual void Start()
    {
        if (Door != null)
            Door.AddItem(this);
    }

    public virtual void DoorOpened()
    {

    }
}

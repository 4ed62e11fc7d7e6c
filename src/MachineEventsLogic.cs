/*
 * Passes the OnCanFire animation event on to MachineRef.
 */
using UnityEngine;

public class MachineEventsLogic : MonoBehaviour
{
    public MachineLogic MachineRef;

    public void OnCanFire()
    {
        MachineRef.OnCanFire();
    }
}

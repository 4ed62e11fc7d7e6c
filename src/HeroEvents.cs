/*
 * Receives the hero Animator's clip events and passes each one to the linked Hero, sometimes under
 * a different method name. ReloadedEnd only writes a log line. HeroRef must be assigned, or every
 * event that reaches Hero throws.
 */
using UnityEngine;

public class HeroEvents : MonoBehaviour
{
    public Hero HeroRef;

    public void ReloadedEnd()
    {
        Debug.Log("ReloadedEnd");
    }

    public void FootStep()
    {
        HeroRef.FootStep();
    }

    public void AmmoTake()
    {
        HeroRef.AmmoTake();
    }

    public void OnThrowEnd()
    {
        HeroRef.OnThrowEnd();
    }

    public void OnThrowTakeObject()
    {
        HeroRef.OnThrowTakeObject();
    }

    public void OnThrowFlyObject()
    {
        HeroRef.OnThrowFlyObject();
    }

    public void ShotgunHide()
    {
        HeroRef.ShotgunHideInBackDo();
    }

    public void ShotgunTake()
    {
        HeroRef.ShotgunTakeInHandDo();
    }

    public void OnMachineEnd()
    {
        HeroRef.OnClimbToMachineEnd();
    }
}

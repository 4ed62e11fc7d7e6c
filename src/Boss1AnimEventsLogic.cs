/*
 * Relays the boss Animator's animation events to the matching Boss1Logic handlers, which play
 * sounds, swap props, switch the crowd or start phases. OnDanceEnd starts the movement logic.
 * BossLogicObject must be assigned before any event fires.
 */
using UnityEngine;

public class Boss1AnimEventsLogic : MonoBehaviour
{
    public Boss1Logic BossLogicObject;

    public void OnNeckCrack()
    {
        BossLogicObject.OnBossNeckCrack();
    }

    public void OnScratch()
    {
        BossLogicObject.OnBossScratch();
    }

    public void OnTakeSword()
    {
        BossLogicObject.OnBossTakeSword();
    }

    public void OnTakeShield()
    {
        BossLogicObject.OnBossTakeShield();
    }

    public void OnRoar()
    {
        BossLogicObject.OnBossRoar();
    }

    public void OnDanceEnd()
    {
        BossLogicObject.OnBossStartLogic();
    }

    public void OnStep()
    {
        BossLogicObject.OnBossStep();
    }

    public void OnDieEnd()
    {
        BossLogicObject.OnBossDieEnd();
    }
}

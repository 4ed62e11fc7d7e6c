/*
 * Runs a cluster of LiveFlyLogic children. Start collects and initialises them. Each frame with
 * IsCheckHero on, each fly reacts to the hero only while the hero's center is within DistToHero of
 * the bunch, and otherwise heads home. Every fly then shakes.
 */
using System.Collections.Generic;
using IxradexFramework.Maths;
using UnityEngine;

public class LiveFlyBunchLogic : MonoBehaviour
{
    private List<LiveFlyLogic> Flyes = new List<LiveFlyLogic>();
    private Hero _hero;

    public bool IsCheckHero = true;
    public float DistToHero = 1f;
    public float ShakePower = 0.3f;
    public float ShakeSpeed = 0.1f;

    void Start()
    {
        LevelObjectHelper.SetHero(ref _hero);

        var flys = this.GetComponentsInChildren<LiveFlyLogic>();

        foreach (var lf in flys)
        {
            Flyes.Add(lf);
            lf.Init();
        }
    }

    void Update()
    {
        var heroPos = _hero.GetCenterPosition();
        // One distance test covers the whole bunch. CheckHeroPos then tests each fly's own start
        // point.
        var isHeroNear = VectorHelpers.Vector3Distance(this.transform.position, heroPos) <= DistToHero;

        foreach (var lf in Flyes)
        {
            if (IsCheckHero)
            {
                if (isHeroNear)
                    lf.CheckHeroPos(heroPos, DistToHero);
                else lf.ResetPriorPos();

                lf.FlyToPriorPos();
            }

            lf.BodyShakeUpdate(ShakePower, ShakeSpeed);
        }
    }
}

/*
 * Keeps one fly hovering near a target point. Init records the start, and CheckHeroPos moves the
 * target by PriorDir while the hero is near that start. FlyToPriorPos and BodyShakeUpdate each
 * pull the fly part way toward the target, the latter with random jitter.
 */
using IxradexFramework.Maths;
using UnityEngine;

public class LiveFlyLogic : MonoBehaviour
{
    private Vector3 _startPos;
    private Vector3 _priorPos;

    public Vector3 PriorDir;

    private bool _flyOutFromHero;

    public void Init()
    {
        _startPos = this.transform.position;
        _priorPos = _startPos;
    }

    public void ResetPriorPos()
    {
        _priorPos = _startPos;
    }

    public void CheckHeroPos(Vector3 heroPos, float distToHero = 1f)
    {
        var heroDistToFly = VectorHelpers.Vector3Distance(_startPos, heroPos);

        if (heroDistToFly < distToHero)
        {
            _flyOutFromHero = true;
            _priorPos = _startPos + PriorDir;
        }
        else
        {
            _flyOutFromHero = false;
            ResetPriorPos();
        }
    }

    public void FlyToPriorPos()
    {
        var selfPos = this.transform.position;

        // Vector3.Slerp treats both positions as vectors from the world origin and blends their
        // angle and length by 0.1 per call.
        var slerp = Vector3.Slerp(selfPos, _priorPos, 0.1f);

        this.transform.position = slerp;
    }

    public void BodyShakeUpdate(float shakePower = 0.3f, float shakeSpeed = 0.1f)
    {
        var bodyShake = Random.insideUnitSphere * shakePower;

        var selfPos = this.transform.position;
        var slerpShake = Vector3.Slerp(selfPos, _priorPos + bodyShake, shakeSpeed);
        this.transform.position = slerpShake;
    }
}

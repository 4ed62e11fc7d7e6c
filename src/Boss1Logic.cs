/*
 * Runs the first boss fight: an intro driven by animation events, a looping waypoint walk,
 * periodic roars, damage and death. Init caches animator hashes and loads route 0. The intro ends
 * with the dance-end event, after which PauseOnBossStartLogic starts moving and enables roaring.
 * Every frame DoUpdate advances the blink, movement, waypoint arrival, yaw and roar layer, and the
 * arrival check depends on the order of those steps. Enemy triggers switch the loop to another
 * route, hero hits take health from 15 to 0, and death ends the level through the die-end
 * animation event and a one-second pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxradexFramework.Helpers;
using IxradexFramework.Maths;
using System.Collections;

public class Boss1Logic : BossBaseLogic
{
    [Space]
    public Transform TransformObj;
    /// <summary>
    /// Blood sprays on hits and on death start from this transform's world position.
    /// </summary>
    public Transform TransformForBlood;

    /// <summary>
    /// _isAlive gates hits and roaring; _health counts the hero hits left, so the boss falls on the
    /// fifteenth.
    /// </summary>
    private bool _isAlive = true;
    private int _health = 15;

    /// <summary>
    /// Parent of the crowd; each child with an EnAnimationOffset receives the crowd triggers, and
    /// other children are skipped.
    /// </summary>
    [Space]
    public GameObject SceletonsPlace;

    public GameObject SwordBehind;
    public GameObject SwordInHand;

    public GameObject ShieldBehind;
    public GameObject ShieldInHand;

    [Space]
    public TrapSawLogic Saw1;
    public TrapSawLogic Saw2;

    [Space]
    public AudioClip AudioNeck;
    public AudioClip AudioItch;
    public AudioClip AudioBlade;
    public AudioClip AudioRoar;
    public AudioClip AudioSmallRoar;
    public AudioClip AudioStep;
    public AudioClip AudioHurt;
    public AudioClip AudioDie;
    public AudioClip AudioDieEnd;

    /// <summary>
    /// Animator layer index and parameter hashes filled by InitAnim; they must be set before any
    /// Anim* helper or roar update runs.
    /// </summary>
    private int _animLayerRoar;
    private int _animParamStand;
    private int _animParamStanding;
    private int _animParamRunning;
    private int _animParamDie;

    /// <summary>
    /// Armed by a trigger with a negative parameter and consumed by the next non-negative one.
    /// </summary>
    private bool _routeCanChange;
    /// <summary>
    /// Waypoint table in local space; SetRoute reads indices 0 through 12, so it needs at least 13
    /// entries.
    /// </summary>
    public List<Vector3> Route1;

    /// <summary>
    /// Waypoints of the active route, visited in order and looped by RouteLogicDo.
    /// </summary>
    private List<Vector3> _currentRouteBatch = new List<Vector3>();
    private int _routeInterpolateSlices = 4;
    private bool _inMove;
    /// <summary>
    /// _routeIndex is the waypoint now targeted; _routeNextIndex is the one taken when the current
    /// target clears, and it wraps to 0 after the last.
    /// </summary>
    private int _routeIndex;
    private int _routeNextIndex;
    /// <summary>
    /// Distance to the target measured before this frame's step, used to detect an overshoot.
    /// </summary>
    private float _routeOldDistance;
    /// <summary>
    /// Current target; Vector3.zero doubles as the no-target marker, so on the next move frame the
    /// next waypoint is taken.
    /// </summary>
    private Vector3 _routeCurrent = Vector3.zero;

    /// <summary>
    /// Point the boss turns toward; only the yaw follows it.
    /// </summary>
    private Vector3 _posTo;

    private float _moveSpeed = 5;
    private const float RotationSpeed = 8;

    /// <summary>
    /// Arrival radius. At speed 5 and 60 frames per second a step is about 0.083, which is under
    /// this radius, so a waypoint is normally caught before it is passed.
    /// </summary>
    private float _routeMinimalDistance = 0.18f;

    /// <summary>
    /// Roar cycle: a roar lasts _roarTimeTotal seconds, then _roarPauseTime counts down before the
    /// next roar (2 s the first time, a random 2–4 s later).
    /// </summary>
    private bool _inRoar = false;
    private const float _roarTimeTotal = 3;
    private float _roarTime;

    /// <summary>
    /// Rate of change of the roar layer weight per second; 4 means a full fade in 0.25 s.
    /// </summary>
    private float _roarLayerSpeed = 4;
    private float _roarLayerWeight = 0;

    private float _roarPauseTime = 2;

    private bool _canRoar;

    /// <summary>
    /// Hit flash strength, decaying from 0.8 by _blinkSpeed per second, so a flash lasts 0.8 s.
    /// </summary>
    private float _blinkSpeed = 1;
    private float _blinkValue;
    public Renderer MaterialForBlink;

    private void InitSceletons()
    {
    }

    /// <summary>
    /// Fires Stand on every crowd member that has an EnAnimationOffset; called when the boss takes
    /// its shield.
    /// </summary>
    private void SceletonsStartStand()
    {
        foreach (Transform child in SceletonsPlace.transform)
        {
            EnAnimationOffset anim = child.GetComponent<EnAnimationOffset>();
            if (anim == null)
            {
                continue;
            }
            
            anim.AnimStartTrigger("Stand");
        }
    }

    /// <summary>
    /// Crowd members with IsRandom off play Hura2 and random ones play Hura1; called on the big
    /// roar.
    /// </summary>
    private void SceletonsStartHura()
    {
        foreach (Transform child in SceletonsPlace.transform)
        {
            EnAnimationOffset anim = child.GetComponent<EnAnimationOffset>();
            if (anim == null)
            {
                continue;
            }

            bool isHura2 = !anim.IsRandom;
            anim.AnimStartTrigger(isHura2 ? "Hura2" : "Hura1");
        }
    }

    /// <summary>
    /// Switches the crowd to Sad when the boss dies.
    /// </summary>
    private void SceletonsToSadly()
    {
        foreach (Transform child in SceletonsPlace.transform)
        {
            EnAnimationOffset anim = child.GetComponent<EnAnimationOffset>();
            if (anim == null)
            {
                continue;
            }
            
            anim.AnimStartTrigger("Sad");
        }
    }

    /// <summary>
    /// Order matters: base.Init stores Controller, and InitAnim must run before any animator
    /// parameter is used. The first look target is 3 units back along local z, so the boss turns
    /// toward that point until the first waypoint is taken.
    /// </summary>
    public override void Init(LevelController controller, bool fromGenerator)
    {
        base.Init(controller, fromGenerator);
        SetEnemyType(EnemyTypes.Boss1);

        InitAnim();
        InitRoutes();

        _posTo = TransformObj.localPosition + new Vector3(0, 0, -3);

        InitSceletons();
    }

    private void InitAnim()
    {
        // The names are hashed once so that later parameter calls take ints instead of strings.
        _animLayerRoar = Anim.GetLayerIndex("Roar Layer");
        _animParamStand = Animator.StringToHash("Stand");
        _animParamStanding = Animator.StringToHash("Standing");
        _animParamRunning = Animator.StringToHash("Running");
        _animParamDie = Animator.StringToHash("Die");
    }

    private void AnimStand()
    {
        Anim.SetTrigger(_animParamStand);
    }

    /// <summary>
    /// Standing, Running and Die are kept mutually exclusive. Each setter clears the other two and
    /// returns early when its own bool is already on, so repeated per-frame calls do not rewrite
    /// the animator.
    /// </summary>
    private void AnimStanding()
    {
        if (Anim.GetBool(_animParamStanding))
        {
            return;
        }

        Anim.SetBool(_animParamRunning, false);
        Anim.SetBool(_animParamDie, false);
        Anim.SetBool(_animParamStanding, true);
    }

    private void AnimRunning()
    {
        if (Anim.GetBool(_animParamRunning))
        {
            return;
        }

        Anim.SetBool(_animParamStanding, false);
        Anim.SetBool(_animParamDie, false);
        Anim.SetBool(_animParamRunning, true);
    }

    private void AnimDie()
    {
        if (Anim.GetBool(_animParamDie))
        {
            return;
        }

        Anim.SetBool(_animParamStanding, false);
        Anim.SetBool(_animParamRunning, false);
        Anim.SetBool(_animParamDie, true);
    }

    public override void OnBossEnable()
    {
        base.OnBossEnable();

        SceletonsPlace.SetActive(true);
    }

    /// <summary>
    /// Two seconds after the fight starts, the Stand trigger fires; the rest of the intro proceeds
    /// through animation events.
    /// </summary>
    public void OnBossToFight()
    {
        StartCoroutine(PauseOnBossToFightLogic());
    }

    private IEnumerator PauseOnBossToFightLogic()
    {
        yield return new WaitForSeconds(2);

        AnimStand();
    }

    public void OnBossNeckCrack()
    {
        Controller.GetSoundController().SoundDo(AudioNeck);
    }

    public void OnBossScratch()
    {
        Controller.GetSoundController().SoundDo(AudioItch);
    }

    /// <summary>
    /// Full roar from the intro; it also sets the crowd cheering.
    /// </summary>
    public void OnBossRoar()
    {
        Controller.GetSoundController().SoundDo(AudioRoar);

        SceletonsStartHura();
    }

    public void OnBossSmallRoar()
    {
        Controller.GetSoundController().SoundDo(AudioSmallRoar);
    }

    /// <summary>
    /// Hides the back-mounted prop and shows the in-hand one; the shield below is swapped the same
    /// way.
    /// </summary>
    public void OnBossTakeSword()
    {
        SwordBehind.SetActive(false);
        SwordInHand.SetActive(true);

        Controller.GetSoundController().SoundDo(AudioBlade);
    }

    public void OnBossTakeShield()
    {
        ShieldBehind.SetActive(false);
        ShieldInHand.SetActive(true);

        Controller.GetSoundController().SoundDo(AudioBlade);

        SceletonsStartStand();
    }

    public void OnBossStep()
    {
        Controller.GetSoundController().SoundDo(AudioStep);
    }

    /// <summary>
    /// Runs from the die animation's end event; the level exits with success one second later.
    /// </summary>
    public void OnBossDieEnd()
    {
        Controller.GetSoundController().SoundDo(AudioDieEnd);

        StartCoroutine(PauseOnBossDie());
    }

    /// <summary>
    /// Called by the dance-end event; after one second the boss starts looping route 0 and the roar
    /// cycle becomes active.
    /// </summary>
    public void OnBossStartLogic()
    {
        StartCoroutine(PauseOnBossStartLogic());
    }

    private IEnumerator PauseOnBossStartLogic()
    {
        yield return new WaitForSeconds(1);

        MoveStartToRoute(0, false);
        _canRoar = true;
    }

    /// <summary>
    /// Stops movement and roaring, sets the die pose, throws eight blood bursts around the blood
    /// point, saddens the crowd, switches both saws off and reports the kill. The level does not
    /// end here; that waits for the die animation's end event.
    /// </summary>
    private void Die()
    {
        _isAlive = false;
        _inMove = false;

        _canRoar = false;

        AnimDie();

        var pos = TransformForBlood.position;

        // Four bursts angled upward to either side, then four near-horizontal ones.
        Controller.EffectBloodMeat(pos, new Vector3(0.5f, 1, 0), 1.5f, true);
        Controller.EffectBloodMeat(pos, new Vector3(0.7f, 0.8f, 0), 1.4f, true);
        Controller.EffectBloodMeat(pos, new Vector3(-0.5f, 1, 0), 1.2f, true);
        Controller.EffectBloodMeat(pos, new Vector3(-0.7f, 0.8f, 0), 1.5f, true);

        Controller.EffectBloodMeat(pos, new Vector3(1, 0, 0), 1.5f, true);
        Controller.EffectBloodMeat(pos, new Vector3(0.9f, 0.3f, 0), 1.3f, true);
        Controller.EffectBloodMeat(pos, new Vector3(-1, 0, 0), 1.2f, true);
        Controller.EffectBloodMeat(pos, new Vector3(-0.9f, 0.3f, 0), 1.4f, true);

        SceletonsToSadly();

        Saw1.Deactivate();
        Saw2.Deactivate();

        Controller.HeroKillEmeny(EnemyTypes.Boss1, PositionForScore());
    }

    private IEnumerator PauseOnBossDie()
    {
        yield return new WaitForSeconds(1);

        OnHeroHappyEnd();
    }

    private void OnHeroHappyEnd()
    {
        Controller.HeroExitSuccess();
    }

    /// <summary>
    /// Each hit flashes the boss, sprays two blood jets fanned 20–25° to either side of the
    /// boss-to-hero direction around the view axis, and takes one health. With 15 health, the
    /// fifteenth hit calls Die and plays the death sound; earlier hits play the hurt sound. Hits
    /// after death are ignored.
    /// </summary>
    public override void HeroBoom()
    {
        if (!_isAlive)
        {
            return;
        }

        Blink();

        Vector3 pos = TransformForBlood.position;
        // Jitters the spray height by up to 0.2.
        pos.y += MathHelpers.GetRandomNumber(0, 0.2f);
        var dir = (Controller.HeroLogic.transform.position - TransformObj.position).normalized;

        Controller.EffectBloodMeat(pos, Quaternion.AngleAxis(MathHelpers.GetRandomNumber(20f, 25f), Vector3.back) * dir, 0.5f, true);
        Controller.EffectBloodMeat(pos, Quaternion.AngleAxis(-MathHelpers.GetRandomNumber(20f, 25f), Vector3.back) * dir, 0.5f, true);

        _health--;

        if(_health <= 0)
        {
            Die();

            Controller.GetSoundController().SoundDo(AudioDie);
        }
        else
        {
            Controller.GetSoundController().SoundDo(AudioHurt);
        }

    }

    public override void HeroWeaponBoom(int weaponId)
    {
        // The weapon id is ignored, so every weapon hit costs one health like any other.
        HeroBoom();
    }

    /// <summary>
    /// Touching the boss has no effect here.
    /// </summary>
    public override void OnHeroTouchDamaged()
    {
        return;
    }

    /// <summary>
    /// Only objects on the enemy trigger layer that carry an ActionTriggerEnemyLogic count. A
    /// negative TriggerParam arms a route change. A non-negative one switches to that route only
    /// when a change is armed, and it disarms it, so two route triggers in a row without a negative
    /// one between them change the route once.
    /// </summary>
    private void OnTriggerEnter(Collider colliderEnter)
    {
        if (colliderEnter.gameObject.layer == LevelDatas.Layers.TriggerEnemy)
        {
            var trigger = colliderEnter.gameObject.GetComponent<ActionTriggerEnemyLogic>();

            int route = 0;
            if (trigger != null)
            {
                route = trigger.TriggerParam;
                if (route < 0)
                {
                    _routeCanChange = true;
                    return;
                }

                if (!_routeCanChange)
                {
                    return;
                }

                _routeCanChange = false;

                TriggerOnRoute(route);
            }
        }
    }

    private void TriggerOnRoute(int routeNum)
    {
        if (!IsAlive())
        {
            return;
        }

        // A random draw chooses between the route's two waypoint variants.
        MoveStartToRoute(routeNum, (MathHelpers.GetRandomNumber(0, 1) > 0));
    }

    private void InitRoutes()
    {
        SetRoute(0, false);
    }

    /// <summary>
    /// Rebuilds the active waypoint list and resets the cursor, so the next move frame targets its
    /// first point. Route 0 has one variant; routes 1–4 have two, chosen by isAnother. Any other
    /// index leaves the list empty, so callers must pass 0–4 before movement starts.
    /// </summary>
    private void SetRoute(int routeIndex, bool isAnother)
    {
        _currentRouteBatch.Clear();
        
        _routeNextIndex = 0;
        _routeIndex = 0;
        _routeCurrent = Vector3.zero;

        if (routeIndex == 0)
        {
            _currentRouteBatch.Add(GetRoutePosByIndex(0));
            _currentRouteBatch.Add(GetRoutePosByIndex(10));
            _currentRouteBatch.Add(GetRoutePosByIndex(6));
        }
        else if(routeIndex == 1)
        {
            if (isAnother)
            {
                _currentRouteBatch.Add(GetRoutePosByIndex(1));
                _currentRouteBatch.Add(GetRoutePosByIndex(2));
                _currentRouteBatch.Add(GetRoutePosByIndex(10));
                _currentRouteBatch.Add(GetRoutePosByIndex(12));
                _currentRouteBatch.Add(GetRoutePosByIndex(8));
            }
            else
            {
                _currentRouteBatch.Add(GetRoutePosByIndex(1));
                _currentRouteBatch.Add(GetRoutePosByIndex(3));
                _currentRouteBatch.Add(GetRoutePosByIndex(11));
                _currentRouteBatch.Add(GetRoutePosByIndex(10));
                _currentRouteBatch.Add(GetRoutePosByIndex(6));
            }
        }
        else if (routeIndex == 2)
        {
            if (isAnother)
            {
                _currentRouteBatch.Add(GetRoutePosByIndex(2));
                _currentRouteBatch.Add(GetRoutePosByIndex(1));
                _currentRouteBatch.Add(GetRoutePosByIndex(9));
                _currentRouteBatch.Add(GetRoutePosByIndex(11));
                _currentRouteBatch.Add(GetRoutePosByIndex(7));
            }
            else
            {
                _currentRouteBatch.Add(GetRoutePosByIndex(2));
                _currentRouteBatch.Add(GetRoutePosByIndex(3));
                _currentRouteBatch.Add(GetRoutePosByIndex(11));
                _currentRouteBatch.Add(GetRoutePosByIndex(9));
                _currentRouteBatch.Add(GetRoutePosByIndex(5));
            }
        }
        else if (routeIndex == 3)
        {
            if (isAnother)
            {
                _currentRouteBatch.Add(GetRoutePosByIndex(3));
                _currentRouteBatch.Add(GetRoutePosByIndex(2));
                _currentRouteBatch.Add(GetRoutePosByIndex(10));
                _currentRouteBatch.Add(GetRoutePosByIndex(12));
                _currentRouteBatch.Add(GetRoutePosByIndex(8));
            }
            else
            {
                _currentRouteBatch.Add(GetRoutePosByIndex(3));
                _currentRouteBatch.Add(GetRoutePosByIndex(4));
                _currentRouteBatch.Add(GetRoutePosByIndex(12));
                _currentRouteBatch.Add(GetRoutePosByIndex(10));
                _currentRouteBatch.Add(GetRoutePosByIndex(6));
            }
        }
        else if (routeIndex == 4)
        {
            if (isAnother)
            {
                _currentRouteBatch.Add(GetRoutePosByIndex(4));
                _currentRouteBatch.Add(GetRoutePosByIndex(2));
                _currentRouteBatch.Add(GetRoutePosByIndex(10));
                _currentRouteBatch.Add(GetRoutePosByIndex(11));
                _currentRouteBatch.Add(GetRoutePosByIndex(7));
            }
            else
            {
                _currentRouteBatch.Add(GetRoutePosByIndex(4));
                _currentRouteBatch.Add(GetRoutePosByIndex(3));
                _currentRouteBatch.Add(GetRoutePosByIndex(11));
                _currentRouteBatch.Add(GetRoutePosByIndex(9));
                _currentRouteBatch.Add(GetRoutePosByIndex(5));
            }
        }
    }

    private Vector3 GetRoutePosByIndex(int routePosIndex)
    {
        return Route1[routePosIndex];
    }



    /// <summary>
    /// Replaces the list's contents with the points Intepolator.NewCatmullRom builds through them,
    /// using _routeInterpolateSlices as the slice count; an empty list is left as it is.
    /// </summary>
    private void InitRoutesInterpolate(ref List<Vector3> route)
    {
        if (route.Count <= 0)
        {
            return;
        }

        var pointList = Intepolator.NewCatmullRom(route.ToArray(), _routeInterpolateSlices, true);

        route.Clear();
        foreach (Vector3 point in pointList)
        {
            point.Set(point.x, point.y, point.z < 0 ? 0 : point.z);
            route.Add(point);
        }
    }

    /// <summary>
    /// The newly loaded route is followed from the next DoUpdate on.
    /// </summary>
    private void MoveStartToRoute(int routeIndex, bool isAnother)
    {
        SetRoute(routeIndex, isAnother);
        _inMove = true;
    }

    private void MoveStop()
    {
        _inMove = false;
        AnimStanding();
    }

    private void UpdateMove()
    {
        if (!_inMove)
        {
            return;
        }

        RouteLogicDo();
    }

    private void RouteCheckLookDirection(Vector3 pos)
    {
        _posTo = pos;
    }

    /// <summary>
    /// When no target is held, it takes the next waypoint, records the distance to it, advances the
    /// wrapping cursor and points the look target at it. It then steps toward the target in x and z
    /// only, at _moveSpeed units per second, and never changes y. Example: route 0 visits waypoints
    /// 0, 10 and 6, then returns to 0 indefinitely.
    /// </summary>
    private void RouteLogicDo()
    {
        var pos = TransformObj.localPosition;
        Vector3 dir = Vector3.zero;

        if (_routeCurrent == Vector3.zero)
        {
            _routeIndex = _routeNextIndex;
            _routeCurrent = _currentRouteBatch[_routeIndex];

            RouteSaveOldDistance();

            // After the last waypoint the cursor returns to 0, which makes every route a loop.
            _routeNextIndex = _routeNextIndex + 1 >= _currentRouteBatch.Count ?  0 : _routeNextIndex + 1;

            dir = (_routeCurrent - pos).normalized;
            RouteCheckLookDirection(_routeCurrent);
        }
        else
        {
            dir = (_routeCurrent - pos).normalized;
        }

        AnimRunning();

        pos.x += dir.x * Time.deltaTime * _moveSpeed;
        pos.z += dir.z * Time.deltaTime * _moveSpeed;

        TransformObj.localPosition = pos;
    }

    /// <summary>
    /// Called before the move each frame, so RouteCheckIfFinished can compare the distances before
    /// and after the step.
    /// </summary>
    private void RouteSaveOldDistance()
    {
        var pos = TransformObj.localPosition;

        _routeOldDistance = VectorHelpers.Vector3Distance(pos, _routeCurrent);
    }

    /// <summary>
    /// Clears the target when the boss is within _routeMinimalDistance, or when this frame's step
    /// left it farther away than before, which means it passed the point. Example: 0.5 before the
    /// step and 0.55 after clears the target.
    /// </summary>
    private void RouteCheckIfFinished()
    {
        var pos = TransformObj.localPosition;

        var dist = VectorHelpers.Vector3Distance(pos, _routeCurrent);

        if (dist <= _routeMinimalDistance)
        {
            _routeOldDistance = 0;
            _routeCurrent = Vector3.zero;

            return;
        }
        else if (dist > _routeOldDistance)
        {
            _routeOldDistance = 0;
            _routeCurrent = Vector3.zero;

            return;
        }
    }

    /// <summary>
    /// Slerps toward facing _posTo by RotationSpeed times deltaTime each frame, but applies only
    /// the resulting yaw and keeps the current pitch and roll.
    /// </summary>
    private void UpdateRotation()
    {
        Quaternion oldRot = TransformObj.rotation;
        var newRot = Quaternion.Slerp(oldRot, Quaternion.LookRotation(_posTo - TransformObj.localPosition), RotationSpeed * Time.deltaTime);

        TransformObj.eulerAngles = new Vector3(oldRot.eulerAngles.x, newRot.eulerAngles.y, oldRot.eulerAngles.z);
    }

    /// <summary>
    /// Starts a small roar and draws the following pause of 2–4 s in advance.
    /// </summary>
    private void RoarDo()
    {
        _inRoar = true;

        _roarPauseTime = MathHelpers.GetRandomNumber(2f, 4f);
        _roarTime = 0;

        OnBossSmallRoar();
    }

    /// <summary>
    /// Inactive until the start logic sets _canRoar, and again after death, when the layer weight
    /// is left at its last value. While roaring, the weight rises by 4 per second for 3 s; between
    /// roars it falls at the same rate while the pause counts down. The weight is clamped to 0–1
    /// before it is sent, so it reaches full in 0.25 s and holds there for the rest of the roar.
    /// </summary>
    private void UpdateRoar()
    {
        if (!_canRoar || !_isAlive)
        {
            return;
        }

        if (_inRoar)
        {
            _roarLayerWeight += Time.deltaTime * _roarLayerSpeed;
            _roarTime += Time.deltaTime;

            if (_roarTime >= _roarTimeTotal)
            {
                _inRoar = false;
            }
        }
        else
        {
            _roarPauseTime -= Time.deltaTime;
            _roarLayerWeight -= Time.deltaTime * _roarLayerSpeed;

            if (_roarPauseTime <= 0)
            {
                RoarDo();
            }
        }

        _roarLayerWeight = _roarLayerWeight < 0 ? 0 : _roarLayerWeight > 1 ? 1 : _roarLayerWeight;
        Anim.SetLayerWeight(_animLayerRoar, _roarLayerWeight);
    }

    private void Blink()
    {
        _blinkValue = 0.8f;
    }

    /// <summary>
    /// Writes the fading value to the shader's _BoomBlink each frame until it reaches zero or
    /// below; the last write can be slightly negative.
    /// </summary>
    private void UpdateBlink()
    {
        if(_blinkValue > 0)
        {
            _blinkValue -= _blinkSpeed * Time.deltaTime;
            MaterialForBlink.material.SetFloat("_BoomBlink", _blinkValue);
        }
    }

    public override void EndUpdate()
    {
    }

    /// <summary>
    /// Per-frame step. RouteSaveOldDistance must come before UpdateMove and RouteCheckIfFinished
    /// after it, or the overshoot test compares the wrong distances.
    /// </summary>
    public override void DoUpdate()
    {
        UpdateBlink();

        RouteSaveOldDistance();
        UpdateMove();
        RouteCheckIfFinished();
        UpdateRotation();

        UpdateRoar();
    }
}

/*
 * Runs the player character: button flags from the mobile controls are turned into actions each
 * physics tick, routed to whichever IPlayerControledObject holds control (the hero itself, or a
 * machine while mounted), and then movement, animation, ammo reload, hit immunity and door walking
 * are advanced. FixedUpdate is the per-tick entry. It applies input through BeforeControlsDo and
 * MobileMoveLogic2, clears one-shot flags, runs DoUpdate, moves the camera to GetTargetToHero and
 * resets the vertical look offset in EndUpdate. Busy flags such as _inFire, _inThrowing,
 * _inClimbToMachine, _heroTimbledNow and _inDoorMoving block most actions until their own timer or
 * callback clears them. Trigger callbacks track the door, throwable item and machine being
 * overlapped, and resolve enemy contact through the hat shield or death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxradexFramework.Maths;
using IxradexFramework.Helpers;

/// <summary>
/// Acts as both the character and the default controlled object; _controlledObject is switched to a
/// MachineLogic while mounted and back to this on OnClimbToMachineEnd.
/// </summary>
public class Hero : CreatureHero, IPlayerControledObject
{
    /// <summary>
    /// Material 1 of this renderer is cached by InitShaders and fed the "_Faraway" shader value;
    /// material 0 gets a low render queue.
    /// </summary>
    public Renderer Renderer;
    public Renderer RendererGun;
    /// <summary>
    /// These sprites are only triggered through EventShow: on a reload step, on a dry fire, and
    /// when a door reports it needs a key.
    /// </summary>
    public SpriteAnimWithEvent SpriteAmmoReload;
    public SpriteAnimWithEvent SpriteAmmoEmpty;
    public SpriteAnimWithEvent SpriteDoorNeedKey;
    /// <summary>
    /// Assigned in Init; FixedUpdate and nearly every action dereference it, so Init must run
    /// before the first physics tick.
    /// </summary>
    LevelController _controller;
    CameraLogic _camera;

    public HeroTimblerHandLogic TimblerHand;
    /// <summary>
    /// Only the Y angle of this object is changed by DoRotateDo and DoRotateMoment; its X and Z
    /// angles are preserved.
    /// </summary>
    public GameObject RotateObject;
    /// <summary>
    /// The in-hand and on-back shotgun objects are always toggled opposite to each other by the two
    /// Shotgun methods.
    /// </summary>
    public GameObject ShotgunInHandObject;
    public GameObject ShotgunInBackObject;
    [Space]
    public GameObject HatObject;
    public GameObject HatRenderObject;
    /// <summary>
    /// Anchor passed to GenerateHeroWeaponBarchar when a throwable item is picked up.
    /// </summary>
    public GameObject ThrowItemPlace;
    [Space]
    public Animator Anim;
    public AudioSource Audio;
    [Space]
    public AudioClip AudioFire1;
    public AudioClip AudioFire2;
    public AudioClip AudioFireZero1;
    public AudioClip AudioFireZero2;
    public AudioClip AudioAmmoEmpty;
    public AudioClip AudioAmmoReload;
    public AudioClip AudioJump;
    public AudioClip AudioFalledDown;
    public AudioClip AudioTimbled;
    public AudioClip AudioClimb;
    public AudioClip AudioBoom;
    public AudioClip AudioStep1_1;
    public AudioClip AudioStep1_2;
    public AudioClip AudioThrowTake;
    public AudioClip AudioThrowFly;
    /// <summary>
    /// SoundYeah indexes this array at random, so it must hold at least one clip.
    /// </summary>
    public AudioClip[] AudioYeahs;

    /// <summary>
    /// While false, damaging contacts are ignored; OnBad clears it when the hat absorbs a hit and
    /// DoBoomableUpdate restores it after _timeBoomableTotal seconds.
    /// </summary>
    bool _heroCanBoomable = true;
    bool _heroCanMove = true;
    /// <summary>
    /// Filled to AmmoTotalMax in Init, lowered by one per shot in Fire and raised by one per
    /// AmmoTake.
    /// </summary>
    int _ammoCount = 0;
    /// <summary>
    /// Reset to IDLE every tick by BeforeControlsDo unless a busy state is active, so UP or DOWN
    /// only holds while its button is held; Fire reads it for shot height and direction.
    /// </summary>
    HeroLookVert _vertLookAt = HeroLookVert.IDLE;
    /// <summary>
    /// CreatureManFrame flags from the previous DoUpdate; comparing them with the current flags
    /// decides whether an animation change is triggered or merely kept.
    /// </summary>
    CreatureManFrame _lastFramesFlags = CreatureManFrame.IDLE;
    bool _isLookToLeft;
    /// <summary>
    /// True from MoveInDoor until the walk back out reaches z 0; it blocks input in FixedUpdate and
    /// enemy and weapon contacts in OnTriggerEnter.
    /// </summary>
    bool _inDoorMoving;
    float _timeBoomable = 0f;

    /// <summary>
    /// After the door walk ends, _timeToAlive is set to this and counts down; enemy and
    /// enemy-weapon contacts are ignored while it is above 0.
    /// </summary>
    const float _timeToAliveTotal = 0.5f;
    float _timeToAlive = 0f;

    IPlayerControledObject _controlledObject;
    Material _farAwayMat;
    Material _farAwayGunMat;
    Material _farAwayHatMat;
    bool _heroHasHat = false;
    /// <summary>
    /// The door, throwable item and machine below are set on trigger enter for their layer and
    /// nulled on exit; GetComponent may leave them null if the object lacks the component.
    /// </summary>
    DoorLogic _currentDoor;
    ThrowingItemLogic _currentThrowingItem;
    MachineLogic _currentMachine;
    bool _heroTimbledNow;
    TimblerLogic _timblerObject;
    /// <summary>
    /// Previous timbler position, used by DoUpdate to move the hero by the timbler's per-tick delta
    /// while hanging.
    /// </summary>
    Vector3 _timbleHandLastPos = Vector3.zero;

    float _fireRange = 10f;
    float _moveSpeed = 6f;
    float _timbleMoveSpeed = 1.5f;
    float _heroJumpHeight = 2.4f;
    float _heroMoveInDoorSpeed = 2f;

    /// <summary>
    /// The sound and object checks use the WithoutZ distance helper; the two enemy checks use the
    /// full Vector3Distance helper.
    /// </summary>
    const float _distanceBySound = 12f;
    const float _distanceByObject = 14f;
    const float _distanceByEnemy = 16f;
    const float _distanceByEnemyLong = 22f;

    /// <summary>
    /// Layer indices and parameter hashes are filled once in InitAnimations so that each call
    /// avoids a string lookup.
    /// </summary>
    int _animLayerUpIndex;
    int _animLayerDownIndex;
    int _animParamStopping;
    int _animParamRunning;
    int _animParamJump;
    int _animParamFall;
    int _animParamClimb;
    int _animParamFireTr;
    int _animParamReloadTr;
    int _animParamReload;
    int _animParamTimbling;
    int _animParamThrowDownTr;
    int _animParamThrowDownSideValue;
    int _animParamClimbToMachineTr;
    int _animParamClimbFromMachineTr;
    int _animParamMachineFiring;
    /// <summary>
    /// Camera target offsets added to the hero position in GetTargetToHero: X builds up while
    /// running, and Y is set by LookUp or LookDown.
    /// </summary>
    float _targetOffsetX = 0f;
    float _targetOffsetY = 0f;
    /// <summary>
    /// Set by ThrowDown and cleared only by OnThrowEnd; until then movement, looking, firing and
    /// jumping are blocked.
    /// </summary>
    bool _inThrowing;
    int _throwedObjectId;
    /// <summary>
    /// Created in OnThrowTakeObject and released in OnThrowFlyObject, so the fly callback needs the
    /// take callback to have run first.
    /// </summary>
    WeaponHeroLogic _currentWeapon;
    bool _inClimbToMachine;

    /// <summary>
    /// Cooldown for the empty-gun click: a dry fire sets it to 0.3 s, and FixedUpdate counts it
    /// down and clamps it at 0.
    /// </summary>
    float _fireEmptyPauseTime = 0f;
    /// <summary>
    /// After a real shot, _inFire stays true until DoUpdate has accumulated _fireTimeTotal seconds
    /// here, blocking other actions for 0.3 s.
    /// </summary>
    float _fireTime = 0f;
    readonly float _fireTimeTotal = 0.3f;
    bool _inFire;
    bool _soundFootstepFirst = true;

    /// <summary>
    /// Door walk depth: z rises at _heroMoveInDoorSpeed up to this value; at 2 per second the 1.8
    /// limit is reached after 0.9 s.
    /// </summary>
    float _heroPositionForDoorMax = 1.8f;
    float _heroPositionForDoorByZ = 0f;
    bool _heroMovingInDoor = true;
    /// <summary>
    /// Invoked once with _heroMoveDoorNextDoor when the walk in reaches full depth; it may be null.
    /// </summary>
    System.Action<DoorLogic> _heroMoveDoorCallbackFn = null;
    DoorLogic _heroMoveDoorNextDoor = null;

    /// <summary>
    /// The X slide uses the raw elapsed time as the Lerp t, so a full slide would take 1 s;
    /// Mathf.Lerp clamps t at 1.
    /// </summary>
    float _heroDoorPosTargetX = 0f;
    float _heroDoorPosStartX = 0f;
    float _heroDoorPosTimerX = 0f;

    /// <summary>
    /// Running builds X offset at 3.6 per second up to 2, so it reaches the cap after about 0.56 s
    /// of straight running; looking up or down sets Y to plus or minus 1.5.
    /// </summary>
    float _targetOffsetSpeedX = 3.6f;
    float _maxTargetOffsetX = 2f;
    float _targetOffsetStepY = 1.5f;

    /// <summary>
    /// Reload starts once 0.5 s pass without any call to AmmoTimePauseBeforeReload reset; each
    /// later AmmoTake adds one bullet.
    /// </summary>
    float _ammoTimePauseBeforeReloadTotal = 0.5f;
    float _ammoTimePauseBeforeReloadCurrent = 0f;
    float _ammoReloadTime = 1f;
    float _ammoReloadTimeCurrent;
    /// <summary>
    /// Set by AmmoTake when ammo hits the max, so the next AmmoReloadUpdate returns the animator to
    /// standing and ends the reload.
    /// </summary>
    bool _ammoReloadFullCompleted;
    bool _ammoReloadDoing;

    int AmmoTotalMax
    {
        get
        {
            return LevelBalance.HeroMaxAmmo;
        }
    }

    /// <summary>
    /// True on the tick the hero turns around; DoUpdate then zeroes the camera X offset instead of
    /// growing it in the new direction.
    /// </summary>
    bool _isHorDirectionChanged = true;

    /// <summary>
    /// Binds the controller and camera, gives control to the hero, sets up the creature body at the
    /// current local position and restores the hat and weapon state.
    /// </summary>
    public void Init(LevelController controller)
    {
        _controller = controller;
        _controlledObject = this;
        _camera = controller.GetCamera();

        // Physical setup for InitCreatureHero; the legs offset below is width / 2.5, so 0.9 / 2.5
        // = 0.36.
        var colliderWidth = 0.9f;
        var colliderHeigth = 1.28f;
        var weight = 8f;
        var jumpSpeed = 10f;
        var climbSpeed = 3f;

        _ammoCount = AmmoTotalMax;
        InitCreatureHero(
            base.gameObject.transform.localPosition.x,
            base.gameObject.transform.localPosition.y,
            colliderWidth,
            colliderHeigth,
            weight,
            jumpSpeed,
            climbSpeed
        );

        _vertLookAt = HeroLookVert.IDLE;
        _lastFramesFlags = CreatureManFrame.IDLE;
        SetLegsOffsets(colliderWidth / 2.5f);

        InitShaders();
        // InitAnimations must precede AnimBreakLooks; before it, both layer indices are 0 and the
        // base layer's weight would be zeroed instead.
        InitAnimations();
        AnimBreakLooks();

        InitShields();

        ShotgunTakeInHandDo();
    }

    /// <summary>
    /// Reading Renderer.materials gives this renderer its own material instances, so the "_Faraway"
    /// values set later affect only this hero. Material 0 of each body, gun and hat renderer gets
    /// render queue 80, which draws it before default geometry.
    /// </summary>
    void InitShaders()
    {
        _farAwayMat = Renderer.materials[1];
        Renderer.materials[0].renderQueue = 80;
        _farAwayGunMat = RendererGun.materials[1];
        RendererGun.materials[0].renderQueue = 80;
        _farAwayHatMat = HatRenderObject.GetComponent<Renderer>().materials[1];
        HatRenderObject.GetComponent<Renderer>().materials[0].renderQueue = 80;
    }

    /// <summary>
    /// Restores the hat from DrakeLife.UserState.HasHat without animation.
    /// </summary>
    void InitShields()
    {
        _heroHasHat = DrakeLife.UserState.HasHat;
        if (_heroHasHat)
        {
            ShieldHatShow(false);
        }
        else
        {
            ShieldHatHide(false);
        }
    }

    public bool HasHeroHat()
    {
        return _heroHasHat;
    }

    void ShieldHatShow(bool withAnim = true)
    {
        HatObject.SetActive(true);
        if (!withAnim)
        {
            return;
        }

    }

    void ShieldHatHide(bool withAnim = true)
    {
        HatObject.SetActive(false);
        if (!withAnim)
        {
            return;
        }

    }

    /// <summary>
    /// A second hat while one is worn is ignored; otherwise both the stored user state and the
    /// local flag are set.
    /// </summary>
    public void OnTakeHat()
    {
        if (_heroHasHat)
        {
            return;
        }
        DrakeLife.UserState.HasHat = _heroHasHat = true;
        ShieldHatShow(true);
    }

    /// <summary>
    /// Re-enables hits and resets "_Faraway" on the body and hat materials to the hero's world z;
    /// the gun material is not touched here.
    /// </summary>
    void StartBoomable()
    {
        _heroCanBoomable = true;
        _farAwayMat.SetFloat("_Faraway", base.transform.position.z);
        _farAwayHatMat.SetFloat("_Faraway", base.transform.position.z);
    }

    public bool IsLookToLeft()
    {
        return _isLookToLeft;
    }

    /// <summary>
    /// One hit either costs the hat or kills the hero: with a hat, the hat is dropped from user
    /// state, the camera shakes and hits are ignored for _timeBoomableTotal seconds (3). Without a
    /// hat, OnDie runs. While immune the call does nothing.
    /// </summary>
    void OnBad(EnemyTypes enemyType, Vector3 enemyPos)
    {
        if (!_heroCanBoomable)
        {
            return;
        }

        if (_heroHasHat)
        {
            DrakeLife.UserState.HasHat = _heroHasHat = false;

            _controller.CameraLogic.ShakeJustDo();
            SoundBoom();
            _heroCanBoomable = false;
            _timeBoomable = _timeBoomableTotal;
            ShieldHatHide(true);
            _controller.PanelItems.HatCheck();
        }
        else
        {
            OnDie(enemyType, enemyPos);
        }

    }

    /// <summary>
    /// The controller is notified before the hero object is deactivated, which also stops its
    /// FixedUpdate. Gore is then spawned around the controller's HeroLogic position, from half
    /// height for the body and full height for the brain.
    /// </summary>
    void OnDie(EnemyTypes enemyType, Vector3 enemyPos)
    {
        _controller.HeroOnDie(enemyType);

        gameObject.SetActive(false);

        Vector3 bodyPos = _controller.HeroLogic.transform.position;
        bodyPos.y += GetHeight() / 2f;

        Vector3 bodyPosTop = _controller.HeroLogic.transform.position;
        bodyPosTop.y += GetHeight();

        // Four large sprays follow the horizontal direction away from the enemy, each tilted by a
        // different angle about Vector3.back; two small sprays head towards the enemy.
        var toPosByEnemy = (bodyPos - enemyPos).normalized;
        var toEnemyByHero = (enemyPos - _controller.HeroLogic.transform.position).normalized;
        var toDirection = toPosByEnemy;
        toDirection.y = 0;

        Vector3 bloodPos = bodyPos;
        _controller.EffectBloodMeat(bloodPos, Quaternion.AngleAxis(20f, Vector3.back) * toDirection, 1.3f, true);
        _controller.EffectBloodMeat(bloodPos, Quaternion.AngleAxis(25f, Vector3.back) * toDirection, 0.8f, true);
        _controller.EffectBloodMeat(bloodPos, Quaternion.AngleAxis(30f, Vector3.back) * toDirection, 1.3f, true);
        _controller.EffectBloodMeat(bloodPos, Quaternion.AngleAxis(35f, Vector3.back) * toDirection, 0.8f, true);
        _controller.EffectBloodMeat(bloodPos, Quaternion.AngleAxis(15f, Vector3.back) * toEnemyByHero, 0.5f, true);
        _controller.EffectBloodMeat(bloodPos, Quaternion.AngleAxis(25f, Vector3.back) * toEnemyByHero, 0.5f, true);

        // Four body chunks fly up-right, up-left, right and left, each with a random third
        // argument in 0.5 to 0.8; arms, legs and brain follow with partly random upward
        // components.
        _controller.GenerateHeroMeat(bodyPos, new Vector3(0.5f, 1f, 0f), MathHelpers.GetRandomNumber(0.5f, 0.8f));
        _controller.GenerateHeroMeat(bodyPos, new Vector3(-0.5f, 1f, 0f), MathHelpers.GetRandomNumber(0.5f, 0.8f));
        _controller.GenerateHeroMeat(bodyPos, new Vector3(1f, 0f, 0f), MathHelpers.GetRandomNumber(0.5f, 0.8f));
        _controller.GenerateHeroMeat(bodyPos, new Vector3(-1f, 0f, 0f), MathHelpers.GetRandomNumber(0.5f, 0.8f));

        _controller.GenerateHeroMeatArm(bodyPos, new Vector3(0.8f, MathHelpers.GetRandomNumber(0.6f, 0.9f), 0f), 1f);
        _controller.GenerateHeroMeatArm(bodyPos, new Vector3(-0.8f, MathHelpers.GetRandomNumber(0.6f, 0.9f), 0f), 1f);

        _controller.GenerateHeroMeatLeg(bodyPos, new Vector3(0.6f, MathHelpers.GetRandomNumber(0.3f, 0.6f), 0f), 0.7f);
        _controller.GenerateHeroMeatLeg(bodyPos, new Vector3(-0.6f, MathHelpers.GetRandomNumber(0.3f, 0.6f), 0f), 0.7f);

        _controller.GenerateHeroMeatBrain(bodyPosTop, new Vector3(MathHelpers.GetRandomNumber(-0.6f, 0.6f), 0.9f, 0f), MathHelpers.GetRandomNumber(1.2f, 1.6f));
    }

    public void ShotgunTakeInHandDo()
    {
        ShotgunInHandObject.SetActive(true);
        ShotgunInBackObject.SetActive(false);
    }

    public void ShotgunHideInBackDo()
    {
        ShotgunInHandObject.SetActive(false);
        ShotgunInBackObject.SetActive(true);
    }

    public DoorLogic GetCurrentDoor()
    {
        return _currentDoor;
    }

    /// <summary>
    /// Dispatches on the entered collider's layer; only the first matching branch runs.
    /// </summary>
    void OnTriggerEnter(Collider colliderEnter)
    {
        if (colliderEnter.gameObject.layer == LevelDatas.Layers.EnemyMeat)
        {
            CreatureMeat meat = colliderEnter.gameObject.GetComponent<CreatureMeat>();
            if (meat != null)
            {
                meat.SplashByStep();
            }
        }
        else if (colliderEnter.gameObject.layer == LevelDatas.Layers.Items)
        {
            // IsCollectable guards against collecting an item twice; the controller is told about
            // the item before Collect runs, and secret items additionally report SecretCollected.
            ItemLogic item = colliderEnter.gameObject.GetComponent<ItemLogic>();
            if (item != null && item.IsCollectable())
            {
                _controller.ItemCollectedOn(item.ItemType, item.KeyIndex, item.gameObject.transform.position);
                item.Collect();
                if (item.IsSecret)
                {
                    _controller.SecretCollected();
                }
            }
        }
        else if (colliderEnter.gameObject.layer == LevelDatas.Layers.Enemy || colliderEnter.gameObject.layer == LevelDatas.Layers.EnemyWithCollider)
        {
            // Enemy contact is ignored during the door walk and the 0.5 s grace period that
            // follows it.
            if (_inDoorMoving || _timeToAlive > 0)
            {
                return;
            }

            IEnemy enemy = colliderEnter.gameObject.GetComponent<IEnemy>();
            if (enemy != null && !enemy.IsDestoyed() && enemy.IsAlive())
            {
                // A dangerous enemy hurts the hero only while hits are enabled, and the enemy is
                // told it damaged him afterwards, even if OnBad killed him; a harmless enemy only
                // gets OnHeroTouch.
                if (enemy.IsDangerous())
                {
                    if (!_heroCanBoomable)
                    {
                        return;
                    }

                    OnBad(enemy.GetEnemyType(), enemy.GetCenterPosition());
                    enemy.OnHeroTouchDamaged();
                }
                else
                {
                    enemy.OnHeroTouch();
                }
            }
        }
        else if (colliderEnter.gameObject.layer == LevelDatas.Layers.Door)
        {
            // Replaced by each newly entered door; OnTriggerExit clears it whenever any door is
            // left.
            _currentDoor = colliderEnter.gameObject.GetComponent<DoorLogic>();
        }
        else if (colliderEnter.gameObject.layer == LevelDatas.Layers.HeroTriggers)
        {
            HeroTriggers trigger = colliderEnter.gameObject.GetComponent<HeroTriggers>();
            if (trigger != null)
            {
                trigger.HeroTouch();
            }
        }
        else if (colliderEnter.gameObject.layer == LevelDatas.Layers.WeaponsEnemy)
        {
            if (_inDoorMoving || _timeToAlive > 0)
            {
                return;
            }

            // An enemy-layer object without IWeapon hurts as a generic JustWeapon at its own
            // position; a real IWeapon only hurts while IsAttack returns true and is then told via
            // OnHero.
            IWeapon weapon = colliderEnter.gameObject.GetComponent<IWeapon>();
            if (weapon == null)
            {
                if (!_heroCanBoomable)
                {
                    return;
                }

                OnBad(EnemyTypes.JustWeapon, colliderEnter.gameObject.transform.position);
            }
            else if (weapon.IsAttack())
            {
                if (!_heroCanBoomable)
                {
                    return;
                }

                OnBad(weapon.GetEnemyType(), weapon.GetPosition());
                weapon.OnHero();
            }
        }
        else if (colliderEnter.gameObject.layer == LevelDatas.Layers.ThrowingItems)
        {
            _currentThrowingItem = colliderEnter.gameObject.GetComponent<ThrowingItemLogic>();
        }
        else if (colliderEnter.gameObject.layer == LevelDatas.Layers.Machines)
        {
            _currentMachine = colliderEnter.gameObject.GetComponent<MachineLogic>();
        }
    }

    void OnTriggerExit(Collider colliderExit)
    {
        if (colliderExit.gameObject.layer == LevelDatas.Layers.Door)
        {
            _currentDoor = null;
        }
        else if (colliderExit.gameObject.layer == LevelDatas.Layers.HeroTriggers)
        {
            HeroTriggers trigger = colliderExit.gameObject.GetComponent<HeroTriggers>();
            if (trigger != null)
            {
                trigger.HeroOut();
            }
        }
        else if (colliderExit.gameObject.layer == LevelDatas.Layers.ThrowingItems)
        {
            _currentThrowingItem = null;
        }
        else if (colliderExit.gameObject.layer == LevelDatas.Layers.Machines)
        {
            _currentMachine = null;
        }
    }

    /// <summary>
    /// Places the timbler hand one unit above the hero's origin.
    /// </summary>
    void TimblerUpdateDo()
    {
        var handPos = base.gameObject.transform.position;
        handPos.y += 1f;
        TimblerHand.transform.position = handPos;
    }

    /// <summary>
    /// Starts hanging from a timbler: any jump is cancelled, the hero snaps to the -90 degree
    /// facing, and Y is set so the top of a body of height h sits at the timbler's Y plus
    /// OffsetForHandY. For example, a timbler at y 5 with offset 0.2 puts the feet at 5.2 - h.
    /// </summary>
    public void TimblerHandledOn(TimblerLogic timblerObject)
    {
        if (_heroTimbledNow)
        {
            return;
        }
        _heroTimbledNow = true;
        AnimationTimbling();
        JumpBreak();
        _toRot = Quaternion.AngleAxis(-90f, new Vector3(0f, 1f, 0f));
        DoRotateMoment();

        _timblerObject = timblerObject;
        _timbleHandLastPos = timblerObject.GetPosition();

        SetY(_timbleHandLastPos.y + timblerObject.OffsetForHandY - GetHeight());

        SoundTimbled();
    }

    /// <summary>
    /// _heroTimbledNow must be cleared first, because RunLeft and RunRight return early while
    /// hanging. They are called without movement only to reapply the side facing and _lastToRot.
    /// </summary>
    void TimblerUnHand()
    {
        if (!_heroTimbledNow)
        {
            return;
        }

        _heroTimbledNow = false;
        _timblerObject = null;

        if (_isLookToLeft)
        {
            RunLeft(false);
        }
        else
        {
            RunRight(false);
        }
    }

    /// <summary>
    /// Picks one of two shot clips from the result of MathHelpers.Random(0, 1).
    /// </summary>
    void SoundFire()
    {
        if (MathHelpers.Random(0, 1) > 0)
        {
            Audio.PlayOneShot(AudioFire1);
        }
        else
        {
            Audio.PlayOneShot(AudioFire2);
        }
    }

    /// <summary>
    /// The empty-chamber clip plays 0.12 s later through a coroutine; Unity stops the coroutine if
    /// the hero object is deactivated first.
    /// </summary>
    public void SoundFireZero()
    {
        StartCoroutine(SoundResetFireZero());
    }

    IEnumerator SoundResetFireZero()
    {
        yield return new WaitForSeconds(0.12f);
        if (MathHelpers.Random(0, 1) > 0)
        {
            Audio.PlayOneShot(AudioFireZero1);
        }
        else
        {
            Audio.PlayOneShot(AudioFireZero2);
        }
    }

    void SoundAmmoEmpty()
    {
        Audio.PlayOneShot(AudioAmmoEmpty);
    }

    void SoundAmmoReload()
    {
        Audio.PlayOneShot(AudioAmmoReload);
    }

    void SoundTimbled()
    {
        Audio.PlayOneShot(AudioTimbled);
    }

    void SoundFalledDown()
    {
        Audio.PlayOneShot(AudioFalledDown);
    }

    void SoundJump()
    {
        Audio.PlayOneShot(AudioJump);
    }

    void SoundClimb()
    {
        Audio.PlayOneShot(AudioClimb);
    }

    void SoundBoom()
    {
        Audio.PlayOneShot(AudioBoom);
    }

    /// <summary>
    /// Alternates the two step clips on each call; stepId has no effect.
    /// </summary>
    void SoundFootStep(int stepId)
    {
        if (_soundFootstepFirst)
        {
            Audio.PlayOneShot(AudioStep1_1);
        }
        else
        {
            Audio.PlayOneShot(AudioStep1_2);
        }
        _soundFootstepFirst = !_soundFootstepFirst;
    }

    public void SoundYeah()
    {
        var rand = MathHelpers.GetRandomNumber(0, AudioYeahs.Length - 1);
        Audio.PlayOneShot(AudioYeahs[rand]);
    }

    void SoundThrowTake()
    {
        Audio.PlayOneShot(AudioThrowTake);
    }

    void SoundThrowFly()
    {
        Audio.PlayOneShot(AudioThrowFly);
    }

    /// <summary>
    /// True when obj is within 12 units, using the WithoutZ distance helper.
    /// </summary>
    public bool IsObjectNearBySound(GameObject obj)
    {
        return VectorHelpers.Vector3DistanceWithoutZ(gameObject.transform.position, obj.transform.position) <= _distanceBySound;
    }

    public bool IsObjectNear(GameObject obj)
    {
        return VectorHelpers.Vector3DistanceWithoutZ(gameObject.transform.position, obj.transform.position) <= _distanceByObject;
    }

    /// <summary>
    /// The two enemy checks differ only in radius, 16 against 22 units.
    /// </summary>
    public bool IsEnemyNearToLogic(GameObject obj)
    {
        return VectorHelpers.Vector3Distance(gameObject.transform.position, obj.transform.position) <= _distanceByEnemy;
    }

    public bool IsEnemyNearToLogicLong(GameObject obj)
    {
        return VectorHelpers.Vector3Distance(gameObject.transform.position, obj.transform.position) <= _distanceByEnemyLong;
    }

    /// <summary>
    /// Editor-only Debug.DrawLine outline of the body: red edges at plus and minus GetWidth around
    /// the origin and white lines at half width, from the feet to GetHeight.
    /// </summary>
    void DrawDebug()
    {
        var heroPos = base.transform.position;
        Debug.DrawLine(heroPos + new Vector3(-GetWidth(), 0), heroPos + new Vector3(GetWidth(), 0), Color.red);
        Debug.DrawLine(heroPos + new Vector3(-GetWidth(), GetHeight()), heroPos + new Vector3(GetWidth(), GetHeight()), Color.red);
        Debug.DrawLine(heroPos + new Vector3(-GetWidth(), GetHeight()), heroPos + new Vector3(-GetWidth(), 0), Color.red);
        Debug.DrawLine(heroPos + new Vector3(-GetWidth() / 2, GetHeight()), heroPos + new Vector3(-GetWidth() / 2, 0), Color.white);
        Debug.DrawLine(heroPos + new Vector3(GetWidth(), GetHeight()), heroPos + new Vector3(GetWidth(), 0), Color.red);
        Debug.DrawLine(heroPos + new Vector3(GetWidth() / 2, GetHeight()), heroPos + new Vector3(GetWidth() / 2, 0), Color.white);
    }

    /// <summary>
    /// Draws red axis lines of length _distanceByEnemy with end ticks, and yellow lines of length
    /// _distanceByEnemyLong, to show the two enemy ranges.
    /// </summary>
    void DrawRangeForEnemies()
    {
        var heroPos = gameObject.transform.position;
        Debug.DrawLine(heroPos, heroPos + new Vector3(0, _distanceByEnemy, 0), Color.red);
        Debug.DrawLine(heroPos + new Vector3(0, _distanceByEnemy, 0) + new Vector3(-0.5f, 0, 0), heroPos + new Vector3(0, _distanceByEnemy, 0) + new Vector3(0.5f, 0, 0), Color.red);
        Debug.DrawLine(heroPos, heroPos + new Vector3(0, -_distanceByEnemy, 0), Color.red);
        Debug.DrawLine(heroPos + new Vector3(0, -_distanceByEnemy, 0) + new Vector3(-0.5f, 0, 0), heroPos + new Vector3(0, -_distanceByEnemy, 0) + new Vector3(0.5f, 0, 0), Color.red);
        Debug.DrawLine(heroPos, heroPos + new Vector3(-_distanceByEnemy, 0, 0), Color.red);
        Debug.DrawLine(heroPos + new Vector3(-_distanceByEnemy, 0, 0) + new Vector3(0, -0.5f, 0), heroPos + new Vector3(-_distanceByEnemy, 0, 0) + new Vector3(0, 0.5f, 0), Color.red);
        Debug.DrawLine(heroPos, heroPos + new Vector3(_distanceByEnemy, 0, 0), Color.red);
        Debug.DrawLine(heroPos + new Vector3(_distanceByEnemy, 0, 0) + new Vector3(0, -0.5f, 0), heroPos + new Vector3(_distanceByEnemy, 0, 0) + new Vector3(0, 0.5f, 0), Color.red);

        Debug.DrawLine(heroPos, heroPos + new Vector3(0, _distanceByEnemyLong, 0), Color.yellow);
        Debug.DrawLine(heroPos, heroPos + new Vector3(0, -_distanceByEnemyLong, 0), Color.yellow);
        Debug.DrawLine(heroPos, heroPos + new Vector3(-_distanceByEnemyLong, 0, 0), Color.yellow);
        Debug.DrawLine(heroPos, heroPos + new Vector3(_distanceByEnemyLong, 0, 0), Color.yellow);
    }

    public void FootStep()
    {
        SoundFootStep(1);
    }

    /// <summary>
    /// Resumes the animator, and the mounted machine's animation if a machine is overlapped;
    /// AnimationStop pauses both.
    /// </summary>
    public void AnimationDoing()
    {
        Anim.enabled = true;
        if (_currentMachine != null)
        {
            _currentMachine.AnimationDoing();
        }
    }

    public void AnimationStop()
    {
        Anim.enabled = false;
        if (_currentMachine != null)
        {
            _currentMachine.AnimationStop();
        }
    }

    /// <summary>
    /// The layer names must match the Animator Controller; GetLayerIndex returns -1 for a missing
    /// layer.
    /// </summary>
    void InitAnimations()
    {
        _animLayerUpIndex = Anim.GetLayerIndex("Layer to Up");
        _animLayerDownIndex = Anim.GetLayerIndex("Layer to Down");
        _animParamStopping = Animator.StringToHash("Stopping");
        _animParamRunning = Animator.StringToHash("Running");
        _animParamJump = Animator.StringToHash("Jump");
        _animParamFall = Animator.StringToHash("Fall");
        _animParamClimb = Animator.StringToHash("Climb");
        _animParamFireTr = Animator.StringToHash("FireTr");
        _animParamReloadTr = Animator.StringToHash("ReloadTr");
        _animParamReload = Animator.StringToHash("Reload");
        _animParamTimbling = Animator.StringToHash("Timbling");
        _animParamThrowDownTr = Animator.StringToHash("ThrowDown");
        _animParamThrowDownSideValue = Animator.StringToHash("ThrowDownSide");
        _animParamClimbToMachineTr = Animator.StringToHash("ClimbToMachineTr");
        _animParamClimbFromMachineTr = Animator.StringToHash("ClimbFromMachine");
        _animParamMachineFiring = Animator.StringToHash("MachineFire");
    }

    /// <summary>
    /// Clears the seven state bools; MachineFire and the triggers are not reset here.
    /// </summary>
    void AnimationDisableAll()
    {
        Anim.SetBool(_animParamStopping, false);
        Anim.SetBool(_animParamJump, false);
        Anim.SetBool(_animParamRunning, false);
        Anim.SetBool(_animParamFall, false);
        Anim.SetBool(_animParamClimb, false);
        Anim.SetBool(_animParamReload, false);
        Anim.SetBool(_animParamTimbling, false);
    }

    /// <summary>
    /// Each bool state setter returns early if its bool is already set, so calling it every tick
    /// does not restart the state; otherwise it clears all others and sets its own.
    /// </summary>
    void AnimationStanding()
    {
        if (Anim.GetBool(_animParamStopping))
        {
            return;
        }
        AnimationDisableAll();
        Anim.SetBool(_animParamStopping, true);
    }

    void AnimationRunning()
    {
        if (Anim.GetBool(_animParamRunning))
        {
            return;
        }
        AnimationDisableAll();
        Anim.SetBool(_animParamRunning, true);
    }

    void AnimationJump()
    {
        if (Anim.GetBool(_animParamJump))
        {
            return;
        }
        AnimationDisableAll();
        Anim.SetBool(_animParamJump, true);
    }

    void AnimationFall()
    {
        if (Anim.GetBool(_animParamFall))
        {
            return;
        }
        AnimationDisableAll();
        Anim.SetBool(_animParamFall, true);
    }

    void AnimationClimb()
    {
        if (Anim.GetBool(_animParamClimb))
        {
            return;
        }
        AnimationDisableAll();
        Anim.SetBool(_animParamClimb, true);
    }

    void AnimationFire()
    {
        Anim.SetTrigger(_animParamFireTr);
    }

    /// <summary>
    /// Sets the Reload bool and also fires the ReloadTr trigger, so a reload starts once per entry
    /// into this state.
    /// </summary>
    void AnimationReload()
    {
        if (Anim.GetBool(_animParamReload))
        {
            return;
        }
        AnimationDisableAll();
        Anim.SetBool(_animParamReload, true);
        Anim.SetTrigger(_animParamReloadTr);
    }

    void AnimationTimbling()
    {
        if (Anim.GetBool(_animParamTimbling))
        {
            return;
        }
        AnimationDisableAll();
        Anim.SetBool(_animParamTimbling, true);
    }

    void AnimationThrowDown()
    {
        Anim.SetTrigger(_animParamThrowDownTr);
    }

    void AnimationClimbToMachine()
    {
        AnimationDisableAll();
        Anim.SetTrigger(_animParamClimbToMachineTr);
    }

    /// <summary>
    /// AnimationDisableAll clears Stopping first, so the AnimationStanding call that follows always
    /// sets it.
    /// </summary>
    public void AnimationClimbFromMachine()
    {
        AnimationDisableAll();
        AnimationStanding();
        Anim.SetTrigger(_animParamClimbFromMachineTr);
    }

    public void AnimationMachineFiring()
    {
        if (Anim.GetBool(_animParamMachineFiring))
        {
            return;
        }
        AnimationDisableAll();
        Anim.SetBool(_animParamMachineFiring, true);
    }

    public void AnimationMachineFiringStop()
    {
        Anim.SetBool(_animParamMachineFiring, false);
    }

    /// <summary>
    /// Camera target: the hero position plus the current offsets, e.g. running right at full offset
    /// while looking up gives (x + 2, y + 1.5, z).
    /// </summary>
    public Vector3 GetTargetToHero()
    {
        var heroPos = base.gameObject.transform.position;
        return new Vector3(heroPos.x + _targetOffsetX, heroPos.y + _targetOffsetY, heroPos.z);
    }

    /// <summary>
    /// Runs after the camera update; dropping Y here unless firing means a look-up offset lasts
    /// only for ticks in which LookUp was called again.
    /// </summary>
    public void EndUpdate()
    {
        if (!_inFire)
        {
            _targetOffsetY = 0;
        }
    }

    void SetLookDir(HeroLookVert lookDir)
    {
        _vertLookAt = lookDir;
    }

    /// <summary>
    /// Called on the controlled object before input is applied, so looks reset each tick and only
    /// held buttons keep them.
    /// </summary>
    public void BeforeControlsDo()
    {
        if (!_inFire && !_inThrowing && !_inClimbToMachine)
        {
            AnimBreakLooks();
            SetLookDir(HeroLookVert.IDLE);
        }
    }

    void AnimBreakLooks()
    {
        Anim.SetLayerWeight(_animLayerUpIndex, 0);
        Anim.SetLayerWeight(_animLayerDownIndex, 0);
    }

    /// <summary>
    /// Blocked by every busy state. Turning from left sets _isHorDirectionChanged. _lastToRot is
    /// updated too so that later looks, jumps and shots restore this facing. withMove false only
    /// turns, without calling MoveX.
    /// </summary>
    public void RunRight(bool withMove = true)
    {
        if (_inFire)
        {
            return;
        }
        if (_inThrowing)
        {
            return;
        }
        if (_inClimbToMachine)
        {
            return;
        }
        if (_heroTimbledNow)
        {
            return;
        }

        _isHorDirectionChanged = _isLookToLeft;
        _isLookToLeft = false;
        SetLookDir(HeroLookVert.IDLE);

        _toRot = Quaternion.AngleAxis(90f, new Vector3(0f, 1f, 0f));
        _lastToRot = _toRot;

        if (withMove)
        { 
            base.MoveX(_moveSpeed);
        }

        AmmoReloadBreak();
        AnimBreakLooks();
    }

    /// <summary>
    /// Mirror of RunRight: faces -90 degrees and moves by -_moveSpeed.
    /// </summary>
    public void RunLeft(bool withMove = true)
    {
        if (_inFire)
        {
            return;
        }
        if (_inThrowing)
        {
            return;
        }
        if (_inClimbToMachine)
        {
            return;
        }
        if (_heroTimbledNow)
        {
            return;
        }

        _isHorDirectionChanged = !_isLookToLeft;
        _isLookToLeft = true;
        SetLookDir(HeroLookVert.IDLE);

        _toRot = Quaternion.AngleAxis(-90f, new Vector3(0f, 1f, 0f));
        _lastToRot = _toRot;

        if (withMove)
        { 
            base.MoveX(-_moveSpeed);
        }
        AmmoReloadBreak();
        AnimBreakLooks();
    }

    /// <summary>
    /// Turns to Y angle 0 without changing _lastToRot; used for door entry and mounting a machine.
    /// </summary>
    public void LookFar()
    {
        SetLookDir(HeroLookVert.IDLE);
        _toRot = Quaternion.AngleAxis(0f, new Vector3(0f, 1f, 0f));
    }

    /// <summary>
    /// Turns to Y angle 180 for the walk out of a door, again leaving _lastToRot alone.
    /// </summary>
    public void LookNear()
    {
        _toRot = Quaternion.AngleAxis(180f, new Vector3(0f, 1f, 0f));
    }

    /// <summary>
    /// Also ignored while the previous frame was jumping or falling. Restores the side facing,
    /// raises the camera target by 1.5 and shows the upper-body Up layer.
    /// </summary>
    public void LookUp()
    {
        if (_inFire)
        {
            return;
        }
        if (_inThrowing)
        {
            return;
        }
        if (_inClimbToMachine)
        {
            return;
        }
        if (_heroTimbledNow)
        {
            return;
        }
        if (FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.FALL) || FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.JUMP))
        {
            return;
        }

        _targetOffsetY = _targetOffsetStepY;

        SetLookDir(HeroLookVert.UP);
        _toRot = _lastToRot;
        AmmoReloadBreak();
        Anim.SetLayerWeight(_animLayerUpIndex, 1);
        Anim.SetLayerWeight(_animLayerDownIndex, 0);
    }

    /// <summary>
    /// Unlike LookUp, hanging does not block this: it first drops the hero from the timbler, then
    /// applies the same airborne check.
    /// </summary>
    public void LookDown()
    {
        if (_inFire)
        {
            return;
        }
        if (_inThrowing)
        {
            return;
        }
        if (_inClimbToMachine)
        {
            return;
        }
        if (_heroTimbledNow)
        {
            TimblerUnHand();
        }
        if (FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.FALL) || FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.JUMP))
        {
            return;
        }

        _targetOffsetY = -_targetOffsetStepY;

        SetLookDir(HeroLookVert.DOWN);
        _toRot = _lastToRot;
        AmmoReloadBreak();
        Anim.SetLayerWeight(_animLayerUpIndex, 0);
        Anim.SetLayerWeight(_animLayerDownIndex, 1);
    }

    /// <summary>
    /// From a timbler the hero is released first and the second Jump argument becomes false. A
    /// successful jump locks further jump input until FixedUpdate unlocks it after InputDelayTotal
    /// seconds or when the Jump axis reads 0.
    /// </summary>
    public void Jump()
    {
        if (_inFire)
        {
            return;
        }
        if (_inThrowing)
        {
            return;
        }
        if (_inClimbToMachine)
        {
            return;
        }


        bool heroTimblerWasHere = _heroTimbledNow;
        if (_heroTimbledNow)
        {
            TimblerUnHand();
        }

        SetLookDir(HeroLookVert.IDLE);
        if (Jump(_heroJumpHeight, !heroTimblerWasHere))
        {
            SoundJump();
            _canControlJump = false;
            _inputDelay = InputDelayTotal;
        }
        _toRot = _lastToRot;
        AmmoReloadBreak();
        AnimBreakLooks();
    }

    /// <summary>
    /// Needs ground under the legs and a current throwable item; DoAction checks the item for null
    /// before calling.
    /// </summary>
    public void ThrowDown()
    {
        if (_inThrowing)
        {
            return;
        }
        if (_inClimbToMachine)
        {
            return;
        }
        if (_inFire)
        {
            return;
        }
        if (_heroTimbledNow)
        {
            return;
        }
        if (!HasEarthUnderLegs())
        {
            return;
        }

        _throwedObjectId = 0;
        _toRot = _lastToRot;
        _inThrowing = true;
        AmmoReloadTimePauseReset();

        // ThrowDownSide is 1 when the item's side and the facing disagree: a back item
        // (IsFrontPosition false) with the hero looking left gives true and false, so 1.
        bool isRight = !_currentThrowingItem.IsFrontPosition;
        bool lookToRight = !_isLookToLeft;
        float sideValue = 0f;
        if (isRight && !lookToRight || !isRight && lookToRight)
        {
            sideValue = 1f;
        }

        Anim.SetFloat(_animParamThrowDownSideValue, sideValue);
        AnimationDisableAll();
        AnimationThrowDown();
    }

    public void OnThrowEnd()
    {
        _inThrowing = false;
    }

    /// <summary>
    /// Records the item's id, spawns the held weapon at ThrowItemPlace and removes the item;
    /// SetActive(false) hides it at once, since Destroy only takes effect at the end of the frame.
    /// </summary>
    public void OnThrowTakeObject()
    {
        if (_currentThrowingItem == null)
        {
            return;
        }

        SoundThrowTake();
        _throwedObjectId = _currentThrowingItem.ItemObjectId;
        _currentWeapon = _controller.GenerateHeroWeaponBarchar(ThrowItemPlace);

        _currentThrowingItem.gameObject.SetActive(false);
        Destroy(_currentThrowingItem.gameObject);
    }

    /// <summary>
    /// Launches the weapon created in OnThrowFlyObject's partner OnThrowTakeObject along the facing
    /// (x of -1 or 1), marks it as collided and drops the reference.
    /// </summary>
    public void OnThrowFlyObject()
    {
        SoundThrowFly();
        AmmoReloadTimePauseReset();
        _controller.CameraLogic.ShakeThrowDo();
        _controller.GenerateSetHeroWeaponPlacer(_currentWeapon.TransformObject);
        _currentWeapon.MoveDirection(new Vector3((_isLookToLeft ? -1 : 1), 0f, 0f));
        _currentWeapon.SetAsCollided();
        _currentWeapon = null;
    }

    /// <summary>
    /// Mounting needs ground, an overlapped machine and no other busy state. It clears camera
    /// offsets, places the hero on the machine, switches the panel and hands all further input to
    /// the machine.
    /// </summary>
    void ClimbToMachineDo()
    {
        if (_inClimbToMachine)
        {
            return;
        }
        if (_inThrowing)
        {
            return;
        }
        if (_inFire)
        {
            return;
        }
        if (_heroTimbledNow)
        {
            return;
        }
        if (_currentMachine == null)
        {
            return;
        }
        if (!HasEarthUnderLegs())
        {
            return;
        }

        _inClimbToMachine = true;

        _targetOffsetX = 0f;
        _targetOffsetY = 0f;
        AnimationClimbToMachine();
        LookFar();
        _controller.HeroPlaceToMachine(_currentMachine);
        _controller.PanelAction.SetControlToMachine();
        _controlledObject = _currentMachine;
        _currentMachine.HeroUsing();
    }

    /// <summary>
    /// Returns input to the hero, places him back through HeroPlaceHome and restores the hero
    /// control panel.
    /// </summary>
    public void OnClimbToMachineEnd()
    {
        _controlledObject = this;
        _controller.HeroPlaceHome();
        _inClimbToMachine = false;
        _controller.PanelAction.SetControlToHero();
    }

    /// <summary>
    /// Needs ground and no busy state. With no ammo, it plays the empty click at most once per 0.3
    /// s and clears _inFire at once. Otherwise it spends a bullet, and _inFire stays set until
    /// DoUpdate's 0.3 s timer ends.
    /// </summary>
    public void Fire()
    {
        if (_inThrowing)
        {
            return;
        }
        if (_inClimbToMachine)
        {
            return;
        }
        if (_inFire)
        {
            return;
        }
        if (_heroTimbledNow)
        {
            return;
        }
        if (!HasEarthUnderLegs())
        {
            return;
        }
        _toRot = _lastToRot;

        _inFire = true;
        AmmoReloadTimePauseReset();

        if (_ammoCount <= 0)
        {
            if (_fireEmptyPauseTime > 0)
            {
                _inFire = false;
                return;
            }
            _fireEmptyPauseTime = 0.3f;

            SoundAmmoEmpty();
            SpriteAmmoEmpty.EventShow();
            _inFire = false;
            return;
        }

        _fireEmptyPauseTime = 0f;

        AnimationFire();
        _ammoCount -= 1;
        AmmoShowCurrentOnPanel();
        SoundFire();

        // Facing right and looking up gives an origin of (x + 0.7, y + 1.3) and a direction of (1,
        // 1, 0) normalized to about (0.707, 0.707, 0). The origin z is the fixed 0.2 or -0.2, not
        // an offset from the hero's z.
        float fireDirX = _isLookToLeft ? -0.7f : 0.7f;
        float fireDirY = 0.9f + (_vertLookAt == HeroLookVert.UP ? +0.4f : _vertLookAt == HeroLookVert.DOWN ? -0.4f : 0f);
        float fireDirZ = _isLookToLeft ? 0.2f : -0.2f;

        _controller.HeroFire(
            new Vector3(GetX() + fireDirX, GetY() + fireDirY, fireDirZ), 
            new Vector3((_isLookToLeft ? -1 : 1), (_vertLookAt == HeroLookVert.UP ? 1 : _vertLookAt == HeroLookVert.DOWN ? -1 : 0), 0).normalized,
            _fireRange,
            _vertLookAt,
            _isLookToLeft
        );
    }

    public bool HeroCanAction()
    {
        return HasEarthUnderLegs();
    }

    public bool HeroInDoorMoving()
    {
        return _inDoorMoving;
    }

    /// <summary>
    /// Starts the two-phase door walk that MoveDoorUpdateDo drives. Hits are re-enabled, X will
    /// slide from the current local X to the door's hero position, and the hero turns away while
    /// the run animation plays.
    /// </summary>
    public void MoveInDoor(System.Action<DoorLogic> callback, DoorLogic currentDoor, DoorLogic nextDoor)
    {
        AnimationStanding();
        StartBoomable();

        _inDoorMoving = true;
        _heroMovingInDoor = true;
        _heroMoveDoorCallbackFn = callback;
        _heroMoveDoorNextDoor = nextDoor;
        _heroPositionForDoorByZ = 0f;

        _heroDoorPosTargetX = currentDoor.DoorPositionForHero().x;
        _heroDoorPosStartX = base.transform.localPosition.x;
        _heroDoorPosTimerX = 0f;

        _targetOffsetX = 0f;

        AmmoReloadTimePauseReset();
        LookFar();
        AnimationRunning();
    }

    /// <summary>
    /// Only changes facing and animation for the walk out; the outward phase itself starts as soon
    /// as the inward walk flips _heroMovingInDoor.
    /// </summary>
    public void MoveOutDoor()
    {
        _heroMovingInDoor = false;

        AmmoReloadTimePauseReset();
        LookNear();
        AnimationRunning();
    }

    /// <summary>
    /// Inward phase: z rises and X slides; on reaching full depth the flag flips before the
    /// callback, so the following ticks already walk back out. Outward phase: z falls to 0, door
    /// mode ends and the 0.5 s grace period starts.
    /// </summary>
    void MoveDoorUpdateDo()
    {
        if (!_inDoorMoving)
        {
            return;
        }

        if (_heroMovingInDoor)
        {
            _heroPositionForDoorByZ += _heroMoveInDoorSpeed * Time.deltaTime;
            SetZ(_heroPositionForDoorByZ > _heroPositionForDoorMax ? _heroPositionForDoorMax : _heroPositionForDoorByZ);

            _heroDoorPosTimerX += Time.deltaTime;
            SetX(Mathf.Lerp(_heroDoorPosStartX, _heroDoorPosTargetX, _heroDoorPosTimerX));

            if (_heroPositionForDoorByZ >= _heroPositionForDoorMax)
            {
                _heroPositionForDoorByZ = _heroPositionForDoorMax;
                _heroMovingInDoor = false;
                if(_heroMoveDoorCallbackFn!=null)
                {
                    _heroMoveDoorCallbackFn(_heroMoveDoorNextDoor);
                }
            }
        }
        else
        {
            _heroPositionForDoorByZ -= _heroMoveInDoorSpeed * Time.deltaTime;
            SetZ(_heroPositionForDoorByZ < 0 ? 0 : _heroPositionForDoorByZ);

            if (_heroPositionForDoorByZ <= 0)
            {
                _heroPositionForDoorByZ = 0;
                _heroMovingInDoor = true;
                _inDoorMoving = false;
                _timeToAlive = _timeToAliveTotal;
            }
        }
        // While door walking, all three "_Faraway" values track the hero's local z.
        _farAwayMat.SetFloat("_Faraway", base.transform.localPosition.z);
        _farAwayGunMat.SetFloat("_Faraway", base.transform.localPosition.z);
        _farAwayHatMat.SetFloat("_Faraway", base.transform.localPosition.z);
    }

    void AmmoReloadBreak()
    {
        AmmoReloadTimePauseReset();
        Anim.SetBool(_animParamReload, false);
    }

    /// <summary>
    /// Restarts the 0.5 s idle wait before reloading and cancels any reload in progress; running,
    /// looking, jumping, throwing, firing and falling call it.
    /// </summary>
    void AmmoReloadTimePauseReset()
    {
        _ammoTimePauseBeforeReloadCurrent = 0f;
        _ammoReloadTimeCurrent = _ammoReloadTime;
        _ammoReloadFullCompleted = false;
        _ammoReloadDoing = false;
    }

    /// <summary>
    /// When full, it only returns to standing if the last AmmoTake set the completion flag.
    /// Otherwise, after 0.5 s of idle it starts the reload animation, and _ammoReloadDoing stays
    /// set while AmmoTake adds bullets one by one.
    /// </summary>
    void AmmoReloadUpdate()
    {
        if (_ammoCount >= AmmoTotalMax)
        {
            if (_ammoReloadFullCompleted)
            {
                AnimationStanding();
                _ammoReloadFullCompleted = false;
                _ammoReloadDoing = false;
            }
            return;
        }

        if (_ammoReloadDoing)
        {
            return;
        }

        _ammoTimePauseBeforeReloadCurrent += Time.deltaTime;

        if (_ammoTimePauseBeforeReloadCurrent >= _ammoTimePauseBeforeReloadTotal)
        {
            _ammoReloadTimeCurrent = 0f;
            AmmoReloadDo();
        }

    }

    void AmmoReloadDo()
    {
        if (_ammoCount >= AmmoTotalMax)
        {
            return;
        }
        _ammoReloadDoing = true;
        AnimationReload();
    }

    /// <summary>
    /// Clamps the count into 1..AmmoTotalMax, so a call at the max stays at the max; reaching the
    /// max flags the reload as complete.
    /// </summary>
    public void AmmoTake()
    {
        _ammoCount++;
        _ammoCount = _ammoCount < 1 ? 1 : _ammoCount > AmmoTotalMax ? AmmoTotalMax : _ammoCount;
        if (_ammoCount >= AmmoTotalMax)
        {
            _ammoReloadFullCompleted = true;
        }

        SoundAmmoReload();
        SpriteAmmoReload.EventShow();

        AmmoShowCurrentOnPanel();
    }

    void AmmoShowCurrentOnPanel()
    {
        _controller.HeroAmmoShow(_ammoCount);
    }

    /// <summary>
    /// _lastToRot keeps the last side facing (plus or minus 90 degrees) for restoring after looks;
    /// _toRot is the current target. Each tick Slerp covers 0.4 of the remaining turn, so a 180
    /// degree turn leaves 108 and then 64.8 degrees.
    /// </summary>
    Quaternion _lastToRot = Quaternion.AngleAxis(90f, new Vector3(0f, 1f, 0f));
    Quaternion _toRot = Quaternion.AngleAxis(90f, new Vector3(0f, 1f, 0f));
    float _rotateSpeed = 0.4f;
    void DoRotateDo()
    {
        Quaternion rot = RotateObject.transform.rotation;
        Quaternion rotWanna = Quaternion.Slerp(rot, _toRot, _rotateSpeed);
        RotateObject.transform.eulerAngles = new Vector3(rot.eulerAngles.x, rotWanna.eulerAngles.y, rot.eulerAngles.z);
    }

    /// <summary>
    /// Applies the target yaw instantly instead of easing, keeping X and Z.
    /// </summary>
    void DoRotateMoment()
    {
        Quaternion rot = RotateObject.transform.rotation;
        RotateObject.transform.eulerAngles = new Vector3(rot.eulerAngles.x, _toRot.eulerAngles.y, rot.eulerAngles.z);
    }

    // heroCanBoomable
    float _timeBoomableTotal = 3f;
    /// <summary>
    /// While immune, it counts down and feeds the remaining seconds into "_Faraway" on the body and
    /// gun; at 0, StartBoomable re-enables hits.
    /// </summary>
    void DoBoomableUpdate()
    {
        if (_heroCanBoomable)
        {
            return;
        }

        _timeBoomable -= Time.deltaTime;
        _farAwayMat.SetFloat("_Faraway", _timeBoomable);
        _farAwayGunMat.SetFloat("_Faraway", _timeBoomable);

        if (_timeBoomable <= 0)
        {
            StartBoomable();
        }
    }

    void DoTimeToAliveUpdate()
    {
        if (_timeToAlive > 0)
        {
            _timeToAlive -= Time.deltaTime;
        }
    }

    public void DoControlledUpdate()
    {
    }

    /// <summary>
    /// Timers always tick. While mounted, only rotation and the door walk update, and the body
    /// simulation is skipped.
    /// </summary>
    public void DoUpdate()
    {
        DoBoomableUpdate();
        DoTimeToAliveUpdate();

        if (_inClimbToMachine)
        {
            DoRotateDo();
            MoveDoorUpdateDo();
            return;
        }

        if (!_heroTimbledNow)
        {
            CreatureHeroUpdate(true);
        }
        else
        {
            // While hanging, the hero follows the timbler's movement delta: a timbler moving from
            // (3, 5) to (3.2, 5.1) moves him by +0.2, +0.1. A collision in that frame drops him.
            if (_timblerObject != null)
            {
                Vector3 timblerHandPos = _timblerObject.GetPosition();
                Vector3 posAdd = timblerHandPos - _timbleHandLastPos;
                _timbleHandLastPos = timblerHandPos;
                MoveRelativeX(posAdd.x);
                MoveRelativeY(posAdd.y);
            }

            CreatureHeroUpdate(false);

            if (GetFrameCollided())
            {
                TimblerUnHand();
            }

        }

        if (GetFrameFalledOnGround())
        {
            SoundFalledDown();
        }

        DoRotateDo(); // rotate


        MoveDoorUpdateDo();

        // Once the game has ended, the body still moves and rotates, but firing, reload and
        // animation logic stop.
        if (_controller.IsGameEnd())
        {
            return;
        }

        if (_inFire)
        {
            _fireTime += Time.deltaTime;
            if (_fireTime >= _fireTimeTotal)
            {
                _fireTime = 0f;
                _inFire = false;
            }
        }

        // The door walk and hanging skip reload and frame-flag animation; hanging also zeroes the
        // camera X offset.
        if (_inDoorMoving)
        {
            return;
        }

        if (_heroTimbledNow)
        {
            _targetOffsetX = 0;
            return;
        }

        AmmoReloadUpdate();

        var currentFrame = GetFrameFlags();
        // On a change of frame flags, each set flag starts its animation once; climbing also plays
        // its sound, falling resets the reload wait, and leaving the run state zeroes the camera X
        // offset.
        if (currentFrame != _lastFramesFlags)
        {
            if (FlagsHelper.IsSet(currentFrame, CreatureManFrame.CLIMB))
            {
                AnimationClimb();
                SoundClimb();
            }
            // Standing is chosen only for an exact IDLE frame and never while a reload animation
            // is running.
            if (currentFrame == CreatureManFrame.IDLE && !_ammoReloadDoing && !_inClimbToMachine)
            {
                AnimationStanding();
            }
            if (FlagsHelper.IsSet(currentFrame, CreatureManFrame.RUN))
            {
                AnimationRunning();
            }
            else
            {
                _targetOffsetX = 0;
            }
            if (FlagsHelper.IsSet(currentFrame, CreatureManFrame.JUMP))
            {
                AnimationJump();
            }
            if (FlagsHelper.IsSet(currentFrame, CreatureManFrame.FALL))
            {
                AnimationFall();
                AmmoReloadTimePauseReset();
            }
        }
        else
        {
            // no changing
            if (_lastFramesFlags == CreatureManFrame.IDLE)
            {
                // With unchanged flags the current animation is re-asserted; the idempotent
                // setters make this cheap.
                if (!_ammoReloadDoing && !_inClimbToMachine)
                {
                    AnimationStanding();
                }
            }
            else if (FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.FALL))
            {
                AnimationFall();
                AmmoReloadTimePauseReset();
            }
            else
            {
                if (FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.CLIMB))
                {
                    AnimationClimb();
                }
                if (FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.RUN))
                {
                    AnimationRunning();
                    if (_isHorDirectionChanged)
                    {
                        _targetOffsetX = 0;
                    }
                    else
                    {
                        // The offset is grown as a magnitude and then signed by facing; with a
                        // 0.02 s step it gains 0.072 per tick and caps at 2 after about 28 ticks.
                        _targetOffsetX = _targetOffsetX < 0 ? _targetOffsetX * -1 : _targetOffsetX;
                        _targetOffsetX = (_targetOffsetX + _targetOffsetSpeedX * Time.deltaTime);
                        _targetOffsetX = _targetOffsetX > _maxTargetOffsetX ? _maxTargetOffsetX : _targetOffsetX;
                        _targetOffsetX = _targetOffsetX * (_isLookToLeft ? -1 : 1);
                    }
                }
                if (FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.JUMP))
                {
                    AnimationJump();
                }
            }
        }

        _lastFramesFlags = currentFrame;
    }

    /// <summary>
    /// Needs ground. A door has priority over a throwable item, which has priority over a machine.
    /// A closed door is opened, and the key sprite shows when Open returns true. An opened exit
    /// door starts the exit walk, and any other passable door also opens its paired DoorForMove
    /// before the walk.
    /// </summary>
    public void DoAction()
    {
        if (HeroCanAction())
        {
            var door = GetCurrentDoor();
            if (door != null)
            {
                if (!door.IsOpened)
                {
                    var needKey = door.Open(_controller, true);
                    if (needKey)
                    {
                        SpriteDoorNeedKey.EventShow();
                    }
                    LookFar();
                }
                else
                {
                    if (door.IsExit && door.IsOpened)
                    {
                        MoveInDoor(_controller.HeroDoorMovedInExit, door, null);
                    }
                    else if (door.CanCame() && door.IsOpened)
                    {
                        door.DoorForMove.Open(_controller, false);
                        MoveInDoor(_controller.HeroDoorMovedIn, door, door.DoorForMove);
                    }
                }
            }
            else
            {
                // Only items with a positive ItemObjectId can be thrown.
                if (_currentThrowingItem != null && _currentThrowingItem.ItemObjectId > 0)
                {
                    ThrowDown();
                }
                else
                {
                    if (_currentMachine != null)
                    {
                        ClimbToMachineDo();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inside FixedUpdate Unity's Time.deltaTime returns the fixed step, so every timer in this
    /// class advances per physics tick.
    /// </summary>
    void FixedUpdate()
    {
        if (_controller.IsGameNotUpdating())
        {
            return;
        }

        _fireEmptyPauseTime -= Time.deltaTime;
        _fireEmptyPauseTime = _fireEmptyPauseTime <= 0 ? 0 : _fireEmptyPauseTime;

       // The jump lockout ends after InputDelayTotal seconds, or sooner once the legacy "Jump"
       // input axis reads 0.
       if (!_canControlJump)
        {
            _inputDelay -= Time.deltaTime;
            if (_inputDelay <= 0)
            {
                _canControlJump = true;
                _inputDelay = InputDelayTotal;
            }
        }

        if (!_canControlJump && Input.GetAxisRaw("Jump") == 0)
        {
            _canControlJump = true;
        }

        // Input is routed to the controlled object only while the hero may move and is not walking
        // through a door; one-shot flags are cleared either way.
        if (_heroCanMove && !HeroInDoorMoving())
        {
            _controlledObject.BeforeControlsDo();
            MobileMoveLogic2();
        }


        MobileMoveEndLogic2();
        DoUpdate();
        _controlledObject.DoControlledUpdate();
        _camera.UpdateCameraPos(GetTargetToHero(), true);
        EndUpdate();
    }

    const float InputDelayTotal = 1.5f;
    /// <summary>
    /// Overwritten with InputDelayTotal on every successful jump before it is counted down.
    /// </summary>
    float _inputDelay = 999f;
    bool _canControlJump = true;

    /// <summary>
    /// Set and cleared by MobileEventWorkLogic2. Direction and fire flags last until the button is
    /// released; jump and action are consumed every tick, and fire is also cleared each tick while
    /// IsFireButtonAlwaysDoing returns false.
    /// </summary>
    bool _mcFlag_Fire = false;
    bool _mcFlag_Left = false;
    bool _mcFlag_Right = false;
    bool _mcFlag_Up = false;
    bool _mcFlag_Down = false;
    bool _mcFlag_Jump= false;
    bool _mcFlag_Action= false;
    /// <summary>
    /// Returning false makes fire a single press for the hero, because MobileMoveEndLogic2 then
    /// clears the fire flag every tick.
    /// </summary>
    public bool IsFireButtonAlwaysDoing()
    {
        return false;
    }

    /// <summary>
    /// Direction flags can all apply in one tick. Jump excludes fire and action that tick, fire
    /// excludes action, and action only runs with neither horizontal button held.
    /// </summary>
    void MobileMoveLogic2()
    {
        if (_mcFlag_Left)
        {
            _controlledObject.RunLeft();
        }
        if (_mcFlag_Right)
        {
            _controlledObject.RunRight();
        }
        if (_mcFlag_Up)
        {
            _controlledObject.LookUp();
        }
        if (_mcFlag_Down)
        {
            _controlledObject.LookDown();
        }
        if (_mcFlag_Jump && _canControlJump)
        {
            _controlledObject.Jump();
        }
        else
        {
            if (_mcFlag_Fire)
            {
                _controlledObject.Fire();
            }
            else
            {
                if (_mcFlag_Action && !_mcFlag_Right && !_mcFlag_Left)
                {
                    _controlledObject.DoAction();
                }
            }
        }

    }

    void MobileMoveEndLogic2()
    {
        if (!_controlledObject.IsFireButtonAlwaysDoing())
        {
            _mcFlag_Fire = false;
        }

        _mcFlag_Jump = false;
        _mcFlag_Action = false;
    }

    /// <summary>
    /// Press and release share MobileEventWorkLogic2 and differ only in the value stored.
    /// </summary>
    public void MobileEventLogic2(int btnActionIndex)
    {
        MobileEventWorkLogic2(btnActionIndex, true);
    }
    
    public void MobileEventOffLogic2(int btnActionIndex)
    {
        MobileEventWorkLogic2(btnActionIndex, false);
    }

    void MobileEventWorkLogic2(int btnActionIndex, bool isSet)
    {
        // The index is cast to MobilControlButtonActionType; values that match no case are
        // ignored.
        switch ((MobilControlButtonActionType)btnActionIndex)
        {
            case MobilControlButtonActionType.ACTION_UP:
                {
                    _mcFlag_Up= isSet;
                    break;
                }
            case MobilControlButtonActionType.ACTION_RIGHT:
                {
                    _mcFlag_Right = isSet;
                    break;
                }
            case MobilControlButtonActionType.ACTION_DOWN:
                {
                    _mcFlag_Down = isSet;
                    break;
                }
            case MobilControlButtonActionType.ACTION_LEFT:
                {
                    _mcFlag_Left = isSet;
                    break;
                }
            case MobilControlButtonActionType.ACTION_FIRE:
                {
                    _mcFlag_Fire = isSet;
                    break;
                }
            case MobilControlButtonActionType.ACTION_JUMP:
                {
                    _mcFlag_Jump = isSet;
                    break;
                }
            case MobilControlButtonActionType.ACTION_DO:
                {
                    _mcFlag_Action = isSet;
                    break;
                }
        }
    }

 
}

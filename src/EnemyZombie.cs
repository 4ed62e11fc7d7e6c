/*
 * An enemy that walks between a list of x positions, can chase the hero, takes damage and bursts
 * into meat when it dies. Init must be called first to store the controller and hero and to set up
 * the CreatureMan body. DoUpdate runs only while the hero reports the zombie as near: it records
 * the distance to the current target, runs CreatureUpdate and the hit blink, and then, unless the
 * game has ended, lets AimToHeroUpdate swap the target for the hero's x, RouteLogicDo choose
 * targets and move, and RouteCheckIfFinished snap onto a reached target. A frame collision makes
 * the next RouteLogicDo jump to the next route point and delays pursuit.
 */
using System.Collections.Generic;
using UnityEngine;
using IxradexFramework.Helpers;
using IxradexFramework.Maths;
using System.Linq;

public class EnemyZombie : CreatureMan, IEnemy
{
    private LevelController _controller;
    /// <summary>
    /// Starts at the balance value; each HeroBoom takes one away, and reaching 0 kills the zombie.
    /// </summary>
    private int Health = LevelBalance.Enemies.ZombieLives;

    public Animator Anim;
    private Hero _hero;
    private CreatureManFrame _lastFramesFlags;
    private readonly float _moveSpeed = LevelBalance.Enemies.ZombieSpeed;
    private bool _isLookToLeft = false;
    private HeartsDropperLogic _heartDropper;
    private int _heartDropperIndex = -1;
    private int _animParamStopping;
    private int _animParamRunning;

    private float _blinkValue = 0f;
    private float _blinkSpeed = 1f;
    public Renderer MaterialForBlink;

    private readonly int _layerPlatformMask = LevelDatas.LayerMasks.Colliders;
    private const float RouteMinimalDistance = 0.03f;
    /// <summary>
    /// Only PositionX of each entry is used; targets are visited in list order and wrap around
    /// after the last one.
    /// </summary>
    public List<CreatureZombieRoute> Routes = new List<CreatureZombieRoute>();
    private CreatureZombieRoute _routeCurrent;
    private CreatureZombieRoute _lastRouteCurrent;
    private int _routeIndex = 0;
    private int _routeNextIndex = 0;
    /// <summary>
    /// Set after a frame collision so that the next RouteLogicDo switches to the next route point
    /// at once.
    /// </summary>
    private bool _inPlatformBreak = false;

    public bool RandomChangeRoute = false;
    private const float RandomTimeTotal = 2f;
    private float _randomTime = 0f;

    /// <summary>
    /// Starts high so the first AimToHeroUpdate check runs at once; after a chase starts, it counts
    /// back up to 3 seconds.
    /// </summary>
    private float _routePursuitTime = 9999f;
    private const float RoutePursuitTimeTotal = 3f;
    private float _routeOldDistance = 0f;
    private readonly int _layerMaskHero = LevelDatas.LayerMasks.Hero;
    private float _pursuitDistance = 8f;
    public bool PursuitHero;
    private bool _inPursuit = false;
    private const float _fixadeUpdateDelayTotal = 0.3f;
    /// <summary>
    /// Starts above 0.3 so the first line-of-sight test isn't delayed.
    /// </summary>
    private float _fixadeUpdateDelay = 999f;

    private Quaternion _toRot = Quaternion.AngleAxis(90, new Vector3(0f, 1f, 0f));
    private float _rotateSpeed = 0.1f;

    public void Init(LevelController controller, bool fromGenerator)
    {
        _controller = controller;
        _hero = _controller.HeroLogic;

        Alive = true;
        var width = 0.8f;
        var height = 1.3f;
        var weight = 8f;
        
        InitCreatureMan(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, width, height, weight);
        _lastFramesFlags = CreatureManFrame.IDLE;

        SetLegsOffsets(width / 2f);

        InitAnimations();
    }

    public EnemyTypes GetEnemyType()
    {
        return EnemyTypes.Zombie;
    }

    public void OnHeroTouch()
    {
    }

    public void OnHeroTouchDamaged()
    {
    }

    public void SetHeartDropper(HeartsDropperLogic dropper, int index)
    {
        _heartDropper = dropper;
        _heartDropperIndex = index;
    }

    private void TalkToHeartDropperOnDie()
    {
        if (_heartDropper != null)
        {
            _heartDropper.OnEnemyDie(_heartDropperIndex);
        }
    }

    public List<Vector3> GetRoutes()
    {
        // Route points become positions at the zombie's current y and z, because only x is stored.
        return Routes.Select(s => 
            new Vector3(s.PositionX, transform.localPosition.y, transform.localPosition.z)).ToList();
    }

    public void SetRoutes(List<Vector3> routes)
    {
        Routes = routes.Select(s => new CreatureZombieRoute(s.x)).ToList();
    }

    public void AnimationDoing()
    {
        Anim.enabled = true;
    }

    public void AnimationStop()
    {
        Anim.enabled = false;
    }

    private void InitAnimations()
    {
        _animParamStopping = Animator.StringToHash("Stopping");
        _animParamRunning = Animator.StringToHash("Running");
    }

    private void AnimationStanding()
    {
        // The flags are written only when they change, so calling this every frame doesn't keep
        // resetting the Animator.
        if (Anim.GetBool(_animParamStopping))
        {
            return;
        }

        Anim.SetBool(_animParamRunning, false);
        Anim.SetBool(_animParamStopping, true);
    }

    private void AnimationRunning()
    {
        if (Anim.GetBool(_animParamRunning))
        {
            return;
        }

        Anim.SetBool(_animParamStopping, false);
        Anim.SetBool(_animParamRunning, true);
    }

    private void Die()
    {
        Alive = false;

        var position = transform.localPosition;
        position.y += GetHeight() / 2f;
        // Four pieces leave from mid-height, going up-right, up-left, right and left; the brain
        // leaves from the top, pointing away from the hero.
        _controller.GenerateEnemyMeat(position, new Vector3(.5f, 1f, 0f), 1f);
        _controller.GenerateEnemyMeat(position, new Vector3(-.5f, 1f, 0f), 1f);
        _controller.GenerateEnemyMeat(position, new Vector3(1f, 0f, 0f), 1f);
        _controller.GenerateEnemyMeat(position, new Vector3(-1f, 0f, 0f), 1f);

        var position2 = transform.localPosition;
        position2.y += GetHeight();
        var direction = transform.localPosition - _controller.HeroLogic.transform.localPosition;
        direction = direction.normalized;
        _controller.GenerateEnemyMeatBrain(position2, direction, 1f);

        TalkToHeartDropperOnDie();
        

        Destroy(gameObject);
    }

    private void Blink()
    {
        // The blink value then falls by 1 per second, so the blink fades over 0.8 seconds.
        _blinkValue = 0.8f;
    }

    private void UpdateBlink()
    {
        if (_blinkValue > 0f)
        {
            _blinkValue -= _blinkSpeed * Time.deltaTime;
            MaterialForBlink.material.SetFloat("_BoomBlink", _blinkValue);
        }
    }

    public void HeroBoom()
    {
        if (!Alive)
        {
            return;
        }
        Health--;
        Blink();
        // If ZombieLives were 3, the first two hits would blink and play the hurt sound, and the
        // third would kill.
        if (Health <= 0)
        {
            OnDie();
            return;
        }

        _controller.GetSoundController().SoundEnemyZombieHurt();
    }

    private void OnDie()
    {
        Health = 0;
        Die();

        _controller.GetSoundController().SoundEnemyZombieDie();
    }

    public void HeroWeaponBoom(int weaponId)
    {
        // Any weapon kills at once, whatever its id and however much health is left.
        OnDie();
    }

    private void RunRight()
    {
        _isLookToLeft = false;
        // Only the target rotation changes here; DoRotateDo eases the body toward it over the
        // following frames.
        _toRot = Quaternion.AngleAxis(90, new Vector3(0f, 1f, 0f));
    }

    private void RunLeft()
    {
        _isLookToLeft = true;
        _toRot = Quaternion.AngleAxis(-90, new Vector3(0f, 1f, 0f));
    }

    public void EndUpdate()
    {
    }

    private void RouteCheckLookDirection(float dir)
    {
        // A difference of zero leaves the facing unchanged.
        if (dir > 0f)
        {
            RunRight();
        }

        if (dir < 0f)
        {
            RunLeft();
        }
    }

    private void RouteLogicDo()
    {
        if (Routes.Count == 0)
            return;

        var myPosition = transform.localPosition;
        float x = 0f;

        if (_inPlatformBreak)
        {
            // Drops whatever was left of the current target and heads for the next point in order.
            _routeIndex = _routeNextIndex;
            _routeIndex = _routeIndex < 0 ? Routes.Count - 1 : _routeIndex;

            _routeCurrent = Routes[_routeIndex];
            _lastRouteCurrent = _routeCurrent;
            if (_routeCurrent == null)
            {
                _routeIndex = 0;
                _routeCurrent = Routes[_routeIndex];
                _lastRouteCurrent = _routeCurrent;
            }

            RouteSaveOldDistance();
            _inPlatformBreak = false;

            x = _routeCurrent.PositionX - myPosition.x;
            RouteCheckLookDirection(x);
        }

        if (RandomChangeRoute && !_inPursuit)
        {
            _randomTime += Time.deltaTime;
            if (_randomTime >= RandomTimeTotal)
            {
                _randomTime = 0f;

                // These are the neighbours of the pending index, wrapping at both ends; with two
                // routes and a pending index of 0 both would be 1, so right moves one step further
                // to 0.
                int left = (_routeNextIndex > 0) ? _routeNextIndex - 1 : Routes.Count - 1;
                int right = (_routeNextIndex + 1 >= Routes.Count) ? 0 : _routeNextIndex + 1;
                right = (right == left) ? ((right + 1 >= Routes.Count) ? 0 : right + 1) : right;
                _routeNextIndex = MathHelpers.Random(left, right);
                // Clearing the target makes the block below take the new index in this same frame.
                _routeCurrent = null;
            }
        }

        if (_routeCurrent == null)
        {
            _randomTime = 0f;

            _routeIndex = _routeNextIndex;

            _routeCurrent = Routes[_routeIndex];
            _lastRouteCurrent = _routeCurrent;
            if (_routeCurrent == null)
            {
                _routeIndex = 0;
                _routeCurrent = Routes[_routeIndex];
                _lastRouteCurrent = _routeCurrent;
            }

            RouteSaveOldDistance();
            // The pending index moves on after each pick, so without random changes three points
            // are visited in the order 0, 1, 2, 0.
            _routeNextIndex = (_routeNextIndex + 1 >= Routes.Count) ? 0 : _routeNextIndex + 1;
            
            x = _routeCurrent.PositionX - myPosition.x;
            RouteCheckLookDirection(x);
        }
        else
        {
            x = _routeCurrent.PositionX - myPosition.x;
        }

        // 0 or 1 or -1
        x = x > 0f ? 1 : x < 0f ? -1 : 0;

        // !!!!!!! CHECK IF PLATFORM EMPTY !!!!!
        if (PursuitHero)
        {
            // Probes a vertical line from half a width ahead, at mid-height, down to 0.3 below the
            // feet; if no platform is there, the zombie stops, drops its target and resets the
            // pursuit timer, so it waits 3 seconds before chasing again.
            var checkPos1 = gameObject.transform.localPosition;
            checkPos1.x += x * GetWidth() / 2f;
            checkPos1.y += GetHeight() / 2f;
            var checkPos2 = checkPos1;
            checkPos2.y -= (GetHeight() / 2f) + 0.3f;
            RaycastHit hit;
            if (!Physics.Linecast(checkPos1, checkPos2, out hit, _layerPlatformMask))
            {
                x = 0f;
                _routeCurrent = null;
                _routePursuitTime = 0f;
            }
        }

        MoveX(x * _moveSpeed);
    }

    private void RouteSaveOldDistance()
    {
        if (_routeCurrent == null)
        {
            return;
        }

        float myPositionX = transform.localPosition.x;
        // This absolute distance to the target is what RouteCheckIfFinished later compares
        // against.
        _routeOldDistance = myPositionX - _routeCurrent.PositionX;
        if (_routeOldDistance < 0f)
            _routeOldDistance *= -1f;
    }

    private void RouteCheckIfFinished()
    {
        if (_routeCurrent == null)
        {
            return;
        }

        float myPosition = transform.localPosition.x;
        float distance = myPosition - _routeCurrent.PositionX;
        if (distance < 0f)
            distance *= -1f;

        // Example: the target is 5.0 and the recorded distance is 0.04, at 4.96. Ending at 5.02 is
        // within 0.03, and ending at 5.05 is 0.05, farther than recorded, so in both cases the
        // zombie snaps to 5.0 and its target is cleared.
        if (distance <= RouteMinimalDistance)
        {
            SetX(_routeCurrent.PositionX);
            _routeCurrent = null;
            _inPursuit = false;
            _randomTime = 0f;
        }
        else if (distance > _routeOldDistance)
        {
            SetX(_routeCurrent.PositionX);
            _routeCurrent = null;
            _inPursuit = false;
            _randomTime = 0f;
        }
    }

    private void RouteByDie()
    {
    }

    private void AimToHeroUpdate()
    {
        if (!PursuitHero)
            return;

        _routePursuitTime += Time.deltaTime;
        if (_routePursuitTime < RoutePursuitTimeTotal)
            return;
        // The timer is clamped so the check keeps running every frame after the wait, rather than
        // the timer growing without end.
        _routePursuitTime = RoutePursuitTimeTotal;

        var myPoint = gameObject.transform.position;
        myPoint.y += GetHeight() / 2f;
        var heroPoint = _hero.transform.position;
        // The hero must be within 8 units measured without z and within 2 units vertically, and
        // the line-of-sight test runs at most once every 0.3 seconds.
        if (VectorHelpers.Vector3DistanceWithoutZ(myPoint, heroPoint) <= _pursuitDistance)
        {
            var yDif = myPoint.y - heroPoint.y;
            if (yDif > 2f || yDif < -2f)
            {
                return;
            }

            _fixadeUpdateDelay += Time.deltaTime;
            if (_fixadeUpdateDelay < _fixadeUpdateDelayTotal)
            {
                return;
            }

            _fixadeUpdateDelay = 0f;

            var layerColliderMask = LevelDatas.LayerMasks.Colliders | LevelDatas.LayerMasks.Hero;
            RaycastHit hit;

            // Casts 8 units toward the hero at mid-height against colliders and the hero; if the
            // first hit is on the Colliders layer, a wall blocks the view and no chase starts.
            if (myPoint.x-heroPoint.x > 0f && Physics.Linecast(myPoint, new Vector3(myPoint.x-_pursuitDistance, myPoint.y, myPoint.z), out hit, layerColliderMask))
            {
                if (hit.collider != null && hit.collider.transform.gameObject.layer == LevelDatas.Layers.Colliders)
                {
                    return;
                }
            }

            if (myPoint.x-heroPoint.x < 0f && Physics.Linecast(myPoint, new Vector3(myPoint.x+_pursuitDistance, myPoint.y, myPoint.z), out hit, layerColliderMask))
            {
                if (hit.collider != null && hit.collider.transform.gameObject.layer == LevelDatas.Layers.Colliders)
                {
                    return;
                }
            }

            _routePursuitTime = 0f;

            _randomTime = 0f;
            // The chase target is the hero's x at this moment and isn't updated while the hero
            // moves; the 3-second timer restarts.
            _routeCurrent = new CreatureZombieRoute(_hero.transform.localPosition.x);
            _inPursuit = true;
            RouteSaveOldDistance();
            RouteCheckLookDirection(_routeCurrent.PositionX - gameObject.transform.localPosition.x);
        }
    }

    private void DoRotateDo()
    {
        var rot = transform.rotation;
        // A factor of 0.1 turns the body a tenth of the remaining angle each frame, and only
        // around y.
        var rotation = Quaternion.Slerp(rot, _toRot, _rotateSpeed);
        transform.eulerAngles = new Vector3(rot.eulerAngles.x,
          rotation.eulerAngles.y, rot.eulerAngles.z);
    }

    public void DoUpdate()
    {
        // A zombie the hero doesn't report as near runs nothing this frame, not even
        // CreatureUpdate or the blink.
        if (!_hero.IsEnemyNearToLogic(gameObject))
        {
            return;
        }

        // Recorded before CreatureUpdate so RouteCheckIfFinished can tell whether this frame's
        // movement took the zombie farther from its target.
        RouteSaveOldDistance();

        CreatureUpdate();
        UpdateBlink();

        if (!Alive)
        {
            RouteByDie();
            return;
        }

        DoRotateDo();

        if (_controller.IsGameEnd())
        {
            return;
        }

        AimToHeroUpdate();
        RouteLogicDo();
        RouteCheckIfFinished();

        if (GetFrameCollided())
        {
            _inPlatformBreak = true;
            _inPursuit = false;
            // Pursuit is delayed by 2 to 3 seconds: from a timer clamped at 3, taking away 2.5
            // leaves 0.5, so the next aim waits 2.5 seconds.
            _routePursuitTime -= MathHelpers.GetRandomNumber(RandomTimeTotal, RoutePursuitTimeTotal);
        }

        // The running animation is set on every live frame, even when MoveX was given 0.
        AnimationRunning();
    }
}

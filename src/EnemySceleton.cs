/*
 * A skeleton enemy that lies dormant until the hero touches its trigger. It then waits a random
 * delay and rises with a sound, an animation and two flying bones; 1.35 seconds later it starts
 * walking left and right along platforms. DoUpdate is called from outside each frame: it counts
 * down the rise delay, walks the route, runs the creature physics and pins the trigger in place
 * until the skeleton is active. A walk aims at a point 999 units to one side. When a downward
 * probe finds no platform ahead, or the body collides, the route is dropped and the next frame
 * heads the opposite way. Each hero hit costs one life, while HeroWeaponBoom kills at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IxradexFramework.Helpers;

public class EnemySceleton : CreatureMan, IEnemy
{
    /// <summary>
    /// Lives left; each HeroBoom takes one, and reaching zero or below kills the skeleton.
    /// </summary>
    private int Health = LevelBalance.Enemies.SceletonLives;
    private readonly float _moveSpeed = LevelBalance.Enemies.SceletonSpeed;
    public CreatureSceletonDir StartDir;
    public float TimeDelayFrom;
    public float TimeDelayTo;
	/// <summary>
	/// Seconds still to wait between the trigger touch and rising, drawn once in Start from the
	/// TimeDelayFrom to TimeDelayTo range.
	/// </summary>
	private float TimeDelay;

    private LevelController _controller;

    [Space]
    public Animator Anim;

    private Hero _hero;
	public GameObject Trigger;
    public AudioSource Audio;

    private CreatureManFrame _lastFramesFlags;
    private bool _isLookToLeft;

    private int _heartDropperIndex = -1;
    private HeartsDropperLogic _heartDropper;

    private int _animParamFromHell;

    private float _blinkValue;
    private float _blinkSpeed = 1f;
    public Renderer MaterialForBlink;
	/// <summary>
	/// True only during the countdown between the trigger touch and rising.
	/// </summary>
	private bool _inStanding = false;
    /// <summary>
    /// Set on the trigger touch and never cleared, so HeroTouchTrigger acts once and
    /// TriggerUpdateDo stops pinning the trigger.
    /// </summary>
    private bool _inGame;
    /// <summary>
    /// Turns on only once the post-rise wait in PrepareFlyToHero ends; RouteLogicDo does nothing
    /// until then.
    /// </summary>
    private bool _isGoing;
    /// <summary>
    /// World rotation and position of the trigger, captured in InitStartRoute and reapplied every
    /// frame until the skeleton enters play.
    /// </summary>
    private Quaternion _triggerRot;
    private Vector3 _triggerPos;

    // to route
    private bool _isLastRouteDirRight;
    private const float RouteMinimalDistance = 0.03f;
    /// <summary>
    /// Target x of the current walk; null means RouteLogicDo chooses a new target in the opposite
    /// direction on its next run.
    /// </summary>
    private CreatureZombieRoute _routeCurrent;
    private CreatureZombieRoute _lastRouteCurrent;
    private int _routeIndex;
    private int _routeNextIndex;
    private readonly int _layerPlatformMask = LevelDatas.LayerMasks.Colliders;
    private bool _inPlatformBreak = false;    

    // randomness
    private const float RandomTimeTotal = 2f;
    private float _randomTime;
    private const float RoutePursuitTimeTotal = 3f;
    private float _routePursuitTime = 9999f;

	private float _routeOldDistance;

    private Quaternion _toRot = Quaternion.AngleAxis(90, new Vector3(0f, 1f, 0f));
    private float _rotateSpeed = 0.3f;

    void Start()
    {
		// A random delay is drawn only when the range is positive; an empty or inverted range,
		// such as From 2 and To 1, gives no delay.
		TimeDelay = TimeDelayTo - TimeDelayFrom > 0 ? MathHelpers.GetRandomNumber(TimeDelayFrom, TimeDelayTo) : 0;
    }

    public void Init(LevelController controller, bool fromGenerator)
    {
        this._controller = controller;

        // Stays on this layer while dormant; StandingFromHellDo moves it to the enemy layer when
        // it rises.
        gameObject.layer = LevelDatas.Layers.IgonreColliders;

        _hero = _controller.HeroLogic;

        Alive = true;

        float width = 0.8f;
        float height = 1.3f;
        float weight = 8f;

        InitCreatureMan(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, width, height, weight);

        this._lastFramesFlags = CreatureManFrame.IDLE;

        // While dormant the skeleton can neither be hurt nor hurt the hero; both flags turn on
        // when it rises.
        Boomable = false;
        Dangerous = false;
        SetLegsOffsets(width / 2);

        InitAnimations();

        InitStartRoute();
    }

    public EnemyTypes GetEnemyType()
    {
        return EnemyTypes.Sceleton;
    }

    public void OnHeroTouch()
    {

    }

    public void OnHeroTouchDamaged()
    {

    }

    public void SetHeartDropper(HeartsDropperLogic dropper, int index)
    {
        this._heartDropper = dropper;
        this._heartDropperIndex = index;
    }

    private void TalkToHeartDropperOnDie()
    {
        if (this._heartDropper != null)
        {
            this._heartDropper.OnEnemyDie(this._heartDropperIndex);
        }
    }

    public List<Vector3> GetRoutes()
    {
        return new List<Vector3>();
    }

    public void SetRoutes(List<Vector3> routes)
    {
        SetNewRoute();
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
        this._animParamFromHell = Animator.StringToHash("FromHell");
    }

    private void AnimationFromHell()
    {
        // Returns early so the Animator bool is written only once.
        if (Anim.GetBool(_animParamFromHell)) return;

        Anim.SetBool(_animParamFromHell, true);
    }

    private void BonesOnFromHell()
    {
        Vector3 sourcePos = this.transform.localPosition;

        // Bones start a quarter of the height above the pivot and fly up-left and up-right, each
        // with a random third argument between 0.5 and 0.7.
        sourcePos.y += GetHeight() / 4;

        this._controller.GenerateEnemyMeatBone(sourcePos, new Vector3(-1, 1, 0), MathHelpers.GetRandomNumber(0.5f, 0.7f));
        this._controller.GenerateEnemyMeatBone(sourcePos, new Vector3( 1, 1, 0), MathHelpers.GetRandomNumber(0.5f, 0.7f));
    }

    private void Die()
    {
        Alive = false;

        Vector3 sourcePos = this.transform.localPosition;

        sourcePos.y += GetHeight() / 2;

        // Unit vector from the hero to the skeleton; the five bones fan around it at 0, plus or
        // minus 20 and plus or minus 40 degrees about the view axis, so they scatter away from the
        // hero.
        Vector3 dir = (this.transform.position - this._controller.HeroLogic.transform.position).normalized;

        this._controller.GenerateEnemyMeatBone(sourcePos, Quaternion.AngleAxis(0, Vector3.back) * dir, 1f);
        this._controller.GenerateEnemyMeatBone(sourcePos, Quaternion.AngleAxis(20, Vector3.back) * dir, 1f);
        this._controller.GenerateEnemyMeatBone(sourcePos, Quaternion.AngleAxis(-20, Vector3.back) * dir, 1f);
        this._controller.GenerateEnemyMeatBone(sourcePos, Quaternion.AngleAxis(40, Vector3.back) * dir, 1f);
        this._controller.GenerateEnemyMeatBone(sourcePos, Quaternion.AngleAxis(-40, Vector3.back) * dir, 1f);

        TalkToHeartDropperOnDie();

        Destroy(this.gameObject);
    }

    private void Blink()
    {
        this._blinkValue = 0.8f;
    }

    private void UpdateBlink()
    {
        if (this._blinkValue > 0)
        {
            // With _blinkSpeed 1, a blink of 0.8 fades out over 0.8 seconds, feeding the shader's
            // _BoomBlink value each frame.
            this._blinkValue -= this._blinkSpeed * Time.deltaTime;
            MaterialForBlink.material.SetFloat("_BoomBlink", _blinkValue);
        }
    }

    public void HeroBoom()
    {
        if (!Alive) return;

        Health--;

        Blink();

        if (Health <= 0)
        {
            OnDie();
        }
    }

    private void OnDie()
    {
        Health = 0;

        Die();
    }

    /// <summary>
    /// Any weapon hit kills at once, whatever health remains.
    /// </summary>
    public void HeroWeaponBoom(int weaponId)
    {
        OnDie();
    }

    private void RunRight()
    {
        this._isLookToLeft = false;
        // Faces right by turning 90 degrees about the vertical axis; DoRotateDo eases toward this
        // target over following frames.
        _toRot = Quaternion.AngleAxis(90, new Vector3(0f, 1f, 0f));
    }

    private void RunLeft()
    {
        this._isLookToLeft = true;
        _toRot = Quaternion.AngleAxis(-90f, new Vector3(0f, 1f, 0f));
    }

    public void EndUpdate()
    {

    }

    private void SoundShowing()
    {
        this.Audio.Play();
    }

    private void UpdateBeforeStand()
    {
		// Counts down only after HeroTouchTrigger has armed the rise.
		if (!_inStanding) return;

		TimeDelay -= Time.deltaTime;

		if (TimeDelay > 0) return;

		this._inStanding = false;

        StandingFromHellDo();
    }

    public void HeroTouchTrigger()
    {
        if (_inGame) return;

        // Removing the trigger object, together with the _inGame check above, makes the touch take
        // effect once.
        Destroy(Trigger.gameObject);

        _inGame = true;
		_inStanding = true;
        Boomable = false;
        Dangerous = false;
    }

    private void StandingFromHellDo()
    {
        SoundShowing();
        BonesOnFromHell();
        AnimationFromHell();

        gameObject.layer = LevelDatas.Layers.Enemy;
        Boomable = true;
        Dangerous = true;

        // Movement starts only after the coroutine's 1.35 second wait, so for that time the risen
        // skeleton can be hit and is dangerous but does not walk.
        StartCoroutine(PrepareFlyToHero());
    }

    void FirstShowing()
    {
    }

    private IEnumerator PrepareFlyToHero()
    {
        yield return new WaitForSeconds(1.35f);

        GoToRoute();
    }

    private void GoToRoute()
    {
        this._isGoing = true;
        Dangerous = true;
        gameObject.layer = LevelDatas.Layers.Enemy;
        Boomable = true;
    }

    //#############################################################################
    // route
    //#############################################################################

    private void InitStartRoute()
    {
        this._triggerRot = this.Trigger.transform.rotation;
        this._triggerPos = this.Trigger.transform.position;

        // SetNewRoute reads this flag inverted, so false sends the first walk right: StartDir
        // Right yields false and rightward travel, any other fixed value leftward, and Random
        // picks either.
        this._isLastRouteDirRight = this.StartDir == CreatureSceletonDir.Random ? MathHelpers.GetRandomNumber(0, 1) > 0 : this.StartDir != CreatureSceletonDir.Right;

        SetNewRoute();
    }

    private void SetNewRoute()
    {
        // A true flag means the last walk went right, so this one goes left, and the reverse; the
        // flag flips at the end so consecutive routes alternate.
        int dir = this._isLastRouteDirRight ? -1 : 1;

        // A target 999 units away is in practice never reached, so a walk ends only when
        // RouteLogicDo or DoUpdate clears the route at an edge or collision.
        this._routeCurrent = new CreatureZombieRoute(this.transform.localPosition.x + (999f * dir));

        RouteCheckLookDirection(dir);

        this._isLastRouteDirRight = !this._isLastRouteDirRight;
    }

	private void TriggerUpdateDo()
	{
        if (this._inGame) return;
		
        // Holds the trigger at its captured world pose each frame, whatever the skeleton's own
        // transform does, until the touch.
        this.Trigger.transform.rotation = this._triggerRot;
        this.Trigger.transform.position = this._triggerPos;
	}

    private void RouteCheckLookDirection(float dir)
    {
        if (dir > 0)
        {
            RunRight();
        }

        if (dir < 0)
        {
            RunLeft();
        }
    }

    private void RouteLogicDo()
    {
        if (!_isGoing) return;

        float x = this.transform.localPosition.x;

        float dir = 0f;

        // A route cleared in an earlier frame is replaced here, which turns the skeleton around.
        if (this._routeCurrent == null)
        {
            SetNewRoute();
        }

        dir = this._routeCurrent.PositionX - x;
        // Reduced to a sign: -1, 0 or 1.
        dir = dir > 0 ? 1 : dir < 0 ? -1 : 0;

        // --- check not to fall
        Vector3 rayFrom = this.gameObject.transform.localPosition;

        // The probe starts at the leading edge at mid-height and ends 0.3 below localPosition.y;
        // with height 1.3 it runs from y + 0.65 down to y - 0.3.
        rayFrom.x += dir * (this.GetWidth() / 2);
        rayFrom.y += this.GetHeight() / 2;

        Vector3 rayTo = rayFrom;

        rayTo.y -= (this.GetHeight() / 2) + 0.3f; // 0.3 below the feet

        RaycastHit ray_hit;

        bool rayCast = Physics.Linecast(rayFrom, rayTo, out ray_hit, _layerPlatformMask);

        // Because the route is cleared, the next RouteLogicDo calls SetNewRoute and heads the
        // other way.
        if (!rayCast)
        {
            dir = 0f; // no collided object | stop to avoid falling down
            this._routeCurrent = null; // pause for a moment            
            this._routePursuitTime = 0f;
        }
        //---        

        MoveX(dir * this._moveSpeed);
    }   

    /// <summary>
    /// Stores the absolute x distance to the target; for example, at x 2 with target 1001 it is
    /// 999.
    /// </summary>
    private void RouteSaveOldDistance()
    {
        if (this._routeCurrent == null) return;

        float xCurrent = this.transform.localPosition.x;
        this._routeOldDistance = xCurrent - this._routeCurrent.PositionX;

        if (_routeOldDistance < 0)
        {
            _routeOldDistance = _routeOldDistance * -1;
        }
    }

    private void RouteCheckIfFinished()
    {
    }
        
    private void RouteByDie()
    {

    }

    private void DoRotateDo()
    {
        Quaternion fromRot = this.transform.rotation;

        // Moves 30% of the remaining angle per call, so turning eases out over several frames;
        // only the y angle is taken from the blend, and x and z are kept.
        Quaternion toRot = Quaternion.Slerp(fromRot, this._toRot, this._rotateSpeed);

        this.transform.eulerAngles = new Vector3(fromRot.eulerAngles.x, toRot.eulerAngles.y, fromRot.eulerAngles.z);
    }

    //#############################################################################
    // End
    //#############################################################################

    public void DoUpdate()
    {
		// Nothing runs, not even the blink, while the hero reports the skeleton as outside logic
		// range.
		if (!this._hero.IsEnemyNearToLogic(gameObject)) return;

        RouteSaveOldDistance();

        this.UpdateBlink();

        // A dead skeleton only updates its blink and skips everything below.
        if (!Alive)
        {
            RouteByDie();
            return;
        }

        DoRotateDo();
        
		// After the game ends the skeleton still turns, but no longer counts down, walks or runs
		// physics.
		if (this._controller.IsGameEnd()) return;

		UpdateBeforeStand();
        RouteLogicDo();
        RouteCheckIfFinished();
        CreatureUpdate();
		TriggerUpdateDo();

        // A collision reported by the creature physics marks a platform break and clears the
        // route, so the next frame walks the opposite way.
        if (GetFrameCollided())
        {
            this._inPlatformBreak = true;
            this._routeCurrent = null;            
        }
    }
}

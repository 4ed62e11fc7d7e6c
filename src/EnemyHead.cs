/*
 * Drives a flying enemy along a looping list of waypoints, speeds it up while the hero is between
 * it and its current waypoint, and bursts it into meat pieces when it is killed. Init runs once,
 * then DoUpdate runs each frame. DoUpdate saves the distance to the waypoint, runs the base
 * creature update, turns the body toward a target yaw, adjusts the pursuit multiplier, queues
 * movement and then checks whether the waypoint was reached or passed. Clearing _routeCurrent is
 * what makes RouteLogicDo pick the next waypoint, and a collision flag makes it jump to the
 * waypoint at _routeNextIndex.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxradexFramework.Helpers;
using IxradexFramework.Maths;

public class EnemyHead : CreatureFly, IEnemy {

	//-------------------------
	#region Variables

	// consts
	private int Health = LevelBalance.Enemies.HeadLives;
	private float _moveSpeed = LevelBalance.Enemies.HeadSpeed;
	/// <summary>
	/// Stays -1 until SetHeartDropper supplies the slot this enemy reports when it dies.
	/// </summary>
	private int _heartDropperIndex = -1;
	/// <summary>
	/// Blink intensity falls by this much per second, so the 0.8 set by Blink fades out in about
	/// 0.8 s.
	/// </summary>
	private float _blinkSpeed = 1;
	/// <summary>
	/// Distance at or under which a waypoint counts as reached and the body is snapped exactly onto
	/// it.
	/// </summary>
	private float _routeMinimalDistance = 0.03f;

	//Params
	private LevelController _controller;
	public Animator Anim;
	public List<CreatureFlyRoute> Routes = new List<CreatureFlyRoute>();
	public Transform RotationTransform;
	public AudioSource AudioPursuit;

	//Caches
	private CreatureManFrame _lastFramesFlags;
	private HeartsDropperLogic _heartDropper;
	private int _animParamDie;
	private float _blinkValue;
	public Renderer MaterialForBlink;
	/// <summary>
	/// Multiplier on _moveSpeed, kept between 1 and _speedMultipleMax; it rises by _speedUpSpeed
	/// and falls by _speedBreakSpeed per second.
	/// </summary>
	private float _speedMultipleForHeroAim = 1;
	private float _speedBreakSpeed = 3;
	private float _speedUpSpeed = 4;
	private readonly float _speedMultipleMax = LevelBalance.Enemies.HeadPursuitSpeed;
	private readonly float _aimMaxDistance = LevelBalance.Enemies.HeadPursuitMaxDistance;
	private readonly int _layerMaskHero = LevelDatas.LayerMasks.Hero;
	private CreatureFlyRoute _routeCurrent = null;
	private int _routeIndex = 0;
	/// <summary>
	/// Waypoint taken the next time _routeCurrent is cleared; it wraps to 0 after the last one.
	/// </summary>
	private int _routeNextIndex = 0;
	/// <summary>
	/// Set when the base class reports a collision and consumed by the next RouteLogicDo.
	/// </summary>
	private bool _inPlatformBreak = false;
	/// <summary>
	/// Distance to the current waypoint saved before routing each frame, used to detect that the
	/// body has passed it.
	/// </summary>
	private float _routeOldDistance = 0;
	/// <summary>
	/// True while accelerating, so the pursuit sound starts only on the first frame of a speed-up.
	/// </summary>
	private bool _aimSpeedUpDoing = false;

	/// <summary>
	/// Target yaw set by the Run methods; DoRotateDo eases RotationTransform toward it.
	/// </summary>
	private Quaternion _toRot = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
	private float _rotateSpeed = 0.2F;

	#endregion // Variables

	//-------------------------

    public EnemyHead() {
    }

    // Use this for initialization
    private void Start() {
		// Only logs; with an empty list RouteLogicDo returns at once and the creature never moves.
		if (Routes.Count <= 0) {
			Debug.LogError("У одного из монстров нет маршрута!!");
		}
    }

	//-------------------------
	#region Public methods

	public void Init(LevelController controller, bool fromGenerator) {
		this._controller = controller;
		Alive = true;

		float w = 1;
		float h = 1;
		// The base fly creature starts from the current local position with a 1 by 1 size.
		InitCreatureFly(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, w, h);

		_lastFramesFlags = CreatureManFrame.IDLE;
		SetLegsOffsets(w / 2);

		InitAnimations();
	}	

	public EnemyTypes GetEnemyType() {
		return EnemyTypes.Head;
	}

	public void OnHeroTouch() {
		
	}

	public void OnHeroTouchDamaged() {
		
	}

	public void SetHeartDropper(HeartsDropperLogic dropper, int index) {
		_heartDropper = dropper;
		_heartDropperIndex = index;
	}

	private void TalkToHeartDropperOnDie() {
		if (_heartDropper != null) {
			_heartDropper.OnEnemyDie(_heartDropperIndex);
		}
	}

	public List<Vector3> GetRoutes() {
		return Routes.Select(s => s.Position).ToList();
	}

    public void SetRoutes(List<Vector3> routes) {
		// Builds new route objects, so a waypoint already held in _routeCurrent keeps its old
		// position until it is cleared.
		Routes = routes.Select(s => new CreatureFlyRoute(s)).ToList();
    }

	public void AnimationDoing () {
		Anim.enabled = true;
	}

	public void AnimationStop() {
		Anim.enabled = false;
	}

	#endregion // Public methods

	//-------------------------

	//-------------------------
	#region Body

	//---------------------------------------
	//Анимация

	private void InitAnimations () {
		_animParamDie = Animator.StringToHash("DieTr");
	}

	private void AnimationStanding () {
		
	}

	private void AnimationRunning () {

	}

	private void AnimationDie () {
		Anim.SetTrigger(_animParamDie);
	}
	//---------------------------------------


	//---------------------------------------
	//Спавн/удаление/врзрыв

	private void Die () {
		Alive = false;
		Vector3 pos = transform.localPosition;
		// Meat spawns from the body's middle, half the height above its origin.
		pos.y += (GetHeight() / 2);
		// Six pieces fly out in mirrored pairs: up and outward, straight sideways, and diagonally
		// up.
		_controller.GenerateEnemyMeat(pos, new Vector3(0.5F, 1, 0));
		_controller.GenerateEnemyMeat(pos, new Vector3(-0.5F, 1, 0));
		_controller.GenerateEnemyMeat(pos, new Vector3(1, 0, 0));
		_controller.GenerateEnemyMeat(pos, new Vector3(-1, 0, 0));
		_controller.GenerateEnemyMeat(pos, new Vector3(0.7F, 0.6F, 0));
		_controller.GenerateEnemyMeat(pos, new Vector3(-0.7F, 0.6F, 0));

		// The heart dropper is told before the object is destroyed, using the index from
		// SetHeartDropper.
		TalkToHeartDropperOnDie();

		Destroy(gameObject);
	}

	private void Blink() {
		_blinkValue = 0.8F;
	}

	private void UpdateBlink()
	{
		if (_blinkValue > 0)
		{
			_blinkValue -= _blinkSpeed * Time.deltaTime;
			MaterialForBlink.material.SetFloat("_BoomBlink", _blinkValue);
		}
	}

	public void HeroBoom () {
		if (!Alive) return;
		Health--;
		Blink();
		// Each hit costs one life and blinks; the hit that brings Health to zero or below kills.
		if (Health <= 0) OnDie();
	}

	private void OnDie () {
		Health = 0;
		Die();
	}

	public void HeroWeaponBoom(int weaponId) {
		// Weapon hits kill outright, whatever weaponId or the remaining Health.
		OnDie();
	}
	//---------------------------------------


	//---------------------------------------
	//Движение/повороты

	private void RunRight () {
		_toRot = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
	}

	private void RunLeft() {
		_toRot = Quaternion.AngleAxis(-90, new Vector3(0, 1, 0));
	}

	private void RunDown() {
		_toRot = Quaternion.AngleAxis(180, new Vector3(0, 1, 0));
	}

	private void RunUp () {
		_toRot = Quaternion.AngleAxis(0, new Vector3(0, 1, 0));

	}

	private void RunDownDie () {
		MoveY(-5);
	}
	//---------------------------------------------------


	//---------------------------------------
	//Маршрут
	private void RouteCheckLookDirection (Vector3 dir) {
		// Picks the largest component of dir by absolute value: x turns right or left, positive y
		// or z faces yaw 0, negative y or z faces yaw 180. If the two largest are equal no branch
		// matches and the previous yaw stays. Example: (0.6, -0.8, 0) has y largest and negative,
		// so RunDown sets yaw 180.
		var x = (dir.x < 0) ? dir.x * -1 : dir.x;
		var y = (dir.y < 0) ? dir.y * -1 : dir.y;
		var z = (dir.z < 0) ? dir.z * -1 : dir.z;
		
		if (dir.x > 0 && x > y && x >z) {
			RunRight();
		}

		if (dir.x < 0 && x > y && x > z) {
			RunLeft();
		}

		if (dir.y > 0 && y > x && y > z) {
			RunUp();
		}

		if (dir.y < 0 && y > x && y >z) {
			RunDown();
		}

		if (dir.z > 0 && z > x && z > y) {
			RunUp();
		}

		if (dir.z < 0 && z > x && z > y) {
			RunDown();
		}
	}

	private void RouteLogicDo () {
		if (Routes.Count == 0) return;
		Vector3 pos = transform.localPosition;
		Vector3 dir = Vector3.zero;
		// After a collision the target jumps to the waypoint at _routeNextIndex without advancing
		// that index. Example: heading to 0 with next index 1, a collision switches the target to
		// 1.
		if (_inPlatformBreak) {
			_routeIndex = _routeNextIndex;
			if (_routeIndex < 0) _routeIndex = Routes.Count - 1;
			_routeCurrent = Routes[_routeIndex];
			if (_routeCurrent == null) return;
			// Re-saves the distance for the new target so the finish check does not compare
			// against the previous waypoint.
			RouteSaveOldDistance();
			_inPlatformBreak = false;
			dir = (_routeCurrent.Position - pos).normalized;
			RouteCheckLookDirection(dir);
		}

		if (_routeCurrent == null) {
			_routeIndex = _routeNextIndex;
			_routeCurrent = Routes[_routeIndex];
			if (_routeCurrent == null) return;
			RouteSaveOldDistance();
			// Advances cyclically: with three waypoints the index goes 0, 1, 2, 0.
			_routeNextIndex = (_routeNextIndex + 1 >= Routes.Count) ? 0 : _routeNextIndex + 1;
			dir = (_routeCurrent.Position - pos).normalized;
			RouteCheckLookDirection(dir);
		} else {
			dir = (_routeCurrent.Position - pos).normalized;
		}

		// dir is a unit vector, so each axis gets its share of _moveSpeed times the pursuit
		// multiplier.
		MoveX(dir.x * (_moveSpeed * _speedMultipleForHeroAim));
		MoveY(dir.y * (_moveSpeed * _speedMultipleForHeroAim));
		MoveZ(dir.z * (_moveSpeed * _speedMultipleForHeroAim));
	}

	private void RouteSaveOldDistance () {
		if (_routeCurrent == null) return;
		Vector3 pos = transform.localPosition;
		_routeOldDistance = VectorHelpers.Vector3DistanceWithoutZ(pos, _routeCurrent.Position);
	}

	private void RouteCheckIfFinished () {
		if (_routeCurrent == null) return;

		Vector3 pos = transform.localPosition;
		float dist = VectorHelpers.Vector3DistanceWithoutZ(pos, _routeCurrent.Position);
		if (dist <= _routeMinimalDistance) {
			SetXYZ(_routeCurrent.Position.x, _routeCurrent.Position.y, _routeCurrent.Position.z);
			_routeCurrent = null;
			return;
		}
		// The distance grew since the frame started, so the waypoint was passed. The body snaps
		// back only if it is within 1 unit, and the waypoint is cleared either way.
		if (dist > _routeOldDistance) {
			if (dist <= 1)
			{
				SetXYZ(_routeCurrent.Position.x, _routeCurrent.Position.y, _routeCurrent.Position.z);
			}
			_routeCurrent = null;
			return;
		}
	}

	private void RouteByDie () {
		RunDownDie();
	}
	//---------------------------------------


	//---------------------------------------
	//Aiming

	private void AimToHeroUpdate () {
		if (_routeCurrent == null) {//Либо замер, либо не по маршруту идёт
			AimSpeedBreak();
			return;
		}

		Vector3 posFrom = gameObject.transform.localPosition;
		Vector3 posTo = _routeCurrent.Position;
		RaycastHit hit;
		// Accelerates only when the hero lies on the line to the current waypoint and within
		// _aimMaxDistance. A hit without a Hero component leaves the multiplier unchanged this
		// frame.
		if (Physics.Linecast(posFrom, posTo, out hit, _layerMaskHero)) {
			if (hit.collider == null) {
				AimSpeedBreak();
				return;
			}
			Hero hero = hit.transform.gameObject.GetComponent<Hero>();
			if (hero != null) {
				if (VectorHelpers.Vector3DistanceWithoutZ(posFrom, hero.gameObject.transform.localPosition) <= _aimMaxDistance) {
					AimSpeedUp();
				} else {
					AimSpeedBreak();
				}
				return;
			}
		} else {
			AimSpeedBreak();
		}
	}

	private void AimSpeedUp () {
		if (!_aimSpeedUpDoing) {//звук только в начале ускорения
			AudioPursuit.Play();
		}
		_aimSpeedUpDoing = true;
		// At 60 fps the multiplier grows by about 0.067 per frame, capped at _speedMultipleMax.
		_speedMultipleForHeroAim += (_speedUpSpeed * Time.deltaTime);
		_speedMultipleForHeroAim = (_speedMultipleForHeroAim > _speedMultipleMax) ? _speedMultipleMax : _speedMultipleForHeroAim;
	}

	private void AimSpeedBreak () {
		_aimSpeedUpDoing = false;
		_speedMultipleForHeroAim -= (_speedBreakSpeed * Time.deltaTime);
		// At 60 fps braking removes 0.05 per frame, never going below normal speed 1.
		_speedMultipleForHeroAim = (_speedMultipleForHeroAim < 1) ? 1 : _speedMultipleForHeroAim;
	}
	//---------------------------------------

	public void EndUpdate () {

	}

	private void DoRotateDo () {
        var rot_from = RotationTransform.rotation;
        // Moves 20% of the way toward _toRot per call but keeps only the resulting yaw, leaving
        // the x and z angles as they were.
        var rot_desired = Quaternion.Slerp(rot_from, _toRot,_rotateSpeed);
        RotationTransform.eulerAngles = new Vector3(rot_from.eulerAngles.x, rot_desired.eulerAngles.y, rot_from.eulerAngles.z);
    }

	public void DoUpdate () {

		// Enemies the hero logic deems too far away skip the whole update, including blinking and
		// the death fall.
		if (!_controller.HeroLogic.IsEnemyNearToLogic(gameObject)) return;

		// Runs before this frame's routing so RouteCheckIfFinished can tell whether the body moved
		// away from the waypoint.
		RouteSaveOldDistance();
		CreatureUpdate();
		UpdateBlink();

		if (!Alive) {
			// A dead head only falls; no rotation, aiming or routing runs.
			RouteByDie();
			return;
		}

		DoRotateDo();


		if (_controller.IsGameEnd()) return;

		AimToHeroUpdate();
		RouteLogicDo();
		RouteCheckIfFinished();

		// The collision is acted on in the next frame's RouteLogicDo.
		if (GetFrameCollided()) {
			_inPlatformBreak = true;
		}

		//Подвиньтесь, Аниматоры
		var flags = GetFrameFlags();

		// When the flags change, IDLE or RUN picks the matching animation hook; when they stay the
		// same, the previous flags pick it again.
		if (flags != _lastFramesFlags) {
			if (flags == CreatureManFrame.IDLE) {
				AnimationStanding();
			}

			if (flags.IsSet<CreatureManFrame>(CreatureManFrame.RUN)) {
				AnimationRunning();
			}
		} else {
			if (_lastFramesFlags == CreatureManFrame.IDLE) {
				AnimationStanding();
			} else if (_lastFramesFlags.IsSet<CreatureManFrame>(CreatureManFrame.RUN)) {
				AnimationRunning();
			}
		}

		_lastFramesFlags = flags;
	}
	#endregion // Body
}

/*
 * Drives a ground enemy that walks between the X positions listed in Routes, throws knives at
 * intervals, and dies after a set number of hero hits. DoUpdate is the per-frame entry. It skips
 * everything while the hero is far, runs the base creature update and the blink fade, and turns
 * the body toward the facing chosen by RunLeft or RunRight. Then, unless the game has ended, it
 * ticks the fire timer, steers toward the current route point and checks whether that point was
 * reached. Init must run first, because it stores the controller and hero used later. A shot is
 * split in two: FireDo halts the enemy and plays the fire animation, and OnFireEnd restores speed
 * and spawns the knife.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxradexFramework.Helpers;

public class EnemyBabka : CreatureMan, IEnemy, IEnemyAnimationEvents
{
	private LevelController _controller;
	/// <summary>
	/// Hits left. HeroBoom decrements it and kills at zero or below, while HeroWeaponBoom kills at
	/// once whatever the count.
	/// </summary>
	private int Health = LevelBalance.Enemies.BabkaLives;

	public Animator Anim;
	public AudioSource AudioKnifeDrop;

	// logic zone

	readonly float _moveSpeedConst = LevelBalance.Enemies.BabkaSpeed;
	/// <summary>
	/// Current horizontal speed. FireDo sets it to zero so the enemy stands still while firing, and
	/// OnFireEnd restores it from _moveSpeedConst.
	/// </summary>
	float _moveSpeed = LevelBalance.Enemies.BabkaSpeed;

	private Hero _hero;

	private CreatureManFrame _lastFramesFlags;

	private int _heartDropperIndex = -1;
	private bool _isLookToLeft;

	private HeartsDropperLogic _heartDropper;

	int _animParamRunning;
	int _animParamFire;

	// blinking
	float _blinkSpeed = 1f;
	float _blinkValue;

	public Renderer MaterialForBlink;

	readonly int _layerPlatformMask = LevelDatas.LayerMasks.Colliders;

	const float RouteMinimalDistance = 0.03f;

	public List<CreatureZombieRoute> Routes = new List<CreatureZombieRoute>();
	private CreatureZombieRoute _routeCurrent;
	private int _routeIndex;
	/// <summary>
	/// Index of the route point to take next. It advances with wraparound whenever a new target is
	/// picked, so points are visited in list order unless RandomChangeRoute overrides it.
	/// </summary>
	private int _routeNextIndex;

	private bool _inPlatformBreak;

	// Можно определять рандомное движение положительного порядка,
	// или рандомное движение влево
	// или вправо.
	public bool RandomChangeRoute;
	const float RandomTimeTotal = 2f;
	private float _randomTime;

	float _routeOldDistance;

	// fire
	float _firePauseTime;
	public float FireRate = 5;
	/// <summary>
	/// Set on every facing change and cleared by DoRotateDo after _rotateStopFireTimeTotal seconds.
	/// While it is set, FireLogicDo neither counts down nor fires.
	/// </summary>
	private bool _fireStopOnRotating;

	bool _inFire;

	// rotate
	Quaternion _toRot = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
	float _rotateSpeed = 0.1f;
	float _rotateStopFireTime = _rotateStopFireTimeTotal;
	const float _rotateStopFireTimeTotal = 0.7f;

	private void Start()
	{
		if (Routes.Count <= 0)
		{
			Debug.LogError("У одного из монстров нет маршрута!!");
		}
	}

	public void Init(LevelController controller, bool fromGenerator)
	{
		_controller = controller;
		_hero = _controller.HeroLogic;

		float width = 0.8f;
		float height = 1f;
		float weight = 8f;

		InitCreatureMan(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, width, height, weight);
		_lastFramesFlags = CreatureManFrame.IDLE;
		Alive = true;
		Dangerous = false;

		SetLegsOffsets(width / 2f);

		FireFirstReload();

		InitAnimations();
	}

	public EnemyTypes GetEnemyType()
	{
		return EnemyTypes.Babka;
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

	void TalkToHeartDropperOnDie()
	{
		if (_heartDropper != null)
		{
			_heartDropper.OnEnemyDie(_heartDropperIndex);
		}
	}

	public List<Vector3> GetRoutes()
	{
		// Only X is stored per route point, so Y and Z are taken from the enemy's current position
		// to build full vectors.
		return Routes.Select(s => new Vector3(s.PositionX, this.transform.localPosition.y, this.transform.localPosition.z)).ToList();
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

	void InitAnimations()
	{
		_animParamRunning = Animator.StringToHash("Running");
		_animParamFire = Animator.StringToHash("Fire");
	}

	/// <summary>
	/// Returns early so the same parameters are not reset every frame. Switching clears the other
	/// flag, so only one of Running and Fire is set.
	/// </summary>
	void AnimationRunning()
	{
		if (Anim.GetBool(_animParamRunning))
			return;
		Anim.SetBool(_animParamFire, false);
		Anim.SetBool(_animParamRunning, true);
	}

	void AnimationFire()
	{
		if (Anim.GetBool(_animParamFire))
			return;
		Anim.SetBool(_animParamRunning, false);
		Anim.SetBool(_animParamFire, true);
	}

	void Die()
	{
		Alive = false;
		
		Vector3 to = this.transform.localPosition;
		// Meat spawns from the body's middle height and is flung in four directions: up-right,
		// up-left, right and left.
		to.y += GetHeight()/2;
		_controller.GenerateEnemyMeat(to, new Vector3(0.5f, 1, 0), 1f);
		_controller.GenerateEnemyMeat(to, new Vector3(-0.5f, 1, 0), 1f);
		_controller.GenerateEnemyMeat(to, new Vector3(1, 0, 0), 1f);
		_controller.GenerateEnemyMeat(to, new Vector3(-1, 0, 0), 1f);

		TalkToHeartDropperOnDie();

		Destroy(this.gameObject);
	}

	// Logic
	void Blink()
	{
		_blinkValue = 0.8f;
	}

	void UpdateBlink()
	{
		if (_blinkValue > 0f)
		{
			// The blink starts at 0.8 and falls by _blinkSpeed per second, so at speed 1 the
			// shader value fades out in about 0.8 seconds.
			_blinkValue -= _blinkSpeed * Time.deltaTime;
			MaterialForBlink.material.SetFloat("_BoomBlink", _blinkValue);
		}
	}

	public void HeroBoom()
	{
		if (!Alive)
			return;
		Health--;
		Blink();
		if (Health <= 0)
		{
			OnDie();
		}
		else
		{
			_controller.GetSoundController().SoundEnemyBabkaHurt();
		}
	}

	void OnDie()
	{
		Health = 0;
		Die();
		_controller.GetSoundController().SoundEnemyBabkaDie();
	}

	public void HeroWeaponBoom(int weaponId)
	{
		OnDie();
	}

	void RunRight()
	{
		_isLookToLeft = false;
		_fireStopOnRotating = true;

		_toRot = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
	}

	void RunLeft()
	{
		_isLookToLeft = true;
		_fireStopOnRotating = true;

		_toRot = Quaternion.AngleAxis(-90, new Vector3(0, 1, 0));
	}

	public void EndUpdate()
	{
	}

	void RouteCheckLookDirection(float dir)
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

	void RouteLogicDo()
	{
		if (Routes.Count == 0)
			return;

		float posX = transform.localPosition.x;
		float moveX = 0;

		// After a collision flagged by DoUpdate, jumps straight to the pending next index without
		// advancing it, and turns toward the new target.
		if (_inPlatformBreak)
		{
			_routeIndex = _routeNextIndex;
			_routeIndex = (_routeIndex < 0) ? Routes.Count - 1 : _routeIndex;

			_routeCurrent = Routes[_routeIndex];
			if (_routeCurrent == null)
			{
				_routeIndex = 0;
				_routeCurrent = Routes[_routeIndex];
			}
			RouteSaveOldDistance();

			_inPlatformBreak = false;
			moveX = _routeCurrent.PositionX - posX;
			RouteCheckLookDirection(moveX);
		}

		// Решение делает монстряка сам
		if (RandomChangeRoute)
		{
			_randomTime += Time.deltaTime;
			if (_randomTime >= RandomTimeTotal)
			{
				_randomTime = 0;

				// Сделаем либо слевой, либо правый решения, иначе непрерывное движение
				int left = ((_routeNextIndex > 0) ?  _routeNextIndex - 1 : Routes.Count - 1);
				int right = ((_routeNextIndex + 1 >= Routes.Count) ? 0 : (_routeNextIndex + 1));
				right = (right == left) ?
					((right + 1 >= Routes.Count) ? 0 : right + 1) 
					: right;
				_routeNextIndex = IxradexFramework.Helpers.MathHelpers.Random(left, right);

				// Вызовем перерасчет для текущего октона
				_routeCurrent = null;
			}
		}

		if (_routeCurrent == null)
		{
			_randomTime = 0f;

			_routeIndex = _routeNextIndex;

			_routeCurrent = Routes[_routeIndex];
			if (_routeCurrent == null)
			{
				_routeIndex = 0;
				_routeCurrent = Routes[_routeIndex];
			}
			RouteSaveOldDistance();

			_routeNextIndex = (_routeNextIndex+1 >= Routes.Count) ? 0 : _routeNextIndex+1;

			moveX = _routeCurrent.PositionX - posX;
			RouteCheckLookDirection(moveX);
		}
		else
		{
			moveX = _routeCurrent.PositionX - posX;
		}

		// Reduced to a sign, so the speed comes from _moveSpeed alone. The sign also picks which
		// front edge to probe.
		moveX = moveX > 0 ? 1 : moveX < 0 ? -1 : 0;
		Vector3 origin = gameObject.transform.localPosition;
		// The probe starts half a width ahead at mid-height and ends 0.3 below the feet. With
		// height 1 it runs from y+0.5 down to y-0.3.
		origin.x = origin.x + (moveX * GetWidth() / 2f);
		origin.y = origin.y + GetHeight() / 2;
		Vector3 to = origin;
		to.y -= GetHeight() / 2 + 0.3f;

		RaycastHit hit;
		bool platform = Physics.Linecast(origin, to, out hit, _layerPlatformMask);

		// With no ground ahead, the enemy stands still this frame and drops the target, so the
		// next frame picks the following point.
		if (!platform)
		{
			moveX = 0;
			_routeCurrent = null;
		}

		MoveX(moveX * _moveSpeed);
	}

	void RouteSaveOldDistance()
	{
		if (_routeCurrent == null)
			return;

		float posX = transform.localPosition.x;
		_routeOldDistance = posX - _routeCurrent.PositionX;
		if (_routeOldDistance < 0)
			_routeOldDistance = _routeOldDistance * -1;
	}

	void RouteCheckIfFinished()
	{
		if (_routeCurrent == null)
			return;

		float posX = transform.localPosition.x;

		float dst = posX - _routeCurrent.PositionX;
		if (dst < 0)
			dst *= -1;

		// Being within 0.03 counts as arrival. X is snapped onto the point and the target is
		// cleared so RouteLogicDo picks the next one.
		if (dst <= RouteMinimalDistance)
		{
			SetX(_routeCurrent.PositionX);
			_routeCurrent = null;
			_randomTime = 0;
			return;
		}
		// A distance larger than the one saved at the start of the frame means the enemy passed
		// the point, so it is snapped back as on arrival.
		if (dst > _routeOldDistance)
		{
			SetX(_routeCurrent.PositionX);
			_routeCurrent = null;
			_randomTime = 0;
			return;
		}
	}

	void RouteByDie()
	{
	}

	void FireFirstReload()
	{
		_firePauseTime = MathHelpers.GetRandomNumber(0, FireRate);
	}
	void FireReload()
	{
		// With FireRate 5, the pause is drawn with bounds 1 and 10.5, that is 0.2 to 2.1 times the
		// rate.
		_firePauseTime = MathHelpers.GetRandomNumber(FireRate - (FireRate * 0.8f), FireRate + (FireRate * 1.1f));
	}
	void FireLogicDo()
	{
		if (_inFire)
			return;

		if (_fireStopOnRotating)
		{
			return;
		}
		_firePauseTime -= Time.deltaTime;
		if (_firePauseTime <= 0)
		{
			FireReload();
			FireDo();
		}
	}

	void FireDo()
	{
		_inFire = true;
		_moveSpeed = 0;
		AnimationFire();
	}

	public void OnFireEnd()
	{
		_inFire = false;
		_moveSpeed = _moveSpeedConst;
		AnimationRunning();

		FireReload();

		// With no current target there is no direction, so the shot ends without a knife.
		if (_routeCurrent != null)
		{
			Vector3 from = gameObject.transform.localPosition;
			from.y += 0.5f;
			Vector3 to = new Vector3(_routeCurrent.PositionX, from.y, from.z);
			Vector3 dir = (to - from).normalized;
			// The knife starts half a unit above the feet and 0.8 to the side of the target. Its
			// direction is horizontal because both ends share Y and Z, so a target to the left
			// gives (-1,0,0).
			from.x += 0.8f * ((dir.x > 0) ? 1 : -1);
			_controller.GenerateWeaponKnife(from, dir, 1f);

			if (_hero.IsObjectNearBySound(this.gameObject))
			{
				AudioKnifeDrop.Play();
			}
		}
	}

	void DoRotateDo()
	{
		Quaternion quat = transform.rotation;
		// Each call eases a tenth of the remaining angle, not scaled by frame time. Only the Y
		// angle is applied, keeping the current X and Z tilt.
		Quaternion rot = Quaternion.Slerp(quat, _toRot, _rotateSpeed);
		transform.eulerAngles = new Vector3(quat.eulerAngles.x, rot.eulerAngles.y, quat.eulerAngles.z);

		if (_fireStopOnRotating)
		{
			_rotateStopFireTime -= Time.deltaTime;
			if (_rotateStopFireTime <= 0)
			{
				_rotateStopFireTime = _rotateStopFireTimeTotal;
				_fireStopOnRotating = false;
			}
		}
	}

	public void DoUpdate()
	{
		if (!_hero.IsEnemyNearToLogicLong(gameObject))
			return;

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
			return;

		FireLogicDo();
		RouteLogicDo();
		RouteCheckIfFinished();

		if (GetFrameCollided())
		{
			_inPlatformBreak = true;
		}
	}
}

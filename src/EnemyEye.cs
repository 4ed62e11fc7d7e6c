/*
 * Drives a flying enemy that follows a closed loop of 3D route points, turning to face its target
 * while a decorative part spins, and that falls and bursts when killed. Init builds the route by
 * copying it from RouteExact when set, then smoothing the points with a Catmull-Rom interpolation
 * and possibly reversing their order. DoUpdate runs the per-frame logic only while the hero is
 * near this eye or near a living eye in NeighborsForLogic, so a group wakes together. After Die,
 * the rigidbody is pushed away from the hero and the decor keeps spinning. The first collision
 * after death spawns meat and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxradexFramework.Helpers;

public class EnemyEye : CreatureFly, IEnemy
{
	private LevelController _controller;
	private int Health = LevelBalance.Enemies.EyeLives;

	public Animator Anim;
	public Transform RotationTransform;
	public Transform RotationDecorTransform;

	public Rigidbody RigidbodyThis;
	public AudioSource AudioDie;

	int _rotDecorDir = 1;

	// logic zone

	CreatureManFrame _lastFramesFlags;
	float _moveSpeed = LevelBalance.Enemies.EyeSpeed;
	int _heartDropperIndex = -1;

	private HeartsDropperLogic _heartDropper;

	bool _isRoutesInterpolated = false;
	int _routeInterpolateSlices = 4;

	bool _isHaveDie = false;

	int _animParamDie;

	// blinking
	float _blinkSpeed = 1f;
	float _blinkValue;

	public Renderer MaterialForBlink;

	/// <summary>
	/// Another eye whose route this one copies in InitRoutesInterpolate, including its
	/// RandomRouteDir.
	/// </summary>
	public EnemyEye RouteExact;

	/// <summary>
	/// Arrival radius, measured as full 3D distance.
	/// </summary>
	const float _routeMinimalDistance = 0.18f;
	[Space]
	public bool RandomRouteDir = true;
	public List<CreatureFlyRoute> Routes = new List<CreatureFlyRoute>();
	private CreatureFlyRoute _routeCurrent;
	private int _routeIndex;
	private int _routeNextIndex;

	private bool _inPlatformBreak;

	float _routeOldDistance;

	Vector3 _routeDir;

	int _dieRotationDir = 1;

	// rotate
	float _rotateSpeed = 9f;

	// Лист глаз, которые должны быть заспамлены вместе с данным
	public List<EnemyEye> NeighborsForLogic;

	bool _isNearByHero;

	public void Init(LevelController controller, bool fromGenerator)
	{
		_controller = controller;

		Alive = true;

		float width = 0.5f;
		float height = 0.4f;

		InitCreatureFly(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, width, height);
		_lastFramesFlags = CreatureManFrame.IDLE;

		SetLegsOffsets(width / 2f);

		// Only eyes not created by a generator build their route here.
		if (!fromGenerator)
		{
			InitRoutesInterpolate();
		}

		InitAnimations();

		// Picks the decor's spin direction at random: a positive draw gives 1, otherwise -1.
		_rotDecorDir = (MathHelpers.GetRandomNumber(0, 1) > 0) ? 1 : -1;
	}

	public EnemyTypes GetEnemyType()
	{
		return EnemyTypes.Eye;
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
		return Routes.Select(s => s.Position).ToList();
	}

	public void SetRoutes(List<Vector3> routes)
	{
		Routes = routes.Select(s => new CreatureFlyRoute(s)).ToList();
	}

	public bool IsRoutesInterpolated()
	{
		return _isRoutesInterpolated;
	}

	void InitRoutesInterpolate()
	{
		// Есть ли у нас референс
		if (RouteExact != null)
		{
			// Проинициализируем маршрут из соседа
			// Тоже указывает рандомное направление
			RandomRouteDir = RouteExact.RandomRouteDir;
			// Copies the reference's points. If the reference has already interpolated, these
			// points are final and smoothing is not repeated.
			SetRoutes(RouteExact.GetRoutes());
			// Ссылка готова к использованию?
			if (RouteExact.IsRoutesInterpolated())
			{
				_isRoutesInterpolated = true;
				return;
			}
		}

		// Не может быть, что рутеров мало!
		if (Routes.Count <= 0)
			return;

		var from = Routes.Select(s => s.Position).ToList(); ;
		Routes.Clear();
		IEnumerable<UnityEngine.Vector3> to = IxradexFramework.Maths.Intepolator.NewCatmullRom(from.ToArray(), _routeInterpolateSlices, true);

		// The direction is random only when RandomRouteDir is set; otherwise the smoothed order is
		// kept.
		bool leftToRightDir = RandomRouteDir ? (IxradexFramework.Helpers.MathHelpers.Random(0, 2) > 0) : true;

		if (leftToRightDir)
		{
			foreach (var t in to)
			{
				Routes.Add(new CreatureFlyRoute(t));
			}
		}
		else
		{
			// Reversal keeps the first point as the start and walks the rest backwards. Points
			// p0..p7 become p0, p7, p6, ..., p1, so the same loop is flown the other way.
			var count = to.Count();
			Routes.Add(new CreatureFlyRoute(to.ElementAt(0)));
			for (int i = count - 1; i >= 1; i--)
			{
				Routes.Add(new CreatureFlyRoute(to.ElementAt(i)));
			}
		}

		_isRoutesInterpolated = true;

		from.Clear();
		from = null;
		to = null;
	}

	void DebugDraw()
	{
		UnityEngine.Debug.DrawRay(transform.position, transform.forward, UnityEngine.Color.red);
		UnityEngine.Debug.DrawRay(transform.position, transform.up, UnityEngine.Color.blue);

		const float pointerSize = 0.1f;
		foreach (var rou in Routes)
		{
			UnityEngine.Debug.DrawLine(new UnityEngine.Vector3(rou.Position.x - pointerSize, rou.Position.y - pointerSize, rou.Position.z),
				new UnityEngine.Vector3(rou.Position.x + pointerSize, rou.Position.y + pointerSize, rou.Position.z),
				UnityEngine.Color.white);
			UnityEngine.Debug.DrawLine(new UnityEngine.Vector3(rou.Position.x - pointerSize, rou.Position.y + pointerSize, rou.Position.z),
				new UnityEngine.Vector3(rou.Position.x + pointerSize, rou.Position.y - pointerSize, rou.Position.z),
				UnityEngine.Color.white);
		}

		// Each point is marked with a small X and joined to the next, with the last joined back to
		// the first, matching the wraparound in RouteLogicDo.
		var counter = Routes.Count();
		var first = Routes.FirstOrDefault().Position;
		for (int i = 0; i < counter; i++)
		{
			var linFrom = Routes[i].Position;
			var linTo = Routes[i].Position;
			if (i < counter - 1)
			{
				linTo = Routes[i + 1].Position;
			}
			else
			{
				linTo = first;
			}
			UnityEngine.Debug.DrawLine(linFrom, linTo, UnityEngine.Color.blue);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Runs only after the eye is dead, and only once because of _isHaveDie.
		if (IsAlive())
			return;
		if (_isHaveDie)
			return;
		foreach (var contact in collision.contacts)
		{
			_isHaveDie = true;
			Vector3 to = this.transform.localPosition;
			to.y += GetHeight() / 2;

			// Only the first contact is used. Two pieces fly 20 degrees either side of the contact
			// normal and one roughly opposite it, then the object is destroyed.
			var dir = contact.normal.normalized;
			var d = Quaternion.AngleAxis(20, Vector3.back) * dir;
			_controller.GenerateEnemyMeat(to, d, 1f);

			d = Quaternion.AngleAxis(-20, Vector3.back) * dir;
			_controller.GenerateEnemyMeat(to, d, 1f);

			d = Quaternion.AngleAxis(5, Vector3.back) * -contact.normal.normalized;
			_controller.GenerateEnemyMeat(to, d, 1f);

			Destroy(this.gameObject);
			return;
		}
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
		_animParamDie = Animator.StringToHash("DieTr");
	}

	void AnimationStanding()
	{
	}

	void AnimationRunning()
	{
	}

	void AnimationDie()
	{
		Anim.SetTrigger(_animParamDie);
	}

	void Die()
	{
		Alive = false;

		AnimationDie();
		AudioDie.Play();

		// Leaves only rotation frozen, then pushes the body away from the hero with an impulse of
		// _moveSpeed times a random factor between 0.8 and 2.5.
		RigidbodyThis.constraints = RigidbodyConstraints.None;
		RigidbodyThis.constraints = RigidbodyConstraints.FreezeRotation;
		float randForce = MathHelpers.GetRandomNumber(0.8f, 2.5f);
		RigidbodyThis.AddForce((transform.localPosition - _controller.HeroLogic.transform.localPosition).normalized * _moveSpeed * randForce, ForceMode.Impulse);
		// Sets the spin direction for RouteByDie: 1 when the hero is to the left, otherwise -1.
		_dieRotationDir = _controller.HeroLogic.transform.localPosition.x < transform.localPosition.x ? 1 : -1;

		SetZ(0);

		Vector3 to = this.transform.localPosition;
		to.y += GetHeight() / 2;
		var dir = (_controller.HeroLogic.transform.position - transform.position).normalized;
		var d = Quaternion.AngleAxis(20, Vector3.back) * dir;
		// Blood effects spray toward the hero, 20 degrees either side.
		_controller.EffectBloodMeat(to, d, 0.5f, true);

		d = Quaternion.AngleAxis(-20, Vector3.back) * dir;
		_controller.EffectBloodMeat(to, d, 0.5f, true);

		TalkToHeartDropperOnDie();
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
			_blinkValue -= _blinkSpeed * Time.deltaTime;
			MaterialForBlink.material.SetFloat("_BoomBlink", _blinkValue);
		}
	}

	public void HeroBoom()
	{
		// The blink runs before the alive check, so hits on a dead eye still flash.
		Blink();

		if (!Alive)
			return;
		// Each hit removes one life; HeroWeaponBoom skips the count and kills at once.
		Health--;
		if (Health <= 0)
		{
			OnDie();
		}
	}

	void OnDie()
	{
		Health = 0;
		Die();
	}

	public void HeroWeaponBoom(int weaponId)
	{
		OnDie();
	}

	void RunRight()
	{
	}

	void RunLeft()
	{
	}

	void RunDown()
	{
	}

	void RunUp()
	{
	}

	void RunDownDie()
	{
		MoveY(-1f * 5);
	}

	void RouteLogicDo()
	{
		if (Routes.Count == 0)
			return;

		Vector3 posV3 = transform.localPosition;
		Vector3 dir = Vector3.zero;

		if (_inPlatformBreak)
		{
			_routeIndex = _routeNextIndex;
			// A collision makes the eye retarget the pending index without advancing it.
			_routeIndex = (_routeIndex < 0) ? Routes.Count - 1 : _routeIndex;

			_routeCurrent = Routes[_routeIndex];
			// A missing entry leaves the target empty and skips movement for this frame.
			if (_routeCurrent == null)
			{
				return;
			}
			RouteSaveOldDistance();

			_inPlatformBreak = false;
			dir = (_routeCurrent.Position - posV3).normalized;
			RouteCheckLookDirection(dir);
		}

		if (_routeCurrent == null)
		{
			_routeIndex = _routeNextIndex;

			_routeCurrent = Routes[_routeIndex];
			if (_routeCurrent == null)
			{
				return;
			}
			RouteSaveOldDistance();

			// Wraps to 0 after the last point, so the route is flown as a closed loop.
			_routeNextIndex = (_routeNextIndex + 1 >= Routes.Count) ? 0 : _routeNextIndex + 1;

			dir = (_routeCurrent.Position - posV3).normalized;
			RouteCheckLookDirection(dir);
		}
		else
		{
			dir = (_routeCurrent.Position - posV3).normalized;
		}

		// Speed is spread over the axes by the unit direction, so the total step is the same
		// whatever the heading.
		MoveX(dir.x * _moveSpeed);
		MoveY(dir.y * _moveSpeed);
		MoveZ(dir.z * _moveSpeed);
	}

	void RouteSaveOldDistance()
	{
		if (_routeCurrent == null)
			return;

		Vector3 posV3 = transform.localPosition;

		_routeOldDistance = IxradexFramework.Maths.VectorHelpers.Vector3Distance(posV3, _routeCurrent.Position);
	}

	void RouteCheckIfFinished()
	{
		if (_routeCurrent == null)
			return;

		Vector3 posV3 = transform.localPosition;

		float dst = IxradexFramework.Maths.VectorHelpers.Vector3Distance(posV3, _routeCurrent.Position);

		// Arrival within 0.18, or a distance larger than the one saved at the start of the frame,
		// clears the target. Unlike the walking enemy, the position is not snapped.
		if (dst <= _routeMinimalDistance)
		{
			_routeOldDistance = 0;
			_routeCurrent = null;
			return;
		}
		if (dst > _routeOldDistance)
		{
			_routeOldDistance = 0;
			_routeCurrent = null;
			return;
		}
	}

	void RouteByDie()
	{
		// Spins the decor about X at 340 degrees per second, in the direction chosen by Die.
		RotationDecorTransform.Rotate(new Vector3(1, 0, 0), 340 * Time.deltaTime * _dieRotationDir);
	}

	void RouteCheckLookDirection(Vector3 dir)
	{
		_routeDir = dir;
	}

	void DoRotateDo()
	{
		if (_routeCurrent != null)
		{
			Quaternion quat = RotationTransform.rotation;
			// Turns toward the target at 9 times frame time per call, keeping the existing Z roll.
			Quaternion rot = Quaternion.Slerp(quat, Quaternion.LookRotation(_routeCurrent.Position - transform.localPosition), _rotateSpeed * Time.deltaTime);
			RotationTransform.eulerAngles = new Vector3(rot.eulerAngles.x, rot.eulerAngles.y, quat.eulerAngles.z);
		}

		Quaternion quat2 = RotationDecorTransform.rotation;
		// The decor rolls about Z at 50 degrees per second in its random direction.
		RotationDecorTransform.eulerAngles = new Vector3(quat2.eulerAngles.x, quat2.eulerAngles.y, quat2.eulerAngles.z + 50 * Time.deltaTime * _rotDecorDir);
	}

	public void EndUpdate()
	{
	}

	public bool IsNearByHero()
	{
		return _isNearByHero;
	}

	public void DoUpdate()
	{
		// Reset each frame and set only when the hero is near this eye itself, so neighbours check
		// direct proximity, not a chain of neighbours.
		_isNearByHero = false;
		if (!_controller.HeroLogic.IsEnemyNearToLogic(gameObject))
		{
			// When the hero is far and no living neighbour is near, a dead eye only spins and
			// fades its blink, and a living one does nothing.
			if (!NeighborsForLogic.Any(f => f != null && f.IsAlive() && f.IsNearByHero()))
			{
				_isNearByHero = false;
				if (!Alive)
				{
					RouteByDie();
					UpdateBlink();
				}
				return;
			}
		}
		else
		{
			_isNearByHero = true;
		}

		// A dead eye skips creature movement; its fall is left to the rigidbody pushed in Die.
		if (!Alive)
		{
			RouteByDie();
			UpdateBlink();
			return;
		}

		RouteSaveOldDistance();

		CreatureUpdate();

		UpdateBlink();

		DoRotateDo();

		if (_controller.IsGameEnd())
			return;

		RouteLogicDo();
		RouteCheckIfFinished();

		// A collision this frame makes the next RouteLogicDo retarget.
		if (GetFrameCollided())
		{
			_inPlatformBreak = true;
		}

		CreatureManFrame frame = GetFrameFlags();
		// The animation hooks run when the frame flags change, and again each frame while the
		// flags stay idle or running.
		if (frame != _lastFramesFlags)
		{
			if (frame == CreatureManFrame.IDLE)
			{
				AnimationStanding();
			}
			if (FlagsHelper.IsSet(frame, CreatureManFrame.RUN))
			{
				AnimationRunning();
			}
		}
		else if (_lastFramesFlags == CreatureManFrame.IDLE)
		{
			AnimationStanding();
		}
		else if (FlagsHelper.IsSet(_lastFramesFlags, CreatureManFrame.RUN))
		{
			AnimationRunning();
		}

		_lastFramesFlags = frame;
	}
}

/*
 * Runs a ghost enemy that stays invisible and harmless until the hero enters its trigger, then
 * fades in, flies at the hero, turns red and becomes dangerous. HeroTouchTrigger starts a repeated
 * fade-in and a coroutine that starts the chase after 1.5 s. PursuitToHero points _routeCurrent at
 * the hero, and each time that point is reached or passed TakeHeroPosition either enters death
 * mode or re-targets the hero. In death mode a repeated red-shift step runs until red reaches 1,
 * then DangerousDo makes the ghost hittable and harmful and resumes the chase. DoUpdate drives
 * hands, shaking, bubbles and movement each frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using IxradexFramework.Helpers;
using IxradexFramework.Maths;

public class EnemyHeadGhost : CreatureGhost, IEnemy {

	//-------------------------
	#region Variables

	//Consts
	private int Health = LevelBalance.Enemies.HeadGhostLives;
	private float _moveSpeed = LevelBalance.Enemies.HeadGhostFirstSpeed;
	private int _heartDropperIndex = -1;
	private float _handRotSpeed = 0.1F;
	/// <summary>
	/// Seconds between bubbles; cut to 30% (0.5 becomes 0.15) on entering death mode.
	/// </summary>
	private float _bubbleTimeReloadTotal = 0.5F;
	private Color _bubbleColor = Color.white;
	/// <summary>
	/// Distance at or under which the chase target counts as reached.
	/// </summary>
	private float _routeMinimalDistance = 0.2F;

	//Params
	private LevelController _controller;
	private Hero _hero;
	public List<CreatureFlyRoute> Routes = new List<CreatureFlyRoute>();
	public Transform RotationTransform;
	public ActionTriggerLogic Trigger;
	public Renderer GhostMaterial;
	public Renderer GhostHand1Material;
	public Renderer GhostHand2Material;
	public Color ColorIdle;
	public Color ColorAlert;
	public GameObject Hand1;
	public GameObject Hand2;
	public GameObject HandBanch;
	public Color BubbleColor1;
	public Color BubbleColorDie;
	[Space]
	public AudioSource Audio;
	public AudioClip AudioShowing;
	public AudioClip AudioDanger;

	//Caches
	private CreatureManFrame _lastFramesFlags;
	/// <summary>
	/// Seconds the ghost holds still after damaging the hero; RouteLogicDo counts it down.
	/// </summary>
	private float _timeToWaitAfterTouchHero = 0;
	private HeartsDropperLogic _heartDropper;
	private int _animParamDie;
	private Color _matColorIdle;
	private Color _matColorCurrent;
	private Color _matColorHidden;
	/// <summary>
	/// Current alpha during the fade-in, from 0 up to at most 1.
	/// </summary>
	private float _matBrightess;
	private float _matColorStep;
	/// <summary>
	/// Working colour for the red shift, starting at ColorIdle.
	/// </summary>
	private Color _matBrightColor;
	/// <summary>
	/// Set by HeroTouchTrigger; hands and bubbles stay inactive until then.
	/// </summary>
	private bool _inGame = false;
	private Vector3 _hand1StartPos;
	private Vector3 _hand2StartPos;
	private float _bubbleTimeReload = 0;
	/// <summary>
	/// Set on the first arrival at the hero's position and never cleared; it turns on the shaking
	/// of the body and hands.
	/// </summary>
	private bool _inDethMode = false;
	private CreatureFlyRoute _routeCurrent = null;
	private int _routeIndex = 0;
	private int _routeNextIndex = 0;
	private bool _inPlatformBreak = false;
	private float _routeOldDistance = 0;

	private Quaternion _toRot = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
	private float _rotateSpeed = 0.2F;

	#endregion // Variables

	//-------------------------

    public EnemyHeadGhost() {
    }

	//-------------------------
	#region Public methods

	public void Init(LevelController controller, bool fromGenerator) {
		this._controller = controller;
		this._hero = _controller.HeroLogic;
		
		// Stays on this layer until DangerousDo moves it to the enemy layer.
		gameObject.layer = LevelDatas.Layers.IgonreColliders;

		float w = 1;
		float h = 1;
		InitCreatureGhost(gameObject.transform.position.x, gameObject.transform.position.y, w, h);

		_lastFramesFlags = CreatureManFrame.IDLE;
		Boomable = false;
		Dangerous = false;
		Alive = true;

		MaterialInit();
		// Starts fully transparent, so the ghost is invisible before the trigger.
		MaterialSetHide();
		HandInit();

		InitAnimations();
	}	

	public EnemyTypes GetEnemyType() {
		return EnemyTypes.HeadGhost;
	}

	public void OnHeroTouch() {
		
	}

	public void OnHeroTouchDamaged() {
		// Stops movement for 2 seconds after damaging the hero.
		_timeToWaitAfterTouchHero = 2;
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
		Routes = routes.Select(s => new CreatureFlyRoute(s)).ToList();
    }

	private void SoundShowing () {
		Audio.PlayOneShot(AudioShowing);
	}

	private void SoundDangerous () {
	}

	public void AnimationDoing () {}

	public void AnimationStop() {}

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

	private void AnimationDangerous () {

	}
	//---------------------------------------


	//---------------------------------------
	//Материал 

	private void MaterialInit () {
		_matColorIdle = ColorIdle;
		_matColorHidden = Color.white;
		// The hidden colour is white with zero alpha.
		_matColorHidden.a = 0;
		_matBrightColor = _matColorIdle;
		_bubbleColor = BubbleColor1;
	}

	private void MaterialSetHide () {
		_matBrightess = 0;
		_matColorCurrent = _matColorHidden;
		GhostMaterial.material.color = _matColorHidden;
		GhostHand1Material.material.color = _matColorHidden;
		GhostHand2Material.material.color = _matColorHidden;
	}

	private void MaterialFirstShowing (float bright = 1) {
		// Brightness is capped at 1 and written into alpha, with the idle colour for red, green
		// and blue.
		bright = (bright > 1) ? 1 : bright;
		_matBrightess = bright;
		_matColorCurrent = _matColorIdle;
		_matColorCurrent.a =  bright;
		GhostMaterial.material.color = _matColorCurrent;
		GhostHand1Material.material.color = _matColorCurrent;
		GhostHand2Material.material.color = _matColorCurrent;
	}

	private void MaterialColorRedStep () {
		_matColorCurrent = ColorAlert;
		// Each invoke moves red up and green and blue down by four times deltaTime, and the bubble
		// colour shifts by the same step without clamping. Example: with deltaTime 0.02 the step
		// is 0.08, so red goes from 0.5 to 1 in 7 invokes, about 1.2 s at one invoke per 0.2 s.
		_matColorStep = Time.deltaTime * 4;
		_matBrightColor.r += _matColorStep;
		_matBrightColor.g -= _matColorStep;
		_matBrightColor.b -= _matColorStep;

		_bubbleColor.r += _matColorStep;
		_bubbleColor.g -= _matColorStep;
		_bubbleColor.b -= _matColorStep;

		// Reaching full red cancels the repeating invoke, so DangerousDo runs once from here.
		if (_matBrightColor.r >= 1) {
			_matBrightColor.r = 1;
			CancelInvoke("ColorRedShowing");
			DangerousDo();
		}
		_matBrightColor.g = (_matBrightColor.g < 0) ? 0 : _matBrightColor.g;
		_matBrightColor.b = (_matBrightColor.b < 0) ? 0 : _matBrightColor.b;

		GhostMaterial.material.color = _matBrightColor;
		GhostHand1Material.material.color = _matBrightColor;
		GhostHand2Material.material.color = _matBrightColor;
	}

	//---------------------------------------


	//---------------------------------------
	//Руки

	private void HandInit () {
		_hand1StartPos = Hand1.transform.localPosition;
		_hand2StartPos = Hand2.transform.localPosition;
	}

	private void HandLookAtHero () {
		if (!_inGame) return;
		// Signed angle from world up to the hero's centre around the z axis, so the hand group
		// points at the hero in the screen plane.
		float angle = Vector3.SignedAngle(new Vector3(0, 1, 0), (_hero.GetCenterPosition() - this.transform.position), new Vector3(0, 0, 1));
		var q = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
		var quatA = HandBanch.transform.localRotation;
		// Eases 10% of the way per frame.
		HandBanch.transform.localRotation = Quaternion.Slerp(quatA, q, _handRotSpeed);

		if (!_inDethMode) return;

		// In death mode each hand drifts toward a random point within 0.8 of its rest position,
		// keeping its depth.
		Vector3 randomShakeVector1 = Random.insideUnitSphere * 0.8f;
		Vector3 p = Hand1.transform.localPosition;
		Vector3 newPosition = Vector3.Slerp(p, _hand1StartPos + randomShakeVector1, _handRotSpeed);
		newPosition.z = p.z;
		Hand1.transform.localPosition = newPosition;

		Vector3 randomShakeVector2 = Random.insideUnitSphere * 0.8f;
		Vector3 p2 = Hand2.transform.localPosition;
		Vector3 newPosition2 = Vector3.Slerp(p2, _hand2StartPos + randomShakeVector2, _handRotSpeed);
		newPosition2.z = p2.z;
		Hand2.transform.localPosition = newPosition2;
	}

	private void HandLookAtHeroAtMoment () {
		float angle = Vector3.SignedAngle(new Vector3(0, 1, 0), (_hero.GetCenterPosition() - this.transform.position), new Vector3(0, 0, 1));
		var q = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
		// Snaps at once so the hands already face the hero when the ghost appears.
		HandBanch.transform.localRotation = q;
	}
	//---------------------------------------


	//---------------------------------------
	private void BodyShakeUpdate () {
		if (!_inDethMode) return;
		// Moves the body 10% toward a random offset within 0.3 each frame, keeping z.
		Vector3 randomShakeVector = Random.insideUnitSphere * 0.3f;
		Vector3 p = this.transform.position;
		Vector3 newPosition = Vector3.Slerp(p, p + randomShakeVector, 0.1F);
		newPosition.z = p.z;
		this.transform.position = newPosition;
	}
	//---------------------------------------


	//---------------------------------------
	//Пузыри

	private void BubbleDropUpdate () {
		if (!_inGame) return;

		_bubbleTimeReload += Time.deltaTime;
		if (_bubbleTimeReload >= _bubbleTimeReloadTotal) {
			_bubbleTimeReload = 0;
			// The bubble appears at a random point 0.5 from the centre, in the current bubble
			// colour, with a random value between 0.8 and 1.0.
			Vector3 p = this.transform.position + (Random.onUnitSphere * 0.5F);
			_controller.EffectBubbleBlow(_bubbleColor, p, Vector2.zero, 0, MathHelpers.GetRandomNumber(0.8F, 1.0F));
		}
	}
	//---------------------------------------


	//---------------------------------------
	//Спавн/удаление/врзрыв

	public void HeroTouchTrigger() {
		// Destroying the trigger object means the trigger fires only once.
		Destroy(Trigger.gameObject);
		SoundShowing();
		AnimationStanding();
		_inGame = true;
		Boomable = false;
		Dangerous = false;
		// Every 0.2 s alpha rises by eight times deltaTime. At deltaTime 0.02 that is 0.16 a step,
		// reaching 1 after 7 steps, about 1.2 s, within the 1.5 s the coroutine waits.
		InvokeRepeating("FirstShowing", 0F, 0.2F);
		HandLookAtHeroAtMoment();
		StartCoroutine(PrepareFlyToHero());
	}

	private void FirstShowing () {
		MaterialFirstShowing(_matBrightess + Time.deltaTime * 8);
	}

	private IEnumerator PrepareFlyToHero () {
		yield return new WaitForSeconds(1.5F);
		// The fade-in stops after 1.5 s wherever alpha stands, and the chase begins.
		CancelInvoke("FirstShowing");
		PursuitToHero();
	}
	
	private void TakeHeroPosition () {
		// Later arrivals only re-target the hero's current position.
		if (_inDethMode) {
			PursuitToHero();
			return;
		}
		_inDethMode = true;
		SoundDangerous();
		// The first arrival leaves _routeCurrent null, so the ghost holds still until the red
		// shift completes and DangerousDo resumes the chase.
		InvokeRepeating("ColorRedShowing", 0F, 0.2F);
		AnimationDangerous();
		// Speed switches from the first-approach value to the chase value.
		_moveSpeed = LevelBalance.Enemies.HeadGhostSpeed;
		_bubbleTimeReloadTotal *= 0.3F;
	}

	private void ColorRedShowing () {
		MaterialColorRedStep();
	}

	private void DangerousDo () {
		Boomable = true;
		// Sets the base class flags and moves to the enemy layer before the chase resumes.
		gameObject.layer = LevelDatas.Layers.Enemy;
		Dangerous = true;
		PursuitToHero();
	}

	private void Die () {
		Alive = false;
		Vector3 pos = transform.localPosition;
		pos.y += (GetHeight() / 2);
		// A magic buff effect spawns at the body's middle.
		_controller.EffectMagicBuff(pos);
		Destroy(gameObject);
	}

	public void HeroBoom () {
		if (!Alive) return;
		Health--;
		if (Health <= 0) OnDie();
	}

	private void OnDie () {
		Health = 0;
		Die();
		// Every death, whether by hits or by a weapon, plays the ghost death sound.
		_controller.GetSoundController().SoundEnemyGhostDie();
	}

	public void HeroWeaponBoom(int weaponId) {
		// Weapon hits kill outright, whatever the remaining Health.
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
		// Uses the same largest-component yaw choice as the flying head: x gives right or left,
		// the sign of y or z gives yaw 0 or 180, and ties keep the previous yaw.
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
		// The ghost does not move while the post-touch wait runs; the frame that ends the wait
		// moves normally.
		if (_timeToWaitAfterTouchHero > 0) {
			_timeToWaitAfterTouchHero -= Time.deltaTime;
			if (_timeToWaitAfterTouchHero > 0) return;
		}
		Vector3 pos = transform.position;
		Vector3 dir = Vector3.zero;
		// Without a target, for example right after the first arrival, there is no movement.
		if (_routeCurrent == null) return;
		dir = (_routeCurrent.Position - pos).normalized;

		MoveX(dir.x * _moveSpeed);
		MoveY(dir.y * _moveSpeed);
		MoveZ(dir.z * _moveSpeed);
	}

	private void RouteSaveOldDistance () {
		if (_routeCurrent == null) {
			// Large sentinel so the first passed-target check after a new target is chosen cannot
			// fire.
			_routeOldDistance = 999999;
			return;
		}
		Vector3 pos = transform.position;
		_routeOldDistance = VectorHelpers.Vector3DistanceWithoutZ(pos, _routeCurrent.Position);
	}

	private void RouteCheckIfFinished () {
		if (_routeCurrent == null) return;

		Vector3 pos = transform.position;
		float dist = VectorHelpers.Vector3DistanceWithoutZ(pos, _routeCurrent.Position);
		if (dist <= _routeMinimalDistance) {
			_routeCurrent = null;
			TakeHeroPosition();
			return;
		}
		// Passed: the distance grew since the previous save.
		if (dist > _routeOldDistance) {
			_routeCurrent = null;
			TakeHeroPosition();
			return;
		}
	}
	
	private void PursuitToHero () {
		// Saves the distance to the previous target, or the sentinel when there is none, before
		// switching targets.
		RouteSaveOldDistance();
		// The target is the hero's position raised by a third of the ghost's height, fixed at the
		// moment of the call.
		_routeCurrent = new CreatureFlyRoute(_hero.transform.position + new Vector3(0, GetHeight() / 3, 0));
		// The offset is not normalized, but only which component is largest matters for the yaw
		// choice.
		RouteCheckLookDirection(_routeCurrent.Position - gameObject.transform.position);
	}
	//---------------------------------------

	public void EndUpdate () {

	}
	private void DoRotateDo () {
        var rot_from = RotationTransform.rotation;
        var rot_desired = Quaternion.Slerp(rot_from, _toRot,_rotateSpeed);
        RotationTransform.eulerAngles = new Vector3(rot_from.eulerAngles.x, rot_desired.eulerAngles.y, rot_from.eulerAngles.z);
    }
	public void DoUpdate () {
		
		// Ghosts the hero logic deems too far away skip the update.
		if (!_hero.IsEnemyNearToLogic(gameObject)) return;
		
		CreatureUpdate();
		if (!Alive) return;

		if (_controller.IsGameEnd()) return;

		HandLookAtHero();
		BodyShakeUpdate();
		BubbleDropUpdate();

		RouteLogicDo();
		RouteCheckIfFinished();
		// Saved after the finish check, so the next frame compares against this frame's distance.
		RouteSaveOldDistance();

		if (GetFrameCollided()) {
			_inPlatformBreak = true;
		}

		//Подвиньтесь, Аниматоры
		var flags = GetFrameFlags();
		_lastFramesFlags = flags;
	}
	#endregion // Body

}

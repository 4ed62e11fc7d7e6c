/*
 * A looping dripping-blood sprite that releases a falling drop once per cycle. Start works out
 * where that drop should stop: FallDist below the sprite with no splash, or the first collider
 * straight below with a splash. Update waits out the reload time and then plays the frames. At
 * frame 4 it spawns a drop through the level controller when the hero is near, and when the loop
 * wraps it restarts the wait.
 */
using UnityEngine;
using IxradexFramework.Helpers;

public class SpriteBloodDrop : MonoBehaviour
{
	private float _timeToReload;
	public float TimeReloadMax;

	private bool _isTimeRandom;

	public float TimeReload = 1f;
	private float _timeReloadStart = 1f;

	public float FallDist;

	private LevelController _controller;

	bool loop = true;
	float frameSeconds = 0.06f;

	private SpriteRenderer spr;

	[Space]
	public Sprite[] sprites;

	private int _spritesCount;
	private int _dropFrame = 4;

	private int frame;
	private float _frameTime;

	private float _precalcDistY = -100;
	private bool _withSplash = true;

	private void Start() {
		spr = GetComponent<SpriteRenderer>();
		_spritesCount = sprites.Length;
		LevelObjectHelper.SetLevelController(ref _controller);

		_dropFrame = 4;
		_timeReloadStart = TimeReload;

		_isTimeRandom = TimeReloadMax > 0;

		if (FallDist > 0) {
			_withSplash = false;
			// A fixed fall depth replaces the ground search.
			_precalcDistY = transform.position.y - FallDist;
		}
		if (_withSplash) {
			float distY = -100;
			Vector3 pos = transform.position;
			RaycastHit hit;
			// Casts 100 units down; with no collider hit the stop height stays at −100.
			if (Physics.Linecast(pos, new Vector3(pos.x, pos.y-100, pos.z), out hit, LevelDatas.LayerMasks.Colliders)) {
	            if (hit.collider != null) {
	               distY = hit.point.y;
	            }
	        }
	        _precalcDistY = distY;
		}

		spr.sprite = sprites[0];
	}

	private void Update () {
		_timeToReload += Time.deltaTime;
		// During the wait the sprite stays on frame 0, set when the previous cycle wrapped.
		if (_timeToReload < _timeReloadStart) {
			return;
		}
		_frameTime += Time.deltaTime;
		if (_frameTime >= frameSeconds) {
		    _frameTime -= frameSeconds;
		    frame++;
			if (loop) {
			    frame %= _spritesCount;
			} else {
				if (frame >= _spritesCount) {
					frame = _spritesCount-1;
				}
			}
			// At least five sprites are needed or this frame is never reached.
			if (frame == _dropFrame) {
				bool isNear = _controller.HeroLogic.IsObjectNear(gameObject);
				if (isNear) {
					_controller.EffectBloodTear(transform.position, _precalcDistY, _withSplash);
				}
			}
			// Frame 0 here means the loop just wrapped; the wait restarts, drawn between
			// TimeReload and TimeReloadMax when a maximum is set.
			if (frame == 0) {
				_timeToReload = 0f;
				if (_isTimeRandom) {
					_timeReloadStart = MathHelpers.GetRandomNumber(TimeReload, TimeReloadMax);
				}
			}
		}

		spr.sprite = sprites[frame];
	}
}

/*
 * A single falling blood drop. Init picks a speed and the height where it stops, and Update moves
 * it down until it reaches that height. There it snaps to the height and schedules destruction one
 * second later. It then either plays a non-looping splash while fading, or, without splash, keeps
 * falling while fading.
 */
using UnityEngine;
using IxradexFramework.Helpers;

public class SpriteBloodTear : MonoBehaviour
{
    public Sprite SpriteFly;
    public Sprite[] SpritesBoom;
    private int _spritesBoomCount;
    private float _speed = 3;
    private float _distY;
    public SpriteRenderer SpriteRenderer;

    float frameSeconds = 0.1f;
    int frame;
    float _frameTime;

    private Color _boomColor;

    bool inFly = true;

    private bool _withSplash;

	public void Init(float distY, bool withSplash) {
		SpriteRenderer = GetComponent<SpriteRenderer>();
		SpriteRenderer.sprite = SpriteFly;
		_spritesBoomCount = SpritesBoom.Length;
		_boomColor = SpriteRenderer.color;
		_distY = distY;
		_withSplash = withSplash;
		// Fall speed of 5 to 7.5 units per second.
		_speed = MathHelpers.GetRandomNumber(5f, 7.5f);
	}
	private void UpdateBoomDo() {
		_frameTime += Time.deltaTime;
		_boomColor.a -= 0.9f * _frameTime;
		SpriteRenderer.color = _boomColor;

		if (_withSplash) {
		    // A long frame may advance several splash frames; the last sprite is held.
		    while (_frameTime >= frameSeconds) {
		        _frameTime -= frameSeconds;
		        frame++;
				if (frame >= _spritesBoomCount) {
					frame = _spritesBoomCount-1;
				}
			}
		    SpriteRenderer.sprite = SpritesBoom[frame];
		}
	}

	private bool _fading;
	private void FadeOut() {
		if (_fading) {
			// Destruction is scheduled only once.
			return;
		}
		_fading = true;
		Destroy(gameObject, 1f);
	}

	private Vector3 Falling() {
		Vector3 currPos = transform.position;
		currPos.y -= _speed * Time.deltaTime;
		transform.position = currPos;
		return currPos;
	}
	private void Update() {
		if (inFly) {
			Vector3 currPos = Falling();
			// Snapping to the stop height removes any overshoot from the last step.
			if (currPos.y <= _distY) {
				inFly = false;
				currPos.y = _distY;
				transform.position = currPos;
				FadeOut();
			}
		} else {
			if (!_withSplash) {
				Falling();
			}
			UpdateBoomDo();
		}
	}
}

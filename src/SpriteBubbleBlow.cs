/*
 * A bubble sprite that moves in a fixed direction while its frames play once, one per 0.06
 * seconds. When the frames run out it pops: a sound plays and the object is destroyed, so ten
 * sprites give a life of about 0.6 seconds. When asked, alpha also drops at each frame step.
 */
using UnityEngine;

public class SpriteBubbleBlow : MonoBehaviour
{
	private SoundController _soundController;

	private SpriteRenderer spr;
	[Space]
	public Sprite[] sprites;
	private int _spritesCount;

	private int frame;
	private float _frameTime;

	private bool _isColorAlphaDown;

	float frameSeconds = 0.06f;

	private Color _color;
	private float _colorAlpha = 1f;
	private Vector2 _dir = Vector2.zero;
	private float _speed;

    public void Init(SoundController soundController, Color color, Vector2 dir, float speed = 1f, bool isColorAlphaDown = false) {
    	_soundController = soundController;
		spr = GetComponent<SpriteRenderer>();
		_spritesCount = sprites.Length;
		_isColorAlphaDown = isColorAlphaDown;
		_color = color;
		_colorAlpha = _color.a;
		spr.color = _color;

		_dir = dir;
		_speed = speed;
	}

	private bool _isBlowed;
	private void Blow() {
		// _isBlowed ensures one sound and one destroy, as the object lives on until the end of the
		// frame.
		if (_isBlowed) {
			return;
		}
		_isBlowed = true;
		_soundController.SoundEffectBubbleBlow();
		Destroy(gameObject);
	}

	private void Update() {

		if (_isBlowed) {
			return;
		}

		Vector3 currPos = transform.position;
		currPos += (Vector3)_dir * Time.deltaTime * _speed;
		transform.position = currPos;

		_frameTime += Time.deltaTime;
		if (_frameTime >= frameSeconds) {
		    _frameTime -= frameSeconds;
		    frame++;
		    if (_isColorAlphaDown) {
		    	// Alpha drops only on frame steps, by 1.1 times that frame's delta, not
		    	// continuously.
		    	_color.a -= Time.deltaTime * 1.1f;
		    	spr.color = _color;
		    }
			if (frame >= _spritesCount) {
				// The index is clamped before the pop so the sprite lookup below stays in range.
				frame = _spritesCount-1;
				Blow();
			}
		}

		spr.sprite = sprites[frame];
	}
}

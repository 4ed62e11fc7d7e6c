/*
 * A coloured bubble that drifts along a direction, wobbles randomly, grows and fades out,
 * destroying itself after 1.5 seconds; Init sets colour, motion and the timer, and Update does the
 * rest each frame.
 */
using UnityEngine;

public class GhostBubble : MonoBehaviour
{
	public Renderer RenderMaterial;

    private Color _matColor;
	private float _bright;
	private float _speed;
	private Vector2 _dir = Vector2.zero;

    public void Init(Color color, Vector2 dir, float speed = 1f) {
    	_bright = 1f;
		_dir = dir;
		_speed = speed;
		_matColor = color;
		RenderMaterial.material.color = color;
		Destroy(gameObject, 1.5f);
	}

	private void MaterialHiding(float bright = 1f) {
		// Alpha drops by 1 per second from 1, so it is fully transparent after one second and held
		// at zero until destruction.
		bright = bright < 0f ? 0f : bright;
		_bright = bright;
		_matColor.a = bright;
		RenderMaterial.material.color = _matColor;
	}

	private void Hiding() {
		MaterialHiding(_bright - Time.deltaTime*1f);
	}

	private void Update() {
		Hiding();
		Vector3 currPos = transform.position;
		currPos += (Vector3)_dir * Time.deltaTime * _speed;
		transform.position = currPos;
		// A random offset of up to 0.1 units is applied at 40 percent and written back, so it
		// builds up into a random walk; z is kept.
		Vector3 r = Random.insideUnitSphere*0.1f;
		Vector3 tp = Vector3.Slerp(currPos, currPos+r, 0.4f);
		tp.z = currPos.z;
		transform.position = tp;

		Vector3 currScale = transform.localScale;
		float scaleDelta = Time.deltaTime*2.5f;
		// Scale grows by 2.5 per second on every axis.
		currScale += new Vector3(scaleDelta, scaleDelta, scaleDelta);
		transform.localScale = currScale;
	}
}

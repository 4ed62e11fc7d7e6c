/*
 * A blood-and-meat chunk thrown by a physics impulse. Init gives it a random speed, MoveDirection
 * pushes the Rigidbody and aims the sprite along the push, and Update keeps turning the sprite to
 * match its actual displacement. When it lands on an upward-facing surface, or on any contact if
 * created that way, SplashByStep stops rotation, plays a sound and fades the material until the
 * object is destroyed two seconds later.
 */
using UnityEngine;
using IxradexFramework.Helpers;

public class BloodMeat : CreatureMeat
{
    private LevelController _controller;

    public Rigidbody Rigidbody;
    public SpriteRenderer Sprite;
    public Sprite SpriteToFall;
    public Sprite SpriteToStop;
    float _widthFall = 0.09f;

    bool _isDisableAtFirstCollided;

    public void Init(LevelController controller, float speedRate = 1f, bool isDisableAtFirstCollided = false) {
        _controller = controller;
        // Impulse strength is 7 to 10 before scaling; a speedRate of 0.5 gives 3.5 to 5.
        float moveSpeed = MathHelpers.GetRandomNumber(7f, 10f) * speedRate;
        float width = 0.59f;
        float height = 0.5f;
        float weight = 2;
        InitCreatureMeat(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, width, height, weight, moveSpeed);
        _lastFramesFlags = CreatureManFrame.IDLE;
        _isDisableAtFirstCollided = isDisableAtFirstCollided;
        InitAnimations();
    }

    public void MoveDirection(Vector3 dir) {
        SetMoveDirection(Rigidbody, dir);
        SpriteToDirection(dir);
    }

    public override void SplashByStep() {
        // _fading makes the sound and the scheduled destroy happen once.
        if (_fading) {
            return;
        }
        _rotatingStop = true;
        _controller.GetSoundController().SoundEffectBloodMeatFall();
        _fading = true;
        Destroy(gameObject, 2f);
    }

    float _alpha = 1f;
    float _alphaSpeed = 5f;
    bool _rotatingStop;
    Quaternion _toRot = Quaternion.AngleAxis(0f, new Vector3(0, 0, 1f));
    float _rotateSpeed = 1.5f;
    
    bool _fading;

    Vector3 _lastPos;
    private CreatureManFrame _lastFramesFlags;
    public GameObject MeshObject;
    public Renderer Renderer;

    private void SpriteToDirection(Vector3 dir) {
        // Skips when the object has not moved since the last recorded position, so a resting chunk
        // keeps its last angle.
        if (_lastPos == transform.localPosition) { 
            return;
        }
        _lastPos = transform.localPosition;
        dir = dir.normalized;
        // The rotation turns the downward axis onto the travel direction.
        _toRot = Quaternion.FromToRotation(Vector3.down, dir);
    }

    private void InitAnimations() {
    }
    private void AnimationStanding() {
    }
    private void AnimationDie() {
    }

    void OnCollisionEnter(Collision collision) {
        if (_rotatingStop) {
            return;
        }
        // A floor contact is one whose normal equals straight up within Unity's vector equality
        // tolerance, so walls and slopes do not end the flight.
        foreach(ContactPoint contact in collision.contacts) {
            if (_isDisableAtFirstCollided) {
                SplashByStep();
                return;
            }
            if (contact.normal == Vector3.up) {
                SplashByStep();
                return;
            }
        }
    }

    public void EndUpdate() {
    }

    private void DoFadeout() {
        if (!_fading) {
            return;
        }
        if (_alpha > 0) {
            // At 5 per second the shader's _Alpha reaches zero in 0.2 s, well before the destroy.
            _alpha -= _alphaSpeed * Time.deltaTime;
            Renderer.material.SetFloat("_Alpha", _alpha);
        }
    }

    private void DoRotateDo() {
        if (_rotatingStop) {
            return;
        }
        Quaternion currRot = Sprite.transform.rotation;
        // Quaternion.Slerp clamps its factor to 1, so a rate of 1.5 turns straight to the target;
        // only the z angle is copied, keeping the sprite in the screen plane.
        Quaternion newRot = Quaternion.Slerp(currRot, _toRot, _rotateSpeed);
        Sprite.transform.eulerAngles = new Vector3(currRot.eulerAngles.x, currRot.eulerAngles.y, newRot.eulerAngles.z);
        // The next target comes from the displacement since the last recorded position.
        SpriteToDirection(transform.localPosition - _lastPos);
    }

    private void DoRotateLastDo() {
        if (_rotatingStop) {
            return;
        }
        Sprite.transform.eulerAngles = new Vector3(_toRot.eulerAngles.x, _toRot.eulerAngles.y, _toRot.eulerAngles.z);
        SpriteToDirection(transform.localPosition - _lastPos);
    }

    public void DoUpdate() {
        DoRotateDo();
        DoFadeout();
    }

    void Update() {
        DoUpdate();
    }

}

/*
 * Simulates a dropped gun sleeve as a physics body that spins, bounces and fades. Init sets up the
 * CreatureMeat base with a random mass and records the start position, and MoveDirection launches
 * it and sets the spin direction. Each Update, unless the game is paused, records the position
 * used for bounce reflection, counts down to the fade, spins the sprite and lowers the alpha. The
 * first collision with a contact stops the spin, and each such collision adds a weakening bounce.
 */
using IxradexFramework.Helpers;
using UnityEngine;

public class SpriteGunSleeveDrop : CreatureMeat
{
    private LevelController _controller;

    public Rigidbody Rigidbody;
    public SpriteRenderer Sprite;

    public Sprite SpriteToFall;
    public Sprite SpriteToStop;

    private float _widthFall = 0.13f;

    private CreatureManFrame _lastFramesFlags;

    public GameObject MeshObject;
    public Renderer Renderer;

    private int _rotateDir = 1;
    private bool _rotatingStop = false;
    private float _forcePower = 1;
    private Vector3 _forceLastPos = Vector3.zero;

    private float _alpha = 1;
    private float _alphaSpeed = 5;

    private bool _fading = false;

    private Vector3 _lastPos;

    private Quaternion _toRot = Quaternion.AngleAxis(0.0f, new Vector3(0, 0, 1));
    private float _rotateSpeed = 30.5f;

    private float _timeToFadeout = 1.1f;

    public void Init(LevelController controller)
    {
        _controller = controller;

        float mass = MathHelpers.GetRandomNumber(3f, 6.5f);

        float radius = 0.59f;
        float speed = 0.5f;
        float timeToLive = 2f;

        InitCreatureMeat(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, radius, speed, timeToLive, mass);

        _lastFramesFlags = CreatureManFrame.IDLE;

        _forceLastPos = this.transform.position;

        InitAnimations();
    }

    public void MoveDirection(Vector3 dir)
    {
        // The spin runs against the horizontal launch direction, so a launch with x > 0 spins with
        // -1.
        _rotateDir = dir.x > 0 ? -1 : 1;

        SetMoveDirection(Rigidbody, dir);
        SpriteToDirection(dir);
    }

    public override void SplashByStep()
    {
    }

    private void SpriteToDirection(Vector3 dir)
    {
        if (_lastPos == this.transform.localPosition)
        {
            return;
        }

        _lastPos = this.transform.localPosition;

        dir = dir.normalized;

        _toRot = Quaternion.FromToRotation(Vector3.right, dir);
    }

    private void FadeOut()
    {
        if (_fading)
        {
            return;
        }

        _fading = true;

        // The object is removed one second after the fade starts; at 5 per second the alpha is
        // already zero after 0.2 s.
        Destroy(this.gameObject, 1f);
    }

    private void InitAnimations()
    {
    }

    private void AnimationStanding()
    {
    }

    private void AnimationDie()
    {
    }

    /// <summary>
    /// Only the first contact is used. The bounce direction reflects the path from the last
    /// Update's position to the contact around the contact normal, and the impulse shrinks by 0.8
    /// per bounce: 4, then 3.2, then 2.56.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (_rotatingStop)
        {
            return;
        }

        foreach (ContactPoint contact in collision.contacts)
        {
            // A zero spin direction makes DoRotateDo hold the current angle from now on.
            _rotateDir = 0;
            _controller.SoundController.SoundEffectGunSleeveDrop();

            Vector3 dir = Vector3.Reflect(contact.point - _forceLastPos, contact.normal).normalized;

            Rigidbody.AddForce(dir * _forcePower * 4, ForceMode.Impulse);

            _forcePower *= 0.8f;

            break;
        }
    }

    public void EndUpdate()
    {
    }

    private void DoFadeout()
    {
        if (!_fading)
        {
            return;
        }

        if (_alpha > 0)
        {
            _alpha -= _alphaSpeed * Time.deltaTime;
            Renderer.material.SetFloat("_Alpha", _alpha);
        }
    }

    private void DoRotateDo()
    {
        if (_rotatingStop)
        {
            return;
        }

        var oldRot = Sprite.transform.rotation;

        // The target is 30 degrees ahead in the spin direction. A slerp factor of deltaTime times
        // 30.5 covers about half of that at 60 frames per second.
        _toRot = Quaternion.AngleAxis(oldRot.eulerAngles.z + 30 * _rotateDir, new Vector3(0, 0, 1));

        var toRot = Quaternion.Slerp(oldRot, _toRot, Time.deltaTime * _rotateSpeed);

        Sprite.transform.eulerAngles = new Vector3(oldRot.eulerAngles.x, oldRot.eulerAngles.y, toRot.eulerAngles.z);
    }

    private void DoRotateLastDo()
    {
        if (_rotatingStop)
        {
            return;
        }

        Sprite.transform.eulerAngles = new Vector3(_toRot.eulerAngles.x, _toRot.eulerAngles.y, _toRot.eulerAngles.z);
    }

    private void CheckFadeoutUpdate()
    {
        if (_fading)
        {
            return;
        }

        // The countdown stops while the game is paused, because DoUpdate returns before this step;
        // the fade starts after 1.1 s of play.
        _timeToFadeout -= Time.deltaTime;

        if(_timeToFadeout <= 0)
        {
            FadeOut();
        }
    }

    public void DoUpdate()
    {
        if (_controller.IsGameOnPause())
        {
            return;
        }

        _forceLastPos = this.transform.position;

        CheckFadeoutUpdate();

        DoRotateDo();
        DoFadeout();
    }

    void Update()
    {
        DoUpdate();
    }
}

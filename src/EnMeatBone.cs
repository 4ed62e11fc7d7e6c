/*
 * A bone piece that spins while it flies, bounces off side contacts, and fades and is destroyed
 * after it lands or is stepped on. Init stores the LevelController used for the pause check and
 * sounds, and it must run before Update. MoveDirection picks the spin sense from the horizontal
 * direction, and DoUpdate turns the sprite by a fixed step on each unpaused frame. Any collision
 * stops the spin and plays the bone sound; side contacts push the bone along the contact normal,
 * while landing on top either nudges it off an edge or settles it. Settling and SplashByStep both
 * go through FadeOut, which destroys the object after one second.
 */
using UnityEngine;
using IxradexFramework.Helpers;

public class EnMeatBone : CreatureMeat
{
    private LevelController _controller;

    public Rigidbody Rigidbody;
    public SpriteRenderer Sprite;
    public Sprite SpriteToFall;
    public Sprite SpriteToStop;
    private CreatureManFrame _lastFramesFlags;

    public GameObject MeshObject;
    public Renderer Renderer;

    private int _rotateDir = 1;

    private Quaternion _toRot = Quaternion.AngleAxis(0, new Vector3(0f, 0f, 1f));
    private float _rotateSpeed = 1.5f;
    
    private bool _rotatingStop = false;

    private bool _fading = false;
    private float _alpha = 1f;
    private float _alphaSpeed = 5f;

    private float _widthFall = .13f;

    private Vector3 _lastPos = Vector3.zero;

    public void Init(LevelController controller, float speedRate = 1f)
    {
        _controller = controller;

        // Bone speed is drawn between 9 and 10 before being scaled by speedRate.
        var speed = MathHelpers.GetRandomNumber(9f, 10f) * speedRate;
        var width = 0.59f;
        var height = 0.5f;
        var weight = 2f;

        InitCreatureMeat(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, width, height, weight, speed);
        _lastFramesFlags = CreatureManFrame.IDLE;

        InitAnimations();
    }

    public void MoveDirection(Vector3 dir)
    {
        // Moving right turns the sprite toward negative z angles (-1), and any other direction
        // turns it toward positive ones (+1); a collision later sets the value to 0.
        _rotateDir = (dir.x > 0f) ? -1 : 1;
        SetMoveDirection(Rigidbody, dir);

        SpriteToDirection(dir);
    }

    public override void SplashByStep()
    {
        if (_fading)
        {
            return;
        }

        _controller.SoundController.SoundEnemyBoneFall();

        FadeOut();
    }

    private void SpriteToDirection(Vector3 dir)
    {
        if (_lastPos == transform.localPosition)
        {
            return;
        }

        _lastPos = transform.localPosition;

        dir = dir.normalized;
        _toRot = Quaternion.FromToRotation(Vector3.right, dir);
    }

    private void SpriteToFalling()
    {
        if (_rotatingStop)
        {
            return;
        }

        // Identity rotation: DoRotateLastDo then sets all three Euler angles to 0, standing the
        // sprite upright.
        _toRot = Quaternion.AngleAxis(0, new Vector3(1f, 0f, 0f));
        Sprite.sprite = SpriteToStop;
        DoRotateLastDo();

        _rotatingStop = true;

        FadeOut();
    }

    private void FadeOut()
    {
        // The guard stops the Destroy timer from being restarted when both landing and a step
        // trigger fading.
        if (_fading)
        {
            return;
        }

        _fading = true;
        Destroy(gameObject, 1f);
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

    private void OnCollisionEnter(Collision collision)
    {
        if (_rotatingStop)
            return;

        foreach (ContactPoint contact in collision.contacts)
        {
            // Any contact stops the spin, and the sound plays once per contact point, so a
            // collision with several points plays it several times.
            _rotateDir = 0;
            _controller.SoundController.SoundEnemyBoneFall();

            if (contact.normal == Vector3.up)
            {
                RaycastHit raycastHit;

                // right
                if (Physics.Linecast(transform.localPosition, new Vector3(transform.localPosition.x+_widthFall,transform.localPosition.y,transform.localPosition.z), out raycastHit, LevelDatas.LayerMasks.Colliders))
                {
                    // A wall within _widthFall on this side with nothing under the centre gets a
                    // push away from it, so the bone drops off the edge instead of settling.
                    if (!Physics.Linecast(new Vector3(transform.localPosition.x, transform.localPosition.y + _widthFall/2, transform.localPosition.z),
                        new Vector3(transform.localPosition.x, transform.localPosition.y - _widthFall, transform.localPosition.z), out raycastHit, LevelDatas.LayerMasks.Colliders))
                    {
                        Rigidbody.AddForce(new Vector3(-1f, 0f, 0f) * 1f, ForceMode.Impulse);
                        return;
                    }
                }

                // left
                if (Physics.Linecast(transform.localPosition, new Vector3(transform.localPosition.x-_widthFall,transform.localPosition.y,transform.localPosition.z), out raycastHit, LevelDatas.LayerMasks.Colliders))
                {
                    if (!Physics.Linecast(new Vector3(transform.localPosition.x, transform.localPosition.y + _widthFall/2, transform.localPosition.z),
                        new Vector3(transform.localPosition.x, transform.localPosition.y - _widthFall, transform.localPosition.z), out raycastHit, LevelDatas.LayerMasks.Colliders))
                    {
                        Rigidbody.AddForce(new Vector3(1f, 0f, 0f) * 1f, ForceMode.Impulse);
                        return;
                    }
                }

                SpriteToFalling();

                return;
            }

            // Side and underside contacts kick the bone with 1 unit of impulse along the contact
            // normal, and the loop goes on to the next contact.
            Rigidbody.AddForce(contact.normal * 1f, ForceMode.Impulse);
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

        if (_alpha > 0f)
        {
            // Alpha falls at 5 per second and reaches 0 in about 0.2 seconds, inside the
            // one-second Destroy delay.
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

        var rot = Sprite.transform.rotation;
        // The target is always 20 degrees past the current z angle, and with Slerp's factor
        // clamped to 1 the sprite turns 20 degrees per unpaused frame, which is about 1200 degrees
        // a second at 60 frames per second.
        _toRot = Quaternion.AngleAxis(rot.eulerAngles.z+20*_rotateDir, new Vector3(0f, 0f, 1f));
        Quaternion rotation = Quaternion.Slerp(rot, _toRot, _rotateSpeed);
        Sprite.transform.eulerAngles = new Vector3(rot.eulerAngles.x,
            rot.eulerAngles.y, rotation.eulerAngles.z);
    }

    private void DoRotateLastDo()
    {
        if (_rotatingStop)
        {
            return;
        }

        Sprite.transform.eulerAngles = new Vector3(_toRot.eulerAngles.x,
            _toRot.eulerAngles.y, _toRot.eulerAngles.z);
    }

    public void DoUpdate()
    {
        if (_controller.IsGameOnPause())
            return;

        DoRotateDo();
        DoFadeout();
    }

    void Update()
    {
        DoUpdate();
    }
}

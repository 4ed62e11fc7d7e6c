/*
 * Drives an enemy meat piece from launch to splash. Init sets its size, weight and random speed,
 * MoveDirection pushes the Rigidbody and picks a spin direction, and Update spins the sprite on
 * each unpaused frame. OnCollisionEnter checks upward-facing contacts and either nudges the body
 * sideways or locks it into its resting sprite and pose. SplashByStep starts a short alpha fade
 * and destroys the object two seconds later. _rotatingStop and _fading make landing and splashing
 * one-shot.
 */
using IxradexFramework.Helpers;
using Assets.Scripts;
using UnityEngine;

public class EnMeatBrain : CreatureMeat
{
    private LevelController _controller;
    public Rigidbody Rigidbody;
    public SpriteRenderer Sprite;
    public Sprite SpriteToFall;
    public Sprite SpriteToStop;

    private CreatureManFrame _lastFramesFlags;

    public GameObject MeshObject;
    public Renderer Renderer;

    /// <summary>
    /// True once the meat has landed. It stops the spin, all later collision handling and any
    /// second landing.
    /// </summary>
    private bool _rotatingStop;
    private bool _fading;
    /// <summary>
    /// Once fading starts, alpha falls at _alphaSpeed per second, so from 1 it reaches 0 in about
    /// 0.2 s, well before the 2 s destroy.
    /// </summary>
    private float _alpha = 1f;
    private float _alphaSpeed = 5f;
    private Quaternion _toRot = Quaternion.AngleAxis(0f, new Vector3(0f, 0f, 1f));
    private float _rotateSpeed = 1.5f;
    private float _widthFall = 0.13f;
    /// <summary>
    /// -1 or 1 from MoveDirection, 0 after any collision. DoRotateDo turns the sprite by 20 degrees
    /// times this value.
    /// </summary>
    private int _rotateDir = 1;
    private Vector3 _lastPos = Vector3.zero;

    void Start()
    {
    }

    public void Init(LevelController controller, float speedRate = 1f)
    {
        _controller = controller;

        float speed = MathHelpers.GetRandomNumber(9f, 10f) * speedRate;
        float width = 0.59f;
        float height = 0.5f;
        float weight = 2f;      

        InitCreatureMeat(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y, width, height, weight, speed);

        _lastFramesFlags = CreatureManFrame.IDLE;

        InitAnimations();
    }

    public void MoveDirection(Vector3 dir)
    {
        // A positive x spins the sprite clockwise (negative z angle). Zero or negative x spins it
        // counter-clockwise.
        _rotateDir = (dir.x > 0) ? -1 : 1;

        SetMoveDirection(Rigidbody, dir);
        SpriteToDirection(dir);
    }


    public override void SplashByStep()
    {
        if (_fading) return;

        _controller.SoundController.SoundEnemyMeatSplash();
        _fading = true;
        Destroy(this.gameObject, 2f);
    }

    private void SpriteToDirection(Vector3 dir)
    {   
        // Leaves _toRot unchanged unless the object has moved since the previous call.
        if (_lastPos == this.transform.localPosition) return;
        _lastPos = this.transform.localPosition;

        dir = dir.normalized;

        _toRot = Quaternion.FromToRotation( Vector3.right, dir);
    }

    private void SpriteToFalling()
    {
        if (_rotatingStop) return;

        _toRot = Quaternion.AngleAxis(0f, new Vector3(1f, 0f, 0f));
        this.Sprite.sprite = this.SpriteToStop;
        DoRotateLastDo();

        _controller.SoundController.SoundEnemyMeatFall();
        // Set last because DoRotateLastDo above returns early once this flag is true. Setting it
        // earlier would skip snapping the sprite to the identity rotation.
        _rotatingStop = true;
    }

    // Animation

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
        if (_rotatingStop) return;
        
        foreach (var contact in collision.contacts)
        {
            this._rotateDir = 0;

            // Unity's Vector3 == compares approximately, so only contacts facing straight up count
            // as landings. The first such contact ends the method.
            if (contact.normal == Vector3.up)
            {
                RaycastHit hit;

                // If a collider lies within 0.13 to the right and the vertical segment from 0.065
                // above to 0.13 below hits nothing, push left with an impulse of 1 and leave the
                // landing pending.
                if (Physics.Linecast(this.transform.localPosition, new Vector3(this.transform.localPosition.x + _widthFall, this.transform.localPosition.y, this.transform.localPosition.z), out hit, LevelDatas.LayerMasks.Colliders))
                {
                    if (!Physics.Linecast(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + _widthFall/2, this.transform.localPosition.z), new Vector3(this.transform.localPosition.x, this.transform.localPosition.y - _widthFall, this.transform.localPosition.z), out hit, LevelDatas.LayerMasks.Colliders))
                    {
                        this.Rigidbody.AddForce(new Vector3(-1, 0, 0) * 1f, ForceMode.Impulse);
                        return;
                    }

                }

                // Mirror case: a collider within 0.13 to the left with nothing below pushes right.
                if (Physics.Linecast(this.transform.localPosition, new Vector3(this.transform.localPosition.x - _widthFall, this.transform.localPosition.y, this.transform.localPosition.z), out hit, LevelDatas.LayerMasks.Colliders))
                {
                    if (!Physics.Linecast(new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + _widthFall/2, this.transform.localPosition.z), new Vector3(this.transform.localPosition.x, this.transform.localPosition.y - _widthFall, this.transform.localPosition.z), out hit, LevelDatas.LayerMasks.Colliders))
                    {
                        this.Rigidbody.AddForce(new Vector3(1, 0, 0) * 1f, ForceMode.Impulse);
                        return;
                    }
                }               
                        
                this.SpriteToFalling();
                return;
            }
        }     


       
    }

   

    public void EndUpdate()
    {
    }

    private void DoFadeout()
    {
        if (!_fading) return;

        if (_alpha > 0f)
        {
            _alpha -= _alphaSpeed * Time.deltaTime;
            this.Renderer.material.SetFloat("_Alpha", _alpha);
        }
    }

    private void DoRotateDo()
    {
        if (_rotatingStop) return;

        var sourceRot = this.Sprite.transform.rotation;

        // The target is always 20 degrees past the current z angle. With _rotateDir 0 it equals
        // the current angle, and the sprite stops turning.
        _toRot = Quaternion.AngleAxis(sourceRot.eulerAngles.z + (20f * this._rotateDir), new Vector3(0f, 0f, 1f));

        // Quaternion.Slerp clamps t to 1, so 1.5 lands exactly on _toRot. The sprite turns a full
        // 20 degrees per call, not scaled by deltaTime.
        var newRot = Quaternion.Slerp(sourceRot, _toRot, _rotateSpeed);
        this.Sprite.transform.eulerAngles = new Vector3(sourceRot.eulerAngles.x, sourceRot.eulerAngles.y, newRot.eulerAngles.z);
    }

    private void DoRotateLastDo()
    {
        if (_rotatingStop) return;

        this.Sprite.transform.eulerAngles = new Vector3(_toRot.eulerAngles.x, _toRot.eulerAngles.y, _toRot.eulerAngles.z);
    }


    public void DoUpdate()
    {
        if (_controller.IsGameOnPause())
        {
            return;
        }

        DoRotateDo();
        DoFadeout();
    }

    void Update()
    {
        DoUpdate();
    }


}

/*
 * Runs an object with three lives that breaks apart on its last hit. Start sets the line shader's
 * side flags, shows a blocker on each disabled side, and caches the collider, the level controller
 * and every beat and dropper component under the same parent. Each HeroBoom call takes one life
 * and starts a blink that Update fades out over time. When lives reach zero, Die turns off the
 * collider, beats and droppers, shows blood sprites, sets the animator's die flag, plays a sound
 * and sprays eight blood effects.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class HeartsMotherLogic : MonoBehaviour
{
    public bool EnableLeft;
    public bool EnableRight;
    public bool EnableBottom;

    [Space]
    public Renderer MaterialForLines;

    public GameObject BlockLeft;
    public GameObject BlockRight;
    public GameObject BlockBottom;

    public SpriteBloodDrop Blood1;
    public SpriteBloodDrop Blood2;
    public SpriteBloodDrop Blood3;
    private bool _isAlive = true;
    private BoxCollider _collider;
    private LevelController _controller;
    private HeartsBeatLogic[] _beats;
    private HeartsDropperLogic[] _droppers;

    public Animator Anim;
    private int _animParamDie;

    private int _lives = 3;

    private float _blinkValue;
    private float _blinkSpeed = 1f;
    public Renderer MaterialForBlink;
    
    void Start()
    {
        _collider = gameObject.GetComponent<BoxCollider>();
        LevelObjectHelper.SetLevelController(ref _controller);
        
        MaterialForLines.material.SetFloat("_EnableLeft", EnableLeft ? 1 : 0);
        MaterialForLines.material.SetFloat("_EnableRight", EnableRight ? 1 : 0);
        MaterialForLines.material.SetFloat("_EnableBottom", EnableBottom ? 1 : 0);

        // Each blocker is active exactly when its side is disabled, the inverse of the shader
        // flags set above.
        BlockLeft.gameObject.SetActive(!EnableLeft);
        BlockRight.gameObject.SetActive(!EnableRight);
        BlockBottom.gameObject.SetActive(!EnableBottom);

        InitAnimations();
        InitBunch();
    }

    public bool IsAlive()
    {
        return _isAlive;
    }

    public Vector3 PositionForScore()
    {
        return gameObject.transform.position;
    }

    void InitBunch()
    {
        // The search starts at the parent, so components on sibling objects are collected too and
        // Die can switch them all off.
        _beats = gameObject.transform.parent.GetComponentsInChildren<HeartsBeatLogic>();
        _droppers = gameObject.transform.parent.GetComponentsInChildren<HeartsDropperLogic>();
    }

    void InitAnimations()
    {
        _animParamDie = Animator.StringToHash("Die");
    }

    void AnimationDie()
    {
        // The flag is only set when it is not already true.
        if (Anim.GetBool(_animParamDie))
        {
            return;
        }
        Anim.SetBool(_animParamDie, true);
    }

    void Blink()
    {
        // With _blinkSpeed at 1, the value falls from 0.8 to zero in about 0.8 seconds.
        _blinkValue = 0.8f;
    }

    void UpdateBlink()
    {
        // Once the value is zero or less, the shader stops being written, so the last value sent
        // can be slightly below zero.
        if (_blinkValue <= 0)
        {
            return;
        }
        _blinkValue -= _blinkSpeed * Time.deltaTime;
        MaterialForBlink.material.SetFloat("_BoomBlink", _blinkValue);
    }
    
    public void HeroBoom()
    {
        // Hits after death are ignored. From 3 lives, the first two calls only blink, and the
        // third brings lives to 0 and calls Die.
        if (!_isAlive) return;
        _lives--;
        Blink();
        if (_lives > 0)
        {
            
            return;
        }
        Die();
    }
    

    void Die()
    {
        _isAlive = false;
        _collider.enabled = false;
        Blood1.gameObject.SetActive(true);
        Blood2.gameObject.SetActive(true);
        Blood3.gameObject.SetActive(true);
        AnimationDie();
        foreach (var beat in _beats)
        {
            beat.DisableBeats();
        }
        foreach (var dropper in _droppers)
        {
            dropper.DisableDropper();
        }
        _controller.GetSoundController().SoundHeartMotherDie();
        
        // The effects start half a unit above the object's position.
        var pos = transform.position;
        pos.y += 0.5f;

        // The eight directions form four mirrored pairs: two up and to the right, two up and to
        // the left, two to the right and two to the left.
        _controller.EffectBloodMeat(pos, new Vector3(0.5f, 1, 0), 0.5f, true);
        _controller.EffectBloodMeat(pos, new Vector3(0.7f, 0.8f, 0), 0.5f, true);
        
        _controller.EffectBloodMeat(pos, new Vector3(-0.5f, 1, 0), 0.5f, true);
        _controller.EffectBloodMeat(pos, new Vector3(-0.7f, 0.8f, 0), 0.5f, true);
        
        _controller.EffectBloodMeat(pos, new Vector3(1f, 0f, 0), 0.5f, true);
        _controller.EffectBloodMeat(pos, new Vector3(0.9f, 0.3f, 0), 0.5f, true);
        
        _controller.EffectBloodMeat(pos, new Vector3(-1f, 0, 0), 0.5f, true);
        _controller.EffectBloodMeat(pos, new Vector3(-0.9f, 0.3f, 0), 0.5f, true);
    }
    
    void Update()
    {
        UpdateBlink();
    }
}

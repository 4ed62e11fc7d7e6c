/*
 * Runs a saw trap in Update while Work is set. The saw spins up and rises on its wrap, pauses on
 * top, spins down while sinking, pauses at the bottom, and repeats. Reaching the bottom starts the
 * listed neighbour traps, either at once or after NeighborsRunPause seconds, so saws can run in a
 * chain. Deactivate spins the saw down, lets it sink and then holds it at the bottom.
 */
using System.Collections.Generic;
using LevelDatas;
using UnityEngine;

public class TrapSawLogic : MonoBehaviour
{
    [Space]
    public bool Work;

    public float RotateSpeed;

    public GameObject SawWrap;
    public GameObject SawObj;
    public AudioSource Audio;

    public float PauseOnTop = 3;
    public float PauseOnBottom = 1;

    [Space]
    public float NeighborsRunPause;
    public List<TrapSawLogic> NeighborsRunOnBottom;

    int _wrapMoveDir = 1; //-1 Back and 1 Forward
    const float RotateSpeedStep = 26;
    float _rotateTargetSpeed = 1;
    float _currentRotateSpeed;

    const float WrapMoveSpeed = 0.01f;
    /// <summary>
    /// Top limit for the wrap's local y; _wrapDownPos takes the wrap's y at Start.
    /// </summary>
    float _wrapUpPos = 0.0003f;
    float _wrapDownPos;
    float _wrapCurrentPos;

    bool _wrapOnTop;
    float _wrapOnTopTime;

    bool _wrapOnBottom;
    float _wrapOnBottomTime;

    LevelController _controller;

    bool _isDeactivated;

    private void Start()
    {
        LevelObjectHelper.SetLevelController(ref _controller);

        _currentRotateSpeed = 0;

        _rotateTargetSpeed = RotateSpeed;

        // The wrap starts at its bottom limit, so its first movement is upward.
        _wrapCurrentPos = _wrapDownPos = SawWrap.transform.localPosition.y;
    }

    public void Activate()
    {
        Work = true;

        if (_controller.HeroLogic.IsObjectNearBySound(gameObject))
        {
            Audio.Play();
        }
    }

    public void Deactivate()
    {
        _rotateTargetSpeed = 0;
        _wrapMoveDir = -1;

        _isDeactivated = true;
    }

    public void ActivateAndRunTop()
    {
        Activate();

        // Clearing the bottom flag skips any remaining bottom pause, so a neighbour rises at once
        // in its current direction.
        _wrapOnBottom = false;

        _rotateTargetSpeed = RotateSpeed;
    }

    void UpdateSpeed()
    {
        // Ramps the speed toward the target at 26 per second, clamped to 0..RotateSpeed; for
        // example, RotateSpeed 13 takes 0.5 s from rest.
        int dir = _currentRotateSpeed < _rotateTargetSpeed ? 1 : -1;

        _currentRotateSpeed += Time.deltaTime * RotateSpeedStep * dir;

        if (dir > 0)
        {
            _currentRotateSpeed = _currentRotateSpeed > RotateSpeed ? RotateSpeed : _currentRotateSpeed;
        }
        else
        {
            _currentRotateSpeed = _currentRotateSpeed < 0 ? 0 : _currentRotateSpeed;
        }

        if (_wrapOnTop)
        {
            _wrapOnTopTime += Time.deltaTime;

            // After the top pause only the target speed drops. _wrapMoveDir is already -1, so the
            // following frames sink the wrap while the saw slows.
            if (_wrapOnTopTime >= PauseOnTop)
            {
                _wrapOnTop = false;
                _rotateTargetSpeed = 0;
            }
            return;
        }

        if (_wrapOnBottom)
        {
            // A deactivated trap stays here: its bottom pause never ends.
            if (_isDeactivated)
                return;

            _wrapOnBottomTime += Time.deltaTime;

            if (_wrapOnBottomTime >= PauseOnBottom)
            {
                _wrapOnBottom = false;
                _rotateTargetSpeed = RotateSpeed;

                if (_controller.HeroLogic.IsObjectNearBySound(gameObject))
                {
                    Audio.Play();
                }
            }
            return;
        }

        // The wrap moves 0.01 local units per second; for example, a wrap starting at y -0.02
        // needs about 2 s to pass the top limit.
        _wrapCurrentPos += Time.deltaTime * WrapMoveSpeed * _wrapMoveDir;

        if (_wrapCurrentPos > _wrapUpPos)
        {
            _wrapMoveDir = -1;

            _wrapOnTop = true;
            _wrapOnTopTime = 0;
        }
        else if (_wrapCurrentPos < _wrapDownPos)
        {
            _wrapMoveDir = 1;

            _wrapOnBottom = true;
            _wrapOnBottomTime = 0;

            if (NeighborsRunPause > 0)
            {
                StartCoroutine(RunNeighbors());
            }
            else
            {
                RunNeighborsDo();
            }
        }

        // Clamping after the limit check leaves the wrap exactly on a limit during each pause.
        _wrapCurrentPos = _wrapCurrentPos > _wrapUpPos ? _wrapUpPos : _wrapCurrentPos < _wrapDownPos ? _wrapDownPos : _wrapCurrentPos;
    }

    System.Collections.IEnumerator RunNeighbors()
    {
        yield return new WaitForSeconds(NeighborsRunPause);

        RunNeighborsDo();
    }

    void RunNeighborsDo()
    {
        foreach (TrapSawLogic trap in NeighborsRunOnBottom)
        {
            trap.ActivateAndRunTop();
        }
    }

    void Update()
    {
        if (_controller.IsGameNotUpdating())
            return;

        if (!Work)
            return;

        UpdateSpeed();

        // The speed is applied as degrees per frame around local x.
        SawObj.transform.Rotate(new Vector3(_currentRotateSpeed, 0, 0));

        Vector3 pos = SawWrap.transform.localPosition;
        pos.y = _wrapCurrentPos;
        SawWrap.transform.localPosition = pos;
    }
}

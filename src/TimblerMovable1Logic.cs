/*
 * Listener for a moving grab point. It turns Cogwheel in step with the movement, plays the chain
 * sound while the object is within sound range, and stops the sound on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using LevelDatas;
using UnityEngine;

public class TimblerMovable1Logic : TimblerParent
{
    public Transform Cogwheel;

    public AudioSource Audio;

    bool _canInteractTimbleChainRun = true;
    const float CogwheelSpeedRate = 120;

    float _cogwheelRotStep;
    Quaternion _cogwheelRot;

    LevelController _controller;

    private void Awake()
    {
        LevelObjectHelper.SetLevelController(ref _controller);

        _cogwheelRot = Cogwheel.transform.localRotation;
    }

    public override void OnMoveStep(Vector3 posDif, int moveDir)
    {
        if (_controller.IsObjectNearBySound(gameObject))
        {
            SoundInteractTimbleChainRun();
        }

        // Adds (dx+dy)·sign·120 degrees; for example, a 0.02 step in x with sign 1 turns the wheel
        // 2.4°. The local rotation is then the placed rotation turned by this accumulated angle
        // about the x axis.
        _cogwheelRotStep += (posDif.x + posDif.y) * moveDir * CogwheelSpeedRate;

        Cogwheel.transform.localRotation = _cogwheelRot * Quaternion.AngleAxis(_cogwheelRotStep, Vector3.right);
    }

    public override void OnMoveStop()
    {
        Audio.Stop();
    }

    void SoundInteractTimbleChainRun()
    {
        // Play is called at most once per 0.2 s; the coroutine sets the flag again afterwards.
        if (!_canInteractTimbleChainRun) return;
        _canInteractTimbleChainRun = false;

        Audio.Play();
        StartCoroutine(ResetInteractTimbleChainRun());
    }

    IEnumerator ResetInteractTimbleChainRun()
    {
        yield return new WaitForSeconds(0.2f);
        _canInteractTimbleChainRun = true;
    }
}

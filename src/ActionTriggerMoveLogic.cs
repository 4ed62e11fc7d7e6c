/*
 * On the first hero touch it invokes ActionFunction. Then, each frame until about TimeTotal
 * seconds have passed, it eases Obj toward the world Position and the Euler angles Rotation. Later
 * touches do nothing.
 */
using UnityEngine;

public class ActionTriggerMoveLogic : HeroTriggers
{
    public InspectorEvent ActionFunction;

    public float TimeTotal = 3;

    public float TransformSpeed = 1;
    public float RotationSpeed = 1;

    public GameObject Obj;

    public Vector3 Position;
    public Vector3 Rotation;


    bool _isEnd;

    bool _going;
    float _timeGo;

    Quaternion _rotationTo;

    void Init()
    {
        _rotationTo = Quaternion.Euler(Rotation);
    }

    public override void HeroTouch()
    {
        if (_isEnd)
            return;
        
        _isEnd = true;

        Init();

        if (ActionFunction != null)
            ActionFunction.Invoke();

        _going = true;
    }

    public void Update()
    {
        if (!_going)
            return;

        if (_timeGo >= TimeTotal)
            _going = false;

        _timeGo += Time.deltaTime;

        // Lerp by deltaTime × speed closes that fraction of the remaining gap. For example, speed
        // 1 at 60 fps closes about 1.7% per frame, so Obj approaches the target but need not reach
        // it.
        Obj.transform.position = Vector3.Lerp(Obj.transform.position, Position, Time.deltaTime * TransformSpeed);

        Obj.transform.rotation = Quaternion.Lerp(Obj.transform.rotation, _rotationTo, Time.deltaTime * RotationSpeed);
    }
}

/*
 * Drives a camera object: it follows a target at a fixed offset, feeds horizontal movement to a
 * parallax background, and runs three independent effects as coroutines. The rotation shake stacks
 * amount and duration from repeated calls and decays them each frame, while also driving a blur
 * material. The throw effect pushes the camera along z. The machine effect bobs z around a
 * captured base position and then restores it. Start must run before a rotation shake, because the
 * shake ends by restoring the rotation Start captured.
 */
using System.Collections;
using U = UnityEngine;

public class CameraLogic : U.MonoBehaviour
{
    public ParalaxBack ParalaxBack;
    public U.GameObject Blur;
    public U.Renderer MaterialForBlur;
    public DieEdgesLogic Edges;
    /// <summary>
    /// Snapshot of the local position taken just before a move, so UpdateParalax can pass the x
    /// distance of that move.
    /// </summary>
    private U.Vector3 _cameraPosition = U.Vector3.zero;
    private U.Quaternion _startRotation;
    private float _cameraOffsetZ;
    private bool debugMode = false;
    private float _smoothSpeed = 2.8f;
    private float smoothAmount = 50f;
    private float _shakeSpeed = 5f;

    //Screen shake
    private float shakeAmount,
                  shakeDuration,
                  shakePercentage,
                  startAmount,
                  startDuration;

    //Flag to check whether we need to use smooth rotation
    private bool isRunning = false, smooth = false;

    /* Shake throw data */
    private bool _shakeThrowRun = false;
    private const float _shakeThrowMaxZ = 0.8f;
    private const float _shakeThrowSpeed = 4.5f;
    /* Shake throw data */

    /* Shake machine data */
    private bool _shakeMachineRun = false;
    private bool _shakeMachineBack = false;
    private float _cameraOffsetMachineZ;
    private const float _shakeMachineMaxZ = 0.05f;
    private const float _shakeMachineSpeed = 0.1f;
    private U.Vector3 _shakeMachineCameraPos;
    /* Shake machine data */

    private void Start()
    {
        _cameraPosition = gameObject.transform.localPosition;
        // Shake ends by restoring this rotation rather than the rotation it found when it began.
        _startRotation = gameObject.transform.localRotation;
    }

    public void Init()
    {
        ParalaxBack.Init();
        Edges.Init();
    }

    public void UpdateCameraPos(U.Vector3 target, bool withSmooth)
    {
        // Taken before moving so the parallax gets the x distance moved by this call.
        _cameraPosition = gameObject.transform.localPosition;

        // The camera sits 2 units above and 8 units behind (negative z) the target.
        float desiredX = target.x;
        float desiredY = target.y + 2f;
        float desiredZ = target.z - 8f;

        // Without smoothing the camera snaps to the target offset. With smoothing, each call
        // covers deltaTime * 2.8 of the remaining distance, about 4.7% per call at 60 fps, so it
        // eases in and never quite arrives.
        if (!withSmooth)
        {
            gameObject.transform.localPosition = new U.Vector3(desiredX, desiredY, desiredZ);
        }
        else
        {
            // Плавное приближение
            gameObject.transform.localPosition = U.Vector3.Lerp(_cameraPosition,
                new U.Vector3(desiredX, desiredY, desiredZ), U.Time.deltaTime * _smoothSpeed);
        }

        UpdateParalax();
    }

    private void UpdateParalax()
    {
        // Passes the new x and how far x moved since _cameraPosition was taken; when called from
        // Shake the delta is zero because only rotation changed.
        ParalaxBack.UpdatePosition(gameObject.transform.localPosition.x,
            gameObject.transform.localPosition.x - _cameraPosition.x);
    }

    public void ShakeDo()
    {
        smooth = false;
        // The duration passed here is _shakeMachineSpeed, 0.1. Amount 3 and duration 0.1 are added
        // to any shake still running.
        ShakeCamera(3f, _shakeMachineSpeed);
        // Also turns on the blur object and the edge effect.
        Blur.gameObject.SetActive(true);
        Edges.Show();
    }

    public void ShakeJustDo()
    {
        smooth = false;
        // Same rotation shake with a smaller amount and without the blur object or edges.
        ShakeCamera(2f, _shakeMachineSpeed);
    }

    /// <summary>
    /// Вызывающий метод, для запуска тряски.
    /// Просто находит переменные для запуска
    /// </summary>
    private void ShakeCamera()
    {
        startAmount = shakeAmount;
        startDuration = shakeDuration;
        if (isRunning == false)
        {
            StartCoroutine(Shake());
        }
    }

    /// <summary>
    /// Вызывающий метод, для запуска тряски
    /// Просто находит переменные для запуска
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="duration"></param>
    private void ShakeCamera(float amount, float duration)
    {
        // Adding lets overlapping shakes stack. Resetting the start values restarts the decay
        // ratio at 1, so the new total fades from full strength.
        shakeAmount += amount;
        startAmount = shakeAmount;
        shakeDuration += duration;
        startDuration = shakeDuration;
        // Only one Shake coroutine runs at a time; a running one reads the new values on its next
        // frame.
        if (isRunning == false)
        {
            StartCoroutine(Shake());
        }
    }

    /// <summary>
    /// Корутина для тряски камеры
    /// </summary>
    /// <returns></returns>
    private IEnumerator Shake()
    {
        isRunning = true;
        // Duration decays exponentially: at 60 fps each frame multiplies it by about 0.917, so a
        // fresh 0.1 falls below 0.01 in about 27 frames, close to half a second.
        while (shakeDuration > 0.01f)
        {
            _cameraPosition = gameObject.transform.localPosition;
            // insideUnitSphere scaled by the amount gives Euler angles in degrees, so amount 3
            // tilts up to 3 degrees on each axis.
            U.Vector3 rotationAmount = U.Random.insideUnitSphere * shakeAmount;
            // The ratio is taken before this frame's decay, so the amount lags the duration by one
            // frame.
            shakePercentage = shakeDuration / startDuration;

            shakeAmount = startAmount * shakePercentage;
            shakeDuration = U.Mathf.Lerp(shakeDuration, 0f, U.Time.deltaTime * _shakeSpeed);

            // Blur size runs opposite to the shake: it is 0 on the first frame and rises as the
            // duration decays.
            MaterialForBlur.material.SetFloat("_blurSizeXY", 1f - shakePercentage);

            // The smooth branch eases toward the random rotation by deltaTime * 50, about 0.83 at
            // 60 fps. Both entry points in this class clear smooth, so they take the direct
            // branch.
            if (smooth)
            {
                transform.localRotation = U.Quaternion.Lerp(transform.localRotation,
                    U.Quaternion.Euler(rotationAmount),
                    U.Time.deltaTime * smoothAmount);
            }
            else
            {
                transform.localRotation = U.Quaternion.Euler(rotationAmount);
            }

            UpdateParalax();

            yield return null;
        }

        // Residual shakeAmount and shakeDuration stay in the fields, and the next ShakeCamera adds
        // onto them.
        transform.localRotation = _startRotation;
        isRunning = false;
    }

    /// <summary>
    /// Запуск тряски после броска лопаты
    /// </summary>
    public void ShakeThrowDo()
    {
        _cameraOffsetZ = 0f;
        _shakeThrowRun = true;
        StartCoroutine(ShakeThrow());
    }

    /// <summary>
    /// Корутина для броска
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShakeThrow()
    {
        // The offset climbs at 4.5 per second to 0.8 (about 0.18 s), then falls back to zero at
        // the same rate. The loop runs until both phases finish.
        while (_shakeThrowRun || _cameraOffsetZ > 0f)
        {
            if (_shakeThrowRun)
            {
                _cameraOffsetZ += U.Time.deltaTime * _shakeThrowSpeed;
            }
            else
            {
                _cameraOffsetZ -= U.Time.deltaTime * _shakeThrowSpeed;
            }

            if (_shakeThrowRun && _cameraOffsetZ >= _shakeThrowMaxZ)
            {
                _shakeThrowRun = false;
                _cameraOffsetZ = _shakeThrowMaxZ;
            }

            // Each frame moves the camera by offset * deltaTime * 4.5 from wherever it is. The z
            // push therefore accumulates, about 0.64 units over the whole effect, and this
            // coroutine does not move it back.
            U.Vector3 cameraPosition = gameObject.transform.localPosition;

            // Плавное приближение
            gameObject.transform.localPosition = U.Vector3.Lerp(cameraPosition,
                cameraPosition + new U.Vector3(0f, 0f, _cameraOffsetZ), U.Time.deltaTime * _shakeThrowSpeed);

            yield return null;
        }

        // The last decrement can leave the offset slightly negative, so it is zeroed for the next
        // run.
        _cameraOffsetZ = 0f;
    }
    
    /// <summary>
    /// Запуск тряски после попадания в автомат
    /// </summary>
    public void ShakeMachineDo()
    {
        // Ignored while a machine shake runs, so the captured base position is not replaced
        // mid-shake.
        if (_shakeMachineRun)
        {
            return;
        }
        _cameraOffsetMachineZ = 0f;
        _shakeMachineBack = false;
        // Base position: every frame of ShakeMachine writes base plus offset, overriding any other
        // position change until it ends.
        _shakeMachineCameraPos = gameObject.transform.localPosition;
        _shakeMachineRun = true;
        ShakeMachineWrapperDo();
    }

    /// <summary>
    /// Обертка для запуска корутины
    /// </summary>
    private void ShakeMachineWrapperDo()
    {
        StartCoroutine(ShakeMachine());
    }
    
    /// <summary>
    /// Корутина для тряски от попадания в автомат
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShakeMachine()
    {
        // The offset rises at 0.1 per second to 0.05 and falls back, about one second in all. The
        // final frame writes offset 0, leaving the camera exactly at the base position.
        while (_shakeMachineRun)
        {
            if (!_shakeMachineBack)
            {
                _cameraOffsetMachineZ += U.Time.deltaTime * _shakeMachineSpeed;
            }
            else
            {
                _cameraOffsetMachineZ -= U.Time.deltaTime * _shakeMachineSpeed;
            }

            if (!_shakeMachineBack && _cameraOffsetMachineZ >= _shakeMachineMaxZ)
            {
                _shakeMachineBack = true;
                _cameraOffsetMachineZ =  _shakeMachineMaxZ;
            }
            else if (_shakeMachineBack && _cameraOffsetMachineZ <= 0f)
            {
                _shakeMachineRun = false;
                _cameraOffsetMachineZ = 0f;
            }

            gameObject.transform.localPosition = _shakeMachineCameraPos +
                                                 new U.Vector3(0f, 0f, _cameraOffsetMachineZ);

            yield return null;
        }
        _cameraOffsetMachineZ = 0f;
    }
}

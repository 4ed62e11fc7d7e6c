/*
 * Drives a red full-screen image whose alpha flashes on the player's death. Init stores the image
 * colour, clears alpha and hides the object. Show restarts the clock and runs Blink as a
 * coroutine, which raises alpha quickly, then lowers it five times slower for the rest of 4.2
 * seconds. SetJustShow skips the animation and sets full or zero alpha at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using IxradexFramework.Helpers;

public class DieEdgesLogic : MonoBehaviour
{
    public RawImage Img;

    private Color _imgColor;
    private float _timeBlink;
    private const float _alphaMin = 0f;
    private float _currAlpha;
    private float _timeBlinkTotal = 4.2f;
    private float _alphaMax = 1f;
    public float SpeedAlpha = 5f;
    private int _alphaDir = 1;
    private float _speed = 5f;

    public void Init() {
        _imgColor = Img.color;
        _alphaMax = 1f;
        _currAlpha = 0f;
        ResetAlpha();
        Hide();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Show() {
        _timeBlink = 0f;
        _speed = SpeedAlpha;
        _alphaDir = 1;
        // The object is activated before the coroutine starts, since Unity cannot start a
        // coroutine on an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(Blink());
    }

    public void SetJustShow(bool isShow) {
        _currAlpha = isShow ? _alphaMax : _alphaMin;
        UpdateAlpha();
        gameObject.SetActive(isShow);
    }

    private void ResetAlpha() {
        _currAlpha = _alphaMin;
        UpdateAlpha();
    }

    private void UpdateAlpha() {
        Img.color = new Color(_imgColor.r, _imgColor.g, _imgColor.b, _currAlpha);
    }

    private IEnumerator Blink() {
        while(_timeBlink < _timeBlinkTotal) {
            _currAlpha += _speed * Time.deltaTime * _alphaDir;
            // At the peak the direction flips and speed drops to a fifth; alpha is set just under
            // the maximum so this check does not fire again, and with SpeedAlpha 5 the peak comes
            // after 0.2 s and the fade takes about a second.
            if (_currAlpha >= _alphaMax) {
                _alphaDir = -1;
                _speed = _speed * 0.2f;
                _currAlpha = _alphaMax - 0.001f;
            }
            _currAlpha = _currAlpha < _alphaMin ? _alphaMin : _currAlpha;
            UpdateAlpha();
            _timeBlink += Time.deltaTime;
            yield return null;
        }
    }
}

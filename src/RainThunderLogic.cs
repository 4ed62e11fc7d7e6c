/*
 * While the hero stays inside this trigger, fires the background Thunder animation and audio on a
 * countdown. The first entry waits a random delay up to TimeFirstDelay. Every later wait,
 * including each re-entry, is TimeReloadDelay. Leaving stops the countdown.
 */
using IxradexFramework.Helpers;
using UnityEngine;

public class RainThunderLogic : HeroTriggers
{
    [Space] public InspectorEvent ActionFunction;
    public AudioSource Audio;
    public Animator BackgroundAnim;

    public float TimeFirstDelay = 1f;
    public float TimeReloadDelay = 5f;

    private bool _inWorkd;
    private float _delay;

    private bool _isFirst = true;

    public override void HeroTouch()
    {
        Reload();
        _inWorkd = true;
    }

    public override void HeroOut()
    {
        _inWorkd = false;
    }

    private void Reload()
    {
        _delay = TimeReloadDelay;

        if (_isFirst)
        {
            _delay = MathHelpers.GetRandomNumber(0f, TimeFirstDelay);
        }

        _isFirst = false;
    }

    private void Thunder()
    {
        BackgroundAnim.SetTrigger("Thunder");        
        Audio.Play();
    }

    void Update()
    {
        if (!_inWorkd) return;

        _delay -= Time.deltaTime;

        if (_delay <= 0f)
        {
            Thunder();
            Reload();
        }
    }
}

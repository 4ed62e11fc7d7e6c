/*
 * Controls one crowd member's Animator. Start caches it, draws a random 0–1 Offset when IsRandom
 * is set, and writes Offset to the animator. Other code fires triggers through AnimStartTrigger,
 * and animation events call OnEventDo to play sounds.
 */
using IxradexFramework.Helpers;
using UnityEngine;

public class EnAnimationOffset : MonoBehaviour
{
    public bool IsRandom;

    public float JustOffset;
    private Animator _anim;

    public AudioSource AudioHlop1;
    public AudioSource AudioHlop2;
    public AudioSource AudioHlop3;

    private void Start()
    {
        _anim = this.gameObject.GetComponent<Animator>();

        if (IsRandom)
        {
            JustOffset = MathHelpers.GetRandomNumber(0f, 1f);
        }

        SetOffset(JustOffset);
    }

    /// <summary>
    /// Needs Start to have run first, since _anim is assigned there.
    /// </summary>
    public void AnimStartTrigger(string triggerName)
    {
        _anim.SetTrigger(triggerName);
    }

    public void SetOffset(float offset)
    {
        _anim.SetFloat("Offset", offset);
    }

    public void OnEventDo(int eventTag)
    {
        if (AudioHlop1 == null)
        {
            return;
        }

        // Tags 1–3 play the matching source; other tags play nothing.
        switch (eventTag)
        {
            default:
                return;
            case 1:
                AudioHlop1.Play();
                return;
            case 2:
                AudioHlop2.Play();
                return;
            case 3:
                AudioHlop3.Play();
                return;
        }
    }
}

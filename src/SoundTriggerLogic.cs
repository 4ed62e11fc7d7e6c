/*
 * Plays SoundClip through the level's sound controller on hero touch. With PlayOnce only the first
 * touch plays, and the object is destroyed TimeToRemove seconds later; base.Start sets the trigger
 * layer.
 */
using UnityEngine;

public class SoundTriggerLogic : HeroTriggers
{
    public AudioClip SoundClip;

    public bool PlayOnce;

    public float TimeToRemove = 5;

    SoundController _soundController;

    bool _isPlayed;

    public override void Start()
    {
        base.Start();

        LevelObjectHelper.SetSoundController(ref _soundController);
    }

    public override void HeroTouch()
    {
        if (_isPlayed && PlayOnce)
            return;

        _isPlayed = true;

        _soundController.SoundDo(SoundClip);

        if(PlayOnce)
            Destroy(gameObject, TimeToRemove);
    }
}

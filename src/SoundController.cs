/*
 * Plays the game's sound effects and a single music track. Effects go through two AudioSources
 * using PlayOneShot, with _audioSmall carrying the frequent meat and blood sounds. Several effects
 * are throttled by a flag that a coroutine clears after a short wait, so a burst of calls within
 * that window plays once. Music runs on _MusicStingSource: Start assigns the clip and mutes it
 * when music is disabled, and the fade methods set a direction that Update applies to the volume
 * each frame.
 */
using UnityEngine;
using System;
using System.Collections;
using IxradexFramework.Helpers;

public class SoundController : MonoBehaviour {

	/// <summary>
	/// Main effect source. PlayOneShot lets clips overlap instead of cutting each other off.
	/// </summary>
	public AudioSource _audio;
	public AudioSource _audioSmall;

	[Space]
	public AudioClip _AudioClick;
	[Space]
	public AudioClip _EnemyMeatFall;
	public AudioClip _EnemyMeatSplash;
	public AudioClip _EnemyMeatBoneFall;

	[Space]
	public AudioClip _EnemyZombieHurt1;
	public AudioClip _EnemyZombieHurt2;
	public AudioClip _EnemyZombieDie1;

	public AudioClip _EnemyBabkaHurt1;
	public AudioClip _EnemyBabkaDie1;

	public AudioClip _EnemyGhostDie1;

	[Space]
	public AudioClip _AudioItemLive;
	public AudioClip _AudioItem1;
	public AudioClip _AudioItem2;
    public AudioClip _AudioItem3;
	public AudioClip _AudioItem4;
	public AudioClip _AudioItem5;
	public AudioClip _AudioItem6Live;
	public AudioClip _AudioItem7Key;
	public AudioClip _AudioItem8Hat;

	[Space]
	public	AudioClip _AudioDoorOpen;
	public	AudioClip _AudioDoorClosed;

	[Space]
	public AudioClip _HeartDropperSpawned;
    public AudioClip _HeartMotherDie;

    [Space]
    public AudioClip _EffectWinLineShowed;
    public AudioClip _EffectSecretCollected;

    public AudioClip _EffectGunSleeveDrop1;
    public AudioClip _EffectGunSleeveDrop2;

    public AudioClip _EffectBloodMeatFall;
    public AudioClip _EffectBubbleBlow;

    [Space]
    public AudioClip _AudioLose;
    public AudioClip _AudioLoseMusic;
    public AudioClip _AudioWin;

    [Space]
    public AudioClip _MusicSting;
    public AudioSource _MusicStingSource;

    /// <summary>
    /// Music level applied to the source during fades, kept within 0..1. It starts at 0, so the
    /// first fade-in ramps up from silence.
    /// </summary>
    private Single _musicVolume = 0.0f;
    private Boolean _musicInFading = false;
    private Int32 _musicFadeDir = 0; // -1 out, 1 in

    /// <summary>
    /// Hero step state: SoundHeroMovePlay sets the flag and seeds the timer with the 0.2 second
    /// step, and SoundHeroMoveStop clears the flag.
    /// </summary>
    private Boolean _soundHeroMoveOn = false;
    private Single _soundHeroMoveTime = 0.0f;
    private Single _soundHeroMoveStepTime = 0.2f;

    void Start () {
        InitMusic();
    }

    private void InitMusic()
    {
        // When music is disabled the source is muted rather than stopped, and the later music
        // methods return early on the same check.
        if (!DrakeLife.MusicEnabled)
        {
            MusicOff();
        }
        // Assigning the clip here lets MusicFadeIn call Play without setting one.
        _MusicStingSource.clip = _MusicSting;
    }

    public void MusicPause()
    {
        if (!DrakeLife.MusicEnabled) return;

        // Pause keeps the playback position, so UnPause resumes from the same point.
        _MusicStingSource.Pause();
    }

    public void MusicUnPause()
    {
        if (!DrakeLife.MusicEnabled) return;

        _MusicStingSource.UnPause();
    }

    public void MusicOff()
    {
        // Only the volume is zeroed; the source keeps playing if it was, and the next fade step
        // overwrites this volume.
        _MusicStingSource.volume = 0;
    }

    public void MusicFadeIn()
    {
        if (!DrakeLife.MusicEnabled) return;

        _musicFadeDir = 1; 
        _musicInFading = true;
        // Play restarts the clip from the beginning, while the volume climbs from the current
        // _musicVolume rather than from zero.
        _MusicStingSource.Play();
    }

    public void MusicFadeOut()
    {
        // There is no MusicEnabled check here, but MusicUpdate returns early when music is off, so
        // the fade never advances in that case.
        _musicFadeDir = -1; 
        _musicInFading = true;                     
    }   

    private void MusicFadeDoing()
    {
        if (!_musicInFading)
            return;

        // Volume moves 1.0 per second, so a full fade lasts about one second. At 60 fps each frame
        // changes it by about 0.0167.
        _musicVolume += Time.deltaTime * _musicFadeDir * 1.0f;
        // Dropping below 0 ends a fade-out and stops the source. Rising above 1 ends a fade-in and
        // leaves the source playing.
        if (_musicVolume < 0)
        {
            _musicVolume = 0;
            _musicInFading = false;

            _MusicStingSource.Stop();
        }
        else if (_musicVolume > 1.0f)
        {
            _musicVolume = 1.0f;
            _musicInFading = false;
        }

        _MusicStingSource.volume = _musicVolume;
    }

    private void MusicUpdate()
    {
        if (!DrakeLife.MusicEnabled)
        {
            return;
        }

        MusicFadeDoing();
    }

    public void SoundDo(AudioClip clip)
    {
        _audio.PlayOneShot(clip);
    }

    public void SoundClick()
	{
		_audio.PlayOneShot(_AudioClick);
	}

	public void SoundLive()
	{
		_audio.PlayOneShot(_AudioItemLive);
	}

	public void SoundItem(ItemTypes itemType)
	{
		// Each listed item type has its own clip, and any other type falls back to the first item
		// sound.
		switch (itemType)
		{
			case ItemTypes.Rubin: 
				_audio.PlayOneShot(_AudioItem1);
			break;
			
			case ItemTypes.Sapfire: 
				_audio.PlayOneShot(_AudioItem2);
			break;
			
			case ItemTypes.Gold:
				_audio.PlayOneShot(_AudioItem3);
			break;
			
			case ItemTypes.Candle:
				_audio.PlayOneShot(_AudioItem4);
			break;

			case ItemTypes.Chest:
				_audio.PlayOneShot(_AudioItem5);
			break;

			case ItemTypes.Live:
				_audio.PlayOneShot(_AudioItem6Live);
			break;

			case ItemTypes.Key:
				_audio.PlayOneShot(_AudioItem7Key);
			break;

			case ItemTypes.ShieldHat:
				_audio.PlayOneShot(_AudioItem8Hat);
			break;

			default:
				_audio.PlayOneShot(_AudioItem1);
			break;
		}
	}

	public void SoundDoorOpen()
	{
		_audio.PlayOneShot(_AudioDoorOpen);
	}

	public void SoundDoorClosed()
	{
		_audio.PlayOneShot(_AudioDoorClosed);
	}

	private void SoundHeroMoveDo()
	{
	}

	public void SoundHeroMovePlay()
	{
        // Calls made while the flag is already set return early, so the step timer is not reset
        // mid-walk.
        if (_soundHeroMoveOn)
            return;
        
        _soundHeroMoveOn = true;
        _soundHeroMoveTime = _soundHeroMoveStepTime;
	}

	public void SoundHeroMoveStop()
	{
        _soundHeroMoveOn = false;
    }

    public void SoundEffectWinLineShowed()
    {
        _audio.PlayOneShot(_EffectWinLineShowed);
    }

    public void SoundEffectSecretCollected()
    {
        _audio.PlayOneShot(_EffectSecretCollected);
    }

    public void SoundEffectGunSleeveDrop()
    {
        // Chooses between two sleeve clips by whether the helper's number is above zero.
        if (MathHelpers.GetRandomNumber(0, 1) > 0)
        {
            _audio.PlayOneShot(_EffectGunSleeveDrop1);
        }
        else
        {
            _audio.PlayOneShot(_EffectGunSleeveDrop2);
        }
    }
    /// <summary>
    /// Throttle flag: it blocks repeats until the coroutine resets it 0.01 seconds later, so calls
    /// landing in the same frame play the clip once.
    /// </summary>
    private Boolean _canEffectBloodMeatFall = true;
    public void SoundEffectBloodMeatFall()
    {
        if (!_canEffectBloodMeatFall)
            return;
        _canEffectBloodMeatFall = false;

        _audioSmall.PlayOneShot(_EffectBloodMeatFall);

        StartCoroutine(ResetEffectBloodMeatFall());
    }
    private IEnumerator ResetEffectBloodMeatFall()
    {
        yield return new WaitForSeconds(0.01f);
        _canEffectBloodMeatFall = true;
    }

    /// <summary>
    /// Same throttle pattern with a 0.05 second window, on the main source.
    /// </summary>
    Boolean _canEffectBubbleBlow = true;
    public void SoundEffectBubbleBlow()
    {
        if (!_canEffectBubbleBlow)
            return;
        _canEffectBubbleBlow = false;

        _audio.PlayOneShot(_EffectBubbleBlow);

        StartCoroutine(ResetEffectBubbleBlow());
    }
    private IEnumerator ResetEffectBubbleBlow()
    {
        yield return new WaitForSeconds(0.05f);
        _canEffectBubbleBlow = true;
    }

    /// <summary>
    /// Meat fall and splash use the same pattern with 0.1 second windows on _audioSmall. Each has
    /// its own flag, so one never blocks the other; ten calls within 0.1 seconds play one sound.
    /// </summary>
    private Boolean _canEnemyMeatFall = true;
    public void SoundEnemyMeatFall()
    {
        if (!_canEnemyMeatFall)
            return;
        _canEnemyMeatFall = false;

        _audioSmall.PlayOneShot(_EnemyMeatFall);

        StartCoroutine(ResetEnemyMeatFall());
    }
    private IEnumerator ResetEnemyMeatFall()
    {
        yield return new WaitForSeconds(0.1f);
        _canEnemyMeatFall = true;
    }

    private Boolean _canEnemyMeatSplash = true;
    public void SoundEnemyMeatSplash()
    {
        if (!_canEnemyMeatSplash)
            return;
        _canEnemyMeatSplash = false;

        _audioSmall.PlayOneShot(_EnemyMeatSplash);

        StartCoroutine(ResetEnemyMeatSplash());
    }
    private IEnumerator ResetEnemyMeatSplash()
    {
        yield return new WaitForSeconds(0.1f);
        _canEnemyMeatSplash = true;
    }

    /// <summary>
    /// Bone fall is throttled for 0.1 seconds but plays on the main source.
    /// </summary>
    private Boolean _canEnemyBoneFall = true;
    public void SoundEnemyBoneFall()
    {
        if (!_canEnemyBoneFall)
            return;
        _canEnemyBoneFall = false;

        _audio.PlayOneShot(_EnemyMeatBoneFall);

        StartCoroutine(ResetEnemyBoneFall());
    }
    private IEnumerator ResetEnemyBoneFall()
    {
        yield return new WaitForSeconds(0.1f);
        _canEnemyBoneFall = true;
    }

    public void SoundEnemyZombieHurt()
    {
        // Picks one of two hurt clips by whether this helper's number is above zero.
        if (MathHelpers.Random(0, 1) > 0)
        {
            _audio.PlayOneShot(_EnemyZombieHurt1);
        }
        else
        {
            _audio.PlayOneShot(_EnemyZombieHurt2);
        }
    }

    public void SoundEnemyZombieDie()
    {
        _audio.PlayOneShot(_EnemyZombieDie1);
    }

    public void SoundEnemyBabkaHurt()
    {
        _audio.PlayOneShot(_EnemyBabkaHurt1);
    }

    public void SoundEnemyBabkaDie()
    {
        _audio.PlayOneShot(_EnemyBabkaDie1);
    }

    public void SoundEnemyGhostDie()
    {
        _audio.PlayOneShot(_EnemyGhostDie1);
    }

    public void SoundHeartDropperSpawned()
    {
        _audio.PlayOneShot(_HeartDropperSpawned);
    }

    public void SoundHeartMotherDie()
    {
        _audio.PlayOneShot(_HeartMotherDie);
    }

    public void SoundHeroLose()
	{
		// Plays the lose sting, and the coroutine plays the lose music one second later on the
		// same source. Calling twice schedules two follow-ups.
		_audio.PlayOneShot(_AudioLose);
        StartCoroutine(ResetHeroLose());
	}
    private IEnumerator ResetHeroLose()
    {
        yield return new WaitForSeconds(1.0f);
        _audio.PlayOneShot(_AudioLoseMusic);
    }

    public void SoundHeroWin()
    {
        _audio.PlayOneShot(_AudioWin);
    }

    // Update is called once per frame
    public void Update () {
        // Each frame advances the music fade, but only while music is enabled.
        MusicUpdate();
	}
}

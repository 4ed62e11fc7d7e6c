/*
 * On HeroTouch it plays SoundClip through the level's sound controller and fires the Close
 * trigger. A coroutine then waits 0.2 s and spawns dust half a unit above the door's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorAutocloseLogic : MonoBehaviour
{
	public AudioClip SoundClip;

    public Animator Anim;

    LevelController _levelController;

    public void Start()
    {
        LevelObjectHelper.SetLevelController(ref _levelController);
    }

    public void HeroTouch()
    {
        _levelController.GetSoundController().SoundDo(SoundClip);

        Anim.SetTrigger("Close");

        StartCoroutine(DustEffectPlace());
    }

    IEnumerator DustEffectPlace()
    {
        yield return new WaitForSeconds(0.2f);

        _levelController.EffectDustDirty(transform.position + new Vector3(0, 0.5f, 0));
    }
}

/*
 * Tracks one door's locked and open state and its animation. Open checks the hero's key against
 * KeyIndex and fires ClosedTr or OpenTr. SetAsOpened marks the door open and notifies every
 * registered DoorItemLogic. SetAsAnimClosed allows Open to run again. DoorForMove links to a
 * destination door.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorLogic : MonoBehaviour
{
    public int KeyIndex;

    public bool IsExit;

    public DoorLogic DoorForMove;

    public bool IsOpened { get; private set; }

    [Space]
    public Animator Anim;

    public GameObject PosForHero;

    private List<DoorItemLogic> Items;

    SoundController _soundController;

    private void Start()
    {
        LevelObjectHelper.SetSoundController(ref _soundController);
    }

    public Vector3 DoorPositionForHero()
    {
        Vector3 pos = PosForHero.transform.position;

        // The z of the returned position is always 1, whatever the depth of the PosForHero marker.
        pos.z = 1;

        return pos;
    }

    public bool CanCame()
    {
        if (DoorForMove == null)
            return false;

        return true;
    }

    public bool Open(LevelController controller, bool withSound)
    {
        // Until SetAsAnimClosed runs, every further Open call returns false and does nothing.
        if (_inOpenning)
            return false;

        _inOpenning = true;

        // A KeyIndex of 0 or less needs no key. This refused case is the only path that returns
        // true.
        if (KeyIndex > 0 && !controller.HasHeroKey(KeyIndex))
        {
            if (withSound)
                _soundController.SoundDoorClosed();

            Anim.SetTrigger("ClosedTr");

            return true;
        }

        // If the door is already open there is no sound or animation, and _inOpenning stays set.
        if (IsOpened)
            return false;

        if (withSound)
            _soundController.SoundDoorOpen();

        Anim.SetTrigger("OpenTr");

        return false;
    }

    public void SetAsOpened()
    {
        IsOpened = true;

        if (Items != null)
        {
            foreach (DoorItemLogic item in Items)
            {
                item.DoorOpened();
            }
        }
    }

    bool _inOpenning;

    public void SetAsAnimClosed()
    {
        _inOpenning = false;
    }

    public void AddItem(DoorItemLogic item)
    {
        if (Items == null)
            Items = new List<DoorItemLogic>();

        Items.Add(item);
    }
}

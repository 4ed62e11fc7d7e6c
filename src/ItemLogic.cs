/*
 * A collectable item that can sit behind a door. It registers with Door and plays DropFromDoor
 * when the door opens. It counts as collectable when there is no door or the door is open, and
 * Collect destroys it.
 */
using LevelDatas;
using UnityEngine;

public class ItemLogic : DoorItemLogic
{
    public ItemTypes ItemType;

    public int KeyIndex;

    public bool IsSecret;

    Animator Anim;

    private int _animDropTr;

    public override void Start()
    {
        base.Start();

        AnimationInit();
    }

    void AnimationInit()
    {
        Anim = gameObject.GetComponent<Animator>();

        _animDropTr = Animator.StringToHash("DropFromDoor");
    }

    public override void DoorOpened()
    {
        Anim.SetTrigger(_animDropTr);
    }

    public bool IsCollectable()
    {
        if (Door == null)
            return true;

        if (Door.IsOpened)
            return true;

        return false;
    }

    public void Collect()
    {
        Destroy(gameObject);
    }
}

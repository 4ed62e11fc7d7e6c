/*
 * Drives a machine the hero sits in and fires from. HeroUsing plays Prepare with firing and
 * exiting blocked; the OnCanFire animation event unblocks both. In each control pass,
 * BeforeControlsDo clears _inFiring, Fire may set it, and DoControlledUpdate then plays or stops
 * the fire animation on the machine and the hero. DoAction resets the state, plays Exit and starts
 * the hero's climb-out.
 */
using LevelDatas;
using UnityEngine;

public class MachineLogic : MonoBehaviour, IPlayerControledObject
{
    public GameObject Placer;
    public Animator Anim;

    bool _inUsing; //Используется ли Pankan(Когда он в нем)

    LevelController _controller;

    int _animParamExitTr;
    int _animParamFire;
    int _animParamPrepareTr;

    bool _canFire; //можно ли стрелять

    bool _inFiring; //стреляется ли сейчас

    bool _canAction; //можно ли сейчас выйти из машинки

    private void Start()
    {
        LevelObjectHelper.SetLevelController(ref _controller);

        _inUsing = false;
        _canFire = false;

        AnimationInit();
    }

    public void AnimationDoing()
    {
        Anim.enabled = true;
    }

    public void AnimationStop()
    {
        Anim.enabled = false;
    }

    void AnimationInit()
    {
        // The hashes are computed once, so the Set calls below pass ints rather than strings.
        _animParamExitTr = Animator.StringToHash("Exit");
        _animParamFire = Animator.StringToHash("Fire");
        _animParamPrepareTr = Animator.StringToHash("Prepare");
    }

    void AnimationPrepare()
    {
        Anim.SetTrigger(_animParamPrepareTr);
    }

    void AnimationFire()
    {
        // Holding fire each pass doesn't rewrite a bool that is already set.
        if (Anim.GetBool(_animParamFire))
            return;

        Anim.SetBool(_animParamFire, true);
    }

    void AnimationStopFire()
    {
        Anim.SetBool(_animParamFire, false);
    }

    void AnimationExit()
    {
        //На всякий случай
        Anim.SetBool(_animParamFire, false);

        // The Fire bool is cleared first, so the Exit trigger isn't set while firing is still
        // flagged.
        Anim.SetTrigger(_animParamExitTr);
    }

    public void HeroUsing()
    {
        // A repeat call while the hero is seated does nothing, so Prepare isn't fired again.
        if (_inUsing)
            return;

        _inUsing = true;

        _inFiring = false;

        //Выход из машины до того как она приготовилась - запрещен
        _canFire = false;
        _canAction = false;

        //Animation
        AnimationPrepare();
    }

    void HeroStopUse()
    {
        _canFire = false;
        _inFiring = false;

        _canAction = false;

        _inUsing = false;
    }

    #region Работа с интерфейсом IPlayerControledObject

    //Вызывается из MachineEventsLogic
    public void OnCanFire()
    {
        _canFire = true;

        _canAction = true;
    }

    public bool IsFireButtonAlwaysDoing()
    {
        return true;
    }

    public void BeforeControlsDo()
    {
        _inFiring = false;
    }

    public void Fire()
    {
        // Ignored until OnCanFire. For firing to continue, this must be called after
        // BeforeControlsDo and before DoControlledUpdate in every pass.
        if (!_canFire)
            return;

        _inFiring = true;
    }

    void FiringUpdate()
    {
        _controller.CameraLogic.ShakeMachineDo();
    }

    public void DoAction()
    {
        //по идее не должен был вызываться,поэтому так.
        if (!_canAction)
            return;

        // Reached only after OnCanFire. HeroStopUse clears every flag, so a new HeroUsing is
        // needed before the next shot.
        _canAction = false;

        HeroStopUse();

        AnimationExit();

        _controller.HeroLogic.AnimationClimbFromMachine();
    }

    public void DoControlledUpdate()
    {
        if (!_inUsing)
            return;

        if (_inFiring)
        {
            AnimationFire();

            _controller.HeroLogic.AnimationMachineFiring();

            // The camera shake repeats on every controlled update while firing.
            FiringUpdate();
        }
        else
        {
            AnimationStopFire();

            _controller.HeroLogic.AnimationMachineFiringStop();
        }
    }

    /// <summary>
    /// Movement, look and jump inputs are accepted but ignored while the hero is in the machine.
    /// </summary>
    public void RunLeft(bool withMove = true)
    {

    }

    public void RunRight(bool withMove = true)
    {

    }

    public void LookUp()
    {

    }

    public void LookDown()
    {

    }

    public void Jump()
    {

    }
    #endregion
}

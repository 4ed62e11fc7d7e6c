/*
 * Shared base for bosses acting as enemies. Start hides BossObj until OnBossEnable shows it, Init
 * stores the level controller for subclasses, and the enemy queries answer with fixed values. The
 * hit, touch and per-frame hooks are virtual, with defaults that log or do nothing, for subclasses
 * to override.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossBaseLogic : MonoBehaviour, IEnemy
{
    public GameObject BossObj;
    public Animator Anim;

    protected LevelController Controller;
    /// <summary>
    /// Defaults to Boss1 until a subclass calls SetEnemyType.
    /// </summary>
    private EnemyTypes _enemyType = EnemyTypes.Boss1;

    public virtual void Start()
    {
        BossObj.SetActive(false);
    }

    public virtual void Init(LevelController controller, bool fromGenerator)
    {
        Controller = controller;
    }

    public EnemyTypes GetEnemyType()
    {
        return _enemyType;
    }

    protected void SetEnemyType(EnemyTypes enemyType)
    {
        _enemyType = enemyType;
    }

    public bool IsDestoyed()
    {
        return false;
    }

    /// <summary>
    /// Always reports alive; subclasses that track health keep their own flag.
    /// </summary>
    public bool IsAlive()
    {
        return true;
    }

    public bool IsBoomable()
    {
        return true;
    }

    public bool IsDangerous()
    {
        return true;
    }

    public Vector3 PositionForScore()
    {
        return transform.position;
    }

    public Vector3 GetCenterPosition()
    {
        return transform.position;
    }

    public void AnimationDoing()
    {
        Anim.enabled = true;
    }

    public void AnimationStop()
    {
        Anim.enabled = false;
    }

    public void SetHeartDropper(HeartsDropperLogic dropper, int index)
    {
    }

    /// <summary>
    /// Returns null, so callers get no route list from a boss.
    /// </summary>
    public List<Vector3> GetRoutes()
    {
        return null;
    }

    public void SetRoutes(List<Vector3> routes)
    {
    }

    public virtual void OnBossEnable()
    {
        BossObj.SetActive(true);
    }

    public virtual void HeroBoom()
    {
        Debug.Log("Boss not implement 'HeroBoom'");
    }

    public virtual void HeroWeaponBoom(int weaponId)
    {
        Debug.Log("Boss not implement 'HeroWeaponBoom'");
    }

    public virtual void OnHeroTouch()
    {
        return;
    }

    public virtual void OnHeroTouchDamaged()
    {
        return;
    }

    public virtual void EndUpdate()
    {
    }

    public virtual void DoUpdate()
    {
    }
}

/*
 * What the level, the hero, the hero's weapons and the heart droppers need from every enemy and
 * boss: setup and routes, state checks, reactions to hits and touches, and the per-frame update.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IEnemy
{
    void Init(LevelController controller, bool fromGenerator);
    void SetRoutes(List<Vector3> routes);
    List<Vector3> GetRoutes();
    void SetHeartDropper(HeartsDropperLogic dropper, int index);

    bool IsDestoyed();
    bool IsAlive();
    bool IsBoomable();
    bool IsDangerous();

    void AnimationStop();
    void AnimationDoing();

    void HeroBoom();
    void HeroWeaponBoom(int weaponId);
    EnemyTypes GetEnemyType();
    Vector3 PositionForScore();
    Vector3 GetCenterPosition();
    void OnHeroTouch();
    void OnHeroTouchDamaged();

    void DoUpdate();
    void EndUpdate();
}

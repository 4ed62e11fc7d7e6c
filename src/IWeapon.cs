/*
 * An enemy weapon the hero can run into: whether it is attacking now, where it is, which enemy
 * it belongs to, and what it does when it reaches the hero.
 */
using UnityEngine;

public interface IWeapon
{
    bool IsAttack();
    EnemyTypes GetEnemyType();
    Vector3 GetPosition();
    void OnHero();
}

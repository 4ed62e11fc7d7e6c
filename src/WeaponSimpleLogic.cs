/*
 * A minimal IWeapon that ignores Init and OnHero, reports its own position and the Zombie type,
 * and always counts as attacking.
 */
using UnityEngine;

public class WeaponSimpleLogic : MonoBehaviour, IWeapon
{
    public void Init(LevelController controller, float speedRate = 1f)
    { }

    public void OnHero() { }

    public Vector3 GetPosition()  { return (this.gameObject.transform.position);  }

    public EnemyTypes GetEnemyType() { return(EnemyTypes.Zombie); }

    public bool IsAttack() { return (true); }
}

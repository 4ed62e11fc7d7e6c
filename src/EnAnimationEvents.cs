/*
 * Forwards the OnFireEnd animation event to an IEnemyAnimationEvents on this object or a parent,
 * if one exists.
 */
using UnityEngine;

public class EnAnimationEvents : MonoBehaviour
{
    public IEnemyAnimationEvents EnemyObject;

    private void Start()
    {
        EnemyObject = GetComponentInParent<IEnemyAnimationEvents>();
    }

    public void OnFireEnd()
    {
        if (EnemyObject != null)
        {
            EnemyObject.OnFireEnd();
        }
    }
}

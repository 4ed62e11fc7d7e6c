/*
 * Moves its object onto the TriggerEnemy layer at Start and stores an integer TriggerParam.
 */
using UnityEngine;
using LevelDatas;

public class ActionTriggerEnemyLogic : MonoBehaviour
{
    public int TriggerParam;

    public virtual void Start()
    {
        gameObject.layer = Layers.TriggerEnemy;
    }
}

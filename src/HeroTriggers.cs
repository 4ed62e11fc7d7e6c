/*
 * Base class for hero triggers: Start puts the object on the HeroTriggers layer. HeroTouch must be
 * overridden, because the base only logs an error; HeroOut is optional.
 */
using LevelDatas;
using UnityEngine;

public class HeroTriggers : MonoBehaviour
{
    public virtual void Start()
    {
        gameObject.layer = Layers.HeroTriggers;
    }

    public virtual void HeroTouch()
    {
        Debug.LogError("Наследник 'HeroTriggers' не переопределил метод 'HeroTouch'");
    }

    public virtual void HeroOut()
    {

    }
}

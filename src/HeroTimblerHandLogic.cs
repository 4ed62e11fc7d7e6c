/*
 * When this trigger touches an object on the Timbers layer, it passes that object's TimblerLogic
 * to Hero.TimblerHandledOn; it ignores other layers.
 */
using LevelDatas;
using UnityEngine;

public class HeroTimblerHandLogic : MonoBehaviour
{
    public Hero Hero;

    private void Start()
    {
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == Layers.Timbers)
        {
            Hero.TimblerHandledOn(collider.gameObject.GetComponent<TimblerLogic>());
            return;
        }
    }
}

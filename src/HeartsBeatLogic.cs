using UnityEngine;

public class HeartsBeatLogic : MonoBehaviour
{
    public void DisableBeats()
    {
        var gameObjRendCentrs = this.gameObject.GetComponent<Renderer>();
        gameObjRendCentrs.material.SetFloat("_DisableBeat", 1f);
    }
}

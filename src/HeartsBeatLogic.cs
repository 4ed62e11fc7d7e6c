/*
 * Turns off the beat by setting the material's _DisableBeat float to 1.
 */
using UnityEngine;

public class HeartsBeatLogic : MonoBehaviour
{
    public void DisableBeats()
    {
        this.gameObject.GetComponent<Renderer>().material.SetFloat("_DisableBeat", 1f);
    }
}

/*
 * Plays the secret-collected popup by firing the Show trigger on the assigned Animator. Init does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelFloaters : MonoBehaviour
{
    public Animator SecretAnim;

    public PanelFloaters()
	{
	}

    public void Init()
    {
    }

    public void ShowSecretCollected()
    {
        SecretAnim.SetTrigger("Show");
    }
}

/*
 * Loading overlay whose two show methods both just activate its GameObject, while AnimHide
 * deactivates it.
 */
using UnityEngine;

public class LoadingImgUI : MonoBehaviour
{
    void Start()
    {

    }

    public void JustShow()
    {
        this.gameObject.SetActive(true);
    }

    public void AnimShow()
    {
        this.gameObject.SetActive(true);
    }

    public void AnimHide()
    {
        this.gameObject.SetActive(false);
    }
}

/*
 * Mirrors saved user state into the HUD: the hat icon is visible only when HasHat is set, and the
 * text shows the lives count. Init refreshes both.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelItems : MonoBehaviour 
{
    public GameObject HatImg;
    public Text LivesCountText;

    public PanelItems()
    {
    }

    public void Init()
    {
        HatCheck();
        UpdateLivesCount();
    }

    public void HatCheck() {
        HatImg.gameObject.SetActive(DrakeLife.UserState.HasHat);
    }

    public void UpdateLivesCount()
    {
        LivesCountText.text = DrakeLife.UserState.Lives.ToString();
    }
    
}

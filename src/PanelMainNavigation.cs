/*
 * Main menu panel. Init stores the controller and leaves only the touch buttons active, while Show
 * and Hide switch the panel's GameObject on or off and then call the NavPanelBase versions.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMainNavigation : NavPanelBase
{
    [Space]
    public GameObject ButtonsForKeyboard;
    public GameObject ButtonsForTouch;

    MainController _mainController;

    public void Init(MainController mainController)
    {
        _mainController = mainController;

        ButtonsForKeyboard.gameObject.SetActive(false);
        ButtonsForTouch.gameObject.SetActive(true);
    }

    public override void Show()
    {
        this.gameObject.SetActive(true);
        base.Show();
    }

    public override void Hide()
    {
        this.gameObject.SetActive(false);
        base.Hide();
    }
}

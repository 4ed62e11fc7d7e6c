/*
 * Credits panel of the main menu. Init stores the controller and leaves only the touch buttons
 * active. Show and Hide toggle the fading substrate together with the panel before calling the
 * base Show and Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMainCredits : NavPanelBase
{
    public SubstrateUI Substrate;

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
        Substrate.Show();
        this.gameObject.SetActive(true);
        base.Show();
    }

    public override void Hide()
    {
        Substrate.Hide();
        this.gameObject.SetActive(false);
        base.Hide();
    }
}

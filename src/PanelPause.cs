/*
 * Pause screen that shows and hides itself together with its backdrop. Init stores the level
 * controller, registers with the navigation base and enables the touch buttons over the keyboard
 * ones. Unlike the lose panel, Show and Hide do not check whether the screen is already shown.
 */
using UnityEngine;

public class PanelPause : NavPanelBase
{
    public SubstrateUI Substrate;

    [Space]
	public GameObject ButtonsForKeyboard;
	public GameObject ButtonsForTouch;

	private LevelController _controller;

    public PanelPause()
	{
	}
	
    public void Init(LevelController controller)
	{
        _controller = controller;
        base.Init(controller.NavController);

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

/*
 * Lose screen that shows and hides together with its backdrop and decides what the default action
 * does from the remaining lives. Init must run first to store the level controller and register
 * with the navigation base; it shows the touch buttons and hides the keyboard ones. While the
 * screen is shown, Update counts up to 2 seconds and then reports through ViewAnimationEnd that
 * the view animation has finished.
 */
using UnityEngine;
using System;

public class PanelLose : NavPanelBase
{
    public SubstrateUI Substrate;

    [Space]
	public GameObject ButtonsForKeyboard;
	public GameObject ButtonsForTouch;

	private LevelController _controller;

    private Boolean _viewAnimationEnd;
    private Single _viewTime;
    private Single _viewTimeTotal = 2.0f;

    public PanelLose()
	{
	}
	
    public void Init(LevelController controller)
	{
        _controller = controller;
        base.Init(controller.NavController);

        ButtonsForKeyboard.gameObject.SetActive(false);
		ButtonsForTouch.gameObject.SetActive(true);
	}

    public Boolean ViewAnimationEnd()
    {
        return _viewAnimationEnd;
    }

    /// <summary>
    /// The enemy type argument is not read, and a call made while the screen is already shown
    /// returns at once.
    /// </summary>
    public void Show(EnemyTypes enemyType)
    {
        if (IsShowed())
            return;

        Substrate.Show();

        this.gameObject.SetActive(true);
        base.Show();
    }

    public override void Hide()
    {
        if (!IsShowed())
            return;

        Substrate.Hide();

        this.gameObject.SetActive(false);
        base.Hide();
    }

    public void OnDefaultReaction()
    {
        // With zero or negative lives the player is sent to the menu; otherwise the level
        // restarts.
        if (DrakeLife.UserState.Lives <= 0)
        {
            _controller.GoToMenu();
        }
        else
        {
            _controller.RestartLevel();
        }
    }

    #region Update

    /// <summary>
    /// Time is counted only while the screen is shown, and counting stops once the flag is set.
    /// </summary>
    private void Update () {
        if (!IsShowed())
            return;

        if (_viewAnimationEnd)
            return;

        _viewTime += Time.deltaTime;

        if (_viewTime >= _viewTimeTotal)
        {
            _viewAnimationEnd = true;
            _viewTime = 0.0f;
        }
    }

    #endregion
}

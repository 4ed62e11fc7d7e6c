/*
 * Story screen panel that keeps the main controller passed to Init and turns its GameObject on or
 * off before calling the NavPanelBase Show and Hide.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelStoryNavigation : NavPanelBase
{
    MainController _mainController;

    void Start()
    {
    }

    public void Init(MainController mainController)
    {
        _mainController = mainController;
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

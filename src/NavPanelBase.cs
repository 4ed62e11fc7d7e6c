/*
 * Base of the screen panels. It remembers whether the panel is showing and the screen's
 * NavController, which menu panels never set and so may be null.
 */
using UnityEngine;

public class NavPanelBase : MonoBehaviour
{
    protected NavController NavController;

    private bool _isShowed = false;

    public void Init(NavController nav)
    {
        NavController = nav;
    }

    public virtual void Show()
    {
        _isShowed = true;
    }

    public virtual void Hide()
    {
        _isShowed = false;
    }

    public bool IsShowed()
    {
        return _isShowed;
    }
}

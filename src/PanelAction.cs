/*
 * Fades the control images under this panel from fully opaque down to a floor of 0.2 alpha. Init
 * resets the child Images to alpha 1 and activates the panel. TransparentButtons only raises a
 * flag; Update then lowers the alpha each frame until the floor is reached and the flag clears.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PanelAction : MonoBehaviour 
{

    private Boolean _inTrans;
    private const float _btnAlphaMin = 0.2f;
    private float _btnAlpha = 1.0f;

    public PanelAction()
	{
	}

    public void Init()
	{
        InitTouchButtons();

        this.gameObject.SetActive(true);
	}

    private void InitTouchButtons()
    {
        _btnAlpha = 1.0f;

        // The default GetComponentsInChildren overload also returns an Image on this object
        // itself, but skips inactive children.
        Image[] components = this.gameObject.GetComponentsInChildren<Image>();
        
        foreach(Image img in components)
        {
            Color color = img.color;
            color.a = _btnAlpha;
            img.color = color;
        }
    }

    public void TransparentButtons()
    {
        _inTrans = true;
    }

    private void TransparentButtonsDoing()
    {
        if (!_inTrans)
            return;

        // Alpha falls by 2 per second, so the drop from 1.0 to 0.2 takes about 0.4 seconds. The
        // clamp stops a long frame from pushing it under the floor.
        _btnAlpha -= Time.deltaTime * 2.0f;
        _btnAlpha = _btnAlpha < _btnAlphaMin ? _btnAlphaMin : _btnAlpha;
        SetButtonsColor(_btnAlpha);

        if (_btnAlpha <= _btnAlphaMin)
        {
            _inTrans = false;
        }
    }

    private void SetButtonsColor(float alpha)
    {
        Image[] components = this.gameObject.GetComponentsInChildren<Image>();

        foreach (Image img in components)
        {
            Color color = img.color;
            color.a = alpha;
            img.color = color;
        }
    }
     
    #region New Control

    public void SetControlToHero()
    {
    }

    public void SetControlToMachine()
    {
    }


    #endregion

    void Update () {
        TransparentButtonsDoing();
    }
}

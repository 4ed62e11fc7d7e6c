/*
 * Shows remaining ammo as up to six icons: AmmoShow turns on the first ammoCount icons and turns
 * off the rest. A count above 6 shows all six, and zero or a negative count hides them all.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PanelAmmo : MonoBehaviour {

    public Image Button1;
    public Image Button2;
    public Image Button3;
    public Image Button4;
    public Image Button5;
    public Image Button6;
    
    // Use this for initialization
    void Start () {
	
	}

    public void Init()
    {
    }

    /// <summary>
    /// Icon N is active exactly when ammoCount &gt;= N. For example, 4 shows Button1 to Button4 and
    /// hides Button5 and Button6. All six fields must be assigned in the inspector, since each one
    /// is dereferenced on every call.
    /// </summary>
    public void AmmoShow(Int32 ammoCount)
    {
        if (ammoCount >= 1)
        {
            Button1.gameObject.SetActive(true);
        }
        else
        {
            Button1.gameObject.SetActive(false);
        }
        
        if (ammoCount >= 2)
        {
            Button2.gameObject.SetActive(true);
        }
        else
        {
            Button2.gameObject.SetActive(false);
        }
        
        if (ammoCount >= 3)
        {
            Button3.gameObject.SetActive(true);
        }
        else
        {
            Button3.gameObject.SetActive(false);
        }
        
        if (ammoCount >= 4)
        {
            Button4.gameObject.SetActive(true);
        }
        else
        {
            Button4.gameObject.SetActive(false);
        }
        
        if (ammoCount >= 5)
        {
            Button5.gameObject.SetActive(true);
        }
        else
        {
            Button5.gameObject.SetActive(false);
        }
        
        if (ammoCount >= 6)
        {
            Button6.gameObject.SetActive(true);
        }
        else
        {
            Button6.gameObject.SetActive(false);
        }
    }

}

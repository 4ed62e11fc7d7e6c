/*
 * Picks the button sprite for the current DrakeLife language, English or Russian, and leaves it
 * unchanged for any other language. It also shows or hides the button's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageButtonUI : MonoBehaviour
{
    public Image Img;
    public Sprite SpriteRu;
    public Sprite SpriteEn;

    public void UpdateLanguage()
    {
        if(DrakeLife.Language == IxradexFramework.GameLanguages.English)
        {
            Img.sprite = SpriteEn;
        }
        else if(DrakeLife.Language == IxradexFramework.GameLanguages.Russian)
        {
            Img.sprite = SpriteRu;
        }
    }

    public void ButtonDeactive()
    {
        this.gameObject.SetActive(false);
    }

    public void ButtonActive()
    {
        this.gameObject.SetActive(true);
    }
}

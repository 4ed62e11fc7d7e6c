/*
 * One row of the result panel. SetValues fills the main text and shows the bonus text only when a
 * bonus is given. ShowNext plays the line sound and fires the inspector action.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelWinLine : MonoBehaviour
{
    public InspectorEvent ActionFunction;

    public Text TextValue;
    public Text TextBonusValue;

    SoundController _soundController;

    bool _isTriggered;

    void Start()
    {
        LevelObjectHelper.SetSoundController(ref _soundController);
    }

    public void SetValues(string mainValue, string bonusValue)
    {
        TextValue.text = mainValue;
        // An empty bonus leaves the bonus text and its active state as they were.
        if(!string.IsNullOrEmpty(bonusValue))
        {
            TextBonusValue.text = bonusValue;
            TextBonusValue.gameObject.SetActive(true);
        }
    }
    public void SetValues(string mainValue, int bonusScores)
    {
        // Zero or negative bonuses become an empty string and are not shown; a bonus of 150
        // becomes "+ 150".
        SetValues(mainValue, bonusScores > 0 ? string.Format("+ {0}", bonusScores.ToString()) : string.Empty);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void ShowNext()
    {
        // The flag makes later calls do nothing, so the sound and action happen at most once per
        // instance.
        if (_isTriggered) { return; }

        _isTriggered = true;
        _soundController.SoundEffectWinLineShowed();
        if (ActionFunction != null) { ActionFunction(); }
    }
}

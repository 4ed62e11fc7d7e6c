/*
 * Shows the end-of-level result panel. Show stores the level totals and fills the four result
 * lines. While doing so it adds the secrets and time bonuses to the saved user score, then fades
 * in the substrate. Update runs two timed stages of two seconds each. When the first ends,
 * ViewAnimationEnd turns true and the second stage starts; when the second ends, the touch buttons
 * appear, about four seconds after Show. Init must run first so the panel has its controller and
 * both button sets start hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PanelWin : NavPanelBase
{
    public SubstrateUI Substrate;

    [Space]
    public GameObject ButtonsForKeyboard;
    public GameObject ButtonsForTouch;

    [Space]
    public PanelWinLine LineTimes;
    public PanelWinLine LineSecrets;
    public PanelWinLine LineScores;
    public PanelWinLine LineTotalScores;

    private LevelController _controller;

    private int _secretsCollected;
    private int _secretCountOnLevel;
    private float _playingTimeTotal;
    private int _scoresCollectedOnLevel;

    bool _viewAnimationEnd;
    float _viewTime;
    float _viewTimeTotal = 2f;
    bool _isShowedScores;

    bool _viewAnimationButtons;
    bool _isShowedButtons;
    float _viewButtonTime;
    float _viewButtonTimeTotal = 2f;

    public void Init(LevelController controller)
    {
        _controller = controller;
        base.Init(controller.NavController);

        ButtonsForKeyboard.gameObject.SetActive(false);
        ButtonsForTouch.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns true once the first two-second stage has run, and stays true afterwards.
    /// </summary>
    public bool ViewAnimationEnd() { return (_viewAnimationEnd); }

    public void Show(int secretsCollected, int secretCountOnLevel, float playingTimeTotal, int scoresCollectedOnLevel)
    {
        // A second Show while the panel is visible is ignored, so the bonuses below are added to
        // the user's score only once per showing.
        if (IsShowed()) { return; }
        _secretsCollected = secretsCollected;
        _secretCountOnLevel = secretCountOnLevel;
        _playingTimeTotal = playingTimeTotal;
        _scoresCollectedOnLevel = scoresCollectedOnLevel;

        UpdateValuesInLines();

        Substrate.Show();
        this.gameObject.SetActive(true);
        base.Show();
    }

    public override void Hide()
    {
        if (!IsShowed()) { return; }
        Substrate.Hide();
        this.gameObject.SetActive(false);
        base.Hide();
    }

    private void ShowScores()
    {
        if (_isShowedScores) { return; }
        _isShowedScores = true;

        _viewAnimationButtons = true;
    }

    private void UpdateValuesInLines()
    {
        // The secrets bonus is added to the stored score before the total line reads it. For
        // example, Scores 1000 with bonuses 200 and 150 gives a total line of 1350.
        string valueSecrets = string.Format("{0}/{1}", _secretsCollected, _secretCountOnLevel);
        int bonusScoresSecrets = LevelBalance.BonusScoresForSecrets(_secretsCollected, _secretCountOnLevel);
        DrakeLife.UserState.Scores = DrakeLife.UserState.Scores + bonusScoresSecrets;
        LineSecrets.SetValues(valueSecrets, bonusScoresSecrets);

        LineScores.SetValues(_scoresCollectedOnLevel.ToString(), "");

        // Only the minutes and seconds of the span are printed, so 125.7 seconds shows as 02:05.
        TimeSpan playingSpan = TimeSpan.FromSeconds(_playingTimeTotal); 
        string valueTimes = string.Format("{0:D2}:{1:D2}", playingSpan.Minutes, playingSpan.Seconds);
        int bonusScoresTimes = LevelBalance.BonusScoresForLevelTime(DrakeLife.UserState.CurrentLevelIndex, playingSpan);
        DrakeLife.UserState.Scores = DrakeLife.UserState.Scores + bonusScoresTimes;
        LineTimes.SetValues(valueTimes, bonusScoresTimes);

        // This is read after both bonuses have been added, so it shows the updated score.
        LineTotalScores.SetValues(DrakeLife.UserState.Scores.ToString(), "");
    }

    private void ShowButtons()
    {
        if (_isShowedButtons) { return; }

        _isShowedButtons = true;
        _viewAnimationButtons = false;

        // Only the touch set is turned on here; the keyboard set stays off.
        ButtonsForKeyboard.gameObject.SetActive(false);
        ButtonsForTouch.gameObject.SetActive(true);
    }

    //===============================================
    private void Update()
    {
        if (!IsShowed()) { return; }

        // Both stages share one Update. When the first stage finishes, ShowScores arms the second
        // in the same frame, so its timer starts counting at once.
        if (!_viewAnimationEnd)
        {
            _viewTime = _viewTime + Time.deltaTime;
            if (_viewTime >= _viewTimeTotal)
            {
                _viewAnimationEnd = true;
                _viewTime = 0f;
                ShowScores();
            }
        }

        if (_viewAnimationButtons)
        {
            _viewButtonTime = _viewButtonTime + Time.deltaTime;
            if (_viewButtonTime >= _viewButtonTimeTotal)
            {
                _viewAnimationButtons = false;
                _viewButtonTime = 0f;
                ShowButtons();
            }
        }
    }
}

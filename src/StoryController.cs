/*
 * Runs a story screen. Awake initialises DrakeLife with BackPressed as the back handler and shows
 * the loading image at once. Start sets up navigation and the touch buttons, then hides the
 * loading image. Back and Next both lead to GoToLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryController : MonoBehaviour
{
    public LoadingImgUI LoadingImg;
    public NavController NavController;

    [Space]
    public GameObject ButtonsForKeyboard;
    public GameObject ButtonsForTouch;

    void Awake()
    {
        DrakeLife.Init();
        DrakeLife.ScreenInit(BackPressed);
        LoadingImg.JustShow();
    }

    public virtual void Start()
    {
        NavController.Init();

        ButtonsForKeyboard.gameObject.SetActive(false);
        ButtonsForTouch.gameObject.SetActive(true);

        OnScreenSizeChange();

        DrakeLife.OnScreenLoaded();
        LoadingImg.AnimHide();
    }

    void OnScreenSizeChange()
    {
        IxradexFramework.Helpers.DisplayHelper.UpdateScreenSacle();
    }

    void OnDestroy()
    {
    }

    void BackPressed()
    {
        GoToLevel();
    }

    public void PressNext()
    {
        GoToLevel();
    }

    void CheckStoryAsRead()
    {
        // Marks the story as read by setting InLevel, and saves so the flag persists before any
        // scene change.
        DrakeLife.UserState.InLevel = true;
        DrakeLife.SaveGame();
    }

    public void GoToMenu()
    {
        CheckStoryAsRead();
        DrakeLife.GoToMenu();
    }

    public void GoToLevel()
    {
        LoadingImg.AnimShow();
        CheckStoryAsRead();
        // A completed game goes to the menu instead of a level; the loading image stays shown
        // either way.
        if (DrakeLife.UserState.IsGameCompleted())
        {
            DrakeLife.GoToMenu();
            return;
        }
        DrakeLife.GoToLevel();
    }

    public void StartNewGame()
    {
        // The reset is saved before the new game loads.
        DrakeLife.ResetGame();
        DrakeLife.SaveGame();
        DrakeLife.GoToNewGame();
    }

    void Update()
    {

    }
}

/*
 * Runs the main menu scene. Awake initialises DrakeLife and registers BackPressed as the back
 * handler. Start sets up the panels, navigation and screen scale, hides the loading image and
 * starts social loading. Showing one panel hides the other, and GoToPlay shows the loading image
 * before moving on to the story.
 */
using UnityEngine;
using UnityEngine.UI;
using IxradexFramework.Helpers;

public class MainController : MonoBehaviour
{
    public LoadingImgUI LoadingImg;
    public NavController NavController;
    public PanelMainNavigation PanelMainNavigation;
    public PanelMainCredits PanelMainCredits;


    private bool _onDataLoaded;

    void Awake()
    {
        DrakeLife.Init();
        DrakeLife.ScreenInit(BackPressed);
    }

    void Start()
    {
        OnUpdateLanguage();

        PanelsInit();
        InitMusic();

        NavController.Init();
        OnScreenSizeChange();

        DrakeLife.OnScreenLoaded();
        LoadingImg.AnimHide();

        SocialInitStart();
        ShowPlayButton();
    }

    void OnScreenSizeChange()
    {
        DisplayHelper.UpdateScreenSacle();
    }

    void OnDestroy()
    {
    }

    //Init Social
    void SocialInitStart()
    {
        // When socials are already set up, the success path runs at once instead of loading again.
        if (DrakeLife.IsSocialInited())
        {
            OnLoadedDataSuccess();
            return;
        }
        DrakeLife.LoadSocials(OnStepData, OnLoadedDataSuccess, OnLoadedDataError);
    }

    void OnStepData(int stepNum) { }

     void OnLoadedDataSuccess()
     {
        // Records that data is loaded. ShowPlayButton is also called from Start, so it may run
        // twice.
        _onDataLoaded = true;
        ShowPlayButton();
     }

    void OnLoadedDataError(int errNum, string errMsg) 
    {
    }

    void ShowPlayButton()
    {

    }

    void BackPressed()
    {
        // Back first closes an open credits panel, and the application quits only when nothing
        // handled the press.
        if (PanelReactionByEscape()) { return; }
        Application.Quit();
    }

    public void GoToWindows()
    {
        Application.Quit();
    }

    public void GoToPlay()
    {
        LoadingImg.AnimShow();
        DrakeLife.GoToStory();
    }

    //PANELS
    void PanelsInit()
    {
        PanelMainNavigation.Init(this);
        PanelMainCredits.Init(this);
    }

    bool PanelReactionByEscape()
    {
        if (PanelMainCredits.IsShowed()) { PanelMainShow(); return (true); }
        return (false);
    }

    public void PanelMainShow()
    {
        // Credits are hidden first, so only one panel is visible.
        PanelCreditsHide();
        PanelMainNavigation.Show();
    }

    public void PanelMainHide()
    {
        PanelMainNavigation.Hide();
    }

    public void PanelCreditsShow()
    {
        PanelMainHide();
        PanelMainCredits.Show();
    }

    public void PanelCreditsHide()
    {
        PanelMainCredits.Hide();
    }

    public void InitMusic()
    {
    }

    public void SoundClickSmall()
    {
    }


    //LANGUAGE
    public void OnUpdateLanguage()
    {

    }

    void Update()
    {

    }
}

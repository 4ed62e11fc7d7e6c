/*
 * Static hub for the game session. Init builds the shared global data, screen flow, user progress
 * and achievements once, then restores language and sound choices from PlayerPrefs. Loading runs
 * sign-in, then global data, then user progress, with each step started from the previous step's
 * callback. Navigation clears the achievement reaction, then picks a scene index from the user's
 * lives and level, while Update and OnGUI are forwarded to GameLife each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.IxradexFramework;
using Assets.Scripts.IxradexFramework.FileSystem;
using IxradexFramework;

public static class DrakeLife
{
    /// <summary>
    /// The numeric values are passed to GameLife.GoToScreen as scene indices, and levels count up
    /// from LevelFirst, so entries added after LevelFirst would clash with level scenes.
    /// </summary>
    private enum DrakeScenes
    {
        MainMenu,
        GameOver,
        GameWin,
        StoryNewGame,
        LevelFirst,
    }

    /// <summary>
    /// Makes Init do nothing after its first full run.
    /// </summary>
    private static bool _inited = false;

    public static bool GameOnRun { get; private set; }
    public static DigoLifeGlobalData GlobalData { get; private set; }
    public static GameLife GameLife { get; private set; }
    public static UserStateData UserState { get; private set; }
    public static DrakeAchieveLogic Achieves { get; private set; }
    public static GameLanguages Language { get; private set; }
    public static bool SoundEnabled { get; private set; }
    public static bool MusicEnabled { get; private set; }

    public static string DebugMessage = string.Empty;

    public static void Init()
    {
        if (_inited)
            return;

        GameOnRun = true;

        GlobalData = new DigoLifeGlobalData();
        // GlobalData is rebuilt every time Init gets past the guard, but these three are created
        // only while still null.
        if (GameLife == null)
        {
            GameLife = new GameLife();
            GameLife.Init("Images/LoadingScreen");
        }
        if (UserState == null)
        {
            UserState = UserStateData.DefaultUser();
        }
        if (Achieves == null)
        {
            Achieves = DrakeAchieveLogic.DefaultAchieve();
        }

        DrakeAnalytics.Init();
        Achieves.Load((bool isucc) => { });

        InitSocials();
        InitLanguage();
        InitSound();

        _inited = true;
    }
    private static bool _isSocialInited = false;
    public static bool IsSocialInited()
    {
        return _isSocialInited;
    }

    private static void InitSocials()
    {
        SocialWorker.InitSocials();
    }

    /// <summary>
    /// When social loading finishes, marks socials ready, reports step 4 and runs LoadGame. A
    /// LoadGame failure is passed to onError as step 4.
    /// </summary>
    public static void LoadSocials(Action<int> onStep, Action onLoaded, Action<int, string> onError)
    {
        SocialWorker.LoadSocials(onStep, () =>
        {
            _isSocialInited = true;
            onStep(4);

            LoadGame(onLoaded, (string e) =>
            {
                onError(4, e);
            });
        }, onError);
    }

    public static void ScreenInit(Action onBackPress)
    {
        GameLife.ScreenInit(onBackPress);
    }

    public static void GameNotInRun()
    {
        GameOnRun = false;
    }

    /// <summary>
    /// Overwrites in-memory progress with defaults, then writes both save files.
    /// </summary>
    public static void ResetGame()
    {
        ResetGameDataToDefault();

        SaveGame();
    }

    private static void ResetGameDataToDefault()
    {
        UserState = UserStateData.DefaultUser();
    }

    public static void LoadGame(Action onLoaded, Action<string> onError)
    {
        SocialWorker.MustLogin(() =>
        {
            FileManager.System.Load("gld.zld", new List<FileManagedClass>()
            {
                GlobalData,
            }, (bool isSucc1) =>
            {
                // A FileVersionLoaded below FileVersion marks the stored global file as older; it
                // is deleted and rewritten with the current version.
                if (GlobalData.FileVersionLoaded < GlobalData.FileVersion)
                {
                    FileManager.System.Delete("gld.zld");

                    SaveGlobalOnly();
                }

                // The load starts from a fresh default instance rather than from progress already
                // held in memory.
                ResetGameDataToDefault();
                FileManager.System.Load("sl.zld", new List<FileManagedClass>()
                {
                    UserState,
                }, (bool isSucc2) =>
                {
                    Debug.Log("FULL LOAD COMLETED !!!");

                    onLoaded();
                });
            });
        }, (string errMsg) =>
        {
            onError(errMsg);
        });
    }

    /// <summary>
    /// Each half signs in on its own, and a sign-in failure means that file is not written.
    /// </summary>
    public static void SaveGame()
    {
        SaveGlobalOnly();
        SaveUserStateOnly();
    }

    public static void SaveGlobalOnly()
    {
        SocialWorker.MustLogin(() =>
        {
            FileManager.System.Save("gld.zld", new List<FileManagedClass>()
            {
                GlobalData,
            });
        }, (string errMsg) =>
        {
        });
    }

    private static void SaveUserStateOnly()
    {
        SocialWorker.MustLogin(() =>
        {
            FileManager.System.Save("sl.zld", new List<FileManagedClass>()
            {
                UserState,
            });
        }, (string errMsg) =>
        {
        });
    }

    private static void InitLanguage()
    {
        Language = GameLanguages.English;
        // -1 marks a missing preference. Only values above 0 are used, so a stored 0 also falls
        // back to the system-language check.
        int usrLng = PlayerPrefs.GetInt("Lng", -1);
        if (usrLng > 0)
        {
            Language = (GameLanguages)usrLng;
        }
        else
        {
            // Russian, Belarusian and Ukrainian system languages select Russian, and every other
            // language selects English.
            if (Application.systemLanguage == SystemLanguage.Russian ||
                Application.systemLanguage == SystemLanguage.Belarusian ||
                Application.systemLanguage == SystemLanguage.Ukrainian)
            {
                Language = GameLanguages.Russian;
            }
            else
            {
                Language = GameLanguages.English;
            }
        }
    }

    public static void SetLanguage(GameLanguages language)
    {
        Language = language;
        PlayerPrefs.SetInt("Lng", (int)Language);
    }

    private static void InitSound()
    {
        SoundEnabled = true;
        // Missing keys default to 1, so sound and music start enabled; any stored value other than
        // 1 counts as off.
        SoundEnabled = (PlayerPrefs.GetInt("Snd", 1) == 1);
        SetAudioSound();

        MusicEnabled = true;
        MusicEnabled = (PlayerPrefs.GetInt("Msc", 1) == 1);
        SetMusicSound();
    }

    public static void SetSound(bool enabled)
    {
        SoundEnabled = enabled;
        PlayerPrefs.SetInt("Snd", (SoundEnabled) ? 1 : 0);
        SetAudioSound();
    }

    private static void SetAudioSound()
    {
        // Sound is switched through the global listener volume, which mutes all audio at once.
        AudioListener.volume = (SoundEnabled) ? 1f : 0;
    }

    public static void SetMusic(bool enabled)
    {
        MusicEnabled = enabled;
        PlayerPrefs.SetInt("Msc", (MusicEnabled) ? 1 : 0);
        SetMusicSound();
    }

    private static void SetMusicSound()
    {
    }

    public static void GoToMenu()
    {
        Achieves.ResetCallback();
        GameLife.GoToScreen((int)DrakeScenes.MainMenu);
    }

    public static void GoToNewGame()
    {
        Achieves.ResetCallback();
        GameLife.GoToScreen((int)DrakeScenes.StoryNewGame);
    }

    /// <summary>
    /// On level 0 with no level in progress, the story intro is shown unless lives or completion
    /// redirect to another screen. In every other case the current level is entered.
    /// </summary>
    public static void GoToStory()
    {
        Achieves.ResetCallback();
        
        if (UserState.CurrentLevelIndex == 0)
        {
            if (UserState.InLevel == false)
            {
                GameLife.GoToScreen(GoToGetScreen((int)DrakeScenes.StoryNewGame));
                return;
            }
        }
        GoToLevel();
    }

    public static void GoToLevel()
    {
        Achieves.ResetCallback();
        
        // Example: CurrentLevelIndex 0 gives LevelFirst + 0 = 4. The start-level event is still
        // sent when GoToGetScreen redirects to GameOver or GameWin.
        int sceneIndex = GoToGetScreen(
            (int)DrakeScenes.LevelFirst + UserState.CurrentLevelIndex
        );
        DrakeAnalytics.ApiStartLevel(UserState.CurrentLevelIndex);
        GameLife.GoToScreen(
            sceneIndex
        );
    }

    /// <summary>
    /// GameWin is checked last, so it overrides GameOver: Lives 0 with CurrentLevelIndex 1 leads to
    /// GameWin.
    /// </summary>
    private static int GoToGetScreen(int wantScreen)
    {
        int ret = wantScreen;
        if (UserState.Lives <= 0)
        {
            ret = (int)DrakeScenes.GameOver;
        }
        if (UserState.IsGameCompleted())
        {
            ret = (int)DrakeScenes.GameWin;
        }
        return ret;
    }

    public static void OnScreenLoaded()
    {
        GameLife.OnScreenLoaded();
    }

    public static void Update()
    {
        GameLife.Update(Time.deltaTime);
    }

    public static void OnGUI()
    {
        GameLife.OnGUI();
    }

    public static void EditorPause()
    {
    }
}

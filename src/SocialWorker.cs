/*
 * Social loading runs synchronously. LoadSocials reports steps 1, 2 and 3 through onStep and sets
 * UserKey to a fixed key. Because MustLogin calls onSuccess at once, loading always ends in
 * onLoaded and never calls onError.
 */
using UnityEngine;

public static class SocialWorker
{
    public static string UserKey { get; private set; }

    public static void InitSocials()
    {

    }

    public static void LoadSocials(System.Action<int> onStep, System.Action onLoaded, System.Action<int, string> onError)
    {
        // onStep and onLoaded are invoked directly, so passing null for either throws.
        onStep(1);
        OnFbInitComplete(onStep, onLoaded, onError);
    }

    private static void OnFbInitComplete(System.Action<int> onStep, System.Action onLoaded, System.Action<int, string> onError)
    {
        onStep(2);
        OnFbLoginComplete(onStep, onLoaded, onError);
    }
    private static void OnFbInitError(string errMsg, System.Action<int, string> onError)
    {
        onError(1, errMsg);
    }

    private static void OnFbLoginComplete(System.Action<int> onStep, System.Action onLoaded, System.Action<int, string> onError)
    {
        onStep(3);
        UserKey = "NoSocialPlayer";
        MustLogin(
            () => 
            { 
                onLoaded(); 
            },
            (errMsg) => 
            { 
                onError(3, errMsg); 
            });
    }

    private static void OnFbLoginError(string errMsg, System.Action<int, string> onError)
    {
        onError(2, errMsg);
    }

    /// <summary>
    /// Calls onSuccess immediately and never calls onError.
    /// </summary>
    public static void MustLogin(System.Action onSuccess, System.Action<string> onError)
    {
        onSuccess();
    }
}

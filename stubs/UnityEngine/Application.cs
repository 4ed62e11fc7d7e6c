/*
 * Stand-in for Unity's Application. The save folder comes from the GAME_DATA_PATH setting (an
 * environment variable), else a folder under the user's home; the system language comes from the
 * process's language setting; Quit asks the host program to end.
 */
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "platform-shooter");
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "be": return SystemLanguage.Belarusian;
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.English;
                }
            }
        }

        /// <summary>Stand-in only: set once the game called Quit.</summary>
        public static bool IsQuitRequested { get; set; }

        public static void Quit()
        {
            IsQuitRequested = true;
        }
    }
}

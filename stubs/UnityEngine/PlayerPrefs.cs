/*
 * Stand-in for Unity's PlayerPrefs: integer settings kept as "key=value" lines in PlayerPrefs.txt in
 * the save folder, so they outlive a run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2)
                .GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.Last()[1]);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            // Each SetInt rewrites the file at once. Unity keeps changes in memory until Save is
            // called or the application quits.
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "=" + p.Value));
        }
    }
}

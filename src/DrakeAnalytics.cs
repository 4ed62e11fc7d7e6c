/*
 * Sends level start, level completion and hero death as Unity Analytics custom events. Level
 * indices arrive zero-based and are sent one-based, so index 0 is reported as level 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.IxradexFramework;
using UnityEngine.Analytics;

public static class DrakeAnalytics 
{
    public static void Init ()
    {
    }

    public static void ApiStartLevel(int levelIndex)
    {
        Analytics.CustomEvent("Start level", new Dictionary<string, object>
        {
            { "level", levelIndex + 1 },
        });
    }

    public static void ApiLevelSuccess(int levelIndex)
    {
        Analytics.CustomEvent("Level Completed", new Dictionary<string, object>
        {
            { "level", levelIndex + 1 },
        });
    }

    /// <summary>
    /// Only the level and the playing time are put into the event.
    /// </summary>
    public static void ApiHeroDie(int levelIndex, float playingTime, EnemyTypes enemyType)
    {
        Analytics.CustomEvent("Hero die", new Dictionary<string, object>
        {
            { "level", levelIndex + 1 },
            { "time", playingTime },
        });
    }
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Reports to Game Center / Google Play and to analytics. No platform sign-in is made in this
/// build, so socialInited stays false and every achievement report answers false (signed out);
/// events are written to the log.
/// </summary>
public static class GameCenterController
{
    public static bool socialInited;

    public static void ReportAchievement(string androidId, Action<bool> callback)
    {
        if (callback != null)
        {
            callback(false);
        }
    }

    /// <summary>
    /// Reports the platform achievement of the stage's condition.
    /// </summary>
    public static void ReportAchievement(AchievementStage stage, Action<bool> callback)
    {
        ReportAchievement(stage.achievementData.conditions[stage.indexInAchievement].AndroidID, callback);
    }

    public static void ReportEvent(string name, Hashtable parameters)
    {
        string text = name;
        foreach (DictionaryEntry entry in parameters)
        {
            text += " " + entry.Key + "=" + entry.Value;
        }
        Debug.Log("Event " + text);
    }
}

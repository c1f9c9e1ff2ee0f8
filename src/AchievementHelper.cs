/*
 * Reads achievement progress from PlayerPrefs and LocalHighscores. The static methods hold no
 * state; only the ignores list is shared. Unique nodes and death types are looked up by enum
 * member name, so renaming a member changes which stored key is read.
 */
using System;
using System.Linq;

using UnityEngine;

public class AchievementHelper
{
    /// <summary>
    /// Modes that HasCompletedHalfMinuteAllModes skips.
    /// </summary>
    static GameMode[] ignores = { GameMode.None, GameMode.SecretA,GameMode.SecretB,GameMode.SecretC, GameMode.Stress, GameMode.Tutorial };

    public static bool HasAllUniqueNodes()
    {
        string[] names = Enum.GetNames(typeof(UniqueNodeID));
        bool has = true;
        // Checks every UniqueNodeID name except the first and the last; with five names, only
        // indices 1 to 3 are read.
        for (int i = 1; i < names.Length -1; i++)
        {
            if (PlayerPrefs.GetInt("base_unique_node_" + names[i], 0) > 0)
            {
                continue;
            }
            has = false;
        }
        return has;
    }

    public static int GetDeathTypeCount()
    {
        // Counts how many DeathAchievements members have a positive "death_" entry.
        string[] names = Enum.GetNames(typeof(DeathAchievements));
        int count = 0;
        for (int i = 0; i < names.Length; i++)
        {
            if (PlayerPrefs.GetInt("death_" + names[i], 0) > 0)
            {
                count++;
            }
        }
        return count;
    }

    public static bool HasCompletedHalfMinuteAllModes()
    {
        foreach (var item in Enum.GetValues(typeof(GameMode)))
        {
            GameMode mode = (GameMode)item;
            if (ignores.Contains(mode))
            {
                continue;
            }
            double val = LocalHighscores.Get(mode);
            Debug.Log(val);
            // A score below 30 in any counted mode fails the whole check; the scores are not
            // averaged.
            if (val < 30)
            {
                return false;
            }
        }
        return true;
    }
}

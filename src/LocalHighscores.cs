/*
 * Loads and updates the player's own best scores per game mode in PlayerPrefs. Init reads, for
 * each mode except None, the current-version score, the highest score from versions 8 to 10 that
 * beats it, and the daily score, then asks HighscoreService for the user's server scores now or
 * once authentication completes. Set compares a finished run with these values, writes winners
 * back as whole hundredths, clears the mode's global cache and updates play count and average. Set
 * and Get assume Init has filled the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LocalHighscores
{
    private const int ScoreVersion = 11;

    public static Dictionary<GameMode, double> LegacyHighscores;
    public static Dictionary<GameMode, double> HighScores;
    public static Dictionary<GameMode, double> DailyHighscores;


    private static DateTime nextInitTime;

    public static bool IsInitiated;
    /// <summary>
    /// True for ten minutes after each Init, while IsInitiated stays true once set.
    /// </summary>
    public static bool isInitiated
    {
        get
        {
            return DateTime.Now < nextInitTime;
        }
    }

    public static void Init()
    {
        if(HighScores != null)
            HighScores.Clear();
        else
            HighScores = new Dictionary<GameMode, double>();

        if(DailyHighscores != null)
            DailyHighscores.Clear();
        else
            DailyHighscores = new Dictionary<GameMode, double>();

        LegacyHighscores = new Dictionary<GameMode, double>(); 
        var gameModes = Enum.GetValues(typeof(GameMode));

        foreach (var g in gameModes)
        {
            var mode = (GameMode) g;
            if (mode == GameMode.None)
                continue;
            var multiplied = PlayerPrefs.GetInt(mode + "_survivalTime_" + ScoreVersion, -1);
            // A missing key gives -1, read as -0.01, so any score of zero or more beats it.
            HighScores.Add(mode, multiplied/100.0);
            // -2 marks no legacy score; it is replaced only by an older-version score above the
            // current one.
            LegacyHighscores.Add(mode, -2f);
            
            //check any lower score version to get the highest available legacy score
            for (var version = 8; version < ScoreVersion; version++)
            {
                multiplied = PlayerPrefs.GetInt(mode + "_survivalTime_" + version, -2);
                var legacyScore = multiplied/100.0;
                if (legacyScore > HighScores[mode] && LegacyHighscores[mode] < legacyScore)
                    LegacyHighscores[mode] = legacyScore;
            }
            
            multiplied = PlayerPrefs.GetInt(mode + "_survivalTime_daily", 0);
            DailyHighscores.Add(mode, multiplied / 100.0);
        }
        
        if (BRAVAFENAuthWizard.Instance.IsAuthenticated)
            HighscoreService.GetLocalUserHighscore(GameMode.None);
        else
            BRAVAFENAuthWizard.Instance.GetLocalUserHighscoreOnAuth = true;

        nextInitTime = DateTime.Now.AddMinutes(10);
        IsInitiated = true;
    }

    public static NewHighscoreType Set(GameMode mode, double score)
    {
        var newHighscore = NewHighscoreType.NoHighscore;

        // The time is kept in the invariant culture; one that does not parse (saved under another
        // culture) counts as a day old.
        DateTime recordTime;
        // && binds before ||, so the daily score is replaced when the score beats it, when the
        // saved time does not parse, or when that time is over a day old; the mode check guards
        // only the first comparison.
        if ((int)mode > -1 && DailyHighscores[mode] < score || !DateTime.TryParse(PlayerPrefs.GetString(mode + "_dailyRecordTIme", "10/22/1989 7:25:46 PM"), CultureInfo.InvariantCulture, DateTimeStyles.None, out recordTime) || recordTime < DateTime.Now.AddDays(-1))
        {
            DailyHighscores[mode] = score;
            PlayerPrefs.SetInt(mode + "_survivalTime_daily", (int)(score * 100));
            PlayerPrefs.SetString(mode + "_dailyRecordTIme", DateTime.Now.ToString(CultureInfo.InvariantCulture));
            newHighscore = NewHighscoreType.DailyHighscore;
        }
        // All-time needs the score to beat both current and legacy; with current 40, legacy 55 and
        // score 50 the branch below gives CurrentVersionHighscore.
        if ((int)mode > -1 && HighScores[mode] < score && LegacyHighscores[mode] < score)
        {
            GlobalHighscores.ClearCached(mode);
            // Truncated to hundredths: 12.349 becomes 1234, then 12.34.
            HighScores[mode] = (int)(score * 100) / 100.0;
            PlayerPrefs.SetInt(mode + "_survivalTime_" + ScoreVersion, (int)(score * 100));
            Debug.Log("Reached new highscore: " + score);
            newHighscore = NewHighscoreType.AlltimeHighscore;
        }
        else if((int)mode > -1 && HighScores[mode] < score)
		{
            GlobalHighscores.ClearCached(mode);
            HighScores[mode] = (int)(score * 100) / 100.0;
            PlayerPrefs.SetInt(mode + "_survivalTime_" + ScoreVersion, (int)(score * 100));
            newHighscore = NewHighscoreType.CurrentVersionHighscore;
		}
        var total = PlayerPrefs.GetInt(mode.ToString() + "_totalPlays", 0);
        total++;
        PlayerPrefs.SetInt(mode.ToString()+"_totalPlays", total);
        var totalScore = PlayerPrefs.GetInt(mode.ToString() + "_totalScore",0);
        totalScore += (Mathf.FloorToInt((float)score * 100));
        PlayerPrefs.SetInt(mode.ToString() + "_totalScore", totalScore);
        // Integer division in hundredths: total score 2501 over 2 plays stores 1250.
        var avg = totalScore/total;
        PlayerPrefs.SetInt(mode.ToString() + "_avgScore", avg);
        return newHighscore;
    }
    
    public static double Get(GameMode mode)
    {
        return HighScores[mode];
    }
}

/*
 * Checks how LocalHighscores ranks a finished run against the stored all-time, daily and legacy
 * bests, and what it saves in PlayerPrefs. Scores go in as seconds and are stored as whole
 * hundredths under keys built from the mode name. Each test prepares the prefs it relies on and
 * only then calls LocalHighscores.Init.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class LocalHighscoresTests
{
    [Fact]
    public void FirstScoreIsAnAllTimeRecordAndALowerOneIsNone()
    {
        LocalHighscores.Init();

        Assert.Equal(NewHighscoreType.AlltimeHighscore, LocalHighscores.Set(GameMode.Easy, 12.345));
        // A score of 12.345 s is stored as 1234 hundredths, as both the all-time best and today's
        // best, and reads back as 12.34.
        Assert.Equal(12.34, LocalHighscores.Get(GameMode.Easy));
        Assert.Equal(1234, PlayerPrefs.GetInt("Easy_survivalTime_11"));
        Assert.Equal(1234, PlayerPrefs.GetInt("Easy_survivalTime_daily"));

        // The same day, a lower score beats nothing: LocalPlayer.Die tests it against None.
        Assert.Equal(NewHighscoreType.None, LocalHighscores.Set(GameMode.Easy, 5));
        // 13 beats 12.34, so it becomes the new all-time record.
        Assert.Equal(NewHighscoreType.AlltimeHighscore, LocalHighscores.Set(GameMode.Easy, 13));
        Assert.Equal(13, LocalHighscores.Get(GameMode.Easy));
    }

    [Fact]
    public void ADayOldDailyRecordIsBeatenByAnyScore()
    {
        // Sets an all-time best of 50 s and a daily best of 40 s set two days ago. The stale daily
        // best is beaten by 10 s and replaced with 1000 hundredths. Then 20 beats that, 15 beats
        // neither, and the all-time best stays 50.
        PlayerPrefs.SetInt("Medium_survivalTime_11", 5000);
        PlayerPrefs.SetInt("Medium_survivalTime_daily", 4000);
        PlayerPrefs.SetString("Medium_dailyRecordTIme", DateTime.Now.AddDays(-2).ToString(CultureInfo.InvariantCulture));
        LocalHighscores.Init();

        Assert.Equal(NewHighscoreType.DailyHighscore, LocalHighscores.Set(GameMode.Medium, 10));
        Assert.Equal(1000, PlayerPrefs.GetInt("Medium_survivalTime_daily"));
        Assert.Equal(NewHighscoreType.DailyHighscore, LocalHighscores.Set(GameMode.Medium, 20));
        Assert.Equal(NewHighscoreType.NoHighscore, LocalHighscores.Set(GameMode.Medium, 15));
        Assert.Equal(50, LocalHighscores.Get(GameMode.Medium));
    }

    [Fact]
    public void ARecordTimeSavedUnderOneCultureIsReadUnderAnother()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            LocalHighscores.Init();
            // The record time is written under en-US and read under de-DE. A lower score must
            // still count as no record, so the saved time has to parse the same under both
            // cultures.
            LocalHighscores.Set(GameMode.Zen, 10);
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(NewHighscoreType.NoHighscore, LocalHighscores.Set(GameMode.Zen, 5));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AScoreUnderTheLegacyBestIsOnlyACurrentVersionRecord()
    {
        // A best under the _9 key suffix shows in LegacyHighscores as 50 s. 20 is the first
        // current best even though it is under the legacy one, and 60 tops both.
        PlayerPrefs.SetInt("Hard_survivalTime_9", 5000);
        LocalHighscores.Init();
        Assert.Equal(50, LocalHighscores.LegacyHighscores[GameMode.Hard]);

        Assert.Equal(NewHighscoreType.CurrentVersionHighscore, LocalHighscores.Set(GameMode.Hard, 20));
        Assert.Equal(20, LocalHighscores.Get(GameMode.Hard));
        Assert.Equal(NewHighscoreType.AlltimeHighscore, LocalHighscores.Set(GameMode.Hard, 60));
    }

    [Fact]
    public void PlaysAndTheAverageAreCounted()
    {
        LocalHighscores.Init();
        LocalHighscores.Set(GameMode.Doom, 10);
        LocalHighscores.Set(GameMode.Doom, 20.5);

        // 10 s and 20.5 s add up to 3050 hundredths over 2 plays, which gives an average of 1525.
        Assert.Equal(2, PlayerPrefs.GetInt("Doom_totalPlays"));
        Assert.Equal(3050, PlayerPrefs.GetInt("Doom_totalScore"));
        Assert.Equal(1525, PlayerPrefs.GetInt("Doom_avgScore"));
    }
}

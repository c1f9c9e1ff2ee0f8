/*
 * Checks ProgressionManager's paragon levels, its points, and the vitality modifier each mode
 * keeps in PlayerPrefs.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class ProgressionManagerTests
{
    [Fact]
    public void LevelsChangeExactlyAtTheirThresholds()
    {
        // 1000 points is level 1 and 3000 is level 2, so one point below each stays a level lower.
        // The loop checks that every level's required points give exactly that level.
        Assert.Equal(0, ProgressionManager.GetParagonLevelFromPoints(999));
        Assert.Equal(1, ProgressionManager.GetParagonLevelFromPoints(2999));
        Assert.Equal(7, ProgressionManager.GetParagonLevelFromPoints(179999));
        for (var level = 1; level <= ProgressionManager.MaxLevel; level++)
        {
            Assert.Equal(level, ProgressionManager.GetParagonLevelFromPoints(ProgressionManager.GetPointsRequiredForLevel(level)));
        }
    }

    [Fact]
    public void AddingPointsTellsWhenALevelIsCrossed()
    {
        PlayerPrefs.SetInt("paragonPoints", 0);

        // Going from 0 to 999 crosses nothing. One more point reaches 1000 and level 1, adding
        // 1999 stays under 3000, and adding 5000 to reach 7999 crosses a level again.
        Assert.False(ProgressionManager.AddParagonPoints(999));
        Assert.True(ProgressionManager.AddParagonPoints(1));
        Assert.False(ProgressionManager.AddParagonPoints(1999));
        Assert.True(ProgressionManager.AddParagonPoints(5000));
        Assert.Equal(7999, ProgressionManager.GetPoints());
    }

    [Fact]
    public void PlayingAModeDrainsItsVitalityAndTimeRefillsIt()
    {
        Assert.Equal(3.5f, ProgressionManager.GetParagonPointModifier(GameMode.Hard));

        // Each play of Hard lowers its modifier, first from 3.5 to 3 and then to 2.6.
        ProgressionManager.PlayedGameMode(GameMode.Hard);
        Assert.Equal(3, ProgressionManager.GetParagonPointModifier(GameMode.Hard), 3);
        ProgressionManager.PlayedGameMode(GameMode.Hard);
        Assert.Equal(2.6, ProgressionManager.GetParagonPointModifier(GameMode.Hard), 3);
        // After two plays, the refill is about 31100 s away.
        Assert.InRange(ProgressionManager.GetTimeToRefill(GameMode.Hard), 31100, 31104);

        // Three days later the bonus is full again.
        PlayerPrefs.SetString("Hard_vitalityModTime", DateTime.Now.AddDays(-3).ToString(CultureInfo.InvariantCulture));
        Assert.Equal(3.5f, ProgressionManager.GetParagonPointModifier(GameMode.Hard));
        Assert.Equal(0, ProgressionManager.GetTimeToRefill(GameMode.Hard));

        // Modes without a bonus always give 1.
        Assert.Equal(1f, ProgressionManager.GetParagonPointModifier(GameMode.Tutorial));
    }
}

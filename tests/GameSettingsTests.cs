/*
 * Checks that GameSettings.SetMode for a mode built on other modes gives the same settings every
 * time it is called. It also checks that switching to Zen and then Medium changes Grid.N and turns
 * the fast camera zoom off again.
 */
using Xunit;

public class GameSettingsTests
{
    [Fact]
    public void AModeBuiltOnAnotherStartsFromItsValuesEveryTime()
    {
        // The second pass fails if a repeated SetMode(Doom) leaves any checked value different
        // from the first pass.
        for (var i = 0; i < 2; i++)
        {
            // Doom builds on Nightmare, which builds on Hard.
            GameSettings.SetMode(GameMode.Doom);

            Assert.Equal(GameMode.Doom, GameSettings.CurrentMode);
            Assert.Equal("DoomBG", GameSettings.BackgroundName);
            Assert.Equal(38 * 0.8f, GameSettings.BasePoolSpeed);
            Assert.Equal(4f, GameSettings.StartGameIntensity);
            Assert.Equal(1.45f, GameSettings.JumpTime);
            Assert.Equal(0.115f * 1.6f, GameSettings.LaserEnemyBaseOccurance);
            Assert.True(GameSettings.UseFastCameraZoom);
        }

        GameSettings.SetMode(GameMode.Zen);
        Assert.Equal(500, Grid.N);
        GameSettings.SetMode(GameMode.Medium);
        Assert.Equal(400, Grid.N);
        Assert.False(GameSettings.UseFastCameraZoom);
    }
}

using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static HostTests;

/// <summary>Runs in MainScene as a player plays them through the Host's scenes: the world, landing, death, ghosts, demos, the tutorial.</summary>
public class RunTests
{
    static readonly string[] Jump = { "wait 2.5", "press X", "wait 0.5", "release X", "wait 3.5" };

    /// <summary>A start on these prefs, with the default keys.</summary>
    static void Fresh(string prefs, bool tutorialDone)
    {
        Start(prefs, tutorialDone);
        LocalHighscores.Init();
        InputManager.JumpKey = KeyCode.X;
        InputManager.FlipKey = KeyCode.Z;
    }

    /// <summary>A later start (fresh prefs by default) on to the mode select.</summary>
    static void Begin(string prefs = null)
    {
        Fresh(prefs ?? NewPrefs(), true);
        Run("wait 2", "click Start", "wait 1");
    }

    /// <summary>Plays the selected mode (Easy on fresh prefs) with these inputs.</summary>
    static string Play(params string[] inputs) { return Run("click Play", "wait 3", "click LoadingDone") + Run(inputs); }

    /// <summary>The events of the mode's saved best run.</summary>
    static JArray Events(string mode) { return (JArray)JObject.Parse(OFCIO.GetLocalRecording(mode))["recording"]; }

    /// <summary>The nodes landed on, as grid x, y and index in the square.</summary>
    static string[] Landings(JArray events) { return events.Where(e => (int)e["t"] == 3).Select(e => e["data"]["x"] + "," + e["data"]["y"] + "," + e["data"]["n"]).ToArray(); }

    static Node NodeAt(string landing)
    {
        int[] at = landing.Split(',').Select(int.Parse).ToArray();
        return Game.grid.GetSquareFromGridPosition(at[0], at[1]).SpawnedNodes[at[2]];
    }

    static double Number(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

    [Fact]
    public void ARunWithNoInputDiesOnTheStartNodeAndKeepsItsBest()
    {
        Begin();
        string end = Play("wait 12", "show");
        Assert.Equal("The pool swallowed you.", Read(end, "EndGame/Cause"));
        Assert.Equal("New record!", Read(end, "EndGame/TimeLabel"));
        Assert.Equal("0/1000", Read(end, "EndGame/Progress/Points"));
        JArray events = Events("Easy");
        Assert.Equal(new[] { "0,0,0" }, Landings(events));
        Assert.Equal((int)Recording.EventType.Die, (int)events.Last()["t"]);

        string menu = Run("click Return", "wait 3", "show");
        Assert.InRange(Number(Read(menu, "Scores/Best")), Number(Read(end, "TimePanel/Time")) - 0.011, Number(Read(end, "TimePanel/Time")));
    }

    [Fact]
    public void AJumpByKeysOrByTouchesLandsOnTheSameOtherNode()
    {
        Begin();
        Play("wait 2.5", "press X", "wait 0.5", "release X", "wait 1", "press Z", "wait 0.1", "release Z", "wait 10");
        JArray byKeys = Events("Easy");
        Begin();
        Play("wait 2.5", "touch 300 300", "wait 0.5", "untouch", "wait 1", "touch 1000 300", "wait 0.1", "untouch", "wait 10");

        // land on the start node, jump, stop boosting, turn, land on another node, die
        Assert.Equal(new[] { 3, 0, 1, 2, 3, 4 }, byKeys.Select(e => (int)e["t"]));
        Assert.NotEqual("0,0,0", Landings(byKeys)[1]);
        Assert.True(JToken.DeepEquals(byKeys, Events("Easy")));
    }

    [Fact]
    public void ASavedRunReplaysAsAGhostLandingOnTheSameNode()
    {
        string prefs = NewPrefs();
        Begin(prefs);
        Play(Jump.Concat(new[] { "wait 8", "quit" }).ToArray());
        string landing = Landings(Events("Easy"))[1];

        // the next start challenges the best run on its seed, running it again beside its ghost
        Begin(prefs);
        string log = Run("click Challenge", "wait 3", "click LoadingDone") + Run(Jump);
        Assert.DoesNotContain("Error", log);
        Assert.True(GhostPlayer.MainGhost.isSurfaced);
        Assert.Equal(2, NodeAt(landing).PlayersSurfaced);
    }

    [Fact]
    public void ADemoOfAModeNotOwnedPlaysInViewModeWithItsPurchaseButton()
    {
        Fresh(NewPrefs(), true);
        PlayerPrefs.SetInt("lastSelectedMode", 5);
        string shown = Run("wait 2", "click Start", "wait 1", "show");
        Assert.Equal("Nightmare", Read(shown, "Face0/Title"));
        Assert.Equal("Watch", Read(shown, "Play/Label"));

        shown = Run("click Watch", "wait 3", "click LoadingDone", "wait 1", "show");
        Assert.Equal("Recorded run", Read(shown, "DemoPanel/Title"));
        Assert.Equal("Buy", Read(shown, "DemoPanel/BuyMode/Label"));
        Assert.Same(GhostPlayer.MainGhost, Game.player);
        Assert.Equal(JObject.Parse(OFCIO.GetDemoRecording("Nightmare")).Value<int>("seed"), Game.Seed);

        // the recorded run plays to its end: no end screen, nothing scored
        shown = Run("wait 8", "show");
        Assert.True(Game.player.isDead);
        Assert.Null(Read(shown, "EndGame/Cause"));
        Assert.Equal(1, PlayerPrefs.GetInt("watchedDemos"));
        Assert.Equal("null", OFCIO.GetLocalRecording("Nightmare"));
        Assert.NotNull(Read(Run("click BuyMode", "wait 0.5", "show"), "PurchasePrompt/Single/Offer"));
    }

    [Fact]
    public void TheTutorialBindsTheKeysAdvancesByThePlayersMovesAndMarksItselfDone()
    {
        Fresh(NewPrefs(), false);
        string shown = Run("wait 3", "press Alpha1", "wait 0.1", "release Alpha1", "show");
        Assert.Equal("That key cannot be used. Try another one.", Read(shown, "InvalidKey"));
        shown = Run("press D", "wait 0.1", "release D", "wait 1.5", "show");
        Assert.Equal("Hold D longer to boost higher.", Read(shown, "PC/Tip"));
        shown = Run("press D", "wait 0.8", "release D", "wait 1.2", "show");
        Assert.Equal("You can boost again in the air. Jump three times before you land.", Read(shown, "PC/Tip"));
        shown = Run("press D", "wait 0.2", "release D", "press D", "wait 0.2", "release D", "press D", "wait 0.2", "release D", "wait 2.5", "show");
        Assert.Equal("Press the key you want to turn around with.", Read(shown, "PC/Tip"));

        // the turn key must differ from the jump key
        Assert.NotNull(Read(Run("press D", "wait 0.1", "release D", "show"), "InvalidKey"));
        shown = Run("press F", "wait 0.1", "release F", "wait 0.5", "show");
        Assert.Equal("Now turn around while in the air.", Read(shown, "PC/Tip"));
        shown = Run("press D", "wait 0.3", "release D", "press F", "wait 0.1", "release F", "wait 0.5", "show");
        Assert.Equal("Collect the time capsules.", Read(shown, "PC/Tip"));

        Assert.Contains("scene: MainMenu", Run("click Skip", "wait 3", "show"));
        Assert.Equal((int)KeyCode.D, PlayerPrefs.GetInt("jumpKey"));
        Assert.Equal((int)KeyCode.F, PlayerPrefs.GetInt("flipKey"));
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialDone"));
    }
}

using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static HostTests;
using Object = UnityEngine.Object;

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
    static string[] Landings(JArray events) { return events.Where(e => (int)e["t"] == (int)Recording.EventType.Surface).Select(e => e["data"]["x"] + "," + e["data"]["y"] + "," + e["data"]["n"]).ToArray(); }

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
    public void PlayPressedWhileTheMenuStillFadesInLoadsTheRun()
    {
        Fresh(NewPrefs(), true);
        Assert.NotNull(Read(Run("wait 0.1", "click Start", "wait 0.2", "click Play", "wait 3", "show"), "FadeManager(Clone)/LoadingDone/Label"));
        Run("click LoadingDone", "wait 1");
        Assert.Equal("MainScene", Application.loadedLevelName);
    }

    [Fact]
    public void OnAStraightStretchOfASplineTheUpIsItsNormal()
    {
        Vector3 up = new GameObject().AddComponent<GhostPlayer>().GetUpVectorFromPoints(Vector2.up, new Vector2(5, 0), new Vector2(0, 0), new Vector2(10, 0));
        Assert.Equal(0, up.x, 3);
        Assert.Equal(1, up.y, 3);
    }

    [Fact]
    public void TheRunSpeedPerkSpeedsUpItsPlayerOnceEveryRun()
    {
        Begin();
        PlayerPrefs.SetInt("currentPerk", (int)ParagonPerk.RunSpeed);
        for (int run = 0; run < 2; run++)
        {
            Play("wait 1");
            Assert.Equal(92 * 1.15f, Mathf.Abs(Game.player.GetAbsoluteSpeed()) / (Game.gameSpeed * Time.fixedDeltaTime), 2);
            Run("wait 12", "click Return", "wait 3");
        }
    }

    [Fact]
    public void TheWorldsHazardsComeAtThePlayerAndEachLinkIsMadeOnce()
    {
        // Hard: boulders are thrown from beside the screen toward the player; a ring's sound stays on its ring
        Begin();
        Run("click Next", "wait 0.6", "click Next", "wait 0.6");
        Play("wait 4");
        Boulder boulder = Object.FindObjectOfType<Boulder>();
        Assert.True(Vector2.Dot(((Vector2)(Game.player.transform.position - boulder.transform.position)).normalized, boulder.rigidbody2D.velocity.normalized) > 0.5f);
        Run("wait 5");
        RingedNode[] rings = Object.FindObjectsOfType<RingedNode>();
        Assert.NotEmpty(rings);
        foreach (AudioSource sound in Object.FindObjectsOfType<AudioSource>().Where(a => a.clip != null && a.clip.name == "ElectricCubeLoop"))
            Assert.Contains(rings, r => Vector2.Distance(r.transform.position, sound.transform.position) <= r.nodeSize * 1.2f);

        // Only Capsules: no two electric links join the same two nodes
        Begin();
        Run("click Next", "wait 0.6", "click Next", "wait 0.6", "click Next", "wait 0.6");
        Play("wait 10");
        Electricity[] links = Object.FindObjectsOfType<Electricity>().Where(e => e.fromNode != null).ToArray();
        Assert.NotEmpty(links);
        Assert.Equal(links.Length, links.Select(e => new { e.fromNode, e.toNode }).Distinct().Count());
    }

    [Fact]
    public void ANodeThatExplodedExplodesAgainWhenThePoolHandsItOutAgain()
    {
        Begin();
        Play("wait 1");
        SpawnPool pool = PoolManager.Pools["Nodes"];
        Node node = pool.Spawn(pool.prefabs[0]).GetComponent<Node>();
        for (int life = 0; life < 2; life++)
        {
            // the player stands on it past its fuse (time runs slower once the run has ended)
            node.PlayerSurfaced(true);
            Run("wait 9");
            node.PlayerSurfacedUpdate(Game.player);
            Run("wait 4");
            Assert.False(pool.IsSpawned(node.transform));
            for (int i = 0; i < 50 && !pool.IsSpawned(node.transform); i++) pool.Spawn(pool.prefabs[0]);
        }
    }

    [Fact]
    public void ALeaderboardGhostThatComesAfterTheRunStartedStillAppears()
    {
        Begin();
        Play("wait 3");
        Assert.False(GhostPlayer.MainGhost.gameObject.activeSelf); // no best run of the mode yet

        // it turned and died in the same step, both before the run's time now
        Recording recording = new Recording();
        recording.RecordEvent(5, Recording.EventType.Flip, null);
        recording.RecordEvent(0, Recording.EventType.Die, null);
        string ghost = new JObject { { "seed", Game.Seed }, { "suit", 0 }, { "rocket", 0 }, { "perk", 0 }, { "recording", recording.Serialize() } }.ToString();
        GhostPlayer.TempRecordingGameMode = GameMode.Easy; // as StartGameFromGlobalHighscore sets it
        // as HighscoreService.OnGhostDownloaded hands it on; a seek that never ends would hang the run
        Thread loading = new Thread(() => GhostPlayer.OnGhostFileLoaded(OFCIO.ZipRecording(ghost))) { IsBackground = true };
        loading.Start();
        Assert.True(loading.Join(5000));
        Assert.True(GhostPlayer.MainGhost.gameObject.activeSelf);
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

        shown = Run("click Play", "wait 3", "click LoadingDone", "wait 1", "show");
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

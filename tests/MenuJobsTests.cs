/*
 * Exercises the menu's player-facing jobs end to end. A fresh in-process GameServer is started on
 * GameServer.Port for each test and stopped on Dispose. Each test begins a later start on new
 * prefs, fills the server's users and highscores, then drives the scenes with script commands and
 * reads the printed screens. The board helpers parse highscore rows out of a screen and poll until
 * they appear, because the rows arrive from the server after the panel opens. Tracked waits for
 * one line in the server's tracking lines, and Ghost builds the recorded runs that the challenge
 * and watch jobs replay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HostTests;
using Object = UnityEngine.Object;

/// <summary>The menu's jobs as a player reaches them through the Host's scenes; the game server runs in-process.</summary>
public class MenuJobsTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own server with empty
    /// users and highscores.
    /// </summary>
    readonly GameServer server = new GameServer();

    /// <summary>
    /// Three presses of X, each held for 0.8 s. Begin makes X the jump key, so these presses are
    /// jumps.
    /// </summary>
    static readonly string[] Jumps = { "wait 1.5", "press X", "wait 0.8", "release X", "wait 0.5", "press X", "wait 0.8", "release X",
        "wait 0.5", "press X", "wait 0.8", "release X" };

    public MenuJobsTests()
    {
        server.Start(GameServer.Port);
    }

    public void Dispose()
    {
        server.Stop();
    }

    /// <summary>A later start (tutorial done) on fresh prefs that also hold these ints, until signed in or offline.</summary>
    static void Begin(params object[] prefs)
    {
        // The prefs ints are written after Start, taken in pairs of name then value.
        // LocalHighscores.Init runs after them, so saved scores are read from these values.
        Start(NewPrefs(), true);
        for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
        LocalHighscores.Init();
        InputManager.JumpKey = KeyCode.X;
        // After the menu has loaded, the wait ends only once BRAVAFENAuthWizard has a user name,
        // whether signed in or offline.
        Run("wait 3");
        ServicesTests.RunUntil(() => BRAVAFENAuthWizard.Instance.UserName != null);
    }

    /// <summary>Plays the selected mode until the end screen has counted up; returns what it shows.</summary>
    static string PlayRun(params string[] inputs)
    {
        // LoadingDone is clicked after the loading screen's wait to enter the run.
        Run("click Play", "wait 4", "click LoadingDone");
        Run(inputs);
        // Polls for the end screen's cause line, with at most 60 one-second waits. The final 3 s
        // let the end screen's figures count up before the screen is printed.
        for (int i = 0; i < 60 && !Program.Show().Contains("EndGame/Cause"); i++) Run("wait 1");
        return Run("wait 3", "show");
    }

    /// <summary>The rows of the board in the last screen, top first: "rank name score [You]".</summary>
    static List<string> Rows(string shown)
    {
        List<string> rows = new List<string>();
        // Each row is printed as several lines under an Entry(Clone) object, and 13 is the length
        // of "Entry(Clone)/". A Rank line such as "Rank: 2:" starts a row "2". The Name, Score and
        // You lines that follow are appended to it, giving "2 Lasthuman1 15 You".
        foreach (string line in shown.Substring(shown.LastIndexOf("scene: ")).Split('\n').Where(l => l.Contains("Entry(Clone)/")))
        {
            string part = line.Substring(line.IndexOf("Entry(Clone)/") + 13), value = part.Substring(part.IndexOf(": ") + 2);
            if (part.StartsWith("Rank: ")) rows.Add(value.TrimEnd(':'));
            else if (part.StartsWith("Name: ") || part.StartsWith("Score: ") || part.StartsWith("You: ")) rows[rows.Count - 1] += " " + value;
        }
        // Rows are sorted by their numeric rank rather than by the order of their lines on screen.
        return rows.OrderBy(r => int.Parse(r.Split(' ')[0])).ToList();
    }

    static List<string> Board(int count)
    {
        // Waits until exactly count rows are shown, because they arrive from the server after the
        // panel opens.
        ServicesTests.RunUntil(() => Rows(Program.Show()).Count == count);
        return Rows(Program.Show());
    }

    /// <summary>
    /// Returns the server's user whose id matches the signed-in user.
    /// </summary>
    GameServer.User Me() { return server.Users.Find(u => u.UserId == BRAVAFENAuthWizard.Instance.UserId); }

    GameServer.User Other(string name, string facebookId = null)
    {
        // Ids start at 100 plus the current list size, and the name doubles as the token.
        GameServer.User user = new GameServer.User { UserId = 100 + server.Users.Count, Token = name, Name = name, FacebookId = facebookId };
        server.Users.Add(user);
        return user;
    }

    void Score(GameServer.User user, GameMode mode, int score, int seed = 1, int daysAgo = 0, string ghost = null)
    {
        // Ids count up from 1. daysAgo moves the date back, so a score from 0 days ago is on
        // today's board as well as the all-time one, while 2 days ago is on the all-time board
        // only.
        server.Highscores.Add(new GameServer.Highscore { HighscoreId = server.Highscores.Count + 1, User = user, GameMode = (int)mode,
            Score = score, Seed = seed, Date = DateTime.Now.AddDays(-daysAgo), Ghost = ghost });
    }

    void Tracked(string line)
    {
        // Polls, under a lock on the list, until it holds exactly this line.
        ServicesTests.RunUntil(() => { lock (server.TrackingLines) return server.TrackingLines.Contains(line); });
    }

    /// <summary>A recorded run on that seed whose only event lies far ahead.</summary>
    static string Ghost(int seed)
    {
        // The single Die event at 100000 lies far beyond any run here. Suit, rocket and perk are
        // 0, and the seed is what a challenge or watch must load.
        Recording recording = new Recording();
        recording.RecordEvent(100000, Recording.EventType.Die, null);
        return new JObject { { "seed", seed }, { "suit", 0 }, { "rocket", 0 }, { "perk", 0 }, { "recording", recording.Serialize() } }.ToString(Newtonsoft.Json.Formatting.None);
    }

    [Fact]
    public void SavedAchievementsMarkTheFacesAndAddTheSecretModes()
    {
        // Sets 35000 points, a best under the _9 key, and one unique node met in Easy. Every death
        // achievement and every base unique node is also marked as met.
        List<object> prefs = new List<object> { "userNameSet", 1, "paragonPoints", 35000, "Easy_survivalTime_9", 5000, "Easy_unique_node_Stairs", 1 };
        foreach (string death in Enum.GetNames(typeof(DeathAchievements))) prefs.AddRange(new object[] { "death_" + death, 1 });
        foreach (string node in Enum.GetNames(typeof(UniqueNodeID))) prefs.AddRange(new object[] { "base_unique_node_" + node, 1 });
        Begin(prefs.ToArray());
        string shown = Run("click Start", "wait 1", "show");

        // a best of an earlier version stands, without a run to challenge; the unique node met in Easy is marked
        Assert.Equal("50", Read(shown, "Face0/Scores/Best"));
        Assert.Equal("Best from an earlier version", Read(shown, "Face0/Scores/Legacy"));
        Assert.Null(Read(shown, "Face0/Scores/Challenge/Label"));
        // The achievement marks are the children of the image's parent. Only child 6, the unique
        // node met in Easy, is expected to be visible, judged by an alpha above 0.
        Transform marks = Object.FindObjectOfType<ModeSelectCanvas>().AchievementImage.parent;
        Assert.Equal(new[] { 6 }, Enumerable.Range(0, marks.childCount).Where(i => marks.GetChild(i).GetComponent<Image>().color.a > 0));

        List<string> titles = new List<string>();
        // Turns the cube at most 29 times and stops once it wraps back to Easy.
        for (int i = 1; i < 30 && titles.LastOrDefault() != "Easy"; i++)
        {
            shown = Run("click Next", "wait 0.6", "show");
            titles.Add(Read(shown, "Face" + i % 4 + "/Title"));
            if (titles.Last() == "Stress") Assert.Null(Read(shown, "ModeSelect/UnlocksAt")); // level 5
        }
        // The secret modes come right after Doom and before Fever Dream.
        Assert.Equal(new[] { "Doom", "Ray Mania", "Wobble Wobble", "Fever Dream" }, titles.Skip(titles.IndexOf("Doom")).Take(4));
        Assert.Contains("Stress", titles);
    }

    [Fact]
    public void TheBoardListsAllTimeAndTodaysScoresBestFirstWithThePlayersRowMarked()
    {
        Begin("userNameSet", 1);
        // Adds one score two days old, one each today for the player and another user, and one in
        // Hard that the Easy board must leave out. Scores are in hundredths, so 2500 shows as 25.
        Score(Other("Zed"), GameMode.Easy, 2500, daysAgo: 2);
        Score(Me(), GameMode.Easy, 1500);
        Score(Other("Amy"), GameMode.Easy, 900);
        Score(Other("Hal"), GameMode.Hard, 9900);

        Run("click Start", "wait 1", "click Highscores");
        // The all-time board shows all three Easy scores, best first. The daily board drops the
        // two-day-old one and numbers from 1 again.
        Assert.Equal(new[] { "1 Zed 25", "2 Lasthuman1 15 You", "3 Amy 9" }, Board(3));
        Run("click Daily");
        Assert.Equal(new[] { "1 Lasthuman1 15 You", "2 Amy 9" }, Board(2));
        Tracked("pcbravafen.1021.flow.openedHighscores:1|c");
    }

    [Fact]
    public void AnEmptyBoardOrTheServerDownShowsNoRowsAndANameIsKeptOnTheDevice()
    {
        Begin("userNameSet", 1);
        // With no scores on the server, the panel keeps its loading text and shows no rows.
        string shown = Run("click Start", "wait 1", "click Highscores", "wait 2", "show");
        Assert.Equal("Loading...", Read(shown, "HighscorePanel/Loading"));
        Assert.Empty(Rows(shown));

        // With the server down, the board shows the same. A name typed in Settings is still saved
        // in prefs and shown.
        server.Stop();
        shown = Run("click Daily", "wait 2", "show");
        Assert.Equal("Loading...", Read(shown, "HighscorePanel/Loading"));
        Assert.Empty(Rows(shown));
        shown = Run("click Back", "wait 0.5", "click Settings", "wait 0.5", "type Name Ace", "click Back", "wait 0.5", "click Settings", "wait 0.5", "show");
        Assert.Equal("Ace", Read(shown, "SettingsPanel/CurrentName"));
        Assert.Equal("Ace", PlayerPrefs.GetString("userName"));
    }

    [Fact]
    public void ChallengeOnARowRacesItsGhostOnItsSeedAndWatchShowsTheRunWithItsPurchase()
    {
        Begin("userNameSet", 1);
        GameServer.User zed = Other("Zed");
        string ghost = Ghost(4242);
        // The server keeps the ghost zipped. The client must hold the same unzipped text before
        // the challenge can start.
        Score(zed, GameMode.Easy, 2500, 4242, ghost: OFCIO.ZipRecording(ghost));
        string viewed = Ghost(5151);
        Score(zed, GameMode.Nightmare, 3000, 5151, ghost: OFCIO.ZipRecording(viewed));

        Run("click Start", "wait 1", "click Highscores");
        Board(1);
        // the player waits on the loading screen until the row's ghost has come
        Run("click EntryChallenge");
        ServicesTests.RunUntil(() => GhostPlayer.TempRecording == ghost);
        Run("wait 4", "click LoadingDone", "wait 1");
        Assert.Equal("MainScene", Application.loadedLevelName);
        // The run loads the row's seed, 4242, and shows the ghost to race.
        Assert.Equal(4242, Game.Seed);
        Assert.True(GhostPlayer.MainGhost.gameObject.activeInHierarchy);
        Tracked("pcbravafen.1021.highscoreChallenges:1|c");

        // a mode not owned: its rows can be watched, not challenged, and the demo offers the mode
        Run("click Menu", "wait 3", "click Next", "wait 0.6", "click Next", "wait 0.6", "click Next", "wait 0.6", "click Next", "wait 0.6", "click Next", "wait 0.6");
        Board(1);
        Assert.StartsWith("no button", Run("click EntryChallenge"));
        Run("click EntryView");
        ServicesTests.RunUntil(() => GhostPlayer.TempRecording == viewed);
        // Watching loads the ghost's seed 5151 in view mode, with the ghost as the player. After
        // BuyOne the mode is still not owned, and the demo panel keeps its Buy button.
        string shown = Run("wait 4", "click LoadingDone", "wait 1", "click BuyMode", "wait 0.5", "show");
        Assert.Equal(5151, Game.Seed);
        Assert.True(GhostPlayer.ViewMode);
        Assert.Same(GhostPlayer.MainGhost, Game.player);
        Assert.Equal("$0.99", Read(shown, "PurchasePrompt/Single/Price"));
        shown = Run("click BuyOne", "wait 2", "show");
        Assert.Equal("Recorded run", Read(shown, "DemoPanel/Title"));
        Assert.Equal("Buy", Read(shown, "DemoPanel/BuyMode/Label"));
        Assert.False(BRAVAFENStoreWrapper.OwnsGameMode(GameMode.Nightmare));
        Tracked("pcbravafen.1021.highscoreViews:1|c");
    }

    [Fact]
    public void TheEndOfARunCountsUpAndALevelCrossedOffersItsPerkForTheNextRun()
    {
        // 999 points is one short of level 1, so any points the run earns cross it.
        Begin("userNameSet", 1, "paragonPoints", 999, "hasChallengedSelf", 1);
        string shown = Run("click Start", "wait 1") + PlayRun(Jumps);
        Assert.Equal("New record!", Read(shown, "EndGame/TimeLabel"));
        // The shown time may exceed the saved best by at most 0.011 s.
        Assert.InRange(double.Parse(Read(shown, "EndGame/TimePanel/Time")) - PlayerPrefs.GetInt("Easy_survivalTime_11") / 100.0, 0, 0.011);
        Assert.Equal("You reached level 1", Read(shown, "LevelUp/Level"));
        Assert.Equal("Capsule Bonus", Read(shown, "LevelUp/Perk"));

        shown = Run("click Equip", "wait 4", "show");
        // Level 1 spans 1000 to 3000 points, so the bar's fill is where the points lie in that
        // span.
        Assert.Equal(ProgressionManager.GetPoints() + "/3000", Read(shown, "ProgressLevelUp/Points"));
        Assert.Equal("1.40", Read(shown, "ProgressLevelUp/Vitality"));
        EndGameParagonPanel bars = Object.FindObjectOfType<EndGameCanvas>().ProgressionPopup;
        Assert.Equal(Mathf.InverseLerp(1000, 3000, ProgressionManager.GetPoints()), bars.LevelupBar.fillAmount, 3);
        // A vitality of 0.4 out of 0.5 fills the bar to 0.8.
        Assert.Equal(0.8f, bars.VitalityBar.fillAmount, 3);

        // the face shows the run and the drained vitality; its challenge replays the best run's seed, now with the perk:
        // a capsule gives 20% more time
        shown = Run("click Return", "wait 3", "show");
        // After a single run, the best and the average are the same run.
        Assert.Equal((PlayerPrefs.GetInt("Easy_survivalTime_11") / 100.0).ToString(), Read(shown, "Face0/Scores/Best"));
        Assert.Equal(Read(shown, "Face0/Scores/Best"), Read(shown, "Face0/Scores/Average"));
        Assert.Equal("0.4/0.5", Read(shown, "Face0/Scores/Paragon/Vitality"));
        Assert.Equal("Capsule Bonus", Read(shown, "ModeSelect/Perk/Name"));
        // Clearing the seed first shows that the challenge sets it to the saved best run's seed.
        Game.Seed = 0;
        Run("click Challenge", "wait 4", "click LoadingDone", "wait 1");
        Assert.Equal(PlayerPrefs.GetInt("Easy_highscoreSeed"), Game.Seed);
        Assert.True(GhostPlayer.MainGhost.gameObject.activeInHierarchy);
        TimeCapsule capsule = PoolManager.Pools["Objects"].Spawn(Game.library.TimeCapsule.transform).GetComponent<TimeCapsule>();
        // A capsule at scale 10 gives 1.2 s here, and the perk's 20% lifts that to 1.2 × 1.2 =
        // 1.44.
        capsule.Scale = 10;
        float bonus = Game.BonusTime;
        Game.player.CollectTimeCapsule(capsule);
        Assert.Equal(bonus + 1.44f, Game.BonusTime, 3);
    }

    [Fact]
    public void ThePerkPanelLocksPerksAboveTheLevelAndEquipsThePressedOne()
    {
        // 3500 points is level 2. Slow Fall in choice 2 is open, while choice 3 shows its unlock
        // level and cannot be pressed.
        Begin("userNameSet", 1, "paragonPoints", 3500, "currentPerk", 1);
        string shown = Run("click Start", "wait 1", "click Perk", "wait 1", "show");
        Assert.Equal("Capsule Bonus", Read(shown, "ModeSelect/Perk/Name"));
        Assert.Equal("Paragon level: 2", Read(shown, "ModeSelect/Perk/Level"));
        Assert.Equal("Slow Fall", Read(shown, "Grid/PerkChoice2/Label"));
        Assert.Equal("Unlocks at level:3", Read(shown, "Grid/PerkChoice3/Label"));
        Assert.StartsWith("no button", Run("click PerkChoice3"));

        // Pressing an open choice saves it as currentPerk at once, and the mode screen shows it
        // after Close.
        shown = Run("click PerkChoice2", "show");
        Assert.Equal("You fall 30% slower.", Read(shown, "PerkPanel/Description"));
        Assert.Equal(2, PlayerPrefs.GetInt("currentPerk"));
        Assert.Equal("Slow Fall", Read(Run("click Close", "wait 1", "show"), "ModeSelect/Perk/Name"));
    }

    [Fact]
    public void EveryOfferOfTheStoreStaysUnpaidAndItsButtonsStay()
    {
        // An ad count of 5 together with a completed 30 s run makes this visit offer the bundle.
        Begin("userNameSet", 1, "adshow", 5, "hasCompleted30Sec", 1);
        string shown = Run("click Start", "wait 1", "show");
        Assert.Equal("$0.99", Read(shown, "PurchasePrompt/Bundle/Price"));
        shown = Run("click BuyAll", "wait 0.5", "show");
        Assert.Equal("Get every mode at once.", Read(shown, "PurchasePrompt/Bundle/Offer"));
        Run("click NoThanks", "wait 2");

        // Five turns reach a paid mode. BuyOne leaves it unowned, so the mode still shows Watch
        // and Buy.
        Run("click Next", "wait 0.6", "click Next", "wait 0.6", "click Next", "wait 0.6", "click Next", "wait 0.6", "click Next", "wait 0.6");
        Assert.Equal("$0.99", Read(Run("click Buy", "wait 0.5", "show"), "PurchasePrompt/Single/Price"));
        shown = Run("click BuyOne", "wait 2", "show");
        Assert.Equal("Watch", Read(shown, "ModeSelect/Play/Label"));
        Assert.Equal("Buy", Read(shown, "ModeSelect/Buy/Label"));

        // the next visit shows an ad and the button that removes them
        Run("click Back", "wait 0.5", "click Start", "wait 1", "click RemoveAds", "wait 0.5", "click BuyOne", "wait 2");
        Assert.Equal("Remove ads", Read(Run("show"), "ModeSelect/RemoveAds/Label"));
        shown = Run("click Back", "wait 0.5", "click Customize", "wait 0.5", "click SuitNext", "click RocketNext", "click BuySuit", "click BuyRocket", "show");
        Assert.Equal("Buy", Read(shown, "Apparel/BuySuit/Label"));
        Assert.Equal("Buy", Read(shown, "Apparel/BuyRocket/Label"));
        // At the end, no product of the store may be owned.
        Assert.DoesNotContain(Enum.GetValues(typeof(BRAVAFENProduct)).Cast<BRAVAFENProduct>(), BRAVAFENStoreWrapper.OwnsProduct);
    }

    [Fact]
    public void TheBundleIsOfferedOnlyOnEverySixthVisitAfterA30sRunUntilDeclinedForGood()
    {
        // Each call is a new start with the three prefs, and reports whether the bundle offer is
        // on the first screen.
        Func<int, int, int, bool> offered = (adshow, longRun, dontShow) =>
        {
            Begin("userNameSet", 1, "adshow", adshow, "hasCompleted30Sec", longRun, "dontShowPurchasePromptAgain", dontShow);
            return Read(Run("click Start", "wait 1", "show"), "PurchasePrompt/Bundle/Offer") != null;
        };
        // A count of 11 with a 30 s run offers the bundle. A missing 30 s run, a count of 12, or a
        // refusal saved for good each stops the offer.
        Assert.True(offered(11, 1, 0));
        Assert.False(offered(11, 0, 0));
        Assert.False(offered(12, 1, 0));
        Assert.False(offered(11, 1, 1));
    }

    [Fact]
    public void ApparelSavesOnlyFreeOrOwnedSkinsAndTheNextRunWearsThem()
    {
        Begin("userNameSet", 1);
        // The next suit and rocket are browsed but, since they are not owned, not saved, so the
        // suit stays 0.
        string shown = Run("click Customize", "wait 0.5", "click SuitNext", "click RocketNext", "show");
        Assert.Equal("Old School", Read(shown, "Apparel/SuitName"));
        Assert.Equal("Old School", Read(shown, "Apparel/RocketName"));
        Run("click Back", "wait 0.5");
        Assert.Equal(0, PlayerPrefs.GetInt("sSelectedSuit"));

        // The next purchase is approved, so BuySuit buys the browsed suit. The purchase list is
        // cleared right after, leaving only the saved selection to carry the suit.
        IAP.ApproveNextPurchase();
        shown = Run("click Customize", "wait 0.5", "click BuySuit", "show");
        IAP.androidPurchasedItems.Clear();
        Assert.Null(Read(shown, "Apparel/BuySuit/Label"));
        Run("click Back", "wait 0.5");
        // The owned suit 1 is saved, while the unowned rocket falls back to 0. The next run wears
        // the suit's mesh with the standard rocket.
        Assert.Equal(1, PlayerPrefs.GetInt("sSelectedSuit"));
        Assert.Equal(0, PlayerPrefs.GetInt("sSelectedRocket"));

        Run("click Start", "wait 1", "click Play", "wait 4", "click LoadingDone", "wait 1");
        Assert.Equal("skin_NASA", Game.player.SuitRenderer.sharedMesh.name);
        Assert.Equal("rocket_standard", Game.player.RocketMesh.mesh.name);
    }

    [Fact]
    public void ANameFromThePromptOrTheSettingsIsShownAndSavedOnTheServer()
    {
        // Without userNameSet, the start screen prompts for a name and offers the default one.
        Begin();
        Score(Me(), GameMode.Easy, 1500);
        string shown = Run("click Start", "wait 1", "show");
        Assert.Equal("Lasthuman1", Read(shown, "NamePrompt/CurrentName"));
        Run("type Name Ace", "click OK");
        // The prompted name reaches the server's user record, and the board later shows the name
        // set in Settings.
        ServicesTests.RunUntil(() => Me().Name == "Ace");
        Tracked("pcbravafen.1021.flow.setUserName:1|c");

        shown = Run("click Back", "wait 0.5", "click Settings", "wait 0.5", "show");
        Assert.Equal("Ace", Read(shown, "SettingsPanel/CurrentName"));
        Run("type Name Bee", "click Back", "wait 0.5");
        ServicesTests.RunUntil(() => Me().Name == "Bee");
        Run("click Start", "wait 1", "click Highscores");
        Assert.Equal(new[] { "1 Bee 15 You" }, Board(1));
    }

    [Fact]
    public void FacebookFriendsKnownToTheServerShowTheirScoresAndABeatenFriendIsNamed()
    {
        // The friend list comes from these variables: ids 100 to 104 with display names, and 200
        // as the player's own id. They are cleared in finally, so no later test sees them.
        Environment.SetEnvironmentVariable("FB_USER_ID", "200");
        Environment.SetEnvironmentVariable("FB_FRIENDS", "100:Alice,101:Bob,102:Carol,103:Dan,104:Eve");
        try
        {
            // Dan is no player; Carol has no score; Eve's is out of reach
            Score(Other("ace", "100"), GameMode.Easy, 500);
            Score(Other("bob", "101"), GameMode.Easy, 300);
            Other("carol", "102");
            Score(Other("eve", "104"), GameMode.Easy, 99900);
            // A score from a user with no friend id must not appear on the friends board.
            Score(Other("sam"), GameMode.Easy, 700);
            Begin("userNameSet", 1);
            Run("click Start", "wait 1", "click Highscores", "wait 0.5", "click Friends");
            // Friends appear under their friend-list names rather than their server names, best
            // first.
            Assert.Equal(new[] { "1 Eve 999", "2 Alice 5", "3 Bob 3" }, Board(3));
            // The player's friend id is saved on the server.
            ServicesTests.RunUntil(() => Me().FacebookId == "200");

            string shown = PlayRun();
            // The popup names a friend whose score the run beat.
            Assert.Equal("You beat Alice!", Read(shown, "BeatFriendPopup(Clone)/Header"));
            Assert.Null(Read(shown, "EndGame/TimePanel/Time")); // the results wait for the popup
            Run("click Close", "wait 3", "click Return", "wait 3");
            // After the run, the friends board has four rows, and the player's row is second with
            // the name "--you--".
            Assert.Equal("--you--", Board(4)[1].Split(' ')[1]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("FB_USER_ID", null);
            Environment.SetEnvironmentVariable("FB_FRIENDS", null);
        }
    }

    [Fact]
    public void ARunSchedulesTheRefillNotificationUnlessTheSettingIsOff()
    {
        // The notification calls are caught by redirecting Console output. The previous writer is
        // restored in finally.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Begin("userNameSet", 1);
            Run("click Start", "wait 1");
            PlayRun();
            // A run schedules notification 1 to fire 17280 s ahead.
            Assert.Contains("Notifications.ScheduleNotification 1 in 17280 s", log.ToString());

            Run("click Return", "wait 3", "click Back", "wait 0.5", "click Settings", "wait 0.5");
            log.GetStringBuilder().Clear();
            Run("toggle Notifications off", "click Back", "wait 0.5");
            // Turning the setting off cancels notification 1 and saves 0, and the next run
            // schedules no notification.
            Assert.Contains("Notifications.CancelNotification 1", log.ToString());
            Assert.Equal(0, PlayerPrefs.GetInt("sEnableNotifications"));
            Run("click Start", "wait 1");
            log.GetStringBuilder().Clear();
            PlayRun();
            Assert.DoesNotContain("Notifications.Schedule", log.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }
}

/*
 * Drives the program in this process through a text script of commands such as wait, click, press,
 * show and quit, and reads the printed screens back. Start points the engine at a prefs file,
 * resets the engine and the game's statics, then starts the program and runs the script. Run feeds
 * further commands to the same running program. Read picks one value out of the last printed
 * screen. A test that needs a later start reuses the same prefs file, and one test starts a second
 * process on it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the start, through the scenes as the Host builds them and its script commands.</summary>
public class HostTests
{
    /// <summary>
    /// Returns a unique temp path on every call, so no two starts share saved prefs unless a test
    /// passes the same path twice.
    /// </summary>
    internal static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N") + ".json"); }

    /// <summary>The game's statics as a new process has them, so that no test meets what another left.</summary>
    internal static void FreshStatics()
    {
        MenuStateMachine.StartFromModeSelect = false;
        Game.timer = Game.BonusTime = Game.gameSpeedLerp = Game.gameIntensityLerp = 0;
        GhostPlayer.TempRecordingGameMode = GameMode.None;
        GhostPlayer.ViewMode = false;
        ModeSelectCube.ShowingHighscores = false;
        GlobalHighscores.NextRefreshes.Clear();
        GlobalHighscores.IsDaily = false;
        GlobalHighscores.FacebookHighscores.Clear();
        FriendsWrapper.BRAVAFENFriends.Clear();
        FriendsWrapper.BRAVAFENFriendInitiated = false;
        BeatFriendPopup.IsOpen = false;
        IAP.androidPurchasedItems.Clear();
    }

    /// <summary>A start of the program in this process on the prefs file; returns what the script printed.</summary>
    internal static string Start(string prefs, bool tutorialDone, params string[] script)
    {
        // The prefs path is set before Engine.Reset, and the statics are cleared before
        // Program.Start. The start therefore sees only this file and what the tutorial flag adds.
        Engine.PrefsPath = prefs;
        Engine.Reset();
        FreshStatics();
        if (tutorialDone) PlayerPrefs.SetInt("tutorialDone", 1);
        Program.Start();
        return Run(script);
    }

    /// <summary>
    /// Returns each command's output on its own line, in script order.
    /// </summary>
    internal static string Run(params string[] script) { return string.Join("\n", script.Select(Program.Run)); }

    /// <summary>The text shown at the path ending with suffix, in the last screen printed.</summary>
    internal static string Read(string shown, string suffix)
    {
        // Only the text after the last "scene: " is searched, so older screens in the same output
        // are ignored. If the output holds no screen at all, LastIndexOf returns -1 and Substring
        // throws. For the line "Canvas/Intro/Title: Main menu" and that suffix, the value starts
        // suffix.Length + 2 characters after the match and is "Main menu". A path that is not
        // shown gives null.
        string screen = shown.Substring(shown.LastIndexOf("scene: "));
        string line = screen.Split('\n').FirstOrDefault(l => l.Contains(suffix + ": "));
        return line == null ? null : line.Substring(line.IndexOf(suffix + ": ") + suffix.Length + 2);
    }

    [Fact]
    public void FirstStartShowsTheTutorialAndALaterStartTheMenu()
    {
        string prefs = NewPrefs();
        // Fresh prefs lead to the tutorial, where the first key pressed becomes the jump key. The
        // later start on the same file reaches the menu even though tutorialDone is not preset, so
        // finishing the first start must have saved it.
        string first = Start(prefs, false, "wait 3", "show", "press X", "wait 0.1", "release X", "wait 0.5", "click Skip", "wait 3", "quit");
        Assert.Contains("scene: MainScene", first);
        Assert.Equal("Press the key you want to jump with.", Read(first, "TutorialCanvas(Clone)/PC/Tip"));

        string later = Start(prefs, false, "wait 2", "show", "quit");
        Assert.Contains("scene: MainMenu", later);
        Assert.Equal("Main menu", Read(later, "Canvas/Intro/Title"));
    }

    [Fact]
    public void TheMenuStatesChangeWithTheirButtons()
    {
        string shown = Start(NewPrefs(), true, "wait 2", "click Settings", "wait 0.5", "show");
        Assert.Equal("Settings", Read(shown, "Canvas/Settings/SettingsPanel/Title"));
        // Null shows that the intro title is gone from the screen once the settings state is
        // shown.
        Assert.Null(Read(shown, "Canvas/Intro/Title"));
        shown = Run("click Back", "wait 0.5", "click Customize", "wait 0.5", "show");
        Assert.Equal("Standard", Read(shown, "Canvas/Apparel/SuitName"));
        shown = Run("click Back", "wait 0.5", "click Credits", "wait 0.5", "show");
        Assert.Equal("Made by a small team. Thank you for playing!", Read(shown, "Canvas/Credits/Text"));
        shown = Run("click Back", "wait 0.5", "click Start", "wait 0.5", "show");
        Assert.Equal("Easy", Read(shown, "Face0/Title"));
        shown = Run("click Back", "wait 0.5", "show");
        Assert.Equal("Main menu", Read(shown, "Canvas/Intro/Title"));
    }

    [Fact]
    public void ScrollingTheCubeShowsEachModeWithItsLockState()
    {
        JObject texts = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/texts/english.json")));
        string[] modes = { "easy", "medium", "hard", "only_capsules", "donttouchground", "nightmare", "doom", "feverdream",
            "bouldercade", "noflip", "leapoffaith", "labyrinth", "nomistakes", "manyjumps", "onenode", "zen", "stress", "tutorial" };
        string[] free = { "easy", "medium", "hard", "only_capsules", "donttouchground", "tutorial" };
        Start(NewPrefs(), true, "wait 2", "click Start", "wait 1");
        for (int i = 0; i < modes.Length; i++)
        {
            // The cube has four faces, so mode i is shown on face i % 4; the fifth mode returns to
            // Face0.
            string shown = Program.Run("show"), face = "Face" + i % 4;
            Assert.Equal((string)texts["name_" + modes[i]], Read(shown, face + "/Title"));
            Assert.Equal((string)texts["d_" + modes[i]], Read(shown, face + "/Description"));
            if (modes[i] == "stress")
            {
                // Stress is the one mode here that is locked by level. It has no Play button, a
                // click on Play is refused, and the scene stays MainMenu.
                Assert.Equal("Unlocks at level: 5", Read(shown, "ModeSelect/UnlocksAt"));
                Assert.DoesNotContain("ModeSelect/Play/Label", shown);
                Assert.Equal("no button Play", Program.Run("click Play"));
                Program.Run("wait 0.5");
                Assert.Equal("MainMenu", Application.loadedLevelName);
            }
            else Assert.Equal(free.Contains(modes[i]) ? "Play" : "Watch", Read(shown, "ModeSelect/Play/Label"));
            Program.Run("click Next");
            // The wait lets the cube finish turning before the next show.
            Program.Run("wait 0.6");
        }
    }

    [Fact]
    public void SettingsChangedOnThePanelAreReadBackAtTheNextStart()
    {
        string prefs = NewPrefs();
        Start(prefs, true, "wait 2", "click Settings", "wait 0.5", "slide FrameRate 30", "toggle Shakes on",
            "click JumpKey", "wait 0.1", "press Y", "wait 0.1", "release Y", "click Back", "wait 0.5", "quit");
        // The saved ints are read back after a reset of the engine, before any second start.
        Engine.Reset();
        Assert.Equal((int)KeyCode.Y, PlayerPrefs.GetInt("jumpKey"));
        Assert.Equal(1, PlayerPrefs.GetInt("sCameraShakesEnabled"));

        // the next start is a new process: nothing is kept but the prefs file
        ProcessStartInfo host = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true };
        // The child Host reads its prefs path from PREFS_PATH, and closing its input ends the
        // script. The output is read to the end before WaitForExit, so the child is not left
        // blocked on a full output pipe.
        host.Environment["PREFS_PATH"] = prefs;
        using (Process p = Process.Start(host))
        {
            p.StandardInput.Write("wait 2\nclick Settings\nwait 0.5\nshow\nquit\n");
            p.StandardInput.Close();
            string shown = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal("30", Read(shown, "SettingsPanel/FrameRateValue"));
            Assert.Equal("Y", Read(shown, "SettingsPanel/JumpKey/Label"));
        }
    }
}

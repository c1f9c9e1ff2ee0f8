/*
 * Builds the three scenes in code and registers them with Engine under their scene names. Register
 * first builds every prefab, so each builder can read Prefabs' static fields. Each builder creates
 * its objects with the Build helpers, wires component fields and button handlers by method name,
 * and ends with Wake once everything is wired. The menu is a set of state groups (intro, mode
 * select, settings, apparel, credits) that MenuStateMachine switches between by index. The game
 * scene assembles the player and ghost rigs, camera, HUD, end-game screens and the Library that
 * points at the pooled prefabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Thinksquirrel.Utilities;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The builders of the three scenes: the start scene (SplashScreen), the menu (MainMenu) and the game (MainScene).
/// </summary>
static class Scenes
{
    /// <summary>
    /// This is the name under which Splash is registered.
    /// </summary>
    public const string Start = "SplashScreen";

    public static void Register()
    {
        // Prefabs.Register must come first: Splash reads Prefabs.Chartboost and MainScene fills
        // Library from the Prefabs fields.
        Prefabs.Register();
        Engine.RegisterScene(Start, Splash);
        Engine.RegisterScene("MainMenu", Menu);
        Engine.RegisterScene("MainScene", MainScene);
    }

    static Camera Cam(Transform parent)
    {
        GameObject go = Go("Main Camera", parent, typeof(Camera), typeof(AudioListener));
        // The "MainCamera" tag is what Unity's Camera.main looks up. Every scene makes exactly one
        // such camera.
        go.tag = "MainCamera";
        return Get<Camera>(go);
    }

    static void Splash()
    {
        SplashScreen s = Get<SplashScreen>(Go("Splash", null, typeof(SplashScreen)));
        s.Chartboost = Prefabs.Chartboost;
        s.SweetLogo = Get<SpriteRenderer>(Go("Logo", s.transform, typeof(SpriteRenderer)));
        Cam(null);
        // Wake runs last, after the splash, logo and camera all exist.
        Wake();
    }

    // ---- MainMenu ----

    static void Menu()
    {
        Cam(null);
        MenuStateMachine m = Get<MenuStateMachine>(Go("Menu", null, typeof(MenuStateMachine), typeof(MainMenu), typeof(MenuSoundTrigger)));
        m.VariablePlayerShading = Art<Texture2D>("Player");
        m.BasePlayerShading = Art<Texture2D>("PlayerBase");
        // Every menu state group is created under this one canvas.
        Transform ui = Group("Canvas", null, typeof(Canvas));

        // The state groups start inactive: MenuStateMachine.Start turns on the first one
        Transform intro = Off(Ui("Intro", ui)).transform;
        Txt(intro, "Title", "menu_title");
        // ChangeStateDelayed takes a state index. From here, 1 opens mode select, 2 settings, 3
        // apparel (the "customize" button) and 4 credits. Every Back button passes 0 to return to
        // the intro.
        Btn(intro, "Start", "start", m, "ChangeStateDelayed", 1);
        Btn(intro, "Settings", "settings", m, "ChangeStateDelayed", 2);
        Btn(intro, "Customize", "customize", m, "ChangeStateDelayed", 3);
        Btn(intro, "Credits", "credits", m, "ChangeStateDelayed", 4);
        Btn(intro, "Quit", "quit", m, "QuitGame");
        m.ApparelPrompt = Off(Txt(intro, "ApparelPrompt", "apparel_prompt").gameObject);

        Transform sel = Off(Ui("ModeSelect", ui)).transform;
        // One purchase prompt is shared: the menu gets it here and the mode cube gets the same
        // instance in Cube.
        PurchasePrompt prompt = Purchase(ui);
        m.PurchasePopup = prompt;
        // HighscorePrompt must be assigned before Cube runs, because every cube face reads
        // m.HighscorePrompt and keeps its own reference to it.
        m.HighscorePrompt = Off(Txt(sel, "HighscorePrompt", "highscore_prompt").gameObject);
        m.SelectGameModePrompt = Off(Txt(sel, "ModePrompt", "select_mode_prompt").gameObject);
        m.TurnOffAdsButton = Off(Btn(sel, "RemoveAds", "remove_ads", m, "RemoveAds").gameObject);
        Cube(sel, m, prompt);
        Perks(sel);
        Btn(sel, "Back", "back", m, "ChangeStateDelayed", 0);
        // The name prompt is a child of mode select. It starts off and keeps a reference to its
        // own Animator.
        ForceUserNamePanel name = Get<ForceUserNamePanel>(Off(Ui("NamePrompt", sel, typeof(Animator), typeof(ForceUserNamePanel))));
        name.cAnimator = Get<Animator>(name.gameObject);
        Txt(name.transform, "Title", "enter_name");
        name.DefaultNameText = Txt(name.transform, "CurrentName");
        // Edits to the name field go to name.OnNameChange.
        Control<InputField>(name.transform, "Name", name, "OnNameChange");
        // OK first calls name.Close, then hides the prompt.
        On(Btn(name.transform, "OK", "ok", name, "Close"), name.gameObject, "SetActive", false);
        m.SetUsernamePrompt = name.gameObject;

        Transform set = Off(Ui("Settings", ui)).transform;
        m.SettingsPanel = SettingsMenu(set, m);

        Transform app = Off(Ui("Apparel", ui)).transform;
        SkinHandler sk = Get<SkinHandler>(Ui("Skins", app, typeof(SkinHandler)));
        // The suit uses a SkinnedMeshRenderer and the rocket a plain Renderer. SkinHandler reaches
        // both through their MeshFilters.
        sk.MenuSuitMesh = Get<MeshFilter>(Go("Suit", sk.transform, typeof(MeshFilter), typeof(SkinnedMeshRenderer)));
        sk.MenuRocketMesh = Get<MeshFilter>(Go("Rocket", sk.transform, typeof(MeshFilter), typeof(Renderer)));
        Btn(app, "SuitPrevious", "previous", sk, "SuitScrollLeft");
        sk.SuitName = Txt(app, "SuitName");
        Btn(app, "SuitNext", "next", sk, "SuitScrollRight");
        sk.PurchaseButtonSuit = Btn(app, "BuySuit", "buy", sk, "PurchaseSuit").gameObject;
        Btn(app, "RocketPrevious", "previous", sk, "RocketScrollLeft");
        sk.RocketName = Txt(app, "RocketName");
        Btn(app, "RocketNext", "next", sk, "RocketScrollRight");
        sk.PurchaseButtonRocket = Btn(app, "BuyRocket", "buy", sk, "PurchaseRocket").gameObject;
        // Back saves the skin choice with sk.Save and also returns to state 0.
        On(Btn(app, "Back", "back", sk, "Save"), m, "ChangeStateDelayed", 0);

        Transform credits = Off(Ui("Credits", ui)).transform;
        Txt(credits, "Text", "credits_text");
        Btn(credits, "Back", "back", m, "ChangeStateDelayed", 0);

        // Each state array has one group, and the group at each index matches the
        // ChangeStateDelayed number wired on its buttons.
        m.IntroObjects = new[] { intro.gameObject };
        m.ModeSelectObjects = new[] { sel.gameObject };
        m.SettingsObjects = new[] { set.gameObject };
        m.ApparelObjects = new[] { app.gameObject };
        m.CreditsObjects = new[] { credits.gameObject };
        Wake();
    }

    static void Cube(Transform sel, MenuStateMachine m, PurchasePrompt prompt)
    {
        ModeSelectCube cube = Get<ModeSelectCube>(Go("ModeCube", sel, typeof(ModeSelectCube)));
        // The visible mesh is a child that wobbles. The cube itself rotates toward the Target
        // child, and both motions use the curve from Linear.
        GameObject mesh = Go("CubeMesh", cube.transform, typeof(MeshFilter), typeof(Renderer), typeof(Wobble));
        Get<MeshFilter>(mesh).mesh = Art<Mesh>("meshes/cube");
        Get<Wobble>(mesh).curve = Linear();
        cube.CubeTransform = mesh.transform;
        cube.TargetTransform = Go("Target", cube.transform).transform;
        cube.curve = Linear();
        // The cube always gets four faces, Face0 to Face3, one per side.
        cube.Canvases = Enumerable.Range(0, 4).Select(i => Face(i, cube, m.HighscorePrompt)).ToArray();
        cube.DeathImageBase = (RectTransform)Add<Image>("Death", Group("Deaths", sel)).transform;
        cube.AchievementBase = (RectTransform)Add<Image>("Unique", Group("Uniques", sel)).transform;
        cube.UnlocksAtLevelText = Txt(sel, "UnlocksAt").gameObject;
        // Play passes -1000 to cube.StartGame, and the Return key triggers it through OnButton.
        Button play = Btn(sel, "Play", null, cube, "StartGame", -1000);
        play.gameObject.AddComponent<OnButton>().Key = KeyCode.Return;
        cube.PlayButton = play.gameObject;
        cube.PurchaseButton = Btn(sel, "Buy", "buy", cube, "OnBtnPurchase").gameObject;
        cube.WatchDemoPrompt = Off(Txt(sel, "DemoPrompt", "demo_prompt").gameObject);
        cube.PurchasePopup = prompt;
        // "Next" calls ScrollLeft on the Right arrow key, and "Previous" calls ScrollRight on the
        // Left arrow key.
        Btn(sel, "Next", "next", cube, "ScrollLeft").gameObject.AddComponent<OnButton>().Key = KeyCode.RightArrow;
        Btn(sel, "Previous", "previous", cube, "ScrollRight").gameObject.AddComponent<OnButton>().Key = KeyCode.LeftArrow;
    }

    static ModeSelectCanvas Face(int i, ModeSelectCube cube, GameObject highscorePrompt)
    {
        ModeSelectCanvas f = Get<ModeSelectCanvas>(Ui("Face" + i, cube.transform, typeof(Canvas), typeof(CanvasGroup), typeof(ModeSelectCanvas)));
        Transform t = f.transform;
        f.BGGradient = Get<SpriteRenderer>(Go("Gradient", t, typeof(SpriteRenderer)));
        f.title = Txt(t, "Title");
        f.description = Txt(t, "Description");
        Transform scores = Group("Scores", t);
        f.NormalPanel = scores.gameObject;
        Txt(scores, "BestLabel", "best");
        f.greatestTime = Txt(scores, "Best");
        Txt(scores, "AverageLabel", "average");
        f.avarageTime = Txt(scores, "Average");
        // Each face's scores group holds the best and average times, the legacy marker, the
        // challenge button and a paragon sub-panel.
        f.LegacyScore = Txt(scores, "Legacy", "legacy_score").gameObject;
        f.ChallengeButton = Btn(scores, "Challenge", "challenge", f, "StartGameFromHighscore").gameObject;
        f.ChallengePrompt = Off(Txt(scores, "ChallengePrompt", "challenge_prompt").gameObject);
        Transform paragon = Group("Paragon", scores);
        f.ParagonPanel = paragon.gameObject;
        f.ParagonPointText = Txt(paragon, "PointsLabel");
        f.VitalityBonusText = Txt(paragon, "VitalityLabel");
        f.ParagonModifier = Txt(paragon, "Vitality");
        f.ParagonModImage = Add<Image>("VitalityBar", paragon);
        f.AchievementImage = (RectTransform)Add<Image>("Unique", Group("Uniques", scores)).transform;
        f.HighscorePrompt = highscorePrompt;

        // The toggle calls cube.ToggleGlobalhighscores and also updates its own label through
        // ToggleHighscoreLocalText.SetText. Label(toggle) supplies the Text it rewrites.
        Button toggle = Btn(t, "Highscores", null, cube, "ToggleGlobalhighscores");
        ToggleHighscoreLocalText label = toggle.gameObject.AddComponent<ToggleHighscoreLocalText>();
        label.MyText = Label(toggle);
        On(toggle, label, "SetText");
        f.HighscoreButton = toggle.gameObject;
        HighscorePanel hp = Get<HighscorePanel>(Ui("HighscorePanel", t, typeof(HighscorePanel)));
        f.HighscorePanel = hp.gameObject;
        f.FacebookButton = Btn(hp.transform, "Friends", "friends", f, "FacebookOn").gameObject;
        f.FacebookBackbutton = Btn(hp.transform, "Everyone", "everyone", f, "FacebookOff").gameObject;
        // Both buttons call SetDaily: true for daily scores, false for all-time.
        hp.DailyButton = Btn(hp.transform, "Daily", "daily", hp, "SetDaily", true).gameObject;
        hp.AlltimeButton = Btn(hp.transform, "AllTime", "alltime", hp, "SetDaily", false).gameObject;
        hp.LoadingIcon = Txt(hp.transform, "Loading", "loading").gameObject;
        // Entries starts empty. The single inactive "Entry" below is the template kept in
        // hp.Prefab.
        hp.Entries = new List<HighscorePanelEntry>();
        HighscorePanelEntry e = Get<HighscorePanelEntry>(Off(Ui("Entry", hp.transform, typeof(HighscorePanelEntry))));
        // Each entry links back to its face as ParentCanvas and has its own View and Challenge
        // buttons.
        e.ParentCanvas = f;
        e.Number = Txt(e.transform, "Rank");
        e.UserID = Txt(e.transform, "Name");
        e.Score = Txt(e.transform, "Score");
        e.IsLocalPlayer = Txt(e.transform, "You", "you").gameObject;
        e.FacebookImage = Add<Image>("Picture", e.transform);
        e.ViewPrompt = Off(Txt(e.transform, "ViewPrompt", "view_prompt").gameObject);
        e.ChallengePrompt = Off(Txt(e.transform, "ChallengePrompt", "challenge_prompt").gameObject);
        e.ChallengeButton = Btn(e.transform, "EntryChallenge", "challenge", e, "Challenge").gameObject;
        Btn(e.transform, "EntryView", "view", e, "View");
        hp.Prefab = e;
        return f;
    }

    static void Perks(Transform sel)
    {
        PerkPanel pp = Get<PerkPanel>(Off(Ui("PerkPanel", sel, typeof(Animator), typeof(PerkPanel))));
        // The perk button sits visibly in mode select and opens the hidden PerkPanel through
        // pp.Show. The panel holds the button back as pp.Btn.
        ParagonPerkButton pb = Get<ParagonPerkButton>(Ui("Perk", sel, typeof(Image), typeof(Button), typeof(ParagonPerkButton)));
        pb.NameText = Txt(pb.transform, "Name");
        pb.LevelText = Txt(pb.transform, "Level");
        On(Get<Button>(pb.gameObject), pp, "Show");
        pp.Anim = Get<Animator>(pp.gameObject);
        pp.Btn = pb;
        Txt(pp.transform, "Title", "perks");
        pp.Grid = Group("Grid", pp.transform);
        pp.DescriptionText = Txt(pp.transform, "Description");
        // The choice button has no label key and no handler. It is stored inactive as
        // ButtonPrefab, with an Outline and a PlaceName whose prefix is "PerkChoice".
        Button choice = Btn(pp.transform, "PerkChoice", null);
        choice.gameObject.AddComponent<Outline>();
        choice.gameObject.AddComponent<PlaceName>().Prefix = "PerkChoice";
        pp.ButtonPrefab = Off(choice.gameObject);
        Btn(pp.transform, "Close", "close", pp, "Close");
    }

    static SettingsPanel SettingsMenu(Transform set, MenuStateMachine m)
    {
        // SettingsPanel and SettingsLocalizing share one object. Label Texts go to
        // SettingsLocalizing and controls go to SettingsPanel.
        SettingsPanel sp = Get<SettingsPanel>(Ui("SettingsPanel", set, typeof(SettingsPanel), typeof(SettingsLocalizing)));
        SettingsLocalizing sl = Get<SettingsLocalizing>(sp.gameObject);
        Transform p = sp.transform;
        sl.Title = Txt(p, "Title");
        sl.Sound = Txt(p, "SoundLabel");
        sp.AudioSlider = Control<Slider>(p, "Sound", sp, "SetAudio");
        // The sound slider drives two handlers: SetAudio and SoundExample.
        On(sp.AudioSlider, sp, "SoundExample");
        sl.Music = Txt(p, "MusicLabel");
        sp.MusicSlider = Control<Slider>(p, "Music", sp, "SetMusic");
        sl.TargetFPS = Txt(p, "FrameRateLabel");
        sp.FrameRateSlider = Control<Slider>(p, "FrameRate", sp, "SetApplicationFrameRate");
        sp.FrameRateText = Txt(p, "FrameRateValue");
        sl.CameraShakes = Txt(p, "ShakesLabel");
        sp.ShakeToggle = Control<Toggle>(p, "Shakes", sp, "ToggleCameraShake");
        sl.IngameTimer = Txt(p, "TimerLabel");
        sp.TimerToggle = Control<Toggle>(p, "Timer", sp, "ToggleTimer");
        sl.BoostDirectionPrompt = Txt(p, "JumpDirectionLabel");
        sp.JumpDirToggle = Control<Toggle>(p, "JumpDirection", sp, "ToggleJumpDir");
        // The lights label and toggle sit in their own row group.
        Transform lights = Group("LightsRow", p);
        sl.Lights = Txt(lights, "LightsLabel");
        sp.LightToggle = Control<Toggle>(lights, "Lights", sp, "ToggleLights");
        sl.Notifications = Txt(p, "NotificationsLabel");
        sp.NotificationToggle = Control<Toggle>(p, "Notifications", sp, "ToggleNotifications");
        sl.EnterName = Txt(p, "NameLabel");
        sp.NameField = Control<InputField>(p, "Name", sp, "OnNameChange").gameObject;
        sp.DefaultNameText = Txt(p, "CurrentName");
        sp.VersionAndUserID = Txt(p, "Version");
        Txt(p, "JumpKeyLabel", "jump_key");
        // SetControls gets true for the jump key and false for the flip key. The button labels are
        // stored so the chosen keys can be shown. PressKey starts hidden.
        sp.JumpButton = Label(Btn(p, "JumpKey", null, sp, "SetControls", true));
        Txt(p, "FlipKeyLabel", "flip_key");
        sp.FlipButton = Label(Btn(p, "FlipKey", null, sp, "SetControls", false));
        sp.PressButton = Off(Txt(p, "PressKey", "press_key").gameObject);
        Transform res = Group("Resolution", p);
        sp.ResolutionPanel = res.gameObject;
        // SetResolution gets false to step smaller and true to step larger. Apply calls the same
        // method with no argument.
        Btn(res, "Smaller", "previous", sp, "SetResolution", false);
        sp.ResolutionText = Txt(res, "Size");
        Btn(res, "Larger", "next", sp, "SetResolution", true);
        Txt(res, "WindowedLabel", "windowed");
        sp.WindowedToggle = Control<Toggle>(res, "Windowed", sp, "ToggleWindowed");
        Btn(res, "Apply", "apply", sp, "SetResolution");
        sp.RestorePuchasesIOSButton = Btn(p, "Restore", "restore", sp, "RestorePurchases").gameObject;
        // ingameMats holds exactly one material, "materials/ingame".
        sp.ingameMats = new[] { Art<Material>("materials/ingame") };
        // Back saves the settings with sp.Save and also returns to state 0.
        On(Btn(p, "Back", "back", sp, "Save"), m, "ChangeStateDelayed", 0);
        return sp;
    }

    static PurchasePrompt Purchase(Transform parent)
    {
        // The prompt starts inactive and has two panels: a bundle offer and a single-mode
        // suggestion. Close ("NoThanks") sits outside both.
        PurchasePrompt p = Get<PurchasePrompt>(Off(Ui("PurchasePrompt", parent, typeof(Animator), typeof(PurchasePrompt))));
        Transform bundle = Group("Bundle", p.transform);
        p.PromptPanel = bundle.gameObject;
        Txt(bundle, "Offer", "bundle_offer");
        // The bundle's price is always fixed to ALL_GAME_MODES here. The single offer's price tag
        // gets no product in this code and is exposed as OtherPrice.
        Price(bundle).Product = BRAVAFENProduct.ALL_GAME_MODES;
        Btn(bundle, "BuyAll", "buy_all", p, "Purchase");
        // The "don't show again" label is a child of the toggle itself.
        Txt(Control<Toggle>(bundle, "DontShowAgain", p, "SetDontShowAgain").transform, "Label", "dont_show_again");
        Transform single = Group("Single", p.transform);
        p.SuggestionPanel = single.gameObject;
        Txt(single, "Offer", "single_offer");
        p.OtherPrice = Price(single);
        Btn(single, "BuyOne", "buy", p, "PurchaseOnlyOne");
        Btn(p.transform, "NoThanks", "no_thanks", p, "Close");
        return p;
    }

    static PriceTag Price(Transform parent)
    {
        // The Text and the PriceTag sit on one object, and t.Text points at that same Text.
        PriceTag t = Get<PriceTag>(Ui("Price", parent, typeof(Text), typeof(PriceTag)));
        t.Text = Get<Text>(t.gameObject);
        return t;
    }

    // ---- MainScene ----

    static void MainScene()
    {
        // Rig adds the type passed in as a component, so Player returns a LocalPlayer and this
        // cast holds. The ghost rig is built but not kept in a variable.
        LocalPlayer player = (LocalPlayer)Rig("Player", typeof(LocalPlayer));
        Rig("Ghost", typeof(GhostPlayer));

        GameCamera gc = Get<GameCamera>(Go("GameCamera", null, typeof(GameCamera)));
        gc.player = player.transform;
        // Both zoom fields get the one value that Linear returns.
        gc.zoomCurve = gc.nightMareZoomCurve = Linear();
        // The camera is a child of GameCamera, so it follows GameCamera's transform, which tracks
        // the player.
        Camera cam = Cam(gc.transform);
        cam.gameObject.AddComponent<CameraShake>();
        cam.gameObject.AddComponent<OffScreenBoulderSpawner>();
        // The wobble has no other objects to rotate.
        cam.gameObject.AddComponent<CameraWobble>().OtherObjectsToRotate = new GameObject[0];

        Transform ui = Group("Canvas", null, typeof(Canvas), typeof(IngameGUI));
        Text timer = Txt(ui, "Timer");
        Btn(ui, "Menu", "menu", Get<IngameGUI>(ui.gameObject), "BackToMenu");
        PurchasePrompt prompt = Purchase(ui);
        DemoPanel demo = Get<DemoPanel>(Ui("DemoPanel", ui, typeof(DemoPanel)));
        Txt(demo.transform, "Title", "demo_title");
        demo.PurchaseButton = Btn(demo.transform, "BuyMode", "buy", demo, "OnBtnPurchase").gameObject;
        demo.PurchasePopup = prompt;

        // Game, Library, input, events, spawning and despawning all sit on one object. Game
        // fetches its InputManager from it and points that at the local player.
        GameObject go = Go("Game", null, typeof(Game), typeof(Library), typeof(InputManager), typeof(EventHandler),
            typeof(DeSpawner), typeof(Spawner));
        Game game = Get<Game>(go);
        game.Input = Get<InputManager>(go);
        game.Input.player = player;
        game.camera = gc.transform;
        game.Timer = timer;
        // EndGame builds its canvas inside this HUD canvas, hidden at first.
        game.EndgameMenu = EndGame(ui);
        Library lib = Get<Library>(go);
        // Every Library field comes from Prefabs, so these lines rely on Prefabs.Register having
        // run through Scenes.Register.
        lib.deathObj = Prefabs.Death;
        lib.nodesPool = Prefabs.NodesPool;
        lib.objectsPool = Prefabs.ObjectsPool;
        lib.randomBoulder = Prefabs.Boulder;
        lib.electricity = Prefabs.Electricity;
        lib.laserEnemy = Prefabs.LaserEnemy;
        lib.ringObject = Prefabs.Ring;
        lib.TimeCapsule = Prefabs.Capsule;
        lib.randomLaser = Prefabs.RandomLaser;
        lib.sideRay = Prefabs.SideRay;
        lib.LaserShot = Prefabs.LaserShot;
        // There is a single danger-area template.
        lib.DangerAreas = new[] { Prefabs.DangerArea.transform };

        ThePool pool = Get<ThePool>(Go("ThePool", null, typeof(AudioSource), typeof(ThePool), typeof(PoolLight)));
        // The pool sits 300 units below the origin, and the start node at -50, above it.
        pool.transform.position = new Vector3(0, -300, 0);
        pool.frontRenderer = Get<Renderer>(Go("Front", pool.transform, typeof(Renderer)));
        pool.BGGradient = Get<Renderer>(Go("Gradient", pool.transform, typeof(Renderer)));
        pool.BGGradient.material = Art<Material>("materials/pool_gradient");
        Get<PoolLight>(pool.gameObject).light = Add<Light>("Light", pool.transform);

        // The start node is a radius-40 node like Node40, built directly in the scene rather than
        // taken from the pool, and marked with StartNode.
        Node start = Prefabs.Node("StartNode", 40);
        start.gameObject.AddComponent<StartNode>();
        start.transform.position = new Vector3(0, -50, 0);
        Wake();
    }

    static EndGameCanvas EndGame(Transform ui)
    {
        EndGameCanvas e = Get<EndGameCanvas>(Off(Ui("EndGame", ui, typeof(Animator), typeof(EndGameCanvas))));
        Transform t = e.transform;
        e.DescriptionText = Txt(t, "Cause");
        e.SurvivalTimeText = Txt(t, "TimeLabel");
        e.TimeText = Txt(Group("TimePanel", t, typeof(Animator)), "Time");
        // For Retry and Return, only their label Texts are stored.
        e.RetryText = Label(Btn(Group("RetryRow", t), "Retry", null, e, "Retry"));
        e.ReturnText = Label(Btn(t, "Return", null, e, "ReturnToMainMenu"));
        // Two paragon panels are built. "Progress" gets no popup, and "ProgressLevelUp" gets the
        // level-up popup built just above, which is why the popup comes first.
        e.ProgressionPanel = Paragon(t, "Progress", null);
        LevelupPopup l = Get<LevelupPopup>(Off(Ui("LevelUp", t, typeof(Animator), typeof(LevelupPopup))));
        l.Anim = Get<Animator>(l.gameObject);
        l.LevelUpText = Txt(l.transform, "Level");
        l.PerkTitle = Txt(l.transform, "Perk");
        l.PerkDescription = Txt(l.transform, "PerkDescription");
        Btn(l.transform, "Equip", "equip", l, "Equip");
        Btn(l.transform, "Dismiss", "close", l, "Close");
        e.ProgressionPopup = Paragon(t, "ProgressLevelUp", l);
        return e;
    }

    static EndGameParagonPanel Paragon(Transform parent, string name, LevelupPopup popup)
    {
        EndGameParagonPanel p = Get<EndGameParagonPanel>(Off(Ui(name, parent, typeof(Animator), typeof(EndGameParagonPanel))));
        Transform t = p.transform;
        p.Anim = Get<Animator>(p.gameObject);
        // LevelUpVersion is true only when a popup is passed in.
        p.LevelUpVersion = popup != null;
        p.LevelUpPopup = popup;
        p.VerticalHeightText = Txt(t, "HeightLabel");
        p.MetresText = Txt(t, "Height");
        p.ModText = Txt(t, "Vitality");
        p.AccumulatedText = Txt(t, "Points");
        p.LevelupBar = Add<Image>("LevelBar", t);
        p.VitalityBar = Add<Image>("VitalityBar", t);
        p.CloseButton = Off(Btn(t, "Close", "close", p, "Close").gameObject);
        return p;
    }

    static ParticleSystem Fx(string name, Transform parent) { return Get<ParticleSystem>(Go(name, parent, typeof(ParticleSystem))); }

    /// <summary>
    /// Creates an empty child at the given local offset; z defaults to 0.
    /// </summary>
    static Transform At(string name, Transform parent, float x, float y, float z = 0)
    {
        Transform t = Go(name, parent).transform;
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    /// <summary>The player's rig, or the ghost's: the same model, rocket, jet pack and look targets.</summary>
    static BasePlayer Rig(string name, Type type)
    {
        // The caller's type is added last, next to the shared handlers. GetComponent(type) then
        // finds it, and the cast requires that type to derive from BasePlayer.
        GameObject go = Go(name, null, typeof(Rigidbody2D), typeof(AudioSource), typeof(PlayerAngleHandler),
            typeof(PlayerTargetTransformHandler), typeof(JetPackHandler), type);
        Transform t = go.transform;
        BasePlayer p = (BasePlayer)go.GetComponent(type);
        p.jumpFallof = Linear();
        // The hierarchy is Graphics > Model > Suit, plus Model > RocketMount > Rocket and Model >
        // RocketLookAt.
        p.AllGraphicsParent = Go("Graphics", t).transform;
        p.MeshParent = Go("Model", p.AllGraphicsParent).transform;
        GameObject suit = Go("Suit", p.MeshParent, typeof(Animator), typeof(SkinnedMeshRenderer), typeof(FootstepHandler));
        p.MeshAnimator = Get<Animator>(suit);
        p.SuitRenderer = Get<SkinnedMeshRenderer>(suit);
        FootstepHandler steps = Get<FootstepHandler>(suit);
        steps.leftFootGO = Go("LeftFoot", suit.transform, typeof(AudioSource));
        steps.rightFootGO = Go("RightFoot", suit.transform, typeof(AudioSource));
        p.RocketTransform = Go("Rocket", Go("RocketMount", p.MeshParent).transform, typeof(MeshFilter), typeof(Renderer)).transform;
        p.RocketMesh = Get<MeshFilter>(p.RocketTransform.gameObject);
        p.RocketLookAtTransform = Go("RocketLookAt", p.MeshParent).transform;

        JetPackHandler jet = Get<JetPackHandler>(go);
        p.jetPack = jet;
        jet.player = p;
        // All six jet effects are children of the rocket, so they move with it.
        // AdditionalParticles starts empty.
        jet.particles = Fx("Jet", p.RocketTransform);
        jet.jumpBurst = Fx("JumpBurst", p.RocketTransform);
        jet.lastHitJumpBurst = Fx("LastJumpBurst", p.RocketTransform);
        jet.hardHitParticles = Fx("HardHit", p.RocketTransform);
        jet.lightHitParticles = Fx("LightHit", p.RocketTransform);
        jet.dieParticles = Fx("Die", p.RocketTransform);
        jet.AdditionalParticles = new ParticleSystem[0];

        PlayerTargetTransformHandler look = Get<PlayerTargetTransformHandler>(go);
        p.TransformHandler = look;
        look.MoveTransform = p.MeshParent;
        look.Right = Go("Right", t).transform;
        look.Left = Go("Left", t).transform;
        // Left is Right mirrored by a 180° turn about Y.
        look.Left.localRotation = Quaternion.Euler(0, 180, 0);
        Transform looks = Go("LookAts", t).transform;
        // The look targets sit 4 units toward the camera side (z = -4). Running looks ahead and up
        // (4, 2), boosting up (0, 6) and falling down (0, -4).
        look.LookAtRunning = At("Running", looks, 4, 2, -4);
        look.LookAtBoosting = At("Boosting", looks, 0, 6, -4);
        look.LookAtFalling = At("Falling", looks, 0, -4, -4);
        // BaseLookAt and LookAtTransform are the same transform.
        look.BaseLookAt = p.LookAtTransform = Go("LookAt", t).transform;

        PlayerAngleHandler aim = Get<PlayerAngleHandler>(go);
        p.playerAngleHandler = aim;
        aim.player = p;
        // The jump-direction line's own transform is where the jump aim starts.
        aim.lineRenderer = Get<LineRenderer>(Go("JumpDirection", t, typeof(LineRenderer)));
        aim.JumpDirStart = aim.lineRenderer.transform;

        LocalPlayer local = p as LocalPlayer;
        if (local == null)
        {
            // The ghost plays back through Playback. Its aim line and AudioSource are listed to be
            // turned off unless in view mode, and it returns before any collider or tag is added.
            GhostPlayer ghost = (GhostPlayer)p;
            go.AddComponent<Playback>().Ghost = ghost;
            ghost.TurnOffUnlessViewMode = new UnityEngine.Object[] { aim.lineRenderer.gameObject, Get<AudioSource>(go) };
            return p;
        }
        // Only the player has a body to collide with: the ghost touches nothing
        go.tag = "Player";
        go.AddComponent<CircleCollider2D>();
        // Only the local player records, which pairs with the ghost's Playback.
        local.Recorder = go.AddComponent<Recorder>();
        go.AddComponent<PlayerSpeedHelper>().player = local;
        PlayerLineIntersection line = go.AddComponent<PlayerLineIntersection>();
        // The extra line-test points are 2 units above and below the centre. ClosestPos is 3.45
        // below.
        line.AdditionalPointA = At("PointA", t, 0, 2);
        line.AdditionalPointB = At("PointB", t, 0, -2);
        local.ClosestPosTransform = At("ClosestPos", t, 0, -3.45f);
        // The feet collider sits 2.5 below the centre, carries the Player tag and is the only
        // landing collider.
        GameObject feet = Go("Feet", t, typeof(CircleCollider2D), typeof(PlayerLandCol));
        feet.tag = "Player";
        feet.transform.localPosition = new Vector3(0, -2.5f, 0);
        local.LandingColliders = new Collider2D[] { Get<CircleCollider2D>(feet) };
        HitBoxHandler hits = Get<HitBoxHandler>(Go("Hitboxes", t, typeof(HitBoxHandler)));
        hits.anim = p.MeshAnimator;
        // There are three Player-tagged hitboxes of radius 2.5, one named after each listed state.
        // Each is a child of HitBoxHandler, which watches the suit's Animator.
        foreach (string state in new[] { "RUNNING", "FALLING", "HARD LANDING" })
        {
            GameObject box = Go(state + " hitbox", hits.transform, typeof(CircleCollider2D), typeof(PlayerVul));
            box.tag = "Player";
            Get<CircleCollider2D>(box).radius = 2.5f;
        }
        return p;
    }
}

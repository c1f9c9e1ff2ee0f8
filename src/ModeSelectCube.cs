/*
 * Runs the mode-select menu as a cube with four canvas faces. Start builds the ordered list of
 * selectable modes, adds secret modes once all death or unique-node achievements are earned, and
 * fades in the face for the last chosen mode. ScrollLeft and ScrollRight step both the face index
 * and the mode index, then Scroll turns the cube while the new face fades in and the old one fades
 * out. SetPurchaseInfo sets the play button to play, view or locked, depending on ownership and
 * paragon level. StartGame and its variants choose the seed and ghost data, then load MainScene,
 * holding activation until FadeManager's button is pressed.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Collections;
using UnityEngine.UI;
using System.Linq;

using Newtonsoft.Json.Linq;

/// <summary>
/// Handles changing information based on the current game mode and scrolling between them.
/// </summary>
public class ModeSelectCube : MonoBehaviour {

	public Canvas canvas;
	public Transform CubeTransform, TargetTransform;
	public AnimationCurve curve;
	/// <summary>
	/// WrapCanvasIndex assumes four faces here, indexed by currentIndex and nextIndex.
	/// </summary>
	public ModeSelectCanvas[] Canvases;
	public RectTransform DeathImageBase, AchievementBase;

	List<Image> deathImages;
	public List<Image> achievementImages;


	/// <summary>
	/// Set while the cube turns or a game is starting; it blocks further scrolls.
	/// </summary>
	bool isScrolling;
	float degreesToTurn;
	/// <summary>
	/// currentIndex is the visible face, and nextIndex is the face being turned to during Scroll.
	/// </summary>
	int currentIndex, nextIndex;

	List<GameMode> gameModes;
	/// <summary>
	/// Modes that need a paragon level, checked in SetPurchaseInfo; Stress unlocks at level 5.
	/// </summary>
	Dictionary<GameMode, int> LevelUnlockedModes = new Dictionary<GameMode, int> {{GameMode.Stress, 5}};
	/// <summary>
	/// Modes that don't set hasStartedSpecialMode when started.
	/// </summary>
	GameMode[] basicModes = new GameMode[] {GameMode.Easy, GameMode.Hard, GameMode.Medium, GameMode.Tutorial};
	/// <summary>
	/// Position of the shown mode in gameModes; it is saved as lastSelectedMode on each scroll and
	/// restored in Start.
	/// </summary>
	int currentModeIndex;
	GameMode selectedMode;
	MenuSoundTrigger soundTrigger;

	/// <summary>
	/// Set at the end of Start so OnEnable doesn't call SetPurchaseInfo before gameModes exists.
	/// </summary>
	bool started = false;

	public GameObject UnlocksAtLevelText, PlayButton, PurchaseButton, WatchDemoPrompt;
    public static bool ShowingHighscores;

    public PurchasePrompt PurchasePopup;

	void Start () {
		PlayButton.SetActive(true);
		GhostPlayer.ViewMode = false;
		gameModes = new List<GameMode>();
		// Excluded modes are either left out or inserted at fixed places below.
		GameMode[] notIncludedModes = new GameMode[] {GameMode.None, GameMode.SecretA, GameMode.SecretB, GameMode.SecretC, GameMode.Doom, GameMode.DontTouchGround, GameMode.Tutorial, GameMode.OnlyCapsules};
		foreach (GameMode mode in GameMode.GetValues(typeof(GameMode))) {
			if (notIncludedModes.Contains(mode)) continue;
			gameModes.Add(mode);
		}
		// The order of these inserts matters, because each one uses the index of a mode placed
		// earlier. A list ending in X, Nightmare, Y becomes X, OnlyCapsules, DontTouchGround,
		// Nightmare, Doom, Y.
		gameModes.Insert(gameModes.IndexOf(GameMode.Nightmare), GameMode.DontTouchGround);
		gameModes.Insert(gameModes.IndexOf(GameMode.DontTouchGround), GameMode.OnlyCapsules);
		gameModes.Insert(gameModes.IndexOf(GameMode.Nightmare) + 1, GameMode.Doom);


		// The tutorial is offered as the last mode only after it has been completed.
		if (PlayerPrefs.GetInt("tutorialDone") > 0) {
			gameModes.Add(GameMode.Tutorial);
		}

		CheckSecretModes();

		// Only face 0 stays active, matching currentIndex's starting value of 0.
		for (int i = 1; i < Canvases.Length; i ++) {
			Canvases[i].gameObject.SetActive(false);
		}
		// Syncs the target so the first Scroll rotates relative to the cube's current rotation.
		TargetTransform.rotation = CubeTransform.rotation;
		soundTrigger = FindObjectOfType<MenuSoundTrigger>();

		currentModeIndex = PlayerPrefs.GetInt("lastSelectedMode", 0);
		GameDescription.SetDescription (gameModes [currentModeIndex]);
        Canvases[currentIndex].SetAchievementImages(gameModes[currentModeIndex]);
        // ShowingHighscores is static, so the highscore view chosen earlier is restored on the
        // first face.
        Canvases[currentIndex].SetHighscorePanel(ShowingHighscores);
        StartCoroutine(Canvases[currentIndex].FadeIn(gameModes[currentModeIndex], ShowingHighscores));

		SetPurchaseInfo();
		started = true;
		
		//Since achievements can be unlocked while playing this scene, we need to make sure to update this when re-enabled
	}
	
	void OnEnable() {
		if (started) {
			SetPurchaseInfo();
		}
	}

	/// <summary>
	/// Builds the death and achievement icons and unlocks secret modes. The death list holds the
	/// template plus one clone per name, and death name i colors image i at 70% alpha.
	/// </summary>
	void CheckSecretModes() {
		string[] names = System.Enum.GetNames(typeof(DeathAchievements));

        deathImages = new List<Image>() {DeathImageBase.GetComponent<Image> () };
		for (int i = 0; i < names.Length; i++) {
			var nextImage = Instantiate(DeathImageBase);
			nextImage.SetParent(DeathImageBase.transform.parent);
			nextImage.anchoredPosition3D = Vector2.zero;
			nextImage.localEulerAngles = Vector3.zero;
			nextImage.localScale = Vector3.one;

			deathImages.Add(nextImage.GetComponent<Image>());
		}

		foreach (var nextImage in deathImages) {
			nextImage.color = Color.clear;
		}

		// SecretA is inserted right after Doom only when every death achievement has a count above
		// 0.
		bool allTrue = true;
		for (int i = 0; i < names.Length; i++) {
			int count = PlayerPrefs.GetInt("death_" + names[i], 0);
			if (count > 0) {
				deathImages[i].color = new Color(1f, 1f, 1f, 0.7f);
			} else {
				allTrue = false;
			}
		}

		if (allTrue) {
			gameModes.Insert(gameModes.IndexOf(GameMode.Doom) + 1, GameMode.SecretA);
		}

		string[] achievementNames = System.Enum.GetNames(typeof(UniqueNodeID));
		achievementImages = new List<Image>();
		achievementImages.Add(AchievementBase.GetComponent<Image>());
		// Achievement icons are the template plus names-2 clones. The loop below skips the first
		// and last names, colors image i for name i, and reads the base_ key prefix rather than a
		// mode.
		for (int i = 0; i < achievementNames.Length - 2; i++) {
			var nextImage = Instantiate(AchievementBase);
			nextImage.SetParent(AchievementBase.transform.parent);
			nextImage.anchoredPosition3D = Vector2.zero;
			nextImage.localEulerAngles = Vector3.zero;
			nextImage.localScale = Vector3.one;

			achievementImages.Add(nextImage.GetComponent<Image>());
		}

		foreach (var nextImage in achievementImages) {
			nextImage.color = Color.clear;
		}

		bool allAchievementsCompleted = true;
		for (int i = 1; i < achievementNames.Length - 1; i++) {
			int uniqueProgress = PlayerPrefs.GetInt("base_unique_node_" + achievementNames[i], 0);

			if (uniqueProgress > 0) {
				achievementImages[i].color = new Color(1f, 1f, 1f, 0.7f);
			} else {
				allAchievementsCompleted = false;
			}
		}

		// SecretB goes just before FeverDream when every counted unique node is earned.
		if (allAchievementsCompleted) {
			gameModes.Insert(gameModes.IndexOf(GameMode.FeverDream), GameMode.SecretB);
		}
	}

    public void SetPurchaseInfo() {
        GameMode currentMode = gameModes[currentModeIndex];
        
        // The level lock is checked first, so even an owned mode stays unplayable below the
        // required level. The play button is disabled and moved to x 2000, and the method returns.
        if (LevelUnlockedModes.ContainsKey(currentMode) && ProgressionManager.GetParagonLevelFromPoints(ProgressionManager.GetPoints()) < LevelUnlockedModes[currentMode]) {
            UnlocksAtLevelText.SetActive(true);
            UnlocksAtLevelText.GetComponent<Text>().text = LocalizationManager.GetString("unlocks_at_level") + " " + LevelUnlockedModes[currentMode];
            PurchaseButton.SetActive(false);
            WatchDemoPrompt.SetActive(false);
            RectTransform rt = PlayButton.GetComponent<RectTransform>();
            PlayButton.GetComponentInChildren<Button>().enabled = false;
            rt.anchoredPosition = new Vector2(2000, rt.anchoredPosition.y);
            return;
        }
        
        // An unowned mode can be viewed as a demo: GhostPlayer.ViewMode makes DoStartGame play a
        // recording instead, and the demo prompt shows while fewer than 3 demos have been watched.
        if (!BRAVAFENStoreWrapper.OwnsGameMode(currentMode)) {


			UnlocksAtLevelText.SetActive(false);
            GhostPlayer.ViewMode = true;
            Text buttonText = PlayButton.GetComponentInChildren<Text>();
            RectTransform rt = PlayButton.GetComponent<RectTransform>();
			PlayButton.GetComponentInChildren<Button>().enabled = true;
            rt.anchoredPosition = new Vector2(83, rt.anchoredPosition.y);
            buttonText.text = LocalizationManager.GetString("view");
            PurchaseButton.SetActive(true);
			if (PlayerPrefs.GetInt("watchedDemos") < 3) {
				WatchDemoPrompt.SetActive(true);
			} else {
				WatchDemoPrompt.SetActive(false);
			}
        } else {


			UnlocksAtLevelText.SetActive(false);
            GhostPlayer.ViewMode = false;
            PurchaseButton.SetActive(false);
            RectTransform rt = PlayButton.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(0, rt.anchoredPosition.y);
			PlayButton.GetComponentInChildren<Button>().enabled = true;
            Text buttonText = PlayButton.GetComponentInChildren<Text>();
            buttonText.text = LocalizationManager.GetString("play");
			WatchDemoPrompt.SetActive(false);

		}

    }

	/// <summary>
	/// Handles the ±1 steps of ScrollLeft and ScrollRight: 4 becomes 0 and -1 becomes 3.
	/// </summary>
	int WrapCanvasIndex(int i) {
		if (i > 3) {
			return 0;
		} else if (i < 0) {
			return 3;
		} else {
			return i;
		}
	}

	/// <summary>
	/// Same one-step wrap over gameModes.Count, so turning past the last mode returns to the first.
	/// </summary>
	int WrapModeIndex(int i) {
		if (i >= gameModes.Count) {
			return 0;
		} else if (i < 0) {
			return gameModes.Count - 1;
		} else {
			return i;
		}
	}

	/// <summary>
	/// Turns +90° to the next face and the next mode; ignored while a turn or a game start is
	/// running.
	/// </summary>
	public void ScrollLeft () {
		if (isScrolling) return;
		soundTrigger.SwipeRight();
		isScrolling = true;
		degreesToTurn = 90f;

		nextIndex = WrapCanvasIndex(currentIndex + 1);
		currentModeIndex = WrapModeIndex(currentModeIndex + 1);
		StartCoroutine(Scroll());
	}

	IEnumerator Scroll () {
		// The selection is saved and its description set before the new face fades in.
		PlayerPrefs.SetInt("lastSelectedMode", currentModeIndex);
		GameDescription.SetDescription (gameModes [currentModeIndex]);
		Canvases[nextIndex].gameObject.SetActive(true);
		// The target is rotated at once and the cube eases toward it, so rotations build up in
		// exact 90° steps.
		TargetTransform.Rotate(0f, degreesToTurn, 0f);
		var startQuaternion = CubeTransform.rotation;
        SetPurchaseInfo();

        StartCoroutine(Canvases[nextIndex].FadeIn(gameModes[currentModeIndex], ShowingHighscores));
	
		StartCoroutine(Canvases[currentIndex].FadeOut());

		Wobble wobble = CubeTransform.GetComponent<Wobble>();

		float wobbleBaseVal = wobble.val;

		// The turn lasts about 1/2.89 ≈ 0.35 s. The curve shapes the turn, and PingPong makes the
		// wobble rise to 8 times its base at the halfway point and fall back by the end.
		float percent = 0;
		while (percent < 1.0f) {
			wobble.val = Mathf.Lerp(wobbleBaseVal, wobbleBaseVal * 8f, Mathf.PingPong(percent * 2, 1f));
			percent += Time.deltaTime * 2.890f;
			CubeTransform.rotation = Quaternion.Lerp(startQuaternion, TargetTransform.rotation, curve.Evaluate(percent));
			yield return null;
		}
		// After the turn, the wobble is reset, the old face is hidden, the new face becomes
		// current and scrolling is allowed again.
		wobble.val = wobbleBaseVal;
		Canvases[currentIndex].gameObject.SetActive(false);
		currentIndex = nextIndex;
		isScrolling = false;
	}

    public void ToggleGlobalhighscores() {
        // The static flag carries the choice over to every face the cube turns to.
        ShowingHighscores = !ShowingHighscores;
        Canvases[currentIndex].SetHighscorePanel(ShowingHighscores);
        PlayerPrefs.SetInt("ShowingHighscores", ShowingHighscores ? 1 : 0);
    }

	public void StartGameFromHighscore() {
		// A missing seed defaults to -1000, and negative seeds take the random or demo paths in
		// DoStartGame.
		int highscoreSeed = PlayerPrefs.GetInt(gameModes [currentModeIndex] + "_highscoreSeed", -1000);
		// Setting hasChallengedSelf also stops ModeSelectCanvas from showing the challenge prompt
		// again.
		if (PlayerPrefs.GetInt("hasChallengedSelf", 0) == 0) {
			PlayerPrefs.SetInt("hasChallengedSelf", 1);
			RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.challengedSelf:1|c", true);
		}
		Debug.Log(highscoreSeed);
		StartGame (highscoreSeed);
	}

    public void StartGameFromGlobalHighscore(int seed, long highscoreId) {
        // The chosen highscore's ghost is fetched from the daily or the normal board and tagged
        // with the current mode before the game starts with its seed.
        if (GlobalHighscores.IsDaily) {
            HighscoreService.DownloadGhostDaily(highscoreId);
        } else {
            HighscoreService.DownloadGhost(highscoreId);
        }
        GhostPlayer.TempRecordingGameMode = gameModes[currentModeIndex];
        StartGame(seed);
    }
	
	void Update() {
	}

	public void StartGame (int seed = -1000) {
		// Disabling the Button also silences OnButton keys, since OnButtonClick checks
		// Button.enabled.
		PlayButton.GetComponentInChildren<Button>().enabled = false;
		PlayButton.GetComponentInChildren<OnButton>().enabled = false;

		StartCoroutine(DoStartGame(seed));
	}
	IEnumerator DoStartGame (int seed) {
		// Blocks scrolling for the rest of the scene.
		isScrolling = true;
		yield return new WaitForSeconds(0.3f);
		FadeManager.FadeOut(2f, true);
		
		// Scene activation is held back so loading can run during the fade.
		AsyncOperation asyncOp = Application.LoadLevelAsync("MainScene");
		asyncOp.allowSceneActivation = false;

		// Waiting 2.08 s lets the 2 s fade finish before the mode and seed are set.
		yield return new WaitForSeconds(2.08f);

		// Players who haven't finished the tutorial play it first, unless they are only viewing a
		// demo; PlayAfterDone keeps the chosen mode.
		if (PlayerPrefs.GetInt("tutorialDone", 0) < 1 && !GhostPlayer.ViewMode) {
			TutorialCanvas.PlayAfterDone = gameModes[currentModeIndex];
			GameSettings.SetMode(GameMode.Tutorial);
		} else {
			TutorialCanvas.PlayAfterDone = GameMode.Easy;
			GameSettings.SetMode(gameModes[currentModeIndex]);

		}
		if (GhostPlayer.ViewMode) {
			// In demo view with no seed, the mode's recording is read, its seed is taken from the
			// JSON seed field and the file is handed to GhostPlayer. With a seed, only the seed is
			// set.
			if (seed < 0) {
				var ghostFile = OFCIO.GetDemoRecording(gameModes[currentModeIndex].ToString());
                JObject jo = JObject.Parse(ghostFile);
                int demoseed = jo.Value<int>("seed");
				Game.Seed = demoseed;
				GhostPlayer.OnGhostFileLoaded(ghostFile, false);
				GhostPlayer.TempRecordingGameMode = gameModes[currentModeIndex];

				int watchedDemos = PlayerPrefs.GetInt("watchedDemos", 0);
				if (watchedDemos < 1) {
					RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.watchedFirstDemo:1|c", true);
				}
				// The count stops at 10; the demo prompt only checks whether it has reached 3.
				if (watchedDemos < 10) {
					PlayerPrefs.SetInt("watchedDemos", watchedDemos + 1);	
				}
			} else {
				Game.Seed = seed;
			}
		} else {
			// Random.Range with ints excludes the upper bound, so new seeds lie in 0..31415925.
			Game.Seed = seed < 0 ? UnityEngine.Random.Range(0, 31415926) : seed;
			if (!basicModes.Contains(gameModes[currentModeIndex])) {
				PlayerPrefs.SetInt("hasStartedSpecialMode", 1);
			}
			RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".startedGameModeFromMainMenu." + gameModes[currentModeIndex] + ":1|c", true);
		}

		// With activation off, Unity's load progress stops at 0.9, so this wait ends once loading
		// is done.
		while (asyncOp.progress < 0.85) {
			yield return null;
		}

		// The scene starts only after the player presses the button that FadeManager shows.
		FadeManager.Instance.SetButton ();
		while (FadeManager.Instance.WaitingForButton) {
			yield return null;
		}

		
		asyncOp.allowSceneActivation = true;
	}

	

	public void ScrollRight () {
		if (isScrolling) return;
		soundTrigger.SwipeLeft();
		isScrolling = true;
		degreesToTurn = -90f;
		nextIndex = WrapCanvasIndex(currentIndex - 1);
		currentModeIndex = WrapModeIndex(currentModeIndex - 1);
		StartCoroutine(Scroll());
	}

    /// <summary>
    /// Opens the purchase popup for the current mode's product; OnGameModePurchased receives the
    /// result.
    /// </summary>
    public void OnBtnPurchase() {
        var product = BRAVAFENStoreWrapper.GameModeToProduct(gameModes[currentModeIndex]);
        PurchasePopup.Open(product, OnGameModePurchased);
    }

	public void OnGameModePurchased(BRAVAFENProduct product, bool success) {
		if (!success) {
			Debug.Log("ERROR");
			return;
		}

		RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".modesPurchasedMenu." + BRAVAFENStoreWrapper.ProductToGameMode(product) + ":1|c", true);

        // The refresh switches the button from view to play now that the mode is owned.
        SetPurchaseInfo();
	}
}

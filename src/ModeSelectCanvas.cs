/*
 * Drives one face of the mode-select cube: for a given GameMode it fills in the name, description,
 * best and average scores, the paragon modifier bar and the per-mode achievement icons, then fades
 * its CanvasGroup in or out. FadeIn calls SetDescription before SetHighscorePanel, and
 * SetHighscorePanel relies on the currentMode that SetDescription stores. The owning
 * ModeSelectCube starts the FadeIn and FadeOut coroutines when it turns, and the Challenge and
 * highscore-start methods hand control back to it. The static IsFacebook flag is shared by every
 * face and decides what the highscore panel loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Handles updating the Canvas on the back of the ModeSelectCube
/// </summary>
public class ModeSelectCanvas : MonoBehaviour {

    /// <summary>
    /// Shared by all faces; FacebookOn and FacebookOff set it, and SetHighscorePanel passes it to
    /// HighscorePanel.Init and uses it to pick which Facebook button to show.
    /// </summary>
    public static bool IsFacebook;

    public GameObject HighscoreButton;
    public GameObject HighscorePanel, NormalPanel;
    public Text title, description, avarageTime, greatestTime;
    public GameObject ChallengeButton;
    public GameObject LegacyScore, ChallengePrompt;
    public RectTransform AchievementImage;
    public GameObject FacebookButton, FacebookBackbutton;
    public Text ParagonPointText;
    public Text ParagonModifier, VitalityBonusText;
    public Image ParagonModImage;

    public GameObject ParagonPanel;

    /// <summary>
    /// Mode last passed to SetDescription; SetHighscorePanel and the Facebook toggles reuse it, so
    /// SetDescription must run before them.
    /// </summary>
    GameMode currentMode;

    /// <summary>
    /// Index k holds the icon for UniqueNodeID name k+1; Awake fills the list and
    /// SetAchievementImages colors it.
    /// </summary>
    List<Image> achievementImages;
    public SpriteRenderer BGGradient;
    public Sprite SteamIcon;
    public GameObject HighscorePrompt;

    void Awake() {
        // The first and last UniqueNodeID names are not shown as achievements, so one image per
        // remaining name is needed; the template itself is the first, hence three fewer clones
        // than names.
        int achievementCount = System.Enum.GetNames(typeof(UniqueNodeID)).Length - 3;
        achievementImages = new List<Image>();
        // The scene's template is reused as the first image, and each clone is reparented beside
        // it with its position, rotation and scale reset.
        achievementImages.Add(AchievementImage.GetComponent<Image>());
        for (int i = 0; i < achievementCount; i++) {
            var nextImage = Instantiate(AchievementImage);
            nextImage.SetParent(AchievementImage.transform.parent);
            nextImage.anchoredPosition3D = Vector2.zero;
            nextImage.localEulerAngles = Vector3.zero;
            nextImage.localScale = Vector3.one;

            achievementImages.Add(nextImage.GetComponent<Image>());
        }

        // Every icon starts invisible until SetAchievementImages marks the earned ones.
        foreach (var nextImage in achievementImages) {
            nextImage.color = Color.clear;
        }

        ParagonPointText.text = LocalizationManager.GetString("paragon_points") + ":";
    }

    public IEnumerator FadeIn(GameMode mode, bool isHighscore = false) {
        VitalityBonusText.text = LocalizationManager.GetString("vitality_bonus") + ":";
        // Both values are rounded to one decimal, and the current bonus is the modifier minus 1.
        // For example, a base of 2.0 and a modifier of 1.5 give the text 0.5/2 and a fill of 0.25;
        // InverseLerp clamps the fill to 0..1.
        double maxMod = System.Math.Round(ProgressionManager.BaseParagonPointModifier(mode), 1);
        double curMod = System.Math.Round(ProgressionManager.GetParagonPointModifier(mode) - 1, 1);
        ParagonModifier.text = curMod + "/" + maxMod;
        ParagonModImage.fillAmount = Mathf.InverseLerp(0, (float)maxMod, (float)curMod);

        float percent = 0;
        CanvasGroup cg = GetComponent<CanvasGroup>();
        // The tutorial has no highscore view, so the panel is forced to normal and its button is
        // hidden.
        if (mode == GameMode.Tutorial) {
            isHighscore = false;
            HighscoreButton.SetActive(false);
        } else {
            HighscoreButton.SetActive(true);
        }
        SetDescription(mode);
        SetHighscorePanel(isHighscore);

        yield return null; //NOTE: Need to wait for a frame before we can do the Achievement bit.
        SetAchievementImages(mode);

        // Alpha rises from 0 to 1 over about 1/3.1 ≈ 0.32 s; the last step may push percent past
        // 1, which Lerp clamps.
        while (percent < 1.0f) {
            percent += Time.deltaTime * 3.1f;
            cg.alpha = Mathf.Lerp(0, 1, percent);
            yield return null;
        }
    }

    public void SetAchievementImages(GameMode mode) {
        string[] achievementNames = System.Enum.GetNames(typeof(UniqueNodeID));
        // Skips the first and last enum names. Progress is read per mode from the key
        // mode_unique_node_name, and any value above 0 shows the icon at 67% alpha.
        for (int i = 1; i < (achievementNames.Length - 1); i++) {
            int uniqueProgress = PlayerPrefs.GetInt(mode.ToString() + "_unique_node_" + achievementNames[i], 0);
            if (uniqueProgress > 0) {
                achievementImages[i - 1].color = new Color(1f, 1f, 1f, 0.67f);
			} else {
                achievementImages[i - 1].color = Color.clear;
            }
        }
    }

    /// <summary>
    /// Switches between the normal and highscore panels. Showing highscores rebuilds the entry list
    /// from scratch: old entries are destroyed and the list is cleared before Init refills it for
    /// currentMode.
    /// </summary>
    public void SetHighscorePanel(bool isHighscore) {
        NormalPanel.SetActive(!isHighscore);
        HighscorePanel.SetActive(isHighscore);

        if (isHighscore) {
            ChallengePrompt.SetActive(false);
            var highscorePanel = this.HighscorePanel.GetComponent<HighscorePanel>();
            foreach (var entry in highscorePanel.Entries) {
                Destroy(entry.gameObject);
            }

            FacebookButton.SetActive(!IsFacebook);
            FacebookBackbutton.SetActive(IsFacebook);
            highscorePanel.Entries.Clear();
            highscorePanel.Init(currentMode, IsFacebook);

            // Only the first highscore visit sends the StatsD-style counter and hides
            // HighscorePrompt; the PlayerPrefs flag keeps this from repeating.
            if (PlayerPrefs.GetInt("hasViewedHighscores", 0) == 0) {
                PlayerPrefs.SetInt("hasViewedHighscores", 1);
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.openedHighscores:1|c", true);
                HighscorePrompt.SetActive(false);
            } 
        }
    }

	public void SetDescription(GameMode mode) {
		currentMode = mode;
		// GameSettings.SetMode must come before GameSettings.BackgroundName and GameDescription
		// are read below, since those reflect the mode set here.
		GameSettings.SetMode(mode);

		// Loads the mode's background prefab from Resources and copies its shading and gradient
		// color into the menu.
		var bg = ((GameObject)Resources.Load ("backgrounds/" + GameSettings.BackgroundName)).GetComponent<Background>();
		Background.SetShading(bg.Shading);
		BGGradient.color = bg.BGGradientColor;

		title.text = GameDescription.ModeName;
		if (mode == GameMode.DontTouchGround) {
			title.fontSize = 49;
		} else {
			title.fontSize = 70;
		}
		description.text = GameDescription.ModeDescription;

        // Initialized on first use so HighScores can be read here.
        if (!LocalHighscores.isInitiated) {
            LocalHighscores.Init();
        }

		double score = LocalHighscores.HighScores[mode];
		// A missing legacy score counts as -2, so the legacy branch only wins when a stored legacy
		// score beats the current one.
		double legacyScore = LocalHighscores.LegacyHighscores.ContainsKey(mode) ? LocalHighscores.LegacyHighscores[mode] : -2;

		// There are three cases. A higher legacy score is shown instead and challenging is
		// disabled. A negative score means no run and is shown as null. Otherwise the score is
		// shown and, outside the tutorial, the challenge button appears, with a prompt until
		// hasChallengedSelf is set.
		if (legacyScore > score) {
			ChallengeButton.SetActive (false);
			greatestTime.text = "" + legacyScore;

			LegacyScore.SetActive (true);

		} else if (score < 0) {
			ChallengeButton.SetActive (false);
			greatestTime.text = "null";

			LegacyScore.SetActive (false);

		} else {
            LegacyScore.SetActive (false);
			ChallengeButton.SetActive (mode != GameMode.Tutorial);
            if (PlayerPrefs.GetInt("hasChallengedSelf", 0) == 0) {
                ChallengePrompt.SetActive(mode != GameMode.Tutorial);
            }

			greatestTime.text = score + ("");
		}
        // The paragon panel is hidden while the challenge prompt is visible, so this depends on
        // the prompt state at the moment it runs.
        ParagonPanel.SetActive(!ChallengePrompt.activeInHierarchy);

        // The average is stored as an int in hundredths: 1234 shows as 12.34, and the default -1
        // becomes -0.01 and shows as null.
        score = PlayerPrefs.GetInt(mode + "_avgScore", -1);
		score /= 100;
		if (score < 0) {
			avarageTime.text = "null";
		} else {
			avarageTime.text = score + ("");
		}
	}

	public IEnumerator FadeOut() {
		float percent = 0;
		CanvasGroup cg = GetComponent<CanvasGroup>();
		while (percent < 1.0f) {
			percent += Time.deltaTime * 3.1f;
			cg.alpha = Mathf.Lerp(1, 0, percent);
			yield return null;
		}

		// Entries are destroyed only after the fade, so they stay visible while the face fades
		// out.
		var highscorePanel = HighscorePanel.GetComponent<HighscorePanel>();
		foreach (var entry in highscorePanel.Entries) {
			Destroy(entry.gameObject);
		}
        HighscorePanel.GetComponent<HighscorePanel>().Entries.Clear();

    }

    /// <summary>
    /// Ignored while a screen fade runs, so a game can't be started twice; the parent cube does the
    /// actual start.
    /// </summary>
    public void Challenge(long highscoreId, int seed) {
        if (FadeManager.IsFading) {
            return;
        }
        GetComponentInParent<ModeSelectCube>().StartGameFromGlobalHighscore(seed, highscoreId);
    }

    public void StartGameFromHighscore() {
        if (FadeManager.IsFading) {
            return;
        }
        GetComponentInParent<ModeSelectCube>().StartGameFromHighscore();
    }

    public void FacebookOn() {
        if (!FriendsWrapper.IsFacebookConnected) {
            FriendsWrapper.FacebookConnect();
        }
        IsFacebook = true;
        PlayerPrefs.SetInt("FriendsHighscore", 1);
        // Rerunning FadeIn with highscores on rebuilds the panel with the new IsFacebook value and
        // the matching back button.
        StartCoroutine(FadeIn(currentMode, true));
    }

    public void FacebookOff() {
        IsFacebook = false;
        PlayerPrefs.SetInt("FriendsHighscore", 0);
        StartCoroutine(FadeIn(currentMode, true));
    }
}

/*
 * Runs the main menu as a set of screens, each a group of GameObjects, with only the group for
 * currentState active. Start chooses the intro or mode select from the static StartFromModeSelect,
 * hides every group and shows that one. SetState and ChangeStateDelayed switch groups later, and
 * entering a screen may show first-run prompts driven by PlayerPrefs flags. MaybeShowAds keeps a
 * persistent counter that decides between a purchase prompt and one interstitial per menu
 * instance. Focus changes report how a session ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuStateMachine : MonoBehaviour
{
    public Texture2D VariablePlayerShading;
    public Texture2D BasePlayerShading;
    public MenuState currentState = MenuState.ModeSelect;
    public GameObject[] IntroObjects;
    public GameObject[] ModeSelectObjects;
    public GameObject[] SettingsObjects;
    public GameObject[] ApparelObjects;
    public GameObject[] CreditsObjects;
    private GameObject[] currentObjects;
    public int Version;
    public static bool StartFromModeSelect;
    public SettingsPanel SettingsPanel;
    private float quitDelay = 1.75f;
    private bool hasShownAds;
    public GameObject TurnOffAdsButton;
    public GameObject SetUsernamePrompt;
    public GameObject SelectGameModePrompt;
    public GameObject ApparelPrompt;
    public GameObject HighscorePrompt;
    /// <summary>
    /// Starts far in the past, so a focus loss before any ad is never counted as closing after an
    /// ad.
    /// </summary>
    private float adShownTime = -100;

    protected Steamworks.Callback<Steamworks.UserStatsStored_t> m_UserStatStored;
    protected Steamworks.Callback<Steamworks.UserAchievementStored_t> m_UserAchievementStored;

    private bool isChangingState;
    private float curDelay;

    public PurchasePrompt PurchasePopup;

    private void Awake()
    {
        PlayerPrefs.Save();
        FadeManager.FadeIn(1.0f);
        BRAVAFENStoreWrapper.Init();
        // Caps the time a single frame can advance, so a long hitch counts as at most 0.3 seconds.
        Time.maximumDeltaTime = 0.3f;
        FriendsWrapper.Init();
        if (PlayerPrefs.GetInt("tutorialDone", 0) != 0 && PlayerPrefs.GetInt("lookedAtApparel", 0) == 0)
        {
            ApparelPrompt.SetActive(true);
        }
    }

    private void OnUserStatStored(Steamworks.UserStatsStored_t pCallback)
    {
        Debug.Log("userstat stored: " + pCallback.m_eResult);
    }

    private void OnAchievementStored(Steamworks.UserAchievementStored_t pCallback)
    {
        Debug.Log("achievement stored: " + pCallback.m_rgchAchievementName);
    }

	private IEnumerator Start()
    {
        Screen.sleepTimeout = 200;


        // Resets the customizable shading texture to the base one on each menu load. SetPixels
        // needs both textures readable and of the same size, and Apply uploads the change.
        VariablePlayerShading.SetPixels(BasePlayerShading.GetPixels());
        VariablePlayerShading.Apply();
        Game.InitAllSingletons();
        Time.timeScale = 1;

        SettingsPanel.SetLitMaterials();
        currentObjects = StartFromModeSelect ? ModeSelectObjects : IntroObjects;
        currentState = StartFromModeSelect ? MenuState.ModeSelect : MenuState.Intro;
        // A start straight at mode select may show an ad at once, before the screen groups are
        // switched on.
        if (StartFromModeSelect)
            MaybeShowAds();

        foreach (var go in ModeSelectObjects)
        {
            go.SetActive(false);
        }

        foreach (var go in SettingsObjects)
        {
            go.SetActive(false);
        }

        foreach (var go in IntroObjects)
        {
            go.SetActive(false);
        }

        foreach (var go in ApparelObjects)
        {
            go.SetActive(false);
        }
        foreach (var go in CreditsObjects)
        {
            go.SetActive(false);
        }

        foreach (var go in currentObjects)
        {
            go.SetActive(true);
        }

        // The highscore prompt appears once the player's level from points is above 2 and
        // hasViewedHighscores is still 0.
        if (ProgressionManager.GetParagonLevelFromPoints(ProgressionManager.GetPoints()) > 2 && PlayerPrefs.GetInt("hasViewedHighscores", 0) == 0)
        {
            HighscorePrompt.SetActive(true);
        }

        // Music starts two frames later than the rest of the setup.
        yield return null;
        yield return null;
        
        MusicManagerPlus.StartMusic("Menu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    void Update()
    {
        
    }

    public void SetState(MenuState state)
    {

        currentState = state;

        foreach (var go in currentObjects)
        {
            go.SetActive(false);
        }

        // A state without a case keeps the previous group, which was just hidden and is shown
        // again below.
        switch (state)
        {
            case MenuState.Intro:
                currentObjects = IntroObjects;
                break;
            case MenuState.ModeSelect:
                currentObjects = ModeSelectObjects;
                break;
            case MenuState.Settings:
                currentObjects = SettingsObjects;
                break;
            case MenuState.Apparel:
                currentObjects = ApparelObjects;
                break;
            case MenuState.Credits:
                currentObjects = CreditsObjects;
                break;
            default:
                break;
        }

        foreach (var go in currentObjects)
        {
            go.SetActive(true);
        }

        if (state == MenuState.ModeSelect)
        {
            // Ads and the mode prompt wait for both the tutorial and a username; until then only
            // the username prompt is toggled.
            if (PlayerPrefs.GetInt("tutorialDone", 0) != 0 && PlayerPrefs.GetInt("userNameSet", 0) != 0)
            {
                MaybeShowAds();

                if (PlayerPrefs.GetInt("hasStartedSpecialMode", 0) == 0)
                {
                    SelectGameModePrompt.SetActive(true);
                }
            }
            else
            {
                if (PlayerPrefs.GetInt("userNameSet", 0) == 0)
                {
                    SetUsernamePrompt.SetActive(true);
                }
                else
                {
                    SetUsernamePrompt.SetActive(false);
                }
            }
        }

        if (state == MenuState.Intro)
        {
            if (PlayerPrefs.GetInt("tutorialDone", 0) != 0 && PlayerPrefs.GetInt("lookedAtApparel", 0) == 0)
            {
                ApparelPrompt.SetActive(true);
            }
            else
            {
                ApparelPrompt.SetActive(false);
            }
        }

        if (state == MenuState.Apparel)
        {
            // The flow counter is sent only on the first visit, because the flag set below stops
            // it afterwards; the plain counter is sent on every visit.
            if (PlayerPrefs.GetInt("lookedAtApparel", 0) == 0)
            {
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.enteredCustomizeMenu:1|c");
            }
            RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".enteredCustomizeMenu:1|c");
            PlayerPrefs.SetInt("lookedAtApparel", 1);
        }
    }

    public void MaybeShowAds()
    {
        // The counter is raised before the check, so the 6th, 12th and 18th calls, and so on, can
        // show the purchase prompt. Such a call returns without an interstitial.
        PlayerPrefs.SetInt("adshow", PlayerPrefs.GetInt("adshow") + 1);

        if (ShouldShowPurchasePrompt())
        {
            PurchasePopup.Open();
            RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".shownPurchasePrompt:1|c", echo : false);
            return;
        }
        
        // hasShownAds is per instance, so there is at most one interstitial per menu load. Owning
        // the no-ads product, the all-modes product or seven or more modes suppresses it.
        if (!hasShownAds 
            && !BRAVAFENStoreWrapper.OwnsProduct(BRAVAFENProduct.EXTRA_NOADS)
            && !BRAVAFENStoreWrapper.OwnsProduct(BRAVAFENProduct.ALL_GAME_MODES)
            && BRAVAFENStoreWrapper.OwnedGameModes() < 7)
        {
            adShownTime = Time.time;
            hasShownAds = true;
            
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);

            TurnOffAdsButton.SetActive(true);
        }
    }

    private bool ShouldShowPurchasePrompt()
    {
        if (PlayerPrefs.GetInt("hasCompleted30Sec", 0) == 0)
            return false;

        if (PlayerPrefs.GetInt("adshow") % 6 != 0)
            return false;

        if (PlayerPrefs.GetInt("dontShowPurchasePromptAgain", 0) != 0)
            return false;

        // Seven or more owned modes end the prompt, the same limit the interstitial uses.
        if (BRAVAFENStoreWrapper.OwnedGameModes() > 6)
            return false;

        return true;
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            TimeTier.SessionStarted();
        }
        else
        {
            // Example: with an ad shown at 50 s, focus lost at 58 s counts as closedAfterAd, while
            // focus lost at 61 s counts as closedFromMenu.
            if (adShownTime > Time.time - 10)
            {
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".sessionEnds." + TimeTier.GetTimeTier() + ".closedAfterAd:1|c", echo : false);
            }
            else
            {
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".sessionEnds." + TimeTier.GetTimeTier() + ".closedFromMenu:1|c", echo: false);
            }
        }
    }

    public void SetChangeDelay(float time)
    {
        // Read by WaitForStateChange only after its first frame wait, so a delay set later in the
        // same frame as ChangeStateDelayed still applies.
        curDelay = time;
    }

    /// <summary>
    /// The target state is stored at once, so a later call before the wait ends still counts,
    /// though only the first coroutine runs, and sets the state last stored.
    /// </summary>
    public void ChangeStateDelayed(int stateIndex)
    {
        MenuState newState = (MenuState)stateIndex;
        currentState = newState;
        if (isChangingState)
            return;
        isChangingState = true;
        quitDelay = 1.75f;
        StartCoroutine(WaitForStateChange(newState));
    }
    
    private IEnumerator WaitForStateChange(MenuState state)
    {
        // The one-frame wait lets SetChangeDelay and further ChangeStateDelayed calls from the
        // same input land first.
        yield return null;

        yield return new WaitForSeconds(curDelay);

        SetState(currentState);
        isChangingState = false;
    }

    public void RemoveAds()
    {
        PurchasePopup.Open(BRAVAFENProduct.EXTRA_NOADS, OnAdsRemoved);
    }

    private void OnAdsRemoved(BRAVAFENProduct product, bool success)
    {
        // A failed or cancelled purchase leaves the ads button visible.
        if (!success) 
            return;

        RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".removedAds:1|c");
        PlayerPrefs.SetInt(BRAVAFENProduct.EXTRA_NOADS + "_purchased", 1);
        TurnOffAdsButton.SetActive(false);
    }
}

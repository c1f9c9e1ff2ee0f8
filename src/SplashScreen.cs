/*
 * Runs once at startup. It logs launch counters: first launch, one daily-active count per calendar
 * day, and retention on days 1, 3, 7 and 30 after first launch. It then starts the store wrapper
 * and sets up interstitial ads unless the no-ads or all-game-modes product is owned. Finally it
 * loads the main menu, or the main scene in tutorial mode if the tutorial is unfinished.
 */
using System;
using System.Collections;
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
    public GameObject Chartboost;
    public SpriteRenderer SweetLogo;
    float firstLogoDelay = 1.75f;

    AsyncOperation loadMainMenu;

    /// <summary>
    /// Returns a fixed fallback date when parsing fails, so a missing or damaged key reads as a day
    /// other than today.
    /// </summary>
    static DateTime ParseDate(string value)
    {
        DateTime date;
        return DateTime.TryParse(value, out date) ? date : new DateTime(1989, 10, 22, 19, 25, 46);
    }

    void Start()
    {
        if (PlayerPrefs.GetInt("hasStartedGame", 0) == 0)
        {
            PlayerPrefs.SetInt("hasStartedGame", 1);
            RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.firstLaunch:1|c",true);
            PlayerPrefs.SetString("firstLaunchDate", DateTime.Now.ToString());

        }

        // Compares whole days only, so the daily and retention counters fire at most once per
        // calendar day.
        DateTime lastDate = ParseDate(PlayerPrefs.GetString("lastDay", "10/22/1989 7:25:46 PM")).Date;
        if (lastDate != DateTime.Now.Date)
        {
            RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".dailyActiveUse:1|c", true);
            PlayerPrefs.SetString("lastDay", DateTime.Now.ToString());

            DateTime firstDate = ParseDate(PlayerPrefs.GetString("firstLaunchDate", "10/22/1989 7:25:46 PM")).Date;
            // For example, a first launch three days before today gives 3 and sends the day-three
            // counter; other gaps send nothing.
            int difference = Mathf.Abs((firstDate.Date - DateTime.Now.Date).Days);
            if (difference == 1)
            {
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".retention.dayOne:1|c", true);
            }
            else if (difference == 3)
            {
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".retention.dayThree:1|c", true);
            }
            else if (difference == 7)
            {
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".retention.daySeven:1|c", true);
            }
            else if (difference == 30)
            {
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".retention.dayThirty:1|c", true);
            }            
        }

        BRAVAFENStoreWrapper.Init();
        RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".startedGame:1|c",true);
        
        if (!BRAVAFENStoreWrapper.OwnsProduct(BRAVAFENProduct.EXTRA_NOADS) && !BRAVAFENStoreWrapper.OwnsProduct(BRAVAFENProduct.ALL_GAME_MODES))
        {
            Instantiate(Chartboost);
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        }
        
        // Until tutorialDone is set, the game enters tutorial mode in MainScene instead of the
        // menu.
        if (PlayerPrefs.GetInt("tutorialDone", 0) > 0)
        {
            loadMainMenu = Application.LoadLevelAsync("MainMenu");
        }
        else
        {
            GameSettings.SetMode(GameMode.Tutorial);
            loadMainMenu = Application.LoadLevelAsync("MainScene");
        }

        loadMainMenu.allowSceneActivation = false;

        SweetLogo.gameObject.SetActive(false);
        loadMainMenu.allowSceneActivation = true;
    }

    void Update()
    {

    }

    /// <summary>
    /// Counts down firstLogoDelay, fades the logo alpha at 1 per second while it stays active,
    /// waits one more second, then lets the loaded scene activate.
    /// </summary>
    IEnumerator StartStandalone()
    {
        while (firstLogoDelay > 0)
        {
            firstLogoDelay -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        Color newColor = SweetLogo.color;
        while (SweetLogo.color.a > 0 && SweetLogo.gameObject.activeSelf)
        {
            newColor.a = Mathf.Clamp(newColor.a - Time.deltaTime, 0, 1);

            SweetLogo.color = newColor;
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1f);

        loadMainMenu.allowSceneActivation = true;
    }

    void LoadMainMenu()
    {
        Application.LoadLevel("MainMenu");
    }
}

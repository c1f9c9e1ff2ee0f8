/*
 * Holds user options as static fields with defaults, loads them from PlayerPrefs and saves them
 * back under keys prefixed with s. Booleans are stored as 1 or 0 and read back as true for any
 * value above zero. FillFromPlayerPrefs also sets the skin selections and applies the frame rate.
 */
using UnityEngine;

public class Settings {
    public const int LoggingVersion = 1021;
    public const int BackendVersion = 11;
    public static bool TimerEnabled;
    public static bool JumpDirEnabled;
    public static bool ForceTutorial;
    public static bool DisableGhosts;
    public static bool EnableNotifications;

    public static bool UseLights = true;

    public static float Volume = 0.7f;
    /// <summary>
    /// The field starts at 1, but a load with no saved value gives 0.7.
    /// </summary>
    public static float MusicVolume = 1f;
    public static bool CameraShakesEnabled = true;
    public static int TargetFrameRate = 60;
    public static int MaxCameraShakesAtOnce = 8;

    public static void FillFromPlayerPrefs() {
        Volume = PlayerPrefs.GetFloat("sVolume", 0.7f);
        MusicVolume = PlayerPrefs.GetFloat("sMusicVolume", 0.7f);
        // With no saved value, shakes load as off even though the field starts true.
        CameraShakesEnabled = PlayerPrefs.GetInt("sCameraShakesEnabled", 0) > 0;
        TimerEnabled = PlayerPrefs.GetInt("sTimerEnabled", 1) > 0;
        TargetFrameRate = PlayerPrefs.GetInt("sTargetFrameRate", GetStandardFrameRateForTarget());
        JumpDirEnabled = PlayerPrefs.GetInt("sJumpDirEnabled", 1) > 0;
        // Reset on every load, even though SavePlayerPrefs writes it.
        ForceTutorial = false;
        UseLights = PlayerPrefs.GetInt("sUseLights", GetStandardLightSetting()) > 0;
        EnableNotifications = PlayerPrefs.GetInt("sEnableNotifications", 1) > 0;

        // SavePlayerPrefs doesn't write these two keys.
        SkinHandler.SelectedSuit = (SkinHandler.Suit)PlayerPrefs.GetInt("sSelectedSuit", 0);
        SkinHandler.SelectedRocket = (SkinHandler.Rocket)PlayerPrefs.GetInt("sSelectedRocket", 0);
        // The frame rate takes effect as soon as the settings load.
        UnityEngine.Application.targetFrameRate = TargetFrameRate;
    }

    public static void SavePlayerPrefs() {
        PlayerPrefs.SetFloat("sVolume", Volume);
        PlayerPrefs.SetFloat("sMusicVolume", MusicVolume);
        PlayerPrefs.SetInt("sCameraShakesEnabled", CameraShakesEnabled ? 1 : 0);
        PlayerPrefs.SetInt("sTimerEnabled", TimerEnabled ? 1 : 0);
        PlayerPrefs.SetInt("sTargetFrameRate", TargetFrameRate);
        PlayerPrefs.SetInt("sJumpDirEnabled", JumpDirEnabled ? 1 : 0);
        PlayerPrefs.SetInt("sForceTutorial", ForceTutorial ? 1 : 0);
        PlayerPrefs.SetInt("sUseLights", UseLights ? 1 : 0);
        PlayerPrefs.SetInt("sEnableNotifications", EnableNotifications ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static int GetStandardFrameRateForTarget() {
        return 60;
    }

    public static int GetStandardLightSetting() {
        // Returning 0 makes UseLights load as false when nothing is saved.
        return 0;
    }
}

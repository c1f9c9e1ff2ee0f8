/*
 * Maps a game mode to its localized display name and description, and keeps both in two static
 * strings. Whatever screen reads them sees the result of the most recent SetDescription call. Each
 * mode has a pair of keys looked up through LocalizationManager.GetString: "name_" plus a suffix
 * for the title, and "d_" plus the same suffix for the description. The class has no instance
 * state, and its constructor does nothing.
 */
using UnityEngine;

public class GameDescription
{
    /// <summary>
    /// Shared by all callers and null until SetDescription first assigns it; ModeDescription
    /// follows the same rule.
    /// </summary>
    public static string ModeName;
    public static string ModeDescription;

    public GameDescription()
    {
    }

    /// <summary>
    /// Each case overwrites both fields together, so a name and a description from different modes
    /// are never mixed. There is no default branch: a mode with no case here leaves both fields
    /// holding the previous mode's text, or null if none was set.
    /// </summary>
    public static void SetDescription(GameMode mode)
    {
        switch (mode)
        {
            // When adding a mode, add a case here with both keys. The key suffix is written by
            // hand and need not match the enum name, as OnlyCapsules and the secret modes show.
            case (GameMode.Tutorial) :
                ModeName = LocalizationManager.GetString("name_tutorial");
                ModeDescription = LocalizationManager.GetString("d_tutorial");
                break;
            case (GameMode.Easy):
                ModeName = LocalizationManager.GetString("name_easy");
                ModeDescription = LocalizationManager.GetString("d_easy");
                break;
            case (GameMode.Medium):
                ModeName = LocalizationManager.GetString("name_medium");
                ModeDescription = LocalizationManager.GetString("d_medium");
                break;
            case (GameMode.Hard):
                ModeName = LocalizationManager.GetString("name_hard");
                ModeDescription = LocalizationManager.GetString("d_hard");
                break;
            case (GameMode.Nightmare):
                ModeName = LocalizationManager.GetString("name_nightmare");
                ModeDescription = LocalizationManager.GetString("d_nightmare");
                break;
            case (GameMode.Doom):
                ModeName = LocalizationManager.GetString("name_doom");
                ModeDescription = LocalizationManager.GetString("d_doom");
                break;
            case (GameMode.FeverDream):
                ModeName = LocalizationManager.GetString("name_feverdream");
                ModeDescription = LocalizationManager.GetString("d_feverdream");
                break;
            case (GameMode.BoulderCade):
                ModeName = LocalizationManager.GetString("name_bouldercade");
                ModeDescription = LocalizationManager.GetString("d_bouldercade");
                break;
            case (GameMode.NoFlip):
                ModeName = LocalizationManager.GetString("name_noflip");
                ModeDescription = LocalizationManager.GetString("d_noflip");
                break;
            case (GameMode.LeapOfFaith):
                ModeName = LocalizationManager.GetString("name_leapoffaith");
                ModeDescription = LocalizationManager.GetString("d_leapoffaith");
                break;
            case (GameMode.Labyrinth):
                ModeName = LocalizationManager.GetString("name_labyrinth");
                ModeDescription = LocalizationManager.GetString("d_labyrinth");
                break;
            case (GameMode.NoMistakes):
                ModeName = LocalizationManager.GetString("name_nomistakes");
                ModeDescription = LocalizationManager.GetString("d_nomistakes");
                break;
            case (GameMode.ManyJumps):
                ModeName = LocalizationManager.GetString("name_manyjumps");
                ModeDescription = LocalizationManager.GetString("d_manyjumps");
                break;
            case (GameMode.DontTouchGround):
                ModeName = LocalizationManager.GetString("name_donttouchground");
                ModeDescription = LocalizationManager.GetString("d_donttouchground");
                break;
            case (GameMode.OneNode):
                ModeName = LocalizationManager.GetString("name_onenode");
                ModeDescription = LocalizationManager.GetString("d_onenode");
                break;
            case (GameMode.Zen):
                ModeName = LocalizationManager.GetString("name_zen");
                ModeDescription = LocalizationManager.GetString("d_zen");
                break;
            case (GameMode.OnlyCapsules):
                ModeName = LocalizationManager.GetString("name_only_capsules");
                ModeDescription = LocalizationManager.GetString("d_only_capsules");
                break;
            case (GameMode.Stress):
                ModeName = LocalizationManager.GetString("name_stress");
                ModeDescription = LocalizationManager.GetString("d_stress");
                break;
            // The secret modes are looked up under suffixes unrelated to their enum names, so
            // search the localization data by these keys, not by SecretA or SecretB.
            case (GameMode.SecretA) :
                ModeName = LocalizationManager.GetString("name_raymania");
                ModeDescription = LocalizationManager.GetString("d_raymania");
                break;
            case (GameMode.SecretB) :
                ModeName = LocalizationManager.GetString("name_wobblewobble");
                ModeDescription = LocalizationManager.GetString("d_wobblewobble");
                break;
            // SecretC assigns neither field, so after this call both still hold whatever the
            // previous SetDescription call stored.
            case (GameMode.SecretC) :
                break;
        }
    }
}

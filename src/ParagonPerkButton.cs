/*
 * Shows the paragon level computed from the player's points, and the name of the perk stored under
 * currentPerk, each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParagonPerkButton : MonoBehaviour {
    public Text NameText;
    public Text LevelText;

    void OnEnable() {
        LevelText.text = LocalizationManager.GetString("paragon_level") + ": " + ProgressionManager.GetParagonLevelFromPoints(ProgressionManager.GetPoints());
        ParagonPerk currentPerk = (ParagonPerk)PlayerPrefs.GetInt("currentPerk", 0);
        SetEquipedPerk(currentPerk);
    }

    public void SetEquipedPerk(ParagonPerk perk) {
        // None has its own localized label, while other perks get their localization key from
        // ProgressionManager.
        if (perk == ParagonPerk.None) {
            NameText.text = LocalizationManager.GetString("none");
            return;
        }
        NameText.text = LocalizationManager.GetString(ProgressionManager.GetLocForPerk(perk));
    }
}

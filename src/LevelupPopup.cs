/*
 * Popup for a reached level. Show activates it, counts the event and fills the texts from the
 * perk, whose integer value doubles as the level number. Equip and Close both end by playing the
 * close animation, then hide the object after 0.8 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelupPopup : MonoBehaviour
{
    public Animator Anim;

    public ParagonPerk Perk;

    public Text LevelUpText;
    public Text PerkTitle;
    public Text PerkDescription;
    
    public void Show(ParagonPerk perk)
    {
        gameObject.SetActive(true);
        Perk = perk;
        RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".levelups.reachedLevel" + (int)perk + ":1|c");
        string perkAsString = ProgressionManager.GetLocForPerk(perk);
        LevelUpText.text = LocalizationManager.GetString("reached_level") + (int)perk;
        PerkTitle.text = LocalizationManager.GetString(perkAsString);
        PerkDescription.text = LocalizationManager.GetString(perkAsString + "_d");
    }

    public void Close()
    {
        // Buttons are disabled first so a second tap during the closing animation cannot equip or
        // close again.
        foreach (var button in GetComponentsInChildren<Button>())
        {
            button.interactable = false;
        }
        Anim.Play("levelup close");
        StartCoroutine(DoClose());
    }
    
    private IEnumerator DoClose()
    {
        // Needs an AudioListener in the scene to place the sound.
        AudioManager.PlaySound("Menu Click Accept", FindObjectOfType<AudioListener>().transform.position, 0, 0, false, 2);
        yield return new WaitForSeconds(0.8f);
        gameObject.SetActive(false);
    }

    public void Equip()
    {
        ProgressionManager.Equip(Perk);
        Close();
    }
}

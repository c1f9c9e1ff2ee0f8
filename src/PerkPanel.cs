/*
 * Builds one button per perk, locking those above the player's paragon level, and reveals them one
 * by one. Clicking a button outlines it, equips the perk and shows its description. Close
 * refreshes the equipped-perk button, plays the exit animation and destroys the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PerkPanel : MonoBehaviour
{
    public GameObject ButtonPrefab;
    public Animator Anim;
    public Transform Grid;
    public Text DescriptionText;
    public ParagonPerkButton Btn;
    List<GameObject> buttons = new List<GameObject>();

    public void Show()
    {
        ButtonPrefab.SetActive(false);
        gameObject.SetActive(true);
        AudioManager.PlaySound("Menu Click Accept", transform.position, 0, 0.5f);

        int points = ProgressionManager.GetPoints();
        int level = ProgressionManager.GetParagonLevelFromPoints(points);

        // Starts at enum value 1, so perk i sits at button index i − 1 and unlocks at paragon
        // level i or higher.
        for (int i = 1; i < System.Enum.GetValues(typeof(ParagonPerk)).Length; i++)
        {
            ParagonPerk perk = ((ParagonPerk)i);
            GameObject button = Instantiate(ButtonPrefab);
            bool enabled = level >= i;
            string text = enabled ? LocalizationManager.GetString(ProgressionManager.GetLocForPerk(perk)) : LocalizationManager.GetString("unlocks_at_level") + i;

            button.SetActive(true);
            button.GetComponentInChildren<Text>().text = text;

            foreach (Outline outline in button.GetComponentsInChildren<Outline>())
                outline.enabled = false;

            if (enabled)
            {
                Button b = button.GetComponentInChildren<Button>();
                // Copies the loop index so each listener keeps its own perk value.
                int ind = i;
                b.onClick.AddListener(() =>
                {
                    ButtonPressed(ind, button);
                });
            }
            else
            {
                button.GetComponentInChildren<Button>().interactable = false;
            }

            button.transform.SetParent(Grid);
            button.transform.localScale = Vector3.one;
            // Kept hidden here; EnableButtons reveals the buttons 0.05 s apart after a 0.15 s
            // wait.
            button.SetActive(false);
            buttons.Add(button);
        }

        // Turns the stored perk into a button index; a stored 0 gives −1, which matches no button,
        // so nothing is preselected.
        int currentPerk = PlayerPrefs.GetInt("currentPerk", 0) - 1;
        StartCoroutine(EnableButtons(currentPerk));
    }

    public void Close()
    {
        Btn.SetEquipedPerk((ParagonPerk)PlayerPrefs.GetInt("currentPerk"));

        AudioManager.PlaySound("Menu Back", Camera.main.transform.position, 0, 0.5f);
        Anim.Play("perkpanel out");
        StartCoroutine(DisableButtons());
    }

    IEnumerator EnableButtons(int indexToLoad)
    {
        yield return new WaitForSeconds(0.15f);
        for (int i = 0; i < buttons.Count; i++)
        {
            GameObject button = buttons[i];
            button.SetActive(true);
            AudioManager.PlaySound("countup", 0, 0, 0.5f);
            if (indexToLoad == i)
            {
                // Passes first = true so the initial selection does not play the click sound.
                ButtonPressed(indexToLoad + 1, button, true);
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Buttons are destroyed after 0.1 s and the panel is disabled 0.2 s later, giving the
    /// "perkpanel out" animation time to play.
    /// </summary>
    IEnumerator DisableButtons()
    {
        yield return new WaitForSeconds(0.1f);
        foreach (GameObject button in buttons)
            Destroy(button);
        buttons.Clear();
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the outlines on every button before outlining the chosen one, so only one appears
    /// selected; the description key is the perk's key plus "_d".
    /// </summary>
    public void ButtonPressed(int index, GameObject button, bool first = false)
    {
        if (!first)
            AudioManager.PlaySound("Menu Click Accept", FindObjectOfType<AudioListener>().transform.position, 0, 0, false, 2);

        foreach (GameObject b in buttons)
        {
            foreach (Outline outline in b.GetComponentsInChildren<Outline>())
                outline.enabled = false;
        }

        foreach (Outline outline in button.GetComponentsInChildren<Outline>())
            outline.enabled = true;

        ProgressionManager.Equip((ParagonPerk)index);
        string loc = ProgressionManager.GetLocForPerk((ParagonPerk)index);
        DescriptionText.text = LocalizationManager.GetString(loc + "_d");
    }
}

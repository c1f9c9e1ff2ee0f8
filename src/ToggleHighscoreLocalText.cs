/*
 * On enable or when SetText is called, shows the localized label for whichever scores view is not
 * showing: "local_scores" while highscores are shown, otherwise "HIGHSCORES".
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleHighscoreLocalText : MonoBehaviour
{
    public Text MyText;

    void OnEnable()
    {
        SetText();
    }

    public void SetText()
    {
        string toLocalize = ModeSelectCube.ShowingHighscores ? "local_scores" : "HIGHSCORES";
        MyText.text = LocalizationManager.GetString(toLocalize);
    }
}

/*
 * Treats the text entered in the editor as a localization key and replaces it with the localized
 * string during play, before the base Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SweetText : UnityEngine.UI.Text
{
    protected override void Awake()
    {
        if (Application.isPlaying)
            text = LocalizationManager.GetString(text);

        base.Awake();
    }
}

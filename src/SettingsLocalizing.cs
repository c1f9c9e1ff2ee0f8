/*
 * Sets each settings-screen label to the localized string that LocalizationManager returns for a
 * fixed key, once, when Unity calls Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsLocalizing : MonoBehaviour {

	public Text Title, Sound, Music, TargetFPS, IngameTimer, Lights, CameraShakes, BoostDirectionPrompt, EnterName, Notifications;
	
	// Use this for initialization
	public void Start () {
		// If a label is left unassigned in the inspector, it throws here and the labels after it
		// stay unset.
		Title.text = LocalizationManager.GetString ("settings");
		Sound.text = LocalizationManager.GetString ("sound");
		Music.text = LocalizationManager.GetString ("music");
		TargetFPS.text = LocalizationManager.GetString ("target_fps");
		IngameTimer.text = LocalizationManager.GetString ("ingame_timer");
		Lights.text = LocalizationManager.GetString ("use_lights");
		CameraShakes.text = LocalizationManager.GetString ("camera_shakes");
		BoostDirectionPrompt.text = LocalizationManager.GetString ("boost_dir_prompt");
		EnterName.text = LocalizationManager.GetString ("enter_name");
		Notifications.text = LocalizationManager.GetString ("notifications");
	}
}

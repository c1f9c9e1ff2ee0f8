/*
 * Fades in and sets up shared singletons on load; picking a mode forces the tutorial until
 * "tutorialDone" is set, then fades out and loads "MainScene".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour 
{
	void Awake ()
	{
		FadeManager.FadeIn (0.2f);
		Game.InitAllSingletons ();
	}

	public void SelectModeAndPlay (int mode)
	{
		GhostPlayer.TempRecordingGameMode = GameMode.None;
		GameMode newMode = (GameMode)mode;

		if(PlayerPrefs.GetInt("tutorialDone", 0) < 1)
		{
			GameSettings.SetMode (GameMode.Tutorial);
		}
		else
		{
			GameSettings.SetMode (newMode);
		}

		StartCoroutine (LoadMainScene ());
	}

	private IEnumerator LoadMainScene ()
	{
		// Ignored while a fade is running, although the mode has already been set.
		if(FadeManager.IsFading) yield break;
		FadeManager.FadeOut (0.5f, false);
		while (FadeManager.IsFading) yield return null;
		
		Application.LoadLevel ("MainScene");
	}

}

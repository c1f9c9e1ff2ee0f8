/*
 * Runs the end-of-run screen. Open logs the death type, sets the labels and starts DoOpen, which
 * waits for the beat-friend popup to close and then counts the score up. Outside the tutorial it
 * also adds progression points and shows them on a panel, or on a popup when a level is gained.
 * Retry and ReturnToMainMenu act only once per Open, and a static retry count is logged and reset
 * on return to the menu or on loss of focus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndGameCanvas : MonoBehaviour
{
	public Text DescriptionText;
	public Text TimeText;
	public Text SurvivalTimeText;
	public EndGameParagonPanel ProgressionPanel;
	public EndGameParagonPanel ProgressionPopup;
	public Text ReturnText;
	public Text RetryText;

	/// <summary>
	/// Static, so it keeps counting across the scene reloads started by Retry until LogRetries
	/// resets it.
	/// </summary>
	private static int retries = 0;

	/// <summary>
	/// Reset by Open, so only the first button press after each Open loads a scene.
	/// </summary>
	private bool isInteracted = false;

	public void Open(string deathString, float score, bool newRecord, int metres)
	{
		isInteracted = false;

		int number;
		string loggedDeathString = deathString;
		// Drops one trailing digit for logging, e.g. "fall2" is logged as "fall", while the full
		// key is still used to look up the description text.
		loggedDeathString = int.TryParse(loggedDeathString[loggedDeathString.Length-1].ToString(),out number) ?  loggedDeathString.Remove(deathString.Length-1) : loggedDeathString;
		
		RealTimeTcpLogger.TrySend("bravafen."+Settings.LoggingVersion+".deathTypes."+loggedDeathString+":1|c");

		ReturnText.text = LocalizationManager.GetString(GameSettings.CurrentMode == GameMode.Tutorial ? "continue" : "return");
		RetryText.text = LocalizationManager.GetString("retry");

		if (GameSettings.CurrentMode == GameMode.Tutorial)
			RetryText.transform.parent.parent.gameObject.SetActive(false);


		gameObject.SetActive(true);

		DescriptionText.text = LocalizationManager.GetString(deathString);

		StartCoroutine(DoOpen(deathString, score, newRecord, metres));
	}

	private IEnumerator DoOpen(string deathString, float score, bool newRecord, int metres)
	{
		// Score counting waits until the beat-friend popup has closed.
		while(BeatFriendPopup.IsOpen)
		{
			yield return null;
		}

		StartCoroutine(CountUpScore(score, newRecord));

		SurvivalTimeText.text = LocalizationManager.GetString("survival_time");

		if (GameSettings.CurrentMode != GameMode.Tutorial)
		{
			float curModifier = ProgressionManager.GetParagonPointModifier(GameSettings.CurrentMode);
			float maxModifier = ProgressionManager.BaseParagonPointModifier(GameSettings.CurrentMode);

			// Points are metres times the current modifier, rounded up: 123 metres at 1.5 gives
			// 184.5, which becomes 185.
			int paragonPoints = Mathf.CeilToInt(metres * curModifier);

			int curPoints = ProgressionManager.GetPoints();

			// At the maximum level no points are added and no panel is shown.
			if (ProgressionManager.GetParagonLevelFromPoints(curPoints) == ProgressionManager.MaxLevel)
				yield break;

			ProgressionManager.PlayedGameMode(GameSettings.CurrentMode);

			bool newLevel = ProgressionManager.AddParagonPoints(paragonPoints);
			int newPoints = ProgressionManager.GetPoints();
			
			// AddParagonPoints reports whether a level was crossed, which picks the popup over the
			// panel.
			if (newLevel)
				ProgressionPopup.Show(metres, curModifier, curPoints, newPoints, maxModifier);
			else
				ProgressionPanel.Show(metres, curModifier, curPoints, newPoints, maxModifier);

			StartCoroutine(AchievementDelay(ProgressionManager.GetParagonLevelFromPoints(newPoints)));
		}
	}

	private IEnumerator AchievementDelay(int level)
	{
		yield return null;
	}

	void Update()
	{
	}

	private IEnumerator CountUpScore(float score, bool newRecord)
	{
		float t = 0;

		while(t < 1)
		{
			// Full score is reached after about 0.55 seconds; t may pass 1, but Mathf.Lerp clamps
			// it.
			t+= Time.deltaTime * 1.8f;
			double curScore = Mathf.Lerp(0, score, t);

			TimeText.text = string.Format("{0:0.00}", System.Math.Round(curScore,2));

			yield return null;
		}

		if(newRecord)
		{
			TimeText.transform.parent.GetComponent<Animator>().Play("Highlighted");
			SurvivalTimeText.text = LocalizationManager.GetString("new_record");
			AudioManager.PlaySound("new record", transform.position, -0.3f, 0.5f, true, 1f);
		}
	}

	public void Retry()
	{
		if(isInteracted) return;
		isInteracted = true;

		retries++;
		GetComponent<Animator>().SetTrigger("out");

		Game.FadeOutAndLoad(Application.loadedLevelName);
	}

	public void ReturnToMainMenu()
	{
		if(isInteracted) return;
		isInteracted = true;

		LogRetries();
		
		GetComponent<Animator>().SetTrigger("out");

		Game.FadeOutAndLoad("MainMenu");
	}

	private void OnApplicationFocus(bool focus)
	{
		if(focus) return;
		LogRetries();
	}

	private void LogRetries()
	{
		RealTimeTcpLogger.TrySend("bravafen."+Settings.LoggingVersion+".retries."+ GameSettings.CurrentMode +":"+retries+"|ms");
		// Reset so that the next log counts only new retries.
		retries = 0;
	}


}

/*
 * Animates a progression result. Show activates the panel and runs a coroutine that counts metres
 * and points up from the old total to the new one, refilling the level bar for each level and
 * playing a sound whenever the level changes. In the level-up variant, each new level opens a perk
 * popup and the count pauses until it closes, after which the close button appears. At the end,
 * the vitality bar and the modifier text slide to the mode's next modifier.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndGameParagonPanel : MonoBehaviour 
{
	public bool LevelUpVersion;
	public Text VerticalHeightText;
	public Text MetresText;
	public Text ModText;
	public Text AccumulatedText;
	public Image LevelupBar;
	public Image VitalityBar;
	public LevelupPopup LevelUpPopup;
	public GameObject CloseButton;

	public Animator Anim;

	public void Show(int metres, float curModifier, int curPoints, int newPoints, float maxModifier)
	{
		gameObject.SetActive(true);

		StartCoroutine(CountUpProgression(metres, curModifier, curPoints, newPoints, maxModifier));
	}

	private IEnumerator CountUpProgression(int metres, float curModifier, int fromPoints, int newPoints, float maxModifier)
	{
		// Overwritten further down before any yield, so this value is never shown.
		VitalityBar.fillAmount = Mathf.Lerp(0,maxModifier,curModifier-1);

		VerticalHeightText.text = LocalizationManager.GetString("vertical_height")+":";

		int curPoints = fromPoints;
		int level = ProgressionManager.GetParagonLevelFromPoints(curPoints);
		
		int from = ProgressionManager.GetPointsRequiredForLevel(level);
		int target = ProgressionManager.GetPointsRequiredForLevel(level+1);
		
		AccumulatedText.text = curPoints + "/" + target;
		LevelupBar.fillAmount = Mathf.InverseLerp(from, target, curPoints);
		MetresText.text = "0";
		
		ModText.text = string.Format("{0:0.00}", System.Math.Round(curModifier,2));
		// Maps the modifier range 1 to maxModifier+1 onto the bar, e.g. a modifier of 1.5 with a
		// maximum of 1 fills half.
		VitalityBar.fillAmount = Mathf.InverseLerp(1, maxModifier+1, curModifier);

		// The base duration assumes 900 points per second and is then banded: 3600 points gives 4,
		// which is above 3, so the count takes 2.5 seconds; under 450 points the duration is
		// raised to 0.5 seconds.
		float timeToMax = (newPoints - curPoints)/ 900f;
		
		if(timeToMax > 5)
		{
			timeToMax = 4;
		}
		else if(timeToMax > 4)
		{
			timeToMax = 3.5f;
		}
		else if(timeToMax > 3)
		{
			timeToMax = 2.5f;
		}
		else if(timeToMax > 2)
		{
			timeToMax = 1.5f;
		}
		else if(timeToMax < 0.5)
		{
			timeToMax = 0.5f;
		}

		float t = 0;
		
		yield return new WaitForSeconds(0.8f);
		
		while(t < 1)
		{	
			t += Time.deltaTime / timeToMax;

			AudioManager.PlaySound("countup", 0, 0, 0.4f);
			
			curPoints = Mathf.RoundToInt(Mathf.Lerp(fromPoints, newPoints, t));		
			
			int curMetres = Mathf.FloorToInt(Mathf.Lerp(0, metres, t));
			MetresText.text = "" + curMetres;

			int prevLevel = level;
			level = ProgressionManager.GetParagonLevelFromPoints(curPoints);
			
			from = ProgressionManager.GetPointsRequiredForLevel(level);
			// from and target follow the current level, so the bar starts again from empty after
			// each level change.
			target = ProgressionManager.GetPointsRequiredForLevel(level+1);

			LevelupBar.fillAmount = Mathf.InverseLerp(from, target, curPoints);
			
			AccumulatedText.text = curPoints + "/" + target;

			if (prevLevel != level)
			{
				AudioManager.PlaySound("new level", transform.position, -0.2f, 0.5f, true, 2f);

				if (LevelUpVersion)
					yield return StartCoroutine(WaitForLevelUpWindow(level));
			}

			yield return null;
		}

		if (LevelUpVersion)
		{
			CloseButton.SetActive(true);
		}

		float nextModifier = ProgressionManager.GetParagonPointModifier(GameSettings.CurrentMode);
		t = 0;

		if (curModifier > 0)
		{
			while(t < 1)
			{	
				t += Time.deltaTime * 1.25f;
				
				float mod = Mathf.Lerp(curModifier, nextModifier, t);
				
				AudioManager.PlaySound("countup", transform.position, -0.15f, 0, true, 0.4f);
				
				ModText.text = string.Format("{0:0.00}", System.Math.Round(mod,2));
				VitalityBar.fillAmount = Mathf.InverseLerp(1, maxModifier+1, mod);
				yield return null;
			}
		}
	}

	private IEnumerator WaitForLevelUpWindow(int levelReached)
	{
		// The number of the level reached is cast directly to a perk value.
		var perk = (ParagonPerk)levelReached;
		LevelUpPopup.Show(perk);
		// Polls until the popup's object is inactive.
		while(LevelUpPopup.gameObject.activeSelf)
		{
			yield return null;
		}
	}

	public void Close()
	{
		Anim.Play("progression popup out");
		// Stops a second press from starting another close during the 1.4 second wait.
		CloseButton.GetComponent<Button>().interactable = false;
		StartCoroutine(DoClose());

		AudioManager.PlaySound("Menu Back", Camera.main.transform.position, 0, 0.5f, false, 1f);
	}

	private IEnumerator DoClose()
	{
		yield return new WaitForSeconds(1.4f);
		gameObject.SetActive(false);
	}
}

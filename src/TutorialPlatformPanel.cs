/*
 * Runs a step-by-step tutorial in which input callbacks move a TutorialState through these stages:
 * jump, long jump, several airborne jumps, flip, airborne flip and two capsule-collection stages.
 * Each advance updates the tip text and plays a confirmation sound. JumpInput records the press
 * and lights the jump glows, StopJumpInput judges the jump stages on release, and FlipInput
 * handles the flip stages and routes capsule pickups to CollectedCapsule. Update fades the glows,
 * accumulates the stage timer that LogTime reports, and clears the airborne jump count. Finishing
 * the last capsule stage starts MakeHard, which leaves tutorial mode and raises difficulty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialPlatformPanel : MonoBehaviour {
	public List<Graphic> JumpGlows;
	public List<Graphic> FlipGlows;
	public CanvasGroup JumpCanvasGroup;
	public CanvasGroup FlipCanvasGroup;
	public Color FadedColor;

	public Text TipsText;


	/// <summary>
	/// Presses counted since the player was last surfaced, because Update zeroes it on every frame
	/// the player is surfaced.
	/// </summary>
	int jumps = 0;
	int totalJumps = 0;
	int airbornJumps = 0;
	int flips = 0;
	int airbornFlips = 0;
	int collectedCapsules = 0;
	bool isJumping = false;
	TutorialState curState = TutorialState.Jump;

	bool isPC = false;

	// Use this for initialization
	void Start () {
		isPC = !Application.isMobilePlatform;
		foreach(Graphic g in JumpGlows) {
			g.color = FadedColor;
		}
		foreach(Graphic g in FlipGlows) {
			g.color = FadedColor;
		}
		if (isPC) {
			TipsText.text = LocalizationManager.GetString("tutorial_jump_start");
		} else {
			TipsText.text = LocalizationManager.GetString("tutorial_jump_start_mobile");
		}
		FindObjectOfType<ThePool>().SetTutorialMode(true);
	}

	/// <summary>
	/// Seconds accumulated by Update since the previous LogTime call, which rounds it for the
	/// message and then resets it.
	/// </summary>
	float _timer = 0;
	void LogTime(string stateName)	{
		// The message is sent only while the tutorialDone preference is 0 or missing, but the
		// timer is reset either way.
		if (PlayerPrefs.GetInt("tutorialDone", 0) == 0) {
			RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".tutorialTimers." + stateName + ":" + Mathf.RoundToInt(_timer) + "|ms", true);
		}
		_timer = 0;
	}

	float jumpTime = 0;
	public void JumpInput() {
		if (Game.player.isDead || !gameObject.activeSelf) return;

		jumpTime = Time.time;
		isJumping = true;

		foreach(Graphic g in JumpGlows) {
			g.color = Color.white;
		}

		jumps++;
		totalJumps++;


	}

	public void StopJumpInput() {
		// A release counts only while the player is in a jump.
		if (!Game.player.jumping) return;
		if (Game.player.isDead || !gameObject.activeSelf) return;

		isJumping = false;

		if (curState == TutorialState.Jump) {
			// The first stage passes on the first release after any press.
			if (totalJumps > 0) {
				AudioManager.PlaySound("Menu Click Accept", transform.position, 0f, 0.5f, false, 1f);
				curState = TutorialState.JumpLong;
				LogTime("Start");
				if (isPC) {
					TipsText.text = LocalizationManager.GetFormattedString("tutorial_tip_jump_long", InputManager.JumpKey.ToString());
				} else {
					TipsText.text = LocalizationManager.GetFormattedString("tutorial_tip_jump_long", LocalizationManager.GetString("tutorial_left_side"));
				}
			}
		} else if (curState == TutorialState.JumpLong) {
			// A long jump needs the button held more than 0.6 s; a press at 10.0 released at 10.7
			// gives 0.7 and advances.
			if (Time.time - jumpTime > 0.6f) {
				LogTime("JumpLong");
				AudioManager.PlaySound("Menu Click Accept", transform.position, 0f, 0.5f, false, 1f);
				curState = TutorialState.JumpSeveralTimes;
				TipsText.text = LocalizationManager.GetString("tutorial_tip_jump_airborn");
			}
		} else if (curState == TutorialState.JumpSeveralTimes) {
			// This needs at least three presses counted since the player was last surfaced.
			if (jumps > 2) {

				LogTime("JumpSeveralTimes");
				AudioManager.PlaySound("Menu Click Accept", transform.position, 0f, 0.5f, false, 1f);
				curState = TutorialState.Flip;
				if (isPC) {
					TipsText.text = LocalizationManager.GetString("tutorial_flip_start");
				} else {
					TipsText.text = LocalizationManager.GetString("tutorial_flip_start_mobile");
				}
				this.GetComponentInParent<TutorialCanvas>().GoToFlipInput();
			}
		}
		
	}

	public void FlipInput() {
		if (Game.player.isDead || !gameObject.activeSelf) return;

		// FlipAirborn is checked before Flip, so the press that leaves Flip cannot also pass
		// FlipAirborn in the same call.
		if (curState == TutorialState.FlipAirborn) {
			if (!Game.player.isSurfaced) {
				airbornFlips++;
				// After the increment this always holds, so the first flip made off the surface
				// advances.
				if (airbornFlips > 0) {
					LogTime("FlipAirborn");
					AudioManager.PlaySound("Menu Click Accept", transform.position, 0f, 0.5f, false, 1f);
					// Assigning the callback replaces any earlier handler; capsule pickups count
					// only from here on.
					Game.player.OnCapsuleCollected = CollectedCapsule;
					TipsText.text = LocalizationManager.GetString("tutorial_tip_collect");
					curState = TutorialState.CollectCapsuleA;
				}
			}
		}

		if (curState == TutorialState.Flip) {
			flips++;
			if (flips > 0) {
				LogTime("Flip");
				AudioManager.PlaySound("Menu Click Accept", transform.position, 0f, 0.5f, false, 1f);
				TipsText.text = LocalizationManager.GetString("tutorial_tip_flip_airborn");
				curState = TutorialState.FlipAirborn;
			}
		}

		foreach(Graphic g in FlipGlows) {
			g.color = Color.white;
		}
	}
	public void CollectedCapsule() {
		if (curState == TutorialState.CollectCapsuleA) {
			collectedCapsules++;
			// The counter carries over between stages: stage A needs 9 capsules, and stage B needs
			// 10 more, for a total above 18.
			if (collectedCapsules > 8) {
				LogTime("CollectCapsuleA");
				AudioManager.PlaySound("Menu Click Accept", transform.position, 0f, 0.5f, false, 1f);
				TipsText.text = LocalizationManager.GetString("tutorial_tip_collect_b");
				curState = TutorialState.CollectCapsuleB;
			}
		} else if (curState == TutorialState.CollectCapsuleB) {
			collectedCapsules++;
			if (collectedCapsules > 18) {
				LogTime("CollectCapsuleB");
				AudioManager.PlaySound("Menu Click Accept", transform.position, 0f, 0.5f, false, 1f);
				TipsText.text = LocalizationManager.GetString("tutorial_tip_end");
				curState = TutorialState.End;
				StartCoroutine(MakeHard());
			}
		}
	}

	/// <summary>
	/// Waits 1.5 s after the end tip, then turns off tutorial mode and sets a harder speed,
	/// intensity, boulder rate and laser timing.
	/// </summary>
	IEnumerator MakeHard() {
		yield return new WaitForSeconds(1.5f);
		FindObjectOfType<ThePool>().SetTutorialMode(false);
		GameSettings.BasePoolSpeed = 30;
		Game.gameIntensity = 7;
		Game.gameIntensityLerp = 1;
		GameSettings.BaseMaxGameIntensity = 2.0f;
		// Moving the next spawn to the current time lets the boulder spawner fire at once instead
		// of waiting out its old schedule.
		OffScreenBoulderSpawner.Instance.nextSpawn = Time.time;
		OffScreenBoulderSpawner.Instance.rate = 0.7f;
		GameSettings.MinRandomLaserSeconds = 0.1f;
		GameSettings.RandomLaserSeconds = 0.6f;
		GameSettings.LaserEnemyBaseOccurance = 0.1f;
		Game.eventHandler.randomLaserSeconds = 0.4f;
		Game.eventHandler.RandomLaserEvent();
		Game.eventHandler.SideRayEvent();
	}

	// Update is called once per frame
	void Update () {
		_timer += Time.deltaTime;
		// Jump glows stay white while the button is held, but flip glows fade on every frame; at
		// 60 fps the factor 5 moves each colour about 8% toward FadedColor per frame.
		if (!isJumping) {
			foreach(Graphic g in JumpGlows) {
				g.color = Color.Lerp(g.color, FadedColor, Time.deltaTime * 5);
			}
		}
		foreach(Graphic g in FlipGlows) {
			g.color = Color.Lerp(g.color, FadedColor, Time.deltaTime * 3);
		}
		if (Game.player.isSurfaced) {
			jumps = 0;
		}
	}
}

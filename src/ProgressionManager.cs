using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Stores paragon points, levels, per-mode bonus modifiers and the equipped perk in PlayerPrefs.
/// </summary>
public class ProgressionManager {

	/// <summary>
	/// Must stay in step with GetPointsRequiredForLevel; 2999 points gives level 1 and 3000 gives
	/// level 2.
	/// </summary>
	public static int GetParagonLevelFromPoints(int points) {
        if (points < 1000) return 0;
        if (points < 3000) return 1;
        if (points < 8500) return 2;
        if (points < 20000) return 3;
        if (points < 35000) return 4;
        if (points < 55000) return 5;
        if (points < 100000) return 6;
        if (points < 180000) return 7;
        return MaxLevel;
    }

    /// <summary>
    /// Level returned for 180000 points or more.
    /// </summary>
    public const int MaxLevel = 8;

	/// <summary>
	/// Levels outside 1 to 8 return 0.
	/// </summary>
	public static int GetPointsRequiredForLevel(int level) {
        switch (level) {
            case 1: return 1000;
            case 2: return 3000;
            case 3: return 8500;
            case 4: return 20000;
            case 5: return 35000;
            case 6: return 55000;
            case 7: return 100000;
            case 8: return 180000;
            default: return 0;
        }
    }

	///<summary>
	/// Returns the paragon point modifier for the specified game mode, based on the 
	/// baseParagonPointMod and currentModifier.
	///</summary>
	public static float GetParagonPointModifier(GameMode mode) {
		// Result lies between 1 and 1 plus the base value; Hard at a full modifier gives 3.5,
		// rounded to two places.
		return 1 + (float)Math.Round(BaseParagonPointModifier(mode) * CurrentModifier(mode), 2);
	}

	///<summary>
	///
	/// Set this to follow the special rules
	///
	///   Baseline - 1.0x
	/// 
	/// Baseline
	///   Easy - 0.5
	///   Medium - 1.0
	///   Hard - 2.5
	///   Nightmare - 4.5
	///   Doom - 6.0 
	/// 
	/// Special rules
	///   Fever Dream - 3.0	
	///   Boulder Cade - 5.0
	///   Leap of Faith - 2.0
	///   I Said Jump - 1.5
	///   The Labyrinth - 1.5
	///   Only Capsules - 1.0
	///   No Flip - 2.5 		
	///   Zen - 2.0
	///   Secret A - 5.0
	///   Secret B - 3.0
	///   Don't Touch the Ground - 2.0
	///   No Mistakes - 3.0
	///   Small Little Thing - 1.0		
	///   Node Jammington - 3.0
	/// 
	///</summary>
	public static float BaseParagonPointModifier(GameMode mode) {
		// Modes not listed give 0, so the final multiplier is 1.
		switch(mode) {
			// Baseline variants
			case GameMode.Easy: return 0.5f;
			case GameMode.Medium: return 1f;
			case GameMode.Hard: return 2.5f;
			case GameMode.Nightmare: return 4.5f;
			case GameMode.Doom: return 6f;
			
			 //Special rules
			case GameMode.FeverDream: return 3f;
			case GameMode.BoulderCade: return 5f;
			case GameMode.LeapOfFaith: return 2f;
			case GameMode.ManyJumps: return 1.5f;
			case GameMode.Labyrinth: return 1.5f;
			case GameMode.OnlyCapsules: return 1f;
			case GameMode.NoFlip: return 2.5f;
			case GameMode.Zen: return 2f;
			case GameMode.SecretA: return 5f;
			case GameMode.SecretB: return 3f;
			case GameMode.DontTouchGround: return 2f;
			case GameMode.NoMistakes: return 3f;
			case GameMode.OneNode: return 1f;
			case GameMode.Stress: return 3f;
		}
		// Any mode missing from the switch lands here with no bonus.
		return 0;
	}
	
	///<summary>
	/// Retrieves the player perference for the specified game mode's
	/// paragon modifier and then offsets it by a certain amount
	/// based on their last play time. NOTE: If the last play time was not
	/// previously saved, we assume that the game mode was played long
	/// ago.
	///</summary>
	private static float CurrentModifier(GameMode mode) {
		
		// Get the player pref, default of 1.0 (1x modifier, we already
		// multiply the paragon multiplier in the equation by 0.5 by default)
		float paragon = PlayerPrefs.GetFloat(mode.ToString() + "_currentParagonMod", 1f );

		// Get the last played timestamp. We default to a date far away in 
		// the past. This may be a problem for people who like playing
		// The Labyrinth or if we have secret game modes
		DateTime lastPlayedAt = DateTime.Parse(PlayerPrefs.GetString(mode.ToString() + "_vitalityModTime", "10/22/1989 7:25:46 PM"), CultureInfo.InvariantCulture);
		
		// Calculate the offset
		float offset = 0f;

		// If the difference is > a day, add a full day of points back
		// otherwise, just add back the number of seconds of the day passed.
		if((DateTime.Now - lastPlayedAt).Days > 1) {
			// Days counts whole days, so this branch needs at least two full days; between one and
			// two days the InverseLerp branch already yields 1.
			offset = 1;
		}
		else {
			// Fraction of a day since last play, clamped to 0..1; 12 hours gives 0.5.
			offset = Mathf.InverseLerp(0, 60*60*24, Mathf.FloorToInt((float)(DateTime.Now - lastPlayedAt).TotalSeconds));
		}

		// Finally, add them together and return
		return Mathf.Clamp(paragon + offset, 0, 1);
	}

	/// <summary>
	/// Repeats CurrentModifier's refill rule; both must change together.
	/// </summary>
	public static int GetTimeToRefill(GameMode mode) {

		// Get the player pref, default of 1.0 (1x modifier, we already
		// multiply the paragon multiplier in the equation by 0.5 by default)
		float paragon = PlayerPrefs.GetFloat(mode.ToString() + "_currentParagonMod", 1f );

		// Get the last played timestamp. We default to a date far away in 
		// the past. This may be a problem for people who like playing
		// The Labyrinth or if we have secret game modes
		DateTime lastPlayedAt = DateTime.Parse(PlayerPrefs.GetString(mode.ToString() + "_vitalityModTime", "10/22/1989 7:25:46 PM"), CultureInfo.InvariantCulture);
		
		// Calculate the offset
		float offset = 0f;

		// If the difference is > a day, add a full day of points back
		// otherwise, just add back the number of seconds of the day passed.
		if((DateTime.Now - lastPlayedAt).Days > 1) {
			offset = 1;
		}
		else {
			offset = Mathf.InverseLerp(0, 60*60*24, Mathf.FloorToInt((float)(DateTime.Now - lastPlayedAt).TotalSeconds));
		}

		// Determine the number of seconds until the modifier is full again
		return Mathf.CeilToInt(Mathf.Lerp(86400, 0, paragon + offset));
	}

	public static void PlayedGameMode(GameMode mode) {

		// Retrieve the current modifier. This takes into account
		// the amount of time passed since last play (saved in vitalityModTime)
		float modifier = CurrentModifier(mode);

		// Having just played this game mode, we set down the new
		// time. We then decrease the paragon modifier as long as it doesn't
		// go below 0 (remember, we've already done CurrentModifer in our
		// return).
		modifier = Mathf.Clamp(Mathf.Lerp(modifier, 0, 0.2f), 0, Mathf.Max(0, modifier - 0.1f));

		// Update the play time
		PlayerPrefs.SetString(mode.ToString() + "_vitalityModTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
		
		// Save the new paragon modifier.
		PlayerPrefs.SetFloat(mode.ToString() + "_currentParagonMod", modifier);

		// Reads the values just saved, so the prefs must be written first.
		NotificationHandler.ScheduleRefillNotification(GetTimeToRefill(mode));
	}



	/// <summary>
	/// Returns true only when this addition raises the level.
	/// </summary>
	public static bool AddParagonPoints(int points) {
		var paragonPoints = PlayerPrefs.GetInt("paragonPoints", 0);

		var curLevel = ProgressionManager.GetParagonLevelFromPoints(paragonPoints);
		
		paragonPoints += points;

		var newLevel = ProgressionManager.GetParagonLevelFromPoints(paragonPoints);

		PlayerPrefs.SetInt("paragonPoints", paragonPoints);

		return curLevel < newLevel;
	}

	public static int GetPoints() {
		return PlayerPrefs.GetInt("paragonPoints", 0);
	}

	/// <summary>
	/// Unknown perks yield an empty key.
	/// </summary>
	public static string GetLocForPerk(ParagonPerk p) {
		switch(p) {
			
			case ParagonPerk.CapsuleBonus: 
				return "capsule_perk";
			case ParagonPerk.FallSpeed: 
				return "fallspeed_perk";
			case ParagonPerk.ExplosionDelay: 
				return "explosiontime_perk";
			case ParagonPerk.ChangeDirSpeed: 
				return "changedir_perk";	
			case ParagonPerk.JumpAngle: 	
				return "jumpangle_perk";	
			case ParagonPerk.BoostTime: 	
				return "boosttime_perk";	
			case ParagonPerk.GameSpeed: 	
				return "gamespeed_perk";	
			case ParagonPerk.RunSpeed: 
				return "runspeed_perk";	
		}

		return string.Empty;
	}

	public static void Equip(ParagonPerk perk) {
		PlayerPrefs.SetInt("currentPerk", (int)perk);
		RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".equippedPerk" + perk + ":1|c", true);
	}

}

/*
 * Replays a saved run as a ghost on the same seed. Start picks the recording of the last run when
 * it is from the current mode and seed, and otherwise the stored recording for the mode. If none
 * fits, it switches itself off. It applies the recorded suit, rocket and perk, then gives the
 * event array to Playback, which drives the Jump, Flip and Land overrides. Outside view mode the
 * ghost stays invisible until its first jump or flip, except in OneNode. OnGhostFileLoaded swaps
 * in a new recording, restarts the ghost and seeks playback to the current game time.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

// ReSharper disable once CheckNamespace
public class GhostPlayer : BasePlayer {

	public static GameMode TempRecordingGameMode = GameMode.None;
	public static bool ViewMode;

	public static GhostPlayer MainGhost;

	public static float TempRecordingCurrentScore;

	public static string TempRecording;

	public UnityEngine.Object[] TurnOffUnlessViewMode;

	private void Start()
	{
		MainGhost = this;
		string recording;
		// The recording from the last death is used only when it was made in this mode and on this
		// seed; otherwise the stored one is read.
		if (TempRecordingGameMode == GameSettings.CurrentMode && !string.IsNullOrEmpty(TempRecording))
		{
			recording = TempRecording;
			var jobj = JObject.Parse(recording);
			if (jobj.Value<int>("seed") != Game.Seed)
				recording = OFCIO.GetLocalRecording(GameSettings.CurrentMode.ToString());
		}
		else
		{
			recording = OFCIO.GetLocalRecording(GameSettings.CurrentMode.ToString());
		}
		// The string "null" counts as no recording; the ghost setting hides it only outside view
		// mode.
		if (recording == "null" || Settings.DisableGhosts && !ViewMode)
		{
			gameObject.SetActive(false);
			return;
		}
		var obj = JObject.Parse(recording);
		if (obj.Value<int>("seed") != Game.Seed)
		{
			// Kept, only switched off, so that a ghost file loaded later can still start it.
			gameObject.SetActive(false);
			return;
		}
		if (obj["perk"] != null)
			CurrentPerk = (ParagonPerk) obj.Value<int>("perk");
		var suitInt = obj.Value<int>("suit");
		var rocketInt = obj.Value<int>("rocket");
		SetApparel((SkinHandler.Suit) suitInt, (SkinHandler.Rocket) rocketInt, ViewMode);
		GetComponent<Playback>().Init(obj.Value<JArray>("recording"));

		base.Start();
		if (ViewMode)
		{
			// In view mode the ghost stands in for the local player, which destroys itself in that
			// mode.
			isLocalPlayer = true;
			Game.player = this;
		}
		else
		{
			foreach (var o in TurnOffUnlessViewMode)
			{
				Destroy(o);
			}
			// Renderers stay off here until Jump or Flip calls TurnOnRenderer.
			if (GameSettings.CurrentMode != GameMode.OneNode)
			{
				SuitRenderer.enabled = false;
				RocketMesh.renderer.enabled = false;
			}
		}
	}

    public void SetStartRecordingIndex() {
        var currentTime = Game.timer;
        // A timer of 2.5 s at a 0.02 s fixed step gives 125 steps, so playback seeks to step 125.
        var timesteps = Mathf.FloorToInt(currentTime/Time.fixedDeltaTime);
        GetComponent<Playback>().SetTimestep(timesteps);
    }

    public override void Land(Node n, float normalizedParam, float acceleration, float landLerp, float landValue, Vector2 up,
		JObject debugObject)
	{
		if (n.spline)
			n.spline.gameObject.SetActive(true);
		base.Land(n, normalizedParam, acceleration, landLerp, landValue, up, debugObject);
	}

	public override void Jump(Vector2 jumpAngle) {
		TurnOnRenderer();
		base.Jump(jumpAngle);
	}

	private void TurnOnRenderer() {
		if(!SuitRenderer.enabled) {
			SuitRenderer.enabled = true;
			RocketMesh.renderer.enabled = true;
		}
	}

	public override void Flip(bool flipDirectly = false) {
		TurnOnRenderer();
		base.Flip(flipDirectly);
	}

	/// <summary>
	/// Start is run again on the existing ghost, switched on again if Start had switched it off, so
	/// the newly loaded file takes effect without respawning it.
	/// </summary>
	public static void OnGhostFileLoaded(string ghostFile, bool compressed = true)
	{
		if(compressed) ghostFile = OFCIO.Uncompress(ghostFile);
		TempRecording = ghostFile;
		if(MainGhost != null) {
			MainGhost.gameObject.SetActive(true);
			MainGhost.Start();
            MainGhost.SetStartRecordingIndex();
		}
	}
}

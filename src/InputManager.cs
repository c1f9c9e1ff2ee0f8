/*
 * Reads player input from touches and from rebindable keys and turns it into jump, stop-jump and
 * flip calls on the player. The key bindings are static, read lazily from PlayerPrefs and written
 * back whenever either one is set. If a tutorial canvas is registered, it may block an input or be
 * told about it first.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static KeyCode flipKey;
	private static KeyCode jumpKey;
	public static KeyCode FlipKey {
		get { 
			// KeyCode.None is treated as "not loaded yet", which triggers reading the saved bindings
			// on first access.
			if (flipKey == KeyCode.None)
				LoadFromPlayerPrefs ();

			return flipKey;
		}
		set { 
			flipKey = value; 
			SaveToPlayerPrefs ();
		}
	}
	
	public static KeyCode JumpKey {
		get { 
			if (jumpKey == KeyCode.None)
				LoadFromPlayerPrefs ();

			return jumpKey;
		}
		set { 
			jumpKey = value; 
			SaveToPlayerPrefs ();
		}
	}

	private static KeyCode[] ValidKeys = new KeyCode[] {KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftControl, KeyCode.RightControl, 
		KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Space};

	public LocalPlayer player;
	public int jumpFingerID;

	TutorialCanvas tutorialCanvas;

	void Start ()
	{
		if (!player)
			player = GameObject.Find ("Player").GetComponent<LocalPlayer> ();
	}

	static void LoadFromPlayerPrefs ()
	{
		// Z and X are the defaults when nothing has been saved.
		flipKey = (KeyCode)PlayerPrefs.GetInt ("flipKey", (int)KeyCode.Z);
		jumpKey = (KeyCode)PlayerPrefs.GetInt ("jumpKey", (int)KeyCode.X);
	}

	static void SaveToPlayerPrefs ()
	{
		// Setting either key writes both bindings.
		PlayerPrefs.SetInt ("flipKey", (int)flipKey);
		PlayerPrefs.SetInt ("jumpKey", (int)jumpKey);
	}

	/// <summary>
	/// Accepts the keys A–Z and Keypad0–KeypadEquals, plus the listed modifier and arrow keys.
	/// </summary>
	public static bool IsValidInput (KeyCode key)
	{
		if (key >= KeyCode.A && key <= KeyCode.Z)
			return true;

		if (key >= KeyCode.Keypad0 && key <= KeyCode.KeypadEquals)
			return true;

		foreach (KeyCode k in ValidKeys) {
			if (key == k)
				return true;
		}

		// KeyCode.None is turned down without a log message.
		if (key != KeyCode.None)
			Debug.Log ("invalid input: " + key + " " + (int)key);
		return false;
	}

	void Update ()
	{
		if (GhostPlayer.ViewMode)
			return;

		// While the player is dead, input is still handled during a fade.
		if (Game.player.isDead && !FadeManager.IsFading)
			return;

		// A touch that begins on the left half while the player is active starts a jump and
		// records its finger; any other new touch flips. Lifting the recorded finger ends the
		// jump.
		foreach (Touch t in Input.touches) {

			if(t.phase == TouchPhase.Began) {
				if (t.position.x < Screen.width * 0.5d && player.gameObject.activeSelf) {			
					JumpInput();
					jumpFingerID = t.fingerId;	
				}
				else {			
					Flip();
	            }
			}
			else if (t.phase == TouchPhase.Ended && t.fingerId == jumpFingerID && player.gameObject.activeSelf)
				StopJumpInput();
		}

		// The PC build plays with the bound keys.
		if (Input.GetKeyDown (JumpKey) && player.gameObject.activeSelf)
			JumpInput ();
		else if (Input.GetKeyUp (JumpKey) && player.gameObject.activeSelf)
			StopJumpInput ();
		if (Input.GetKeyDown (FlipKey))
			Flip ();
	}
	
	public void JumpInput ()
	{
		// While the tutorial waits for a specific input other than several boosts, the jump is
		// swallowed; otherwise the tutorial is told before the player.
		if (tutorialCanvas) {
			if (tutorialCanvas.CurrentWaitingMode != InputWaitingMode.None
                  && tutorialCanvas.CurrentWaitingMode != InputWaitingMode.WaitingForSeveralBoost)
				return;

			tutorialCanvas.JumpInput ();
		}
		player.JumpInput ();
	}

	void StopJumpInput ()
	{		
		player.StopJump ();
	}
	
	public void Flip ()
	{
		if (tutorialCanvas) {
			// A flip passes only when the tutorial waits for nothing. In NoFlip mode the tutorial
			// is still told, but the player does not flip.
			if (tutorialCanvas.CurrentWaitingMode != InputWaitingMode.None)
				return;

			tutorialCanvas.FlipInput ();
		}
		if(GameSettings.CurrentMode != GameMode.NoFlip)			
			player.Flip(false);
	}

	/// <summary>
	/// The same canvas is handed to the player.
	/// </summary>
	public void RegisterTutorialCanvas (TutorialCanvas canvas)
	{
		this.tutorialCanvas = canvas;
		Game.player.tutorialCanvas = canvas;		
	}
}

/*
 * Connects the settings screen's controls to the static Settings values and to the audio, input,
 * auth and store helpers. OnEnable loads the current values into the sliders, toggles and labels,
 * and each callback writes its change straight back, except the typed user name, which waits in
 * tempUserName until Save. Key rebinding has two steps: SetControls shows PressButton, and Update
 * takes the next valid key.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour {

    public Slider AudioSlider, MusicSlider, FrameRateSlider;
    public Toggle ShakeToggle, TimerToggle, JumpDirToggle, LightToggle, NotificationToggle;
    public GameObject RestorePuchasesIOSButton;
    public Text DefaultNameText, VersionAndUserID, JumpButton, FlipButton;
    public GameObject NameField, ResolutionPanel, PressButton;
    public Text ResolutionText;
    public Toggle WindowedToggle;
    private Resolution[] resolutions;
    private int selectedResolution;

    public Material[] ingameMats;

    private string tempUserName;
    private bool controlInputIsJump;

    public Text FrameRateText;

    private float lastSound;

    public void SetLitMaterials () {
        // Assigns the lit or unlit MatCap shader, chosen by Settings.UseLights, to every material
        // in ingameMats.
        Shader shader = Shader.Find(Settings.UseLights ? "MatCap/Vertex/Textured Lit" : "MatCap/Vertex/Textured Multiply");

        foreach (Material m in ingameMats) {
            m.shader = shader;
        }
    }

	
	// Update is called once per frame
	void Update () {
		if (PressButton.activeSelf && Input.anyKeyDown) {
			// Takes the first KeyCode, in enum order, that is held this frame; if none is held the
			// result is KeyCode.None, and an input that InputManager rejects leaves PressButton
			// open to wait for another key.
			var key = System.Array.Find((KeyCode[])System.Enum.GetValues(typeof(KeyCode)), Input.GetKey);
			if (InputManager.IsValidInput(key)) {
				if (controlInputIsJump) InputManager.JumpKey = key; else InputManager.FlipKey = key;
				JumpButton.text = InputManager.JumpKey.ToString();
				FlipButton.text = InputManager.FlipKey.ToString();
				PressButton.SetActive(false);
			}
		}
	}

    void OnEnable () {
        lastSound = Time.time + 0.1f;
        resolutions = Screen.resolutions;
        JumpButton.text = InputManager.JumpKey.ToString();
        FlipButton.text = InputManager.FlipKey.ToString();

        // OpenGL ES 2.0 devices hide the whole row holding the lights toggle.
        if (SystemInfo.graphicsDeviceVersion.Contains("ES 2.0")) {
            LightToggle.transform.parent.gameObject.SetActive(false);
        }

        AudioSlider.value = Settings.Volume;
		MusicSlider.value = Settings.MusicVolume;
		FrameRateSlider.value = Settings.TargetFrameRate;
        ShakeToggle.isOn = Settings.CameraShakesEnabled;
        TimerToggle.isOn = Settings.TimerEnabled;
        JumpDirToggle.isOn = Settings.JumpDirEnabled;
        LightToggle.isOn = Settings.UseLights;
        NotificationToggle.isOn = Settings.EnableNotifications;

        FrameRateText.text = Settings.TargetFrameRate + "";
        VersionAndUserID.text = "BACKEND VERSION: 1.0." + Settings.BackendVersion + " USER ID: " + BRAVAFENAuthWizard.Instance.UserId;
        DefaultNameText.text = BRAVAFENAuthWizard.Instance.UserName;
        // Clearing the pending name keeps a name typed on an earlier visit from being saved unless
        // it is edited again.
        tempUserName = string.Empty;
    }

    public void ToggleNotifications (bool on) {
        Settings.EnableNotifications = on;
        if (!on) {
            NotificationHandler.CancelRefillNotification();
        }
    }

    public void SetMusic(float vol)
    {
        MusicManagerPlus.UpdateVolume(vol);
    }

    public void OnNameChange (string s) {
        tempUserName = s;
    }

    public void SetAudio(float vol)
    {
        AudioManager.UpdateVolume(vol);
    }

    public void ToggleTimer (bool on) {
        Settings.TimerEnabled = on;
    }

    public void ToggleCameraShake(bool on)
    {
        Settings.CameraShakesEnabled = on;
    }

    public void ToggleLights (bool on) {
        Settings.UseLights = on;
        SetLitMaterials ();
    }

    public void ToggleJumpDir(bool on)
    {
        Settings.JumpDirEnabled = on;
    }

    public void ToggleWindowed(bool on)
    {
    }

    /// <summary>
    /// Pressing either control button while the prompt is open closes it and leaves both bindings
    /// unchanged.
    /// </summary>
    public void SetControls (bool jump) {
        if (PressButton.activeSelf) {
            PressButton.SetActive(false);
        } else {
            controlInputIsJump = jump;
            PressButton.SetActive(true);
        }
    }

    public void SetResolution(bool right)
    {
        if (right)
        {
            selectedResolution++;
        }
        else
        {
            selectedResolution--;
        }

        // selectedResolution keeps its index when the panel is re-enabled; with three resolutions,
        // stepping right from index 2 gives 3, which is clamped back to 2.
        selectedResolution = Mathf.Clamp(selectedResolution, 0, resolutions.Length - 1);

        ResolutionText.text = resolutions[selectedResolution].width + "x" + resolutions[selectedResolution].height;
    }

    public void SetResolution()
    {
        Screen.SetResolution(resolutions[selectedResolution].width, resolutions[selectedResolution].height, !WindowedToggle.isOn);
        Debug.Log("windowed? "+WindowedToggle.isOn);
    }

    public void SetApplicationFrameRate(float frameRate) 
    {
        // The slider's float is rounded, so 59.6 becomes 60, and that rounded value is what goes
        // into Settings.
        Application.targetFrameRate = Mathf.RoundToInt(frameRate);
        Settings.TargetFrameRate = Application.targetFrameRate;
        FrameRateText.text = frameRate + "";
    }

    public void RestorePurchases()
    {
		BRAVAFENStoreWrapper.RestorePurchases();
    }

    public void Save () {
        // The userNameSet flag lets the setUserName counter be sent only the first time a name is
        // saved on this device.
        if (tempUserName != string.Empty) {
            if(PlayerPrefs.GetInt("userNameSet", 0) == 0){
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.setUserName:1|c", true);
            }
            PlayerPrefs.SetInt("userNameSet", 1);

            BRAVAFENAuthWizard.Instance.SetUserName(tempUserName);
        }

        Settings.SavePlayerPrefs ();
    }

    public void SoundExample () {
        // Allows at most one preview per half second; OnEnable sets lastSound 0.1s ahead, so
        // enabling at t=10 blocks calls until t passes 10.6.
        if (lastSound > Time.time - 0.5)
            return;

        lastSound = Time.time;

        AudioManager.PlaySound("Menu Access Denied", transform.position, 0, 0.5f, false, 1);
    }
}

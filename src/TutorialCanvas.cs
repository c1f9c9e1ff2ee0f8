/*
 * Runs the tutorial overlay and its input prompts. On mobile it simply shows the mobile panel and
 * forwards jump and flip calls to it. On PC it slows time to a stop, waits for the player to press
 * a key, and binds that key as the jump key and then the flip key, rejecting invalid keys with a
 * message and a sound. CurrentWaitingMode is the state shared between the slow-down coroutine and
 * Update. When the player dies, the tutorial is marked done and the game switches to PlayAfterDone
 * mode; skipping it instead loads the main menu.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class TutorialCanvas : MonoBehaviour
{
    public GameObject SkipButton;
    public static GameMode PlayAfterDone;
    public TutorialPlatformPanel MobilePanel;
    public TutorialPlatformPanel PcPanel;

    private TutorialPlatformPanel curPanel;
    public InputWaitingMode CurrentWaitingMode;
    private bool isLoadingMenu;
    public GameObject InvalidButtonPressText;

    private void Start()
    {
        // The skip button starts visible only on mobile; on PC it appears after a valid jump key
        // is bound.
        this.SkipButton.SetActive(Application.isMobilePlatform);
        Game.Instance.Input.RegisterTutorialCanvas(this);
        this.MobilePanel.gameObject.SetActive(false);
        this.PcPanel.gameObject.SetActive(false);
        if (Application.isMobilePlatform)
        {
            this.curPanel = this.MobilePanel;
            this.curPanel.gameObject.SetActive(true);
        }
        else
        {
            // TimingDown keeps Update from accepting keys during the 1.5-second lead-in, before
            // the boost prompt appears.
            this.CurrentWaitingMode = InputWaitingMode.TimingDown;
            this.curPanel = this.PcPanel;
            StartCoroutine(this.TimeDownToNextInput(InputWaitingMode.WaitingForBoost));
        }
    }

    /// <summary>
    /// Shows the prompt, enters the given waiting mode and eases Time.timeScale from
    /// GameSettings.TimeScale down to 0.01. If Update leaves that mode first, the loop exits early;
    /// otherwise time freezes at 0.
    /// </summary>
    private IEnumerator TimeDownToNextInput(InputWaitingMode mode = InputWaitingMode.WaitingForBoost)
    {
        yield return new WaitForSeconds(1.5f);
        curPanel.gameObject.SetActive(true);
        this.CurrentWaitingMode = mode;
        float t = 0.0f;
        while (t < 1f)
        {
            // Time.deltaTime is already scaled by timeScale, so dividing by it keeps the ramp on
            // roughly real time, at about 1/2.1 ≈ 0.48 seconds.
            t += Time.deltaTime * 2.1f / Time.timeScale;
            yield return null;
            // The mode check comes after the yield, so a key accepted during the frame stops the
            // ramp before it can lower timeScale again.
            if (this.CurrentWaitingMode != mode)
            {
                break;
            }
            Time.timeScale = Mathf.Lerp(GameSettings.TimeScale, 0.01f, t);
        }
        if (this.CurrentWaitingMode != mode)
        {
            GameSettings.TimeScale = GameSettings.TimeScale;
        }
        else
        {
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// On PC, the flip prompt repeats the same slow-down, now waiting for the flip key. On mobile
    /// this call does nothing.
    /// </summary>
    public void GoToFlipInput()
    {
        if (!Application.isMobilePlatform)
        {
            this.CurrentWaitingMode = InputWaitingMode.TimingDown;
            StartCoroutine(this.TimeDownToNextInput(InputWaitingMode.WaitingForFlip));
        }
    }

    /// <summary>
    /// These forwards need Start to have picked curPanel first.
    /// </summary>
    public void JumpInput()
    {
        this.curPanel.JumpInput();
    }

    public void StopJumpInput()
    {
        this.curPanel.StopJumpInput();
    }

    public void FlipInput()
    {
        this.curPanel.FlipInput();
    }

    /// <summary>
    /// The skip event is logged only the first time the tutorial is finished or skipped, and the
    /// flag is set afterwards.
    /// </summary>
    public void LoadNext()
    {
        if (PlayerPrefs.GetInt("tutorialDone", 0) == 0)
        {
            RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.tutorialSkipped:1|c", true);
        }
        PlayerPrefs.SetInt("tutorialDone", 1);
        StartCoroutine(this.LoadMenu());
    }

    /// <summary>
    /// The isLoadingMenu flag makes repeated skips start only one load.
    /// </summary>
    private IEnumerator LoadMenu()
    {
        if (isLoadingMenu)
        {
            yield break;
        }
        isLoadingMenu = true;
        yield return new WaitForSeconds(0.7f);
        Game.FadeOutAndLoad("MainMenu");
    }

    public void Update()
    {
        if (this.CurrentWaitingMode == InputWaitingMode.WaitingForBoost)
        {
            if (Input.anyKeyDown)
            {
                // Takes the first KeyCode, in enum order, that is currently held; FirstOrDefault
                // gives KeyCode.None when none is.
                var keyCode = ((KeyCode[]) Enum.GetValues(typeof (KeyCode))).FirstOrDefault(Input.GetKey);
                if (InputManager.IsValidInput(keyCode))
                {
                    // Restores normal time before moving the player, so the jump plays at full
                    // speed.
                    Time.timeScale = GameSettings.TimeScale;
                    InputManager.JumpKey = keyCode;
                    this.CurrentWaitingMode = InputWaitingMode.None;
                    Game.Instance.Input.JumpInput();
                    // WaitingForSeveralBoost is not handled in Update, so further keys are ignored
                    // until GoToFlipInput starts the flip prompt.
                    this.CurrentWaitingMode = InputWaitingMode.WaitingForSeveralBoost;
                    this.InvalidButtonPressText.SetActive(false);
                    this.SkipButton.SetActive(true);
                }
                else
                {
                    this.InvalidButtonPressText.SetActive(true);
                    AudioManager.PlaySound("Menu Access Denied", 0f, 0.5f, 1f);
                }
            }
        }
        else if (this.CurrentWaitingMode == InputWaitingMode.WaitingForFlip && Input.anyKeyDown)
        {
            var keyCode = ((KeyCode[]) Enum.GetValues(typeof (KeyCode))).FirstOrDefault(Input.GetKey);
            // The flip key must also differ from the jump key just bound; otherwise the press
            // counts as invalid.
            if (InputManager.IsValidInput(keyCode) && keyCode != InputManager.JumpKey)
            {
                Time.timeScale = GameSettings.TimeScale;
                InputManager.FlipKey = keyCode;
                this.CurrentWaitingMode = InputWaitingMode.None;
                Game.Instance.Input.Flip();
                this.InvalidButtonPressText.SetActive(false);
            }
            else
            {
                this.InvalidButtonPressText.SetActive(true);
                AudioManager.PlaySound("Menu Access Denied", 0f, 0.5f, 1f);
            }
        }
        // This check runs in every mode. The player's death ends the tutorial, and deactivating
        // the object stops further Updates.
        if (Game.player.isDead)
        {
            gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("tutorialDone", 0) == 0)
            {
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.tutorialDone:1|c", true);
            }
            PlayerPrefs.SetInt("tutorialDone", 1);

            // MaxCameraDistance is saved before SetMode and written back after it. A fresh random
            // seed from 0 to 31415925 is picked for the next game.
            var d = GameSettings.MaxCameraDistance;
            Game.Seed = UnityEngine.Random.Range(0, 31415926);
            GameSettings.SetMode(PlayAfterDone);
            GameSettings.MaxCameraDistance = d;
        }
    }
}

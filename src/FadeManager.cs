/*
 * Keeps one persistent full-screen overlay, created from the FadeManager resource on first use. It
 * fades the screen to black with optional tip text and a loading icon, fades back from black, or
 * flashes white. The static IsFading flag serializes fades, since each coroutine waits until the
 * running one ends. fadeOutsWaiting keeps the object active when a fade-in ends with a fade-out
 * still queued. The static alpha tracks how visible the scene is, from 0 when black to 1 when
 * clear.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour {
    public static float alpha = 1f;
    public Text TipText;

    public static FadeManager Instance;
    public static bool IsFading;
    public Image fadePlane;
    public GameObject LoadingDoneButton;
    public bool WaitingForButton;
    public GameObject LoadingIcon;
    private bool isGlowing;
    private int fadeOutsWaiting;

    void Start() {
        DontDestroyOnLoad(gameObject);
    }

    public static void Init() {
        if (Instance != null) {
            return;
        }
        Instance = ((GameObject)Instantiate(Resources.Load("FadeManager"))).GetComponent<FadeManager>();
    }

    void Update() {
        if (isGlowing) {
            if (!IsFading) {
                fadePlane.color = Color.Lerp(fadePlane.color, Color.clear, Time.deltaTime * 3f);
            }

            // A flash gives way as soon as a fade starts, and the object is hidden only when no
            // fade is running.
            if (fadePlane.color.a < 0.01 || IsFading) {
                isGlowing = false;
                if (!IsFading) {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public void Glow() {
        gameObject.SetActive(true);
        isGlowing = true;
        fadePlane.color = Color.white;
    }

    public static void FadeIn(float time) {
        if (Instance == null) {
            Init();
        }

        Instance.gameObject.SetActive(true);
        Instance.StartCoroutine(Instance.DoFadeIn(time));
    }

    public static void FadeOut(float time, bool tipText = false) {
        if (Instance == null) {
            Init();
        }

        Instance.gameObject.SetActive(true);
        Instance.StartCoroutine(Instance.DoFadeOut(time, tipText));
    }

    public IEnumerator DoFadeIn(float time) {
        // With the raycaster off, the overlay no longer blocks clicks; a fade-out turns it back
        // on.
        GetComponent<GraphicRaycaster>().enabled = false;
        float t = 0f;
        while (IsFading) {
            yield return null;
        }

        IsFading = true;

        while (t < 1f) {
            // Dividing by timeScale makes the fade last time real seconds at any time scale; for
            // example, 0.5 at timeScale 0.8 still takes 0.5 seconds.
            t += Time.deltaTime / Time.timeScale / time;
            fadePlane.color = Color.Lerp(Color.black, Color.clear, t);
            TipText.color = Color.Lerp(TipText.color, Color.clear, t);
            alpha = t;
            yield return null;
        }

        fadePlane.color = Color.clear;
        IsFading = false;
        // Deactivating after fade-in also stops this object's Update and coroutines, so it stays
        // active while a fade-out waits for this fade to end.
        if (fadeOutsWaiting == 0) {
            gameObject.SetActive(false);
        }
    }

    public IEnumerator DoFadeOut(float time, bool tipText = false) {
        GetComponent<GraphicRaycaster>().enabled = true;
        // Hides any leftover icon; with tip text, the icon reappears after 0.75 seconds.
        LoadingIcon.SetActive(false);
        if (tipText) {
            StartCoroutine(SetLoadingIcon());
        }

        float t = 0f;
        if (tipText) {
            if (GhostPlayer.ViewMode) {
                TipText.text = LocalizationManager.GetString("tooltip_demo");
            } else {
                TipText.text = GetTooltipText();
            }
        } else {
            TipText.text = string.Empty;
        }

        TipText.color = Color.clear;
        fadeOutsWaiting++;
        while (IsFading) {
            yield return null;
        }
        fadeOutsWaiting--;

        IsFading = true;

        while (t < 1f) {
            t += Time.deltaTime / Time.timeScale / time;
            fadePlane.color = Color.Lerp(Color.clear, Color.black, t);
            // Tip text starts showing at t = 0.3 and is fully white from about t = 0.63.
            TipText.color = Color.Lerp(Color.clear, Color.white, (t - 0.3f) * 3f);
            alpha = 1f - t;
            yield return null;
        }
        fadePlane.color = Color.black;
        IsFading = false;
    }

    private IEnumerator SetLoadingIcon() {
        yield return new WaitForSeconds(0.75f);
        LoadingIcon.SetActive(true);
    }

    public void SetButton() {
        // Shows the continue button in place of the loading icon; ButtonPressed hides it and
        // clears WaitingForButton.
        WaitingForButton = true;
        LoadingDoneButton.SetActive(true);
        LoadingIcon.SetActive(false);
    }

    public void ButtonPressed() {
        LoadingDoneButton.SetActive(false);
        WaitingForButton = false;
    }

    private string GetTooltipText() {
        // The counter is stored in PlayerPrefs and grows on every call. The first five loading
        // screens get fixed tips, and later ones get a random tooltip_1 to tooltip_12, since Range
        // excludes its upper int bound.
        int tooltipIndex = PlayerPrefs.GetInt("tooltipIndex", 0);
        PlayerPrefs.SetInt("tooltipIndex", tooltipIndex + 1);
        switch (tooltipIndex) {
            case 0:
                return LocalizationManager.GetString("tooltip_flow_1");
            case 1:
                return LocalizationManager.GetString("tooltip_flow_2");
            case 2:
                return LocalizationManager.GetString("tooltip_8");
            case 3:
                return LocalizationManager.GetString("tooltip_9");
            case 4:
                return LocalizationManager.GetString("tooltip_9");
            default:
                int index = UnityEngine.Random.Range(1, 13);
                return LocalizationManager.GetString("tooltip_" + index);
        }
    }
}

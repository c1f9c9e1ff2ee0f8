/*
 * One row of the highscore board: Init copies a score record into the row's texts and keeps its
 * id, seed and score. The row's buttons then start a replay or a challenge against that record
 * through the parent canvas. First-time flags in PlayerPrefs link Challenge and SetAsLast: the
 * prompts SetAsLast shows appear only until the player first challenges or views from a row.
 * FacebookImage turns a downloaded texture into a sprite for an image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighscorePanelEntry : MonoBehaviour
{
    public ModeSelectCanvas ParentCanvas;
    public long HighscoreId;
    public int Seed;
    public Text Number;
    public Text UserID;
    public Text Score;
    private float score;
    public GameObject IsLocalPlayer;
    public Image FacebookImage;
    public GameObject ViewPrompt;
    public GameObject ChallengePrompt;
    public GameObject ChallengeButton;

    private FacebookImage fbImage;

    private bool _isFacebook;

    
    public void Challenge()
    {
        // View sets GhostPlayer.ViewMode before calling here, so one method counts both views and
        // challenges. Tapping the player's own row outside view mode counts neither but still
        // starts the challenge.
        if (GhostPlayer.ViewMode)
        {
            RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".highscoreViews:1|c");
            if (PlayerPrefs.GetInt("hasViewedGlobal", 0) == 0)
            {
                PlayerPrefs.SetInt("hasViewedGlobal", 1);
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.viewedFromHighscore:1|c");
            }
        }
        else if (!IsLocalPlayer.activeSelf)
        {
            RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".highscoreChallenges:1|c");
            if (PlayerPrefs.GetInt("hasChallengedGlobal", 0) == 0)
            {
                PlayerPrefs.SetInt("hasChallengedGlobal", 1);
                RealTimeTcpLogger.TrySend("bravafen." + Settings.LoggingVersion + ".flow.challengedFromHighscore:1|c");
            }
        }
        ParentCanvas.Challenge(HighscoreId, Seed);
        GhostPlayer.TempRecordingCurrentScore = score;
    }

    public void View()
    {
        GhostPlayer.ViewMode = true;
        Challenge();
    }

    public void Init(int number, GlobalHighscores.HighscoreContainer highscoreContainer, bool isFacebook = false, bool ownsGameMode = true)
    {
        // The own-row marker is never shown in a friends list, even on the player's own row.
        IsLocalPlayer.SetActive(highscoreContainer.UserId == BRAVAFENAuthWizard.Instance.UserId && !isFacebook);
        _isFacebook = isFacebook;
        score = (float)highscoreContainer.Score;
        Score.text = highscoreContainer.Score + string.Empty;
        Number.text = number + ":";

        if (isFacebook)
        {
            UserID.text = FriendsWrapper.GetUsernameFromId(highscoreContainer.UserId);
        }
        else
        {
            // A record with an empty username is shown as "lasthuman" followed by its user id.
            UserID.text = highscoreContainer.Username != string.Empty ? highscoreContainer.Username : "lasthuman" +highscoreContainer.UserId;
        }
        
        HighscoreId = highscoreContainer.HighscoreId;
        Seed = highscoreContainer.Seed;
        FacebookImage.gameObject.SetActive(false);
        
        // Rows for a mode the player does not own hide the challenge button; nothing here shows it
        // again.
        if (!ownsGameMode)
            ChallengeButton.SetActive(false);
    }

    public float GetScore()
    {
        return score;
    }

    public void SetAsLast()
    {
        if (PlayerPrefs.GetInt("hasChallengedGlobal", 0) == 0)
        {
            ChallengePrompt.SetActive(true);
        }
        if (PlayerPrefs.GetInt("hasViewedGlobal", 0) == 0)
        {
            ViewPrompt.SetActive(true);
        }
    }
}

public class FacebookImage
{
    public Image MyImage;
    public long Id;

    public void Load()
    {
        if (FriendsWrapper.DownloadedImages.ContainsKey(Id))
        {
            SetTexture(FriendsWrapper.DownloadedImages[Id]);
        }
        else
        {
            DownloadTexture();
        }
    }

    public void SetTexture(Texture2D tex)
    {
        // Uses the whole texture, a bottom-left pivot, 200 pixels per unit and an extrude of 5.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 200, 5);
        MyImage.sprite = sprite;
    }

    private void DownloadTexture()
    {
    }
}

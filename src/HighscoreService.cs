/*
 * Wraps the highscore backend: each call builds a POST request to the auth wizard's endpoint plus
 * the "highscore/" path and an action name, and names a static callback for the reply. Request
 * bodies usually carry the auth token and the backend version. Callbacks that handle a reply
 * return early when no response arrived, then parse the JSON and pass the results to
 * GlobalHighscores, GhostPlayer or FriendsWrapper. Loading the local user's scores for all modes
 * also reconciles them: any mode whose stored local score beats the server copy is uploaded again.
 */
using System.Collections;
using UnityEngine;
using HTTP;
using Newtonsoft.Json.Linq;

public class HighscoreService
{
    /// <summary>
    /// Shared path segment: every request URL here is endpoint + this + an action name ending in a
    /// slash.
    /// </summary>
    private static string baseUrl = "highscore/";

    /// <summary>
    /// GameMode.None, the default, fetches every mode at once and routes to the reconciling
    /// callback; any other mode fetches only that one.
    /// </summary>
    public static void GetLocalUserHighscore(GameMode gameMode = GameMode.None)
    {
        if (gameMode != GameMode.None)
        {
            Hashtable bodyData = new Hashtable();
            bodyData.Add("Token", BRAVAFENAuthWizard.Instance.AuthToken);
            bodyData.Add("GameMode", (int) gameMode);
            bodyData.Add("GameVersion", Settings.BackendVersion);

            Request req = new Request("POST", BRAVAFENAuthWizard.Endpoint + baseUrl + "GetUserHighscoreByGameMode/", bodyData);
            // Each request here allows two retries before it gives up.
            req.maximumRetryCount = 2;
            req.Send(OnLocalUserHighscoreLoadedFromGameMode, 3000);
        }
        else
        {
            // This body is the auth wizard's token JSON rather than a table, so no mode or version
            // is sent.
            Request req = new Request("POST", BRAVAFENAuthWizard.Endpoint + baseUrl + "GetUserHighscores/", BRAVAFENAuthWizard.Instance.TokenJSON);
            req.maximumRetryCount = 2;
            req.Send(OnLocalUserHighscoresLoaded, 3000);
        }
    }

    /// <summary>
    /// Only logs the raw reply; nothing is stored or forwarded.
    /// </summary>
    public static void OnLocalUserHighscoreLoadedFromGameMode(Request request)
    {
        if (request.response == null)
            return;
        Debug.Log(request.response.Text);
    }

    public static void OnLocalUserHighscoresLoaded(Request request)
    {
        if (request.response == null)
            return;

        // Expects a "Highscore" array whose entries each hold an integer Score and GameMode.
        JObject highscoreResonse = JObject.Parse(request.response.Text);

        foreach (JToken highscore in highscoreResonse.Value<JArray>("Highscore"))
        {
            int scoreInServer = highscore.Value<int>("Score");

            // Local scores are floats scaled by 100 and floored to match the integer server score.
            // For example, a local 12.5 becomes 1250, so a server score of 1200 triggers a
            // re-upload.
            if (scoreInServer < Mathf.FloorToInt(LocalHighscores.HighScores[(GameMode) highscore.Value<int>("GameMode")] * 100))
            {
                GameMode gameMode = (GameMode) highscore.Value<int>("GameMode");
                Debug.Log("Late Upload");
                // The seed comes from PlayerPrefs under "<mode>_highscoreSeed", and the mode's
                // compressed local recording is sent as the ghost.
                UploadNewHighscore(gameMode, PlayerPrefs.GetInt(gameMode.ToString() + "_highscoreSeed"), Mathf.FloorToInt(LocalHighscores.HighScores[gameMode] * 100), (OFCIO.GetLocalRecordingCompressed(gameMode.ToString())));
            }
        }
    }

    /// <summary>
    /// There is no all-modes variant here: None only logs an error and sends nothing.
    /// </summary>
    public static void GetGlobalHighscore(GameMode gameMode = GameMode.None)
    {
        if (gameMode != GameMode.None)
        {
            Hashtable bodyData = new Hashtable();
            bodyData.Add("Token", BRAVAFENAuthWizard.Instance.AuthToken);
            bodyData.Add("GameMode", (int) gameMode);
            bodyData.Add("GameVersion", Settings.BackendVersion);

            Request req = new Request("POST", BRAVAFENAuthWizard.Endpoint + baseUrl + "GetAllHighscoreByGameMode/", bodyData);
            req.maximumRetryCount = 2;
            req.Send(OnGlobalHighscoresLoadedFromGameMode, 3000);
        }
        else
        {
            Debug.LogError("Getting highscores for all modes at once is not supported!");
        }
    }

    public static void GetDailyGlobalHighscores(GameMode gameMode = GameMode.None)
    {
        if (gameMode != GameMode.None)
        {
            Hashtable bodyData = new Hashtable();
            bodyData.Add("Token", BRAVAFENAuthWizard.Instance.AuthToken);
            bodyData.Add("GameMode", (int) gameMode);
            bodyData.Add("GameVersion", Settings.BackendVersion);

            Request req = new Request("POST", BRAVAFENAuthWizard.Endpoint + baseUrl + "GetDailyHighscoreByGameMode/", bodyData);
            req.maximumRetryCount = 2;
            Debug.Log(bodyData.ToString());
            req.Send(OnDailyGlobalHighscoresLoadedFromGameMode, 3000);
        }
        else
        {
            Debug.LogError("Getting highscores for all modes at once is not supported!");
        }
    }

    /// <summary>
    /// The whole array is filed under the first entry's mode, so an empty array reaches
    /// GlobalHighscores not at all.
    /// </summary>
    public static void OnGlobalHighscoresLoadedFromGameMode(Request request)
    {
        if (request.response == null)
            return;
        
        JObject response = JObject.Parse(request.response.Text);

        JArray highscores = response.Value<JArray>("Highscore");

        if (highscores.Count > 0)
        {
            GlobalHighscores.HighscoresDownloaded((GameMode) highscores[0].Value<int>("GameMode"), highscores);
        }
    }

    /// <summary>
    /// Same flow as the all-time version, but it first logs the reply text, message and exception,
    /// then hands off to DailyHighscoresDownloaded.
    /// </summary>
    public static void OnDailyGlobalHighscoresLoadedFromGameMode(Request request)
    {
        if (request.response == null)
            return;
        
        Debug.Log("---- OnDailyGlobalHighscoresLoadedFromGameMode ----");
        Debug.Log(request.response.Text);
        Debug.Log(request.response.message);
        Debug.Log(request.exception);
        Debug.Log("----------------------------------------------");
        JObject response = JObject.Parse(request.response.Text);

        JArray highscores = response.Value<JArray>("Highscore");

        if (highscores.Count > 0)
        {
            GlobalHighscores.DailyHighscoresDownloaded((GameMode) highscores[0].Value<int>("GameMode"), highscores);
        }
    }

    public static void OnGlobalHighscoresLoaded(Request request)
    {

    }

    /// <summary>
    /// Score must already be the integer scaled by 100, and the ghost is sent as a string;
    /// completion runs OnUploadedHighscore.
    /// </summary>
    public static void UploadNewHighscore(GameMode gameMode, int seed, int score, string ghostFile)
    {
        Debug.Log("upload new highscore");
        Hashtable bodyData = new Hashtable();
        bodyData.Add("Token", BRAVAFENAuthWizard.Instance.AuthToken);
        bodyData.Add("GameMode", (int) gameMode);
        bodyData.Add("Seed", seed);
        bodyData.Add("Score", score);
        bodyData.Add("Ghost", ghostFile);
        bodyData.Add("GameVersion", Settings.BackendVersion);

        Request req = new Request("POST", BRAVAFENAuthWizard.Endpoint + baseUrl + "NewHighscore/", bodyData);
        req.maximumRetryCount = 2;
        req.Send(OnUploadedHighscore, 3000);
    }

    /// <summary>
    /// After any upload that got a response, the user is added to the friends list, but only once
    /// FriendsWrapper reports it is initiated.
    /// </summary>
    public static void OnUploadedHighscore(Request request)
    {
        if (request.response == null)
            return;

        if (FriendsWrapper.BRAVAFENFriendInitiated )
        {
            FriendsWrapper.AddSelfToFriends();
        }
    }


    /// <summary>
    /// Both ghost downloads share OnGhostDownloaded and differ only in the action name.
    /// </summary>
    public static void DownloadGhost(long highscoreId)
    {
        Hashtable bodyData = new Hashtable();
        bodyData.Add("Token", BRAVAFENAuthWizard.Instance.AuthToken);
        bodyData.Add("HighscoreId", highscoreId);

        Request req = new Request("POST", BRAVAFENAuthWizard.Endpoint + baseUrl + "GetGhostFile/", bodyData);
        req.maximumRetryCount = 2;
        req.Send(OnGhostDownloaded, 3000);
    }

    public static void DownloadGhostDaily(long highscoreId)
    {
        Hashtable bodyData = new Hashtable();
        bodyData.Add("Token", BRAVAFENAuthWizard.Instance.AuthToken);
        bodyData.Add("HighscoreId", highscoreId);

        Request req = new Request("POST", BRAVAFENAuthWizard.Endpoint + baseUrl + "GetDailyGhostFile/", bodyData);
        req.maximumRetryCount = 2;
        req.Send(OnGhostDownloaded, 3000);
    }

    /// <summary>
    /// Unlike the other calls, this one sends no token, only the user id and backend version.
    /// </summary>
    public static void DownloadFriendHighscores(long userId)
    {
        Hashtable bodyData = new Hashtable();
        bodyData.Add("UserId", userId);
        bodyData.Add("GameVersion", Settings.BackendVersion);

        Request req = new Request("POST", BRAVAFENAuthWizard.Endpoint + baseUrl + "GetFriendHighscores/", bodyData);
        req.maximumRetryCount = 2;
        req.Send(OnFriendHighscoresDownloaded, 3000);
    }

    /// <summary>
    /// Guards against a null request and a set exception as well, then passes the whole parsed
    /// object to AddFacebookInfo.
    /// </summary>
    public static void OnFriendHighscoresDownloaded(Request req)
    {
        if (req == null || req.exception != null || req.response == null)
            return;
        JObject highscores = JObject.Parse(req.response.Text);
        GlobalHighscores.AddFacebookInfo(highscores);
    }

    /// <summary>
    /// The "Ghost" string field is handed to GhostPlayer with true as its second argument.
    /// </summary>
    public static void OnGhostDownloaded(Request req)
    {
        if (req.exception != null || req.response == null)
        { return; }
		
		JObject ghost = JObject.Parse(req.response.Text);
		GhostPlayer.OnGhostFileLoaded(ghost.Value<string>("Ghost"),true);
	}
}

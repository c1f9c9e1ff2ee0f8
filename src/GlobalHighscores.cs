/*
 * Caches global and daily leaderboards and friends' best scores per game mode. TryFill either
 * answers from PlayerPrefs or starts a download through HighscoreService and keeps the callback;
 * HighscoresDownloaded or DailyHighscoresDownloaded later parses the returned JSON into
 * HighscoreContainer lists and invokes that callback once. Global lists are saved to PlayerPrefs
 * one entry per key with a version tag and a five-minute refresh time, while friends' scores build
 * up in FacebookHighscores through AddFacebookInfo. Scores arrive as hundredths and are divided by
 * 100 when parsed.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System;

public class GlobalHighscores
{
    /// <summary>
    /// Stamped into each cached entry; entries with another value are skipped on load, and it also
    /// bounds how many cache slots are read or deleted.
    /// </summary>
    private const int ScoreVersion = 11;

	//cached highscores

	public static Dictionary<long, Dictionary<GameMode, HighscoreContainer>> FacebookHighscores = new Dictionary<long, Dictionary<GameMode, HighscoreContainer>>();

	/// <summary>
	/// Raised after each AddFacebookInfo call with the last user id in the batch, or 0 if the batch
	/// was empty.
	/// </summary>
	public static event Action<long> OnNewFriendHighscoreDownloaded;

	/// <summary>
	/// Until a mode's time passes, TryFill answers from the cache; a mode without an entry always
	/// downloads.
	/// </summary>
	public static Dictionary<GameMode, DateTime> NextRefreshes = new Dictionary<GameMode, DateTime>();

    public static Dictionary<GameMode, List<HighscoreContainer>> HighscoresPerGameMode = new Dictionary<GameMode, List<HighscoreContainer>>();

    public static bool IsDaily;

    /// <summary>
    /// Holds only one callback, so a newer TryFill replaces one still waiting for its download.
    /// </summary>
    private static OnHighscoreFilled onDownloadFinished;

    public static void TryFill(GameMode mode, OnHighscoreFilled onFill)
    {
        // Daily boards always download; global boards use the cache when offline or before the
        // mode's refresh time.
        if (!IsDaily && (Application.internetReachability == NetworkReachability.NotReachable ||(NextRefreshes.ContainsKey(mode) && NextRefreshes[mode] > DateTime.Now)))
        {
            FillFromPlayerPrefs(mode, onFill);
            return;
        }
        
        onDownloadFinished = onFill;

        if (!IsDaily)
            HighscoreService.GetGlobalHighscore(mode);
        else
            HighscoreService.GetDailyGlobalHighscores(mode);
    }

    public static void ClearCached(GameMode mode)
    {
        // Deletes slots 0 through ScoreVersion - 1 and makes the next TryFill for this mode
        // download.
        for (var i = 0; i < ScoreVersion; i++)
        {
            PlayerPrefs.DeleteKey(mode.ToString() + "_globalHighscoreNo" + i);
        }
        NextRefreshes[mode] = DateTime.Now;
    }
	
	private static void FillFromPlayerPrefs(GameMode mode, OnHighscoreFilled onFill)
	{
		var highscoreContainers = new List<HighscoreContainer>();
        var cntr = 1;
        // Reads slots 1 to 10 and stops at the first missing key; for example, if slot 4 is
        // missing only slots 1 to 3 are read.
        while (cntr < ScoreVersion)
        {
            var hscrJson = PlayerPrefs.GetString(mode.ToString() + "_globalHighscoreNo" + cntr, "null");
            if (hscrJson == "null")
                break;
            
            JObject result = JObject.Parse(hscrJson);

            // A wrong or missing version skips that slot but keeps reading the next one.
            if (result["Version"] == null || result.Value<int>("Version") != ScoreVersion)
            {
                cntr++;
                continue;
            }

            var highscoreContainer = new HighscoreContainer()
            {
                UserId = result.Value<long>("UserId"),
                Date = DateTime.Parse(result.Value<string>("Date")),
                Score = result.Value<double>("Score")/100,
                Seed = result.Value<int>("Seed"),
                HighscoreId = result.Value<long>("HighscoreId"),
                Username = result.Value<string>("Username")
            };

            highscoreContainers.Add(highscoreContainer);
            cntr++;
        }

        // Called even when nothing was cached, with an empty list.
        onFill(mode, highscoreContainers);
	}

    public static void DailyHighscoresDownloaded(GameMode mode, JArray jArray)
    {
        var highscoreContainers = new List<HighscoreContainer>();

        foreach (var result in jArray)
        {
            var highscoreContainer = new HighscoreContainer()
            {
                UserId = result.Value<long>("UserId"),
                Score = result.Value<double>("Score")/100,
                Date = DateTime.Parse(result.Value<string>("Date")),
                Seed = result.Value<int>("Seed"),
                HighscoreId =  result.Value<long>("HighscoreId"),
                Username = result.Value<string>("Username")
            };
            highscoreContainers.Add(highscoreContainer);
        }

        // A list is shown once, and only while its kind of board is chosen, so that quick switches
        // do not stack two boards.
        if(onDownloadFinished != null && IsDaily)
        {
            onDownloadFinished(mode, highscoreContainers);
            onDownloadFinished = null;
        }
    }
    
    public static void HighscoresDownloaded(GameMode mode, JArray jArray)
	{
		var highscoreContainers = new List<HighscoreContainer>();

		foreach (var result in jArray)
		{
			var highscoreContainer = new HighscoreContainer()
			{
				UserId = result.Value<long>("UserId"),
				Score = result.Value<double>("Score")/100,
				Date = DateTime.Parse(result.Value<string>("Date")),
				Seed = result.Value<int>("Seed"),
				HighscoreId =  result.Value<long>("HighscoreId"),
                Username = result.Value<string>("Username")
			};
			highscoreContainers.Add(highscoreContainer);
		}

        // Only global boards are kept here; daily results are handed to the callback and not
        // stored.
        HighscoresPerGameMode[mode] = highscoreContainers;
        SavePlayerPrefs(mode, jArray);
        if(onDownloadFinished != null && !IsDaily)
        {
            onDownloadFinished(mode, highscoreContainers);
            onDownloadFinished = null;
        }
    }

    static void SavePlayerPrefs(GameMode mode, JArray jArray)
    {
        // Entries of an earlier, longer list are removed, so they are not read back as current.
        ClearCached(mode);
        var cntr = 1;
        foreach (var result in jArray)
        {
            // Adds the version field to the downloaded token itself before it is saved as text.
            result["Version"] = ScoreVersion;
            PlayerPrefs.SetString(mode.ToString() + "_globalHighscoreNo" + cntr, result.ToString());
            cntr++;
        }
        // Five minutes from now; until then TryFill reads these saved entries.
        NextRefreshes[mode] = DateTime.Now.AddMinutes(5);
    }
    
    public static void AddFacebookInfo(JObject jObj)
    {
		long userId = 0;
		foreach (var result in jObj.Value<JArray>("Highscore"))
		{
			userId = result.Value<long>("UserId");
			if (!FacebookHighscores.ContainsKey(userId))
				FacebookHighscores.Add(userId, new Dictionary<GameMode, HighscoreContainer>());

			var username = FriendsWrapper.GetUsernameFromId(userId);
			var highscoreContainer = new HighscoreContainer()
			{
				UserId = userId,
				Score = result.Value<double>("Score")/100,
				Date = DateTime.Parse(result.Value<string>("Date")),
				Seed = result.Value<int>("Seed"),
				HighscoreId =  result.Value<long>("HighscoreId"),
				Username =  username
			};
			var mode = (GameMode)result.Value<int>("GameMode");
			// Only the first score seen per user and mode is kept; later ones are ignored.
			if (!FacebookHighscores[userId].ContainsKey(mode))
				FacebookHighscores[userId].Add(mode, highscoreContainer);

		}
		if (OnNewFriendHighscoreDownloaded != null)
			OnNewFriendHighscoreDownloaded(userId);
    }

    
	public static void FillFacebookHighscores(GameMode mode, OnHighscoreFilled onHighscoreLoaded)
	{
		var highscoreContainers = new List<HighscoreContainer>();
		foreach (var pair in FacebookHighscores)
		{
			if (pair.Value.ContainsKey(mode))
				highscoreContainers.Add(pair.Value[mode]);
		}
		// Sorted here, unlike downloaded lists, which are passed on in server order.
		Sort(highscoreContainers);
		onHighscoreLoaded(mode, highscoreContainers);
    }

    private static void Sort(List<HighscoreContainer> entries)
    {
        entries.Sort(CompareEntries);
    }

    /// <summary>
    /// Orders by score, highest first: 50 comes before 30, and equal scores compare as 0.
    /// </summary>
    private static int CompareEntries(HighscoreContainer a, HighscoreContainer b)
    {
        double scoreA = a.Score;
        double scoreB = b.Score;

        if (scoreA > scoreB)
            return -1;
        if (scoreB > scoreA)
            return 1;

        return 0;
    }



	public class HighscoreContainer
	{
		public string Username;
		public long UserId;
		public DateTime Date;
		public double Score;
		public int Seed;
        public long HighscoreId;
	}

    public delegate void OnHighscoreFilled(GameMode mode, List<HighscoreContainer> highScores);
}

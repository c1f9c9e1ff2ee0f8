/*
 * Connects the game to Facebook or Steam friends and matches them to accounts on the game's
 * backend. Facebook login or initialisation leads to LoadFriends. Its callback fills the private
 * Friends map of id to first name, raises OnFacebookFriendsLoaded and posts those ids to the
 * backend. The backend reply rebuilds BRAVAFENFriends, requests each friend's highscores, raises
 * OnBRAVAFENFriendsLoaded and finally appends the player. LoadSteamFriends enters the same backend
 * step with Steam ids. Static events report login and reconnect outcomes, and invitable friends
 * are fetched separately into NonInstalledFriends.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using Newtonsoft.Json.Linq;

public class FriendsWrapper
{
	public delegate void FacebookEventHandler();
	public static event FacebookEventHandler OnFacebookLoginSuccess;
	public static event FacebookEventHandler OnFacebookLoginCanceled;
	public static event FacebookEventHandler OnFacebookLoginFailed;
	
	public static event FacebookEventHandler OnFacebookConnectSuccess;
	public static event FacebookEventHandler OnFacebookConnectFailed;

	public static event FacebookEventHandler OnFacebookFriendsLoaded;
	public static event FacebookEventHandler OnBRAVAFENFriendsLoaded;

	public static bool IsFacebookConnected { get; private set; }

	private static Dictionary<string, string> Friends = new Dictionary<string, string>();

	public static Dictionary<long, Texture2D> DownloadedImages;

	public static List<BRAVAFENFriend> BRAVAFENFriends = new List<BRAVAFENFriend>();

	public static List<InvitableFriend> NonInstalledFriends = new List<InvitableFriend>();
	public static int FacebookImageSize = 64;
	/// <summary>
	/// Built once at type initialisation with size 64, giving width=64&amp;height=64; #fbid is
	/// replaced per friend with a Facebook id.
	/// </summary>
	public static string FacebookImageURL = string.Format("http://graph.facebook.com/#fbid/picture?width={0}&height={0}", FacebookImageSize);

	public static bool BRAVAFENFriendInitiated;

	private static bool isInit = false;

	/// <summary>
	/// Time scale saved while the SDK hides the game and restored when it is shown again.
	/// </summary>
	private static float savedTimeScale = 1f;
	private static bool hasRunLogin = false;

	public static void SaveUserInfo()
	{
		// Posts the token, stored name, rocket as Gear, suit as Model and the Facebook id, which
		// is empty when not logged in; the request retries up to two times.
		Hashtable data = new Hashtable(5);
		data.Add("Token", BRAVAFENAuthWizard.Instance.AuthToken);
		data.Add("Name", PlayerPrefs.GetString("userName"));
		data.Add("Gear", PlayerPrefs.GetInt("rocket", 0));
		data.Add("Model", PlayerPrefs.GetInt("suit", 0));
		data.Add("FacebookId", FB.IsLoggedIn ? FB.UserId : string.Empty);

		var request = new HTTP.Request("POST", BRAVAFENAuthWizard.Endpoint + "User/SaveUserInfo/", data) { maximumRetryCount = 2 };
		request.Send(UserInfoSaved, 3000);
	}

	private static void UserInfoSaved(HTTP.Request request){}

	/// <summary>
	/// Linear search; empty string when the id isn't in BRAVAFENFriends.
	/// </summary>
	public static string GetUsernameFromId(long userId){
		foreach (var f in BRAVAFENFriends) {
			if (f.UserId == userId){
				return f.FacebookName;
			}
		}
		return string.Empty;
	}

	public static bool FoundNoInvitableFriends = false;

	public static void AddSelfToFriends()
	{
		Debug.Log("AASASDASD");
		var self = new BRAVAFENFriend();
		self.FacebookId = FB.UserId;
		self.UserName = BRAVAFENAuthWizard.Instance.UserName;

		// Removes the player's own entry from the Facebook highscores before downloading it again.
		// The break right after Remove leaves the loop before the changed collection is enumerated
		// again, which would throw.
		foreach (var key in GlobalHighscores.FacebookHighscores)
		{
			if (key.Key == BRAVAFENAuthWizard.Instance.UserId)
			{
				GlobalHighscores.FacebookHighscores.Remove(key.Key);
				break;
			}
		}

		// The player's row shows this fixed label rather than a name; its picture uses the
		// player's own Facebook id.
		self.FacebookName = "--you--";
		self.Model = PlayerPrefs.GetInt("suit",0);
		self.Gear = PlayerPrefs.GetInt("rocket", 0);
		self.UserId = BRAVAFENAuthWizard.Instance.UserId;
		self.PictureUrl = FacebookImageURL.Replace("#fbid", self.FacebookId);
		BRAVAFENFriends.Add(self);

		HighscoreService.DownloadFriendHighscores(self.UserId);
	}

	private static void FriendsIdLoaded(HTTP.Request request)
	{
		// The list is cleared and rebuilt only when the reply has a Friends key, and fields
		// missing from an entry keep their defaults. Name fills both UserName and FacebookName.
		// When Facebook is connected, FacebookName is then replaced by the first name stored in
		// Friends for that Facebook id.
		if (request.response != null){
			var json = new JSONObject(request.response.Text);
			if (json["Friends"] != null){
				BRAVAFENFriends.Clear();
				foreach(var friendJson in json["Friends"].list){ 
					var friend = new BRAVAFENFriend();
					if (friendJson["FacebookId"] != null){
						friend.FacebookId = friendJson["FacebookId"].str;
					}
					if (friendJson["Name"] != null){
						friend.UserName = friend.FacebookName = friendJson["Name"].str;
					}
					if (friendJson["UserId"] != null){
						friend.UserId = (long)friendJson["UserId"].n;
					}
					if (friendJson["Model"] != null){
						friend.Model = (int)friendJson["Model"].n;
					}
					if (friendJson["Gear"] != null){
						friend.Gear = (int)friendJson["Gear"].n;
					}
					if (IsFacebookConnected){
						friend.FacebookName = Friends[friend.FacebookId];
						friend.PictureUrl = FacebookImageURL.Replace("#fbid", friend.FacebookId);
					}

					BRAVAFENFriends.Add(friend);
					HighscoreService.DownloadFriendHighscores(friend.UserId);
				}

				// Handlers of OnBRAVAFENFriendsLoaded run before the player is appended, so they
				// see the list without it.
				BRAVAFENFriendInitiated = true;

				// Fires when FB friends have been loaded and matched to BRAVAFEN IDs
				if (OnBRAVAFENFriendsLoaded != null) OnBRAVAFENFriendsLoaded();

				AddSelfToFriends();
			}
		} else {
			Application.ExternalCall("console.log", "load friendsdata FAILED"+ request.response);
		}
	}
	
	private static void GetFriendsBRAVAFENId(){
		// Sends every key in Friends, Facebook or Steam ids alike, with an empty token.
		var ids = new ArrayList();
		foreach(var id in Friends.Keys){ ids.Add(id); };

		Hashtable data = new Hashtable(2);
		data.Add("Token", string.Empty);
		data.Add("FriendsId", ids);

		var request = new HTTP.Request("POST", BRAVAFENAuthWizard.Endpoint + "User/GetFriendsInfoFacebook/", data) { maximumRetryCount = 2 };
		request.Send(FriendsIdLoaded, 3000);
	}

	public static void Init()
	{
		// If already logged in, this only marks the connection and raises the success event the
		// first time it changes; friends are not loaded on this branch. Otherwise FB.Init reports
		// to OnInitComplete and OnHideUnity.
		if (FB.IsLoggedIn)
		{
			if (!IsFacebookConnected)
			{
				IsFacebookConnected = true;
				// Fires when FB successfully reconnects
				if (OnFacebookConnectSuccess != null) OnFacebookConnectSuccess();
			}
		}
		else
		{
			FB.Init(OnInitComplete, OnHideUnity);
		}
	}

	private static void OnInitComplete()
	{
		// Raises connect success only on the change from disconnected, but reloads friends on
		// every logged-in completion.
		if (FB.IsLoggedIn)
		{
			if (!IsFacebookConnected) {
				IsFacebookConnected = true;
				// Fires when FB successfully reconnects
				if (OnFacebookConnectSuccess != null) OnFacebookConnectSuccess();
			}

			LoadFriends();
		}
		else
		{
			// Fires when FB not successfully reconnects
			if (OnFacebookConnectFailed != null) OnFacebookConnectFailed();
		}
	}
	
	private static void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// pause the game - we will need to hide
			if (!Mathf.Approximately(Time.timeScale, 0f)) {
				savedTimeScale = Time.timeScale;
				Time.timeScale = 0f;
			}
		}
		else
		{
			// start the game back up - we're getting focus again
			Time.timeScale = savedTimeScale;
		}
	}
	
	private static string ApiQuery = "";
	
	// A Result is provided with the Response
	private static string lastResponse = "";
	private static Texture2D lastResponseTexture;

	private static void Callback(FBResult result) {
		lastResponseTexture = null;
		
		// A texture is kept when ApiQuery is empty or asks for a picture; any other success keeps
		// the text.
		if (!string.IsNullOrEmpty(result.Error)) {
			lastResponse = "Error Response:\n" + result.Error;
		} else if (!string.IsNullOrEmpty(ApiQuery) && !ApiQuery.Contains("/picture")) {
			lastResponse = "Success Response:\n" + result.Text;
		} else {
			lastResponseTexture = result.Texture;
			lastResponse = "Success Response:\n";
		}
	}
	
	public static void FacebookConnect()
	{
		// Both connect methods request the same permissions; only this one records fbConnected as
		// 1.
		PlayerPrefs.SetInt("fbConnected", 1);
		FB.Login("public_profile,user_friends", LoginCallback);
	}

	public static void FacebookConnectWithoutPublishPermission()
	{
		FB.Login("public_profile,user_friends", LoginCallback);
	}

	private static void LoginCallback(FBResult result)
	{
		// An error reports failure. With no error but still logged out, failure is reported when
		// the device is offline and cancel otherwise. If the device is offline and there is no
		// failure handler, the cancel event fires instead.
		if (result.Error != null) {
			IsFacebookConnected = false;
			if (OnFacebookLoginFailed != null) OnFacebookLoginFailed();
		} else if (!FB.IsLoggedIn) {
			IsFacebookConnected = false;
			if (Application.internetReachability == NetworkReachability.NotReachable && OnFacebookLoginFailed != null) {
				// No connection to the internet
				OnFacebookLoginFailed();
			} else if (OnFacebookLoginCanceled != null) {
				// FB login cancelled by user
				OnFacebookLoginCanceled();
			}
		} else {
			IsFacebookConnected = true;
			if (OnFacebookLoginSuccess != null) OnFacebookLoginSuccess();

			// On success the user info is saved to the backend and friends load at once.
			SaveUserInfo();
			// Successfully logged in Auto load friends list
			LoadFriends();
		}
	}

	public static void RunFacebookLoggedIn(bool forceRun = false)
	{
		// Returns early once the login step has run, unless forceRun is set.
		if (hasRunLogin && !forceRun){ return; }
		}

		private static void myInfoCallback(FBResult result) {
			// Gives up on an error, or when the reply has no first_name, logging the raw text in
			// that case.
			if (!string.IsNullOrEmpty(result.Error)) {
				return;
			}
			
			var jsonResponse = Newtonsoft.Json.Linq.JObject.Parse(result.Text);
			
			if (jsonResponse["first_name"] == null) {
				Debug.Log("couldnt retrieve first name " + result.Text);
				return;
			}
		}
		
		public static void CallFBLogout() {
			// Only clears the local flag and the saved fbConnected preference.
			IsFacebookConnected = false;
			PlayerPrefs.SetInt("fbConnected", 0);
		}

		public static void LoadFriends() {
			if (!FB.IsLoggedIn) return;
			
			// Graph API v2.2, up to 500 friends, asking only for id and first_name.
			FB.API("/v2.2/me/friends?limit=500&fields=id,first_name", HttpMethod.GET, friendsLoadedCallback);
		}
		
		private static void friendsLoadedCallback(FBResult result) {
			if (!string.IsNullOrEmpty(result.Error)) {
				Application.ExternalCall("console.log", "friends loaded callback error: " + result.Error);
				return;
			}
			
			// Order matters: the map is filled, listeners are told, then the ids go to the
			// backend.
			fillFriends(result.Text, Friends);
			
			// Successfully loaded friends list
			// Fires when all friends have been loaded
			if (OnFacebookFriendsLoaded != null) OnFacebookFriendsLoaded();

			GetFriendsBRAVAFENId();
		}
	
	// Load friends from Steam instead of FB
	public static void LoadSteamFriends() {
		// Only immediate friends are read, and each Steam id becomes a decimal-string key with the
		// marker value. Friends isn't cleared here, so an id already present makes Dictionary.Add
		// throw.
		var friendCount = Steamworks.SteamFriends.GetFriendCount(Steamworks.EFriendFlags.k_EFriendFlagImmediate);

		for (var i = 0; i < friendCount; i++)
		{
			var id = Steamworks.SteamFriends.GetFriendByIndex(i, Steamworks.EFriendFlags.k_EFriendFlagImmediate);
			Friends.Add(Convert.ToInt64(id.m_SteamID).ToString(), "steamfriend");
		}

		GetFriendsBRAVAFENId();
	}
	
	public static void LoadNonInstalledFriends() {
		if (!FB.IsLoggedIn) {
			return;
		}
		// Up to 100 invitable friends, with first name, id and picture.
		FB.API("/v2.2/me/invitable_friends?limit=100&fields=first_name,id,picture", HttpMethod.GET, InvitableFriendsCallback);
	}
	
	private static void InvitableFriendsCallback(FBResult result) {
		if (!string.IsNullOrEmpty(result.Error)) {
            // An error counts as having no invitable friends.
            FoundNoInvitableFriends = true;
			Application.ExternalCall("console.log", "invitable_friends error: " + result.Error);
			return;
		}
		
		fillInviteFriends(result.Text);
	}
	
	private static void fillInviteFriends(string fbdata) {
		var jsonResponse = Newtonsoft.Json.Linq.JObject.Parse(fbdata);
		if (jsonResponse["data"] == null) {
			return;
		}
		
		NonInstalledFriends.Clear();
		foreach (var friend in jsonResponse["data"]) { // Parse all friends
			var id = string.Empty;
			
			// The id may arrive as a string or a number; if the string cast throws, it is read as
			// a 64-bit integer.
			try {
				id = (string)friend["id"];
			} catch {
				var idLong = (Int64)friend["id"];
				id = idLong.ToString();
			}
			
			var invFriend = new InvitableFriend() {
				Id = id,
				Name = (string)friend["first_name"],
				PictureUrl = (string)friend["picture"]["data"]["url"]
			};
			
			NonInstalledFriends.Add(invFriend);
		}

        // Also true when data was an empty array.
        FoundNoInvitableFriends = NonInstalledFriends.Count == 0;
    }
	
	private static void fillFriends(string fbdata, Dictionary<string, string> friendsList) {
		// Without a data array the existing map is left as it is. Otherwise it is cleared and
		// refilled with id mapped to first name, and a repeated id makes Add throw.
		var jsonResponse = Newtonsoft.Json.Linq.JObject.Parse(fbdata);
		if (jsonResponse["data"] == null) {
			return;
		}

		Debug.Log(fbdata);

		friendsList.Clear();
		foreach (var friend in jsonResponse["data"]) { // Parse all friends
			var firstName = (string)friend["first_name"];
			var fbId = string.Empty;
			try {
				fbId = (string)friend["id"];
			} catch {
				fbId = ((Int64)friend["id"]).ToString();
			}
			
			friendsList.Add(fbId, firstName);
		}
	}

    public static void DownloadTexture(long id, Action<Texture2D> setTexture) {
    }
}

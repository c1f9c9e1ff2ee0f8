/*
 * Keeps one persistent object that signs the device in to a web backend at startup and holds the
 * resulting token and user identity. Awake reads the endpoint from the AppSettings resource;
 * AuthenticateAtStart then either posts the device ID or, without network, falls back to an
 * offline name. The returned token is sent with the backend version to fetch user info, which sets
 * UserId and the display name. Other code reads Instance, AuthToken, TokenJSON and
 * IsAuthenticated.
 */
using UnityEngine;
using System.Collections;
using HTTP;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class BRAVAFENAuthWizard : MonoBehaviour {

	//cache a copy of this game object
	private static BRAVAFENAuthWizard inst = null;

	public static string Endpoint = "http://bravafen.example/api/";

	// Contains endpoint path
	public static JObject AppSettings;
	
	public string AuthToken;
	
	public Hashtable TokenJSON;
	
	public long UserId;
	public string UserName;
	
	public bool IsAuthenticated;
	
	// get a single instance from the scene. When there isn't one ,add one
	public static BRAVAFENAuthWizard Instance {
		get {
			// Unity's bool conversion also treats a destroyed instance as false, so a new object
			// is created in that case too.
			if (!inst) 
			{
				inst = new GameObject("BRAVAFEN Auth Wizard").AddComponent<BRAVAFENAuthWizard>();
			}
			return inst;
		}
	}
	
	public bool GetLocalUserHighscoreOnAuth;

	void Awake()
	{
		GameObject.DontDestroyOnLoad(gameObject);

		AppSettings = JObject.Parse(Resources.Load<TextAsset>("AppSettings").text);
		// This replaces the default Endpoint before any request URL is built from it.
		Endpoint = AppSettings.Value<string>("endPoint");

		AuthenticateAtStart();
		
		inst = this;
	}

	bool authFlowStarted = false;

	void AuthenticateAtStart()
	{
		// The flag and the pending-request check keep the startup flow from running more than
		// once.
		if (authFlowStarted) return;
		if (authReq != null && !authReq.isDone) return;
		authFlowStarted = true;

		ModeSelectCanvas.IsFacebook = PlayerPrefs.GetInt("FriendsHighscore", 0) == 1;
		ModeSelectCube.ShowingHighscores = PlayerPrefs.GetInt("ShowingHighscores", 0) == 1;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			ForceStartWithoutAuthentication();
		}
		else
		{
			AuthenticateUser();
		}
	}

	HTTP.Request authReq;
	void AuthenticateUser(){

		if (authReq != null && !authReq.isDone) return;
		AuthToken = string.Empty;
		IsAuthenticated = false;

		// The first saved device ID is kept, so later runs send the same UniqueId.
		if (!PlayerPrefs.HasKey("DeviceID"))
		{
			PlayerPrefs.SetString("DeviceID", SystemInfo.deviceUniqueIdentifier);
		}
		
		Hashtable tokenParameters = new Hashtable(1);
		tokenParameters.Add("UniqueId", PlayerPrefs.GetString("DeviceID", SystemInfo.deviceUniqueIdentifier));

		authReq = new HTTP.Request("POST", Endpoint + "User/AuthenticateMobileUser/", tokenParameters)
		{
			maximumRetryCount = 2
		};
		
		authReq.Send((_req) =>
		{
			OnUserAuthenticated(_req);
		}, 3000);
	}

	void OnUserAuthenticated(Request req)
	{
		// A null response counts as failure: the user gets an offline name and IsAuthenticated
		// stays false.
		if (req.response == null)
		{
			Debug.Log("failed to authenticate ");
			ForceStartWithoutAuthentication();
		}
		else
		{
			var tokenData = JObject.Parse(req.response.Text);

			AuthToken = tokenData.Value<string>("Token");

			TokenJSON = new Hashtable()
			{
				{"Token", AuthToken},
				{"GameVersion", Settings.BackendVersion}
			};
			
			var userInfoRequest = new HTTP.Request("POST", Endpoint + "User/GetUserInfo/", TokenJSON);
			userInfoRequest.Send(UserInfoDownloaded, 3000);
			
			// This is set once the token arrives, before the user info request has finished.
			IsAuthenticated = true;
			
			if (GetLocalUserHighscoreOnAuth) {
				HighscoreService.GetLocalUserHighscore(GameMode.None);
			}
		}
	}

	void UserInfoDownloaded(Request req)
	{
		// Without user info the name falls back as offline, while the token stays valid.
		if (req.response == null)
		{
			ForceStartWithoutAuthentication();
			return;
		}
		Debug.Log(req.response.Text);

		var userData = JObject.Parse(req.response.Text);

		UserId = userData.Value<long>("UserId");
		// A saved userName wins; otherwise the name is Lasthuman plus the ID, e.g. UserId 42 gives
		// Lasthuman42.
		UserName = PlayerPrefs.GetString("userName", "Lasthuman" + UserId);
	}
	
	// wireless not reachable, game assumes you are alone in the world ( ;__; )
	private void ForceStartWithoutAuthentication(){
		// UserId keeps whatever was last set, so with no user info yet it is 0 and the default is
		// Lasthuman0.
		UserName = PlayerPrefs.GetString("userName", "Lasthuman" + UserId);
	}
	
	internal void SetUserName(string newUserName)
	{
		UserName = newUserName;
		Debug.Log (newUserName);
		// Saving the name here means later start-ups use it instead of the generated default.
		PlayerPrefs.SetString ("userName", newUserName);
		FriendsWrapper.SaveUserInfo();
	}
}

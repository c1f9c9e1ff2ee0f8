// Stand-in of the Facebook SDK: Init answers at once; Login signs in one local user (id from FB_USER_ID, default "1");
// the friends queries answer with the friends FB_FRIENDS lists ("id:FirstName,..."; none by default). Prints each call.
using System;
using Facebook;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET }
}

namespace Facebook.MiniJSON
{
	// Imported by the callers; nothing in it is used.
	public static class Json { }
}

public class FBResult
{
	public string Error;
	public string Text;
	public Texture2D Texture;
}

public static class FB
{
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	public static void Init(Action onInitComplete, Action<bool> onHideUnity)
	{
		Debug.Log("FB.Init");
		onInitComplete();
	}

	public static void Login(string scope, Action<FBResult> callback)
	{
		UserId = Environment.GetEnvironmentVariable("FB_USER_ID") ?? "1";
		IsLoggedIn = true;
		Debug.Log("FB.Login " + scope + ": user " + UserId);
		callback(new FBResult { Text = new JObject { { "id", UserId } }.ToString() });
	}

	// Answers /me/friends and /me/invitable_friends alike: {"data":[{"id","first_name","picture":{"data":{"url"}}}]}.
	public static void API(string query, HttpMethod method, Action<FBResult> callback)
	{
		Debug.Log("FB.API " + method + " " + query);
		JArray data = new JArray();
		string friends = Environment.GetEnvironmentVariable("FB_FRIENDS");
		if (!string.IsNullOrEmpty(friends))
		{
			foreach (string friend in friends.Split(','))
			{
				string[] idAndName = friend.Split(':');
				data.Add(new JObject { { "id", idAndName[0] }, { "first_name", idAndName[1] },
					{ "picture", new JObject { { "data", new JObject { { "url", string.Empty } } } } } });
			}
		}
		callback(new FBResult { Text = new JObject { { "data", data } }.ToString() });
	}
}

// Stand-in of the Facebook SDK: sign-in and Graph calls; never signed in.
using System;
using Facebook;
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

	public static void Init(Action onInitComplete, Action<bool> onHideUnity) { }
	public static void Login(string scope, Action<FBResult> callback) { }
	public static void API(string query, HttpMethod method, Action<FBResult> callback) { }
}

// Stand-in of the Steam SDK wrapper: prints what it is asked; no friends; no callback is ever raised.
namespace Steamworks
{
	public enum EFriendFlags { k_EFriendFlagImmediate }

	public struct CSteamID
	{
		public ulong m_SteamID;
	}

	public struct UserStatsStored_t
	{
		public int m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public string m_rgchAchievementName;
	}

	public class Callback<T> { }

	public static class SteamFriends
	{
		public static int GetFriendCount(EFriendFlags flags)
		{
			UnityEngine.Debug.Log("SteamFriends.GetFriendCount " + flags);
			return 0;
		}

		public static CSteamID GetFriendByIndex(int index, EFriendFlags flags) { return new CSteamID(); }
	}
}

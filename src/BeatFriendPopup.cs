/*
 * Loads the popup prefab, fills both texts with localized strings formatted with the friend's
 * name, and keeps a static flag that other screens poll until Close runs.
 */
using UnityEngine;
using System.Net.Sockets;
using UnityEngine.UI;

public class BeatFriendPopup : MonoBehaviour 
{
	public Text HeaderText;
	public Text DescriptionText;
	
	/// <summary>
	/// Shared by all instances, set by Show and cleared only by Close, which clears it before the
	/// close animation starts.
	/// </summary>
	public static bool IsOpen = false;

	public static void Open(string friendName)
	{
		GameObject popup = GameObject.Instantiate(Resources.Load<GameObject>("BeatFriendPopup"));
		popup.GetComponent<BeatFriendPopup>().Show(friendName);
	}

	private void Show(string friendName)
	{
		this.HeaderText.text=LocalizationManager.GetFormattedString("beat_friend_header", friendName);
		this.DescriptionText.text=LocalizationManager.GetFormattedString("beat_friend_description", friendName);
		IsOpen = true;
	}

	public void Close()
	{
		IsOpen = false;
		GetComponent<Animator>().SetTrigger("Close");
	}
}

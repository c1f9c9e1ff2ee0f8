using UnityEngine;

/// <summary>
/// Plays the menu's swipe sounds when the mode cube turns.
/// </summary>
public class MenuSoundTrigger : MonoBehaviour
{
	public void SwipeLeft()
	{
		AudioManager.PlaySound("Swipe Left");
	}

	public void SwipeRight()
	{
		AudioManager.PlaySound("Swipe Right");
	}
}

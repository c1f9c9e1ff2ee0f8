// Stand-in of the local-notifications SDK: prints what it is asked to schedule or cancel; nothing is shown.
using UnityEngine;

namespace UTNotifications
{
	public class Manager
	{
		public static readonly Manager Instance = new Manager();

		public void Initialize(bool willHandleReceivedNotifications, int startId)
		{
			Debug.Log("Notifications.Initialize");
		}

		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
		{
			Debug.Log("Notifications.ScheduleNotification " + id + " in " + triggerInSeconds + " s: " + title + " / " + text);
		}

		public void CancelNotification(int id)
		{
			Debug.Log("Notifications.CancelNotification " + id);
		}
	}
}

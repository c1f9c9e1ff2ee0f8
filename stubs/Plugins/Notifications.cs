// Stand-in of the local-notifications SDK: schedules and cancels nothing.
namespace UTNotifications
{
	public class Manager
	{
		public static readonly Manager Instance = new Manager();

		public void Initialize(bool willHandleReceivedNotifications, int startId) { }
		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id) { }
		public void CancelNotification(int id) { }
	}
}

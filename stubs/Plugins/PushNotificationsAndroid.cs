// Stand-in for the Android local notifications plug-in: nothing is shown; it keeps the list of scheduled notifications.
using System.Collections.Generic;

public class PushNotificationsAndroid
{
	public static PushNotificationsAndroid instance = new PushNotificationsAndroid();

	public List<(string text, int seconds)> scheduled = new List<(string text, int seconds)>();
	public void clearLocalNotifications()
	{
		scheduled.Clear();
	}

	public void scheduleLocalNotification(string text, int seconds)
	{
		scheduled.Add((text, seconds));
	}

	/// <summary>Tests: nothing scheduled.</summary>
	public static void ResetForTest()
	{
		instance = new PushNotificationsAndroid();
	}
}

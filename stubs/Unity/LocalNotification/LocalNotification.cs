// Stand-in for the local-notification plug-in: nothing is scheduled.
using UnityEngine;

public static class LocalNotification
{
	public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
	{
	}
}

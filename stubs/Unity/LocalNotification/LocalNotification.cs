// Stand-in for the local-notification plug-in: keeps the scheduled notifications in a list; one id holds one notification.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	public class Scheduled
	{
		public int Id;
		public long DelaySeconds;
		public DateTime Due;
		public string Title, Message, BigIcon;
		public Color32 BgColor;
		public bool Sound, Vibrate, Lights;
	}

	public static readonly List<Scheduled> Notifications = new List<Scheduled>();

	public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
	{
		Notifications.RemoveAll(n => n.Id == id);
		Notifications.Add(new Scheduled { Id = id, DelaySeconds = delaySeconds, Due = DateTime.Now.AddSeconds(delaySeconds), Title = title, Message = message,
			BgColor = bgColor, Sound = sound, Vibrate = vibrate, Lights = lights, BigIcon = bigIcon });
	}
}

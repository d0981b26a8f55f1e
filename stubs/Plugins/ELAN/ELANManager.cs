// Stand-in for the local-notification plug-in's manager: the device's list of scheduled notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ELANManager
{
	public class Scheduled
	{
		public int ID;
		public DateTime time;
		public string title;
		public string message;
		public int repetition;

		public override string ToString()
		{
			return "#" + ID + " at " + time.ToString("yyyy-MM-dd HH:mm:ss") + (repetition > 0 ? " every " + repetition + " s" : string.Empty) + ": " + title + " / " + message;
		}
	}

	public static readonly List<Scheduled> scheduled = new List<Scheduled>();

	// A notification with the ID of one already scheduled replaces it.
	internal static void Schedule(int id, string title, string message, int delay, int repetition)
	{
		Cancel(id);
		Scheduled n = new Scheduled { ID = id, time = DateTime.Now.AddSeconds(delay), title = title, message = message, repetition = repetition };
		scheduled.Add(n);
		Debug.Log("[notification] scheduled " + n);
	}

	internal static void Cancel(int id)
	{
		scheduled.RemoveAll(n => n.ID == id);
	}

	public static void CancelAllNotifications()
	{
		scheduled.Clear();
		Debug.Log("[notification] all cancelled");
	}

	public static void CancelRepeatingNotification()
	{
		scheduled.RemoveAll(n => n.repetition > 0);
	}
}

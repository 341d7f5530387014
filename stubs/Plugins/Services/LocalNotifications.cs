// Stand-in for the device's local push notifications: keeps the scheduled ones.
using System.Collections.Generic;

public static class LocalNotifications
{
	public class Notice
	{
		public int id;
		public string text;
		public float seconds;
		public bool repeat;
	}

	public static List<Notice> Scheduled = new List<Notice>();

	public static void Schedule(int id, string text, float seconds, bool repeat)
	{
		Scheduled.RemoveAll(n => n.id == id);
		Scheduled.Add(new Notice { id = id, text = text, seconds = seconds, repeat = repeat });
	}
}

// Stand-in for the analytics service (Umeng): keeps the events sent to it.
using System.Collections.Generic;

public static class Analytics
{
	public static List<string> Events = new List<string>();
	public static int UserLevel;

	public static void Send(string kind, string name, string value)
	{
		Events.Add(kind + ":" + name + ":" + value);
	}
}

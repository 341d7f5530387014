// The game's wrapper of the analytics service (callers spell it AnalyticsManager.instace).
public class AnalyticsManager
{
	/// <summary>
	/// Single shared instance; the class keeps no state of its own.
	/// </summary>
	public static AnalyticsManager instace = new AnalyticsManager();

	public void Event(string eventID, string label) { Analytics.Send("Event", eventID, label); }

	/// <summary>
	/// The label joins count and price, e.g. 3 items at 100 give "3x100".
	/// </summary>
	public void Buy(string item, int count, double price) { Analytics.Send("Buy", item, count + "x" + price); }

	public void Use(string item, int count, double price) { Analytics.Send("Use", item, count + "x" + price); }

	public void StartLevel(string level) { Analytics.Send("StartLevel", level, string.Empty); }

	public void FinishLevel(string level) { Analytics.Send("FinishLevel", level, string.Empty); }

	public void FailLevel(string level) { Analytics.Send("FailLevel", level, string.Empty); }

	/// <summary>
	/// Sets the service's user level and also logs it as an event with an empty label.
	/// </summary>
	public void SetUserLevel(int level)
	{
		Analytics.UserLevel = level;
		Analytics.Send("UserLevel", level.ToString(), string.Empty);
	}
}

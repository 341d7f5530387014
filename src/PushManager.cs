// The game's wrapper of the device's local push notifications.
public class PushManager
{
	private static PushManager _Instance;

	public static PushManager Instance
	{
		get
		{
			if (_Instance == null)
				_Instance = new PushManager();
			return _Instance;
		}
	}

	// shows text after the given seconds; a new notice with the same id replaces the old one
	public void AddLocalPush(int id, string text, float seconds, bool repeat)
	{
		LocalNotifications.Schedule(id, text, seconds, repeat);
	}
}

// The game's wrapper of the phone's native calls (the vibrator).
public class NativeManager
{
	private static NativeManager _Instance;

	public static NativeManager Instance
	{
		get
		{
			if (_Instance == null)
				_Instance = new NativeManager();
			return _Instance;
		}
	}

	public void Vibrate(long value)
	{
		Vibrator.Vibrate(value);
	}
}

// Stand-in for the phone's vibrator: keeps the last strength asked for.
public static class Vibrator
{
	public static long LastStrength;

	public static void Vibrate(long strength) { LastStrength = strength; }
}

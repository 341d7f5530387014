// Stand-in for gameplay video recording (Kamcord): not available here, records nothing.
public static class GameRecorder
{
	public static bool Available;
	public static bool Recording;
	public static bool VideoReady;	// nothing is ever recorded
	public static bool VideoShown;

	public static void StartRecording() { Recording = Available; }
	public static void StopRecording() { Recording = false; }
	public static void ShowVideo() { VideoShown = VideoReady; }
}

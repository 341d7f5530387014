// Stand-in for the channel platform's SDK: its sign-in (nobody is signed in), channel id and music setting.
using System;

public static class PlatformSignIn
{
	// the game signs in through the platform: the setting GAME_PLATFORM_SIGNIN=1
	public static bool Enabled
	{
		get { return Environment.GetEnvironmentVariable("GAME_PLATFORM_SIGNIN") == "1"; }
	}
	public static int ChannelId;
	public static bool MusicEnabled = true;
	public static bool LoggedOut;

	public static void Login(Action<string, string> onSuccess, Action onFail)
	{
		LoggedOut = false;
		UnityEngine.Debug.Log("platform sign-in: not signed in");
		onFail();
	}

	public static void Logout()
	{
		LoggedOut = true;
	}
}

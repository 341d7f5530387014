// Stand-in for Unity's Social API (Google Play Games): nobody is signed in.
namespace UnityEngine
{
	public static class Social
	{
		public class LocalUser
		{
			public bool authenticated { get { return false; } }
			public string userName { get { return string.Empty; } }
		}

		public static readonly LocalUser localUser = new LocalUser();

		public static void ShowLeaderboardUI() { Debug.Log("Social: ShowLeaderboardUI needs a signed-in user"); }
		public static void ShowAchievementsUI() { Debug.Log("Social: ShowAchievementsUI needs a signed-in user"); }
	}
}

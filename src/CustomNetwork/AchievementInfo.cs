namespace CustomNetwork
{
	public class AchievementInfo
	{
		public int a;		// achievement index
		public int p;		// progress
		public int r;		// rewarded
	}
}

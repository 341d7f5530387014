/*
 * Server reply that extends USERINFO with the player's achievement entries.
 */
namespace CustomNetwork
{
	public class ACHIEVEMENT : USERINFO
	{
		public AchievementInfo[] achievements;
	}
}

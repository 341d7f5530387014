/*
 * A friend's profile: identity, score, level, activity times, and the equipped character, skills
 * and treasures as ServerItemInfo entries.
 */
namespace CustomNetwork
{
	public class FriendInfo
	{
		public int userID;
		public string nickname;
		public int score;
		public int level;
		public int loginDateTime;			// seconds ago
		public int recentMessageDateTime;	// seconds ago
		public int playDateTime;			// seconds ago, 0 = never
		public ServerItemInfo character;
		public ServerItemInfo[] skills;
		public ServerItemInfo[] treasures;
	}
}

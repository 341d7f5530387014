/*
 * A user's profile: nickname, level, league grade, character, skills and treasures items.
 */
namespace CustomNetwork
{
	public class UserDetailInfo
	{
		public string nickname;
		public int level;
		public int leagueGrade;
		public ServerItemInfo character;
		public ServerItemInfo[] skills;
		public ServerItemInfo[] treasures;
	}
}

/*
 * One ranking row: position, user id, nickname, score, level, character item.
 */
namespace CustomNetwork
{
	public class RankInfo
	{
		public int rank;
		public int userID;
		public string nickname;
		public int score;
		public int level;
		public ServerItemInfo character;
	}
}

/*
 * A packet with the user's own rank, two leagues and the ranking.
 */
namespace CustomNetwork
{
	public class RANKLIST : HttpNetwork.Packet
	{
		public RankInfo my;
		public LeagueInfo league;
		public LeagueInfo lastLeague;
		public RankInfo[] ranking;
	}
}

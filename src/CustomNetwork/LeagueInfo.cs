/*
 * Holds one league grade, used for current and last league.
 */
namespace CustomNetwork
{
	public class LeagueInfo
	{
		public int grade;
	}
}

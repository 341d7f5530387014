/*
 * Extends the user wallet packet with a grade reward and booster items.
 */
namespace CustomNetwork
{
	public class LOTTERY : USERINFO
	{
		public GameResultGradeReward reward;
		public BoosterItemInfo[] items;
	}
}

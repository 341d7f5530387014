/*
 * Game-result reply: USERINFO plus the reward, the per-grade rewards and booster items.
 */
namespace CustomNetwork
{
	public class GAMERESULT : USERINFO
	{
		public GameResultGradeReward reward;
		public GameResultGradeReward[] gradeReward;
		public BoosterItemInfo[] items;
	}
}

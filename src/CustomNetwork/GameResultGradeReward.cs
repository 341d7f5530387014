/*
 * One reward entry: a type, an amount and an item ID.
 */
namespace CustomNetwork
{
	public class GameResultGradeReward
	{
		public int type;
		public int amount;
		public int itemID;
	}
}

/*
 * Booster entry pairing an instant and a random item ID with an amount.
 */
namespace CustomNetwork
{
	public class BoosterItemInfo
	{
		public int instantItemID;
		public int randomItemID;
		public int amount;
	}
}

/*
 * Gacha reply: USERINFO plus the buy ID, the item ID and its original ID.
 */
namespace CustomNetwork
{
	public class GATCHA : USERINFO
	{
		public int buyID;
		public int itemID;
		public int itemOriginalID;
	}
}

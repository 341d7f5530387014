namespace CustomNetwork
{
	public class ShopItemInfo
	{
		public int i;		// shop item id
		public int ma;		// more amount
		public int mp;		// more percent
		public int c;		// bought count
		public string p;	// product id
	}
}

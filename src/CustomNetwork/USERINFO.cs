namespace CustomNetwork
{
	public class USERINFO : HttpNetwork.Packet
	{
		// The user's wallet and counters; PlayerInfo picks these up by name from every packet that has them.
		public long money;
		public long cash;
		public int heart;
		public int heartTimeSeconds;
		public int exp;
		public int level;
		public int lotteryPoint;
		public int lotteryHighCoupon;
		public int lotteryCoupon;
		public int vipRemainSeconds;
	}
}

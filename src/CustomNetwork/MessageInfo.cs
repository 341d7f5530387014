namespace CustomNetwork
{
	// One message of the mailbox: a friend's gift of a reward type (UIAtlasManager.eType) and amount.
	public class MessageInfo
	{
		public int id;
		public int type;
		public int amount;
		public int fromID;
	}
}

/*
 * A user-info packet that also carries booster items and mailbox messages.
 */
namespace CustomNetwork
{
	public class MESSAGELISTRECEIVE : USERINFO
	{
		public BoosterItemInfo[] items;
		public MessageInfo[] messages;
	}
}

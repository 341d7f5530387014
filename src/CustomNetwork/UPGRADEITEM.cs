/*
 * A user-info packet with an upgrade value and server items list.
 */
namespace CustomNetwork
{
	public class UPGRADEITEM : USERINFO
	{
		public int upgrade;
		public ServerItemInfo[] list;
	}
}

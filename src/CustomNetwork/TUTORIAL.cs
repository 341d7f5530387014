/*
 * A user-info packet with a tutorial value and server items list.
 */
namespace CustomNetwork
{
	public class TUTORIAL : USERINFO
	{
		public int tutorial;
		public ServerItemInfo[] list;
	}
}

/*
 * Reply that extends USERINFO with a list of ServerItemInfo entries.
 */
namespace CustomNetwork
{
	public class ITEMLIST : USERINFO
	{
		public ServerItemInfo[] list;
	}
}

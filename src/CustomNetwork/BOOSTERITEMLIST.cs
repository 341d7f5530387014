/*
 * Server reply that extends USERINFO with a list of booster item entries.
 */
namespace CustomNetwork
{
	public class BOOSTERITEMLIST : USERINFO
	{
		public BoosterItemInfo[] list;
	}
}

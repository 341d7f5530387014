/*
 * Server reply that extends USERINFO with a treasureInventory value.
 */
namespace CustomNetwork
{
	public class BUYTREASUREINVEN : USERINFO
	{
		public int treasureInventory;
	}
}

/*
 * Version-check packet with the server version, a package URL and a maintenance time.
 */
namespace CustomNetwork
{
	public class CHECKVESION : HttpNetwork.Packet
	{
		public int version;
		public string packageURL;
		public int maintenanceTime;
	}
}

/*
 * Packet carrying a single base URL string.
 */
namespace CustomNetwork
{
	public class BaseUrl : HttpNetwork.Packet
	{
		public string baseurl;
	}
}

/*
 * Packet carrying the FriendInfo entries that a friend search returns as users.
 */
namespace CustomNetwork
{
	public class FRIENDFINDLIST : HttpNetwork.Packet
	{
		public FriendInfo[] users;
	}
}

/*
 * Packet with two FriendInfo arrays: current friends and waiting ones.
 */
namespace CustomNetwork
{
	public class FRIENDLIST : HttpNetwork.Packet
	{
		public FriendInfo[] friends;
		public FriendInfo[] waitings;
	}
}

/*
 * Lobby reply: USERINFO plus message and friend-request counts and the missions.
 */
namespace CustomNetwork
{
	public class LOBBY : USERINFO
	{
		public int messageCount;
		public int friendRequestCount;
		public MissionInfo[] missions;
	}
}

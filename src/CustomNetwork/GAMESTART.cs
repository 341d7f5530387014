/*
 * Game-start reply: USERINFO plus a play code and a FriendInfo.
 */
namespace CustomNetwork
{
	public class GAMESTART : USERINFO
	{
		public int playCode;
		public FriendInfo friend;
	}
}

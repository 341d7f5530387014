/*
 * A packet wrapping one user's detail record, a UserDetailInfo, nothing else.
 */
namespace CustomNetwork
{
	public class USERDETAIL : HttpNetwork.Packet
	{
		public UserDetailInfo detail;
	}
}

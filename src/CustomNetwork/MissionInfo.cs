/*
 * Holds three integers, m, i and c, for one mission entry.
 */
namespace CustomNetwork
{
	public class MissionInfo
	{
		public int m;
		public int i;
		public int c;
	}
}

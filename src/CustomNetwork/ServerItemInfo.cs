namespace CustomNetwork
{
	public class ServerItemInfo
	{
		public int i;		// unique id
		public int l;		// level
		public string o;	// item index
		public int s;		// equipped slot, 0 = none
	}
}

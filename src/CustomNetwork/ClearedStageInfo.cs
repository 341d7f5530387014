namespace CustomNetwork
{
	public class ClearedStageInfo
	{
		public int i;		// stage
		public int c;		// clear grade
		public int cc;		// clear count
		public int s;		// best score
		public int p;		// perfect
	}
}

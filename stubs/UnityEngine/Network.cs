// Stand-in for Unity's legacy Network: no peer-to-peer session runs here.
namespace UnityEngine
{
	public static class Network
	{
		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
	}
}

using System.Collections.Generic;

namespace CustomNetwork
{
	// What was played offline, sent with the next login.
	public class OfflineInfo
	{
		public int playCount;
		public int money;
		public int cash;
		public int exp;
		public int usingStamina;
		public int curStamina;
		public int elapsedTime;
		public int tutorial;
		public List<PlayerInfo.ClearStageInfo> clearedStage;
	}
}

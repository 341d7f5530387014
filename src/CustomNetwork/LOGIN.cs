/*
 * Login reply that extends USERINFO with what the client receives at start: identity, notice and
 * banner, tutorial and slot counts, attendance and daily-event data, league, and arrays of
 * achievements, owned items, missions, shop entries, cleared stages and boosters.
 */
namespace CustomNetwork
{
	public class LOGIN : USERINFO
	{
		public int userID;
		public string nickname;
		public string notice;
		public string bannerImageURL;
		public string bannerLinkURL;
		public int bannerID;
		public int tutorial;
		public int messsagecount;
		public int skillSlot;
		public int treasureSlot;
		public int treasureInventory;
		public int development;
		public bool daliyEventActive;
		public int attendanceReward;
		public int attendanceCount;
		public int attendanceDays;
		public LeagueInfo league;
		public AchievementInfo[] achievements;
		public ServerItemInfo[] characters;
		public ServerItemInfo[] skills;
		public ServerItemInfo[] treasures;
		public MissionInfo[] missions;
		public ShopItemInfo[] shop;
		public ClearedStageInfo[] stages;
		public BoosterItemInfo[] items;
	}
}

// Stand-in for the game server's account record: one user's state, kept in memory.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class Item { public int i; public int l = 1; public string o; public int s; }
	public class Stage { public int i; public int c; public int cc; public int s; public int p; }
	public class Message { public int id; public int type; public int amount; public int fromID; }
	public class Mission { public int m; public int i; public int c; }

	public class User
	{
		public int id;
		public string email, password, nickname = string.Empty, pushID;
		public long money, cash;
		public int heart, level = 1, exp, tutorial, skillSlot = 1, treasureSlot = 1, treasureInventory = 15;
		public int lotteryPoint, lotteryHighCoupon, lotteryCoupon, buyID, playCode, playStage, bestScore, nextItem = 1, attendanceCount;
		public DateTime heartTime = DateTime.Now, loginTime = DateTime.Now, playTime = DateTime.MinValue, attendanceDay = DateTime.MinValue;
		public List<Item> characters = new List<Item>(), skills = new List<Item>(), treasures = new List<Item>();
		public Dictionary<int, Stage> stages = new Dictionary<int, Stage>();
		public Dictionary<int, int> boosters = new Dictionary<int, int>(), shopCounts = new Dictionary<int, int>();
		public Dictionary<string, int> achieveProgress = new Dictionary<string, int>();
		public HashSet<int> achieveRewarded = new HashSet<int>(), friends = new HashSet<int>(), waitings = new HashSet<int>();
		public Dictionary<int, DateTime> giftTimes = new Dictionary<int, DateTime>();
		public List<Message> messages = new List<Message>();
		public List<Mission> missions = new List<Mission>();
		public DateTime missionDay = DateTime.MinValue;

		public const int MaxHeart = 5, HeartSeconds = 600;

		public Item AddItem(List<Item> list, string index)
		{
			Item item = new Item() { i = nextItem++, o = index };
			list.Add(item);
			return item;
		}

		// Hearts come back one every HeartSeconds up to MaxHeart.
		public void Regen()
		{
			if (heart >= MaxHeart) { heartTime = DateTime.Now; return; }
			while (heart < MaxHeart && (DateTime.Now - heartTime).TotalSeconds >= HeartSeconds)
			{
				heart++;
				heartTime = heartTime.AddSeconds(HeartSeconds);
			}
		}

		public void AddExp(int value)
		{
			exp += value;
			level = 1 + exp / 1000;
		}

		public Item Equipped(List<Item> list, int slot)
		{
			return list.Find(e => e.s == slot);
		}
	}
}

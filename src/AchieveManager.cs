/*
 * Keeps achievement progress as absolute step values per type name in
 * PlayerInfo.m_AchievementInfos, fed either by increments (AddAchievementStep) or by values
 * recomputed from the player's state (CheckAchievements, SetAchievementStep). Each change goes
 * through Changed, which records the new value in s_Unsent and announces achievements whose
 * threshold was just crossed. SendAchieveProgress later ships s_Unsent to the server one request
 * at a time and puts failed values back. The kill and pick counters belong to a single game and
 * are zeroed by GameAchieveCountClear or Reset.
 */
using System.Collections.Generic;

// Achievements: progress by type (PlayerInfo.m_AchievementInfos) against the steps of GameInfo.m_AchievementTable,
// the kill/pick counts of the game being played, and the progress still to be sent to the server.
public static class AchieveManager
{
	public enum eType
	{
		Clear,
		Star,
		Perfect,
		SurvivalScore,
		Kill,
		KillNormal,
		KillColour,
		KillBrawler,
		PickWeapon,
		Heart,
		Lottery,
		FriendPoint,
		FriendRequest,
		Mystique,
		Artifact,
		MystiqueSlot,
		ArtifactSlot,
		EquipSkill,
		EquipArtifact,
		StanceEnchant,
		MantisMaster,
		DrunkenMaster,
		CraneMaster,
		EagleMaster,
		TigerMaster,
	}

	// this game's counts, added to the achievements with the game's result
	public static int KillCount;
	public static int KillNormal;
	public static int KillColour;
	public static int KillBrawler;
	public static int PickWeaponCount;

	/// <summary>
	/// Latest absolute step per type name still to be sent; values are totals, not deltas, so a
	/// later change simply overwrites an earlier one.
	/// </summary>
	static Dictionary<string, int> s_Unsent = new Dictionary<string, int>();
	static bool s_bSending;

	/// <summary>
	/// Every kill counts in KillCount; the category checks go brawler, then colour, then normal, so
	/// an enemy counts in at most one category, and in none if no flag is set.
	/// </summary>
	public static void AddKillCount(Enemy enemy)
	{
		KillCount++;
		if (enemy.IsBrawler)
			KillBrawler++;
		else if (enemy.IsColour)
			KillColour++;
		else if (enemy.IsNormal)
			KillNormal++;
	}

	public static void AddPickWeaponCount(int iCount = 1)
	{
		PickWeaponCount += iCount;
	}

	public static void GameAchieveCountClear()
	{
		KillCount = 0;
		KillNormal = 0;
		KillColour = 0;
		KillBrawler = 0;
		PickWeaponCount = 0;
	}

	public static void Reset()
	{
		GameAchieveCountClear();
		s_Unsent.Clear();
		s_bSending = false;
	}

	public static void AddAchievementStep(eType type, int iCount, bool bCheck = true)
	{
		// Zero or negative increments are ignored, so nothing is queued or announced.
		if (iCount <= 0)
			return;

		string key = type.ToString();
		int before = GetStep(key);
		PlayerInfo.Instance.AddAchievementInfo(key, iCount);
		Changed(key, before, bCheck);
	}

	public static void SetAchievementStep(eType type, int iValue)
	{
		string key = type.ToString();
		int before = GetStep(key);
		// Changed runs only when PlayerInfo accepts the value and the step actually moves, so
		// repeated checks with the same value queue nothing.
		if (PlayerInfo.Instance.SetAchievementInfo(key, iValue) && GetStep(key) != before)
			Changed(key, before, true);
	}

	// Achievements read from the player's state (stages, inventories, slots, stances) take their value again.
	public static void CheckAchievements(eType type)
	{
		PlayerInfo p = PlayerInfo.Instance;
		// -1 marks types not derived from state here (Star, Kill, Heart and the like); they keep
		// their current value.
		int value = -1;
		switch (type)
		{
			case eType.Clear:
				value = p.m_ClearedStages_Nomal.Count + p.m_ClearedStages_Hard.Count;
				break;
			case eType.Mystique:
				value = p.m_MystiqueInfos.Count;
				break;
			case eType.Artifact:
				value = p.m_ArtifactInfos.Count;
				break;
			case eType.MystiqueSlot:
				value = p.m_MystiqueSlot;
				break;
			case eType.ArtifactSlot:
				value = p.m_ArtifactSlot;
				break;
			case eType.EquipSkill:
				value = p.m_EquipedMystiques.Count;
				break;
			case eType.EquipArtifact:
				value = p.m_EquipedArtifacts.Count;
				break;
			case eType.StanceEnchant:
				value = 0;
				// Each stance adds its levels above 1, e.g. levels 3, 1 and 2 give 2 + 0 + 1 = 3.
				foreach (PlayerInfo.ItemUserInfo info in p.m_StanceInfos)
					value += info.level - 1;
				break;
			case eType.MantisMaster:
			case eType.DrunkenMaster:
			case eType.CraneMaster:
			case eType.EagleMaster:
			case eType.TigerMaster:
				// "TigerMaster" becomes "Tiger", which is matched against the stance item's
				// classType.
				value = StanceLevel(type.ToString().Replace("Master", string.Empty));
				break;
		}

		if (value >= 0)
			SetAchievementStep(type, value);
	}

	// The progress toward an achievement; with bNotice a reached, unrewarded one is announced.
	public static int CheckAchievement(GameInfo.AchievementInfo info, bool bNotice = true)
	{
		int step = GetStep(info.type);
		if (bNotice && step >= info.step && !info.bIsDone)
		{
			if (UI_Mission_Notice.Instance != null)
				UI_Mission_Notice.Instance.Show_MissionNotice("Achieve_Icon", Locale.Get(info.name));
			if (MissionManager.Instance != null)
				MissionManager.Instance.SetMissionSuccessMark();
		}
		return step;
	}

	// Sends what changed since the last send (called every frame by UIManager: one request at a time, none during a game).
	public static void SendAchieveProgress()
	{
		if (s_Unsent.Count == 0 || s_bSending || !PlayerInfo.Instance.IsOnLine)
			return;
		if (GameManager.Instance != null && GameManager.Instance.m_IsGameStart)
			return;

		// The dictionary is swapped out so changes made while the request is pending land in a
		// fresh one.
		Dictionary<string, int> sending = s_Unsent;
		s_Unsent = new Dictionary<string, int>();
		s_bSending = true;
		PlayerInfo.Instance.Achievement(sending, (p, success) =>
		{
			s_bSending = false;
			if (!success)
				foreach (KeyValuePair<string, int> pair in sending)
					if (!s_Unsent.ContainsKey(pair.Key))
						s_Unsent[pair.Key] = pair.Value;
		});
	}

	static int GetStep(string key)
	{
		int step;
		return PlayerInfo.Instance.m_AchievementInfos.TryGetValue(key, out step) ? step : 0;
	}

	static int StanceLevel(string style)
	{
		foreach (PlayerInfo.ItemUserInfo info in PlayerInfo.Instance.m_StanceInfos)
		{
			GameInfo.ItemInfo item;
			// The first stance whose item has this class gives the level; if none matches, the
			// result is 0.
			if (GameInfo.m_ItemTable.TryGetValue(info.itemIndex, out item) && item.classType == style)
				return info.level;
		}
		return 0;
	}

	static void Changed(string key, int before, bool bCheck)
	{
		int now = GetStep(key);
		s_Unsent[key] = now;
		if (bCheck)
			foreach (GameInfo.AchievementInfo info in GameInfo.m_AchievementTable)
				if (!string.IsNullOrEmpty(info.id) && info.type == key && before < info.step && info.step <= now)
					CheckAchievement(info);
		PlayerInfo.SyncPlayerInfo(false);
	}
}

using UnityEngine;
using System.Collections.Generic;

// Daily missions the server hands out (CustomNetwork.MissionInfo). A mission's original id is the index of its row in
// GameInfo.m_AchievementTable (rows without a platform id): type is an eMissionType2 name, step the count to reach.
// Progress is kept in PlayerInfo.m_MissionInfos by mission id.
public class MissionManager : MonoBehaviour
{
	public enum eMissionType2
	{
		Enemy,			// kill enemies
		Weapon_Kill,	// kill with a weapon in hand
		Weapon_Equip,	// pick up weapons
		Clear,			// clear stages
		Try,			// start games
		EnchantFull,	// fully enchant an artifact
		Score,			// reach a score in one game
		Buy,			// draw items
	}

	public class Mission
	{
		public PlayerInfo.MissionInfo m_Info;
		public GameInfo.AchievementInfo m_Data;		// null when the table has no such row
		public eMissionType2 m_Type;
		public int m_iCount;
		public bool m_bSuccess;
	}

	public static MissionManager Instance;

	public List<Mission> m_MissionList = new List<Mission>();

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// missions that came with the login before this object existed
		if (PlayerInfo.Instance.m_MissionPackets != null)
		{
			PlayerInfo.Instance.SyncMissionInfo(PlayerInfo.Instance.m_MissionPackets);
			PlayerInfo.Instance.m_MissionPackets = null;
		}
	}

	public void SetMissionNum(CustomNetwork.MissionInfo[] missions)
	{
		m_MissionList.Clear();
		foreach (CustomNetwork.MissionInfo packet in missions)
		{
			Mission mission = new Mission();
			mission.m_Info = new PlayerInfo.MissionInfo(packet);
			mission.m_Data = System.Array.Find(GameInfo.m_AchievementTable, row => row.index == packet.i);
			if (mission.m_Data != null && System.Enum.IsDefined(typeof(eMissionType2), mission.m_Data.type))
				mission.m_Type = (eMissionType2)System.Enum.Parse(typeof(eMissionType2), mission.m_Data.type);
			else
				mission.m_Data = null;
			PlayerInfo.Instance.m_MissionInfos.TryGetValue(packet.m, out mission.m_iCount);
			mission.m_bSuccess = packet.c != 0 || (mission.m_Data != null && mission.m_iCount >= mission.m_Data.step);
			m_MissionList.Add(mission);
		}
		SetMissionSuccessMark();
	}

	// During a game: kills, weapons, the final score.
	public void CheckInGameMission(eMissionType2 type, object target)
	{
		if (type == eMissionType2.Weapon_Kill && target == null)
			return;
		if (type == eMissionType2.Score)
			AddProgress(type, RewardManager.Instance.RewardScore, true);
		else
			AddProgress(type, 1, false);
	}

	// Outside a game (or at its end): tries, clears, draws, full enchants.
	public void CheckOutGameMission(eMissionType2 type, object target = null)
	{
		if (AddProgress(type, 1, false))
			PlayerInfo.SyncPlayerInfo(false);
	}

	bool AddProgress(eMissionType2 type, int iValue, bool bBest)
	{
		bool changed = false;
		foreach (Mission mission in m_MissionList)
		{
			if (mission.m_bSuccess || mission.m_Data == null || mission.m_Type != type)
				continue;

			mission.m_iCount = bBest ? Mathf.Max(mission.m_iCount, iValue) : mission.m_iCount + iValue;
			PlayerInfo.Instance.m_MissionInfos[mission.m_Info.missionID] = mission.m_iCount;
			changed = true;

			if (mission.m_iCount >= mission.m_Data.step)
			{
				mission.m_bSuccess = true;
				if (UI_Mission_Notice.Instance != null)
					UI_Mission_Notice.Instance.Show_MissionNotice("Mission_Icon", Locale.Get(mission.m_Data.name));
				SetMissionSuccessMark();
			}
		}
		return changed;
	}

	// New marks on the mission screen: a reached mission not yet rewarded, a reached achievement not yet rewarded.
	public void SetMissionSuccessMark()
	{
		if (UIManager.Instance == null || UIManager.Instance.m_Mission == null)
			return;

		bool mission = m_MissionList.Exists(m => m.m_bSuccess && m.m_Info.isClear == 0);
		bool achieve = System.Array.Exists(GameInfo.m_AchievementTable,
			a => !string.IsNullOrEmpty(a.id) && !a.bIsDone && AchieveManager.CheckAchievement(a, false) >= a.step);

		UIManager.Instance.m_Mission.SetMissionNewMarkVisible(mission);
		UIManager.Instance.m_Mission.SetAchieveNewMarkVisible(achieve);
	}
}

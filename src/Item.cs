using System;
using System.Collections.Generic;

// One owned item: its table row, the player's copy (level) and the skills it gives.
public class Item
{
	public GameInfo.ItemInfo m_Info;
	public PlayerInfo.ItemUserInfo m_UserInfo;
	public eItemType m_ItemType;
	public List<Skill> m_AbilityList = new List<Skill>();

	public Item(PlayerInfo.ItemUserInfo userInfo)
	{
		m_UserInfo = userInfo;
		m_Info = GameInfo.m_ItemTable[userInfo.itemIndex];
		m_ItemType = m_Info.itemType == "Hat" ? eItemType.Artifact : (eItemType)Enum.Parse(typeof(eItemType), m_Info.itemType);

		foreach (string skillIndex in Util.SplitForParsing(m_Info.abiliity))
		{
			m_AbilityList.Add(new Skill(GameInfo.m_SkillTable[skillIndex], m_UserInfo.level, m_Info.index));
		}
	}

	// A hat is an artifact the hero wears; its classType names the hat.
	public bool IsHat
	{
		get { return m_Info.itemType == "Hat"; }
	}

	public bool IsHaveType
	{
		get { return m_Info.IsHaveType; }
	}

	public bool IsFullEnchant
	{
		get { return m_UserInfo.IsFullEnchant; }
	}

	// Price of the next enchant: the item's table price times the level reached.
	public int EnchantPrice
	{
		get { return m_Info.price * m_UserInfo.level; }
	}

	public string GetDesc(bool bNext = false)
	{
		string desc = string.Empty;
		for (int i = 0; i < m_AbilityList.Count; ++i)
		{
			if (i > 0)
				desc += "\n";
			desc += m_AbilityList[i].GetDesc(bNext);
		}
		return desc;
	}

	// Turns a mystique needs before it fires (the longest of its skills).
	public int GetTurn(bool bNext = false)
	{
		int turn = 0;
		int level = bNext ? m_UserInfo.level + 1 : m_UserInfo.level;
		foreach (Skill skill in m_AbilityList)
		{
			if (skill.Info.activeCount > 0)
				turn = Math.Max(turn, (int)skill.GetValue(Skill.eEnchantType.Turn, level));
		}
		return turn;
	}

	public Skill GetPassiveSkill(string target)
	{
		return m_AbilityList.Find(skill => skill.ActiveType == Skill.eActiveType.Passive && skill.Info.target == target);
	}

	public Skill GetUnionSkill()
	{
		return m_AbilityList.Find(skill => skill.Action == "Union");
	}

	public float GetSkillValue(string target)
	{
		Skill skill = GetPassiveSkill(target);
		return skill != null ? skill.Value1 : 0f;
	}

	public void LevelUp()
	{
		if (IsFullEnchant)
			return;

		m_UserInfo.level++;
		foreach (Skill skill in m_AbilityList)
		{
			skill.Level = m_UserInfo.level;
			skill.Clear(true);
		}
		PlayerInfo.SyncPlayerInfo(false);
	}
}

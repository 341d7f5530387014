using System.Collections.Generic;

// The player's inventories as Items, rebuilt from PlayerInfo's item infos; equipping puts an item's skills in play.
public static class ItemManager
{
	public static Dictionary<string, Item> m_Stances = new Dictionary<string, Item>();	// by item index
	public static Dictionary<int, Item> m_Mystiques = new Dictionary<int, Item>();		// by unique id
	public static Dictionary<int, Item> m_Artifacts = new Dictionary<int, Item>();		// by unique id

	public static void CreateInven()
	{
		m_Stances.Clear();
		m_Mystiques.Clear();
		m_Artifacts.Clear();

		foreach (PlayerInfo.ItemUserInfo info in PlayerInfo.Instance.m_StanceInfos)
			m_Stances[info.itemIndex] = new Item(info);
		foreach (PlayerInfo.ItemUserInfo info in PlayerInfo.Instance.m_MystiqueInfos)
			m_Mystiques[info.id] = new Item(info);
		foreach (PlayerInfo.ItemUserInfo info in PlayerInfo.Instance.m_ArtifactInfos)
			m_Artifacts[info.id] = new Item(info);

		InitEquipItems();
	}

	// Puts the skills of the equipped stance, mystiques and artifacts in play (again).
	public static void InitEquipItems()
	{
		if (IsSkillReady)
			SkillManager.Instance.Clear();

		Item item;
		if (m_Stances.TryGetValue(PlayerInfo.Instance.m_EquipedStance, out item))
			EquipItem(item);
		foreach (int id in PlayerInfo.Instance.m_EquipedMystiques)
			if (m_Mystiques.TryGetValue(id, out item))
				EquipItem(item);
		foreach (int id in PlayerInfo.Instance.m_EquipedArtifacts)
			if (m_Artifacts.TryGetValue(id, out item))
				EquipItem(item);
	}

	public static Item GetItem(int id)
	{
		Item item;
		if (m_Mystiques.TryGetValue(id, out item) || m_Artifacts.TryGetValue(id, out item))
			return item;
		foreach (Item stance in m_Stances.Values)
			if (stance.m_UserInfo.id == id)
				return stance;
		m_Stances.TryGetValue(id.ToString(), out item);	// offline stances go by their index
		return item;
	}

	// A new item won (offline rewards): into PlayerInfo's inventory and here.
	public static void AddItem(PlayerInfo.ItemUserInfo info)
	{
		Item item = new Item(info);
		switch (item.m_ItemType)
		{
			case eItemType.Stance:
				if (m_Stances.ContainsKey(info.itemIndex))
					return;
				PlayerInfo.Instance.m_StanceInfos.Add(info);
				m_Stances[info.itemIndex] = item;
				break;
			case eItemType.Mystique:
				if (PlayerInfo.Instance.m_MystiqueInfos.Exists(owned => owned.itemIndex == info.itemIndex))
					return;
				PlayerInfo.Instance.m_MystiqueInfos.Add(info);
				m_Mystiques[info.id] = item;
				break;
			case eItemType.Artifact:
				PlayerInfo.Instance.m_ArtifactInfos.Add(info);
				m_Artifacts[info.id] = item;
				break;
		}
	}

	public static void EquipItem(Item item)
	{
		if (item == null)
			return;
		if (IsSkillReady)
			foreach (Skill skill in item.m_AbilityList)
				SkillManager.Instance.EquipSkill(skill);
		if (item.IsHat && GameManager.Instance != null && GameManager.Instance.m_Hero != null)
		{
			GameManager.Instance.ClearHeroHat();
			GameManager.Instance.SetHeroHat(item.m_Info.classType);
		}
	}

	public static void UnequipItem(Item item)
	{
		if (item == null)
			return;
		if (IsSkillReady)
			foreach (Skill skill in item.m_AbilityList)
				SkillManager.Instance.UnequipSkill(skill);
		if (item.IsHat && GameManager.Instance != null)
			GameManager.Instance.ClearHeroHat();
	}

	// Is a hat already worn from an artifact slot other than the one being filled?
	public static bool CheckAleadyEquipedHat(int iSlotNum)
	{
		List<int> equiped = PlayerInfo.Instance.m_EquipedArtifacts;
		List<int> slots = PlayerInfo.Instance.m_EquipedArtifactsSlot;
		for (int i = 0; i < equiped.Count; ++i)
		{
			Item item;
			int slot = i < slots.Count ? slots[i] : i;
			if (slot != iSlotNum && m_Artifacts.TryGetValue(equiped[i], out item) && item.IsHat)
				return true;
		}
		return false;
	}

	static bool IsSkillReady
	{
		get { return SkillManager.Instance != null && SkillManager.IsLoaded(); }
	}
}

using UnityEngine;
using System.Collections.Generic;

// Boosters (survival items): the one picked in the pre-game store, and the ones spent on the game being started.
public class StoreItemManager : MonoBehaviour
{
	// Values are the booster ids of the server and the rows of GameInfo.m_SuvivalItemTable (0: the random booster).
	public enum eItemType
	{
		RandomItem = 0,
		HPUp,
		ScoreUp,
		Revival,
		ExpUp,
		ArmorUp,
		MoneyUp,
	}

	public static StoreItemManager Instance;

	public eItemType m_ItemType = eItemType.HPUp;			// picked in the store
	public List<eItemType> m_UseingItem = new List<eItemType>();	// spent on this game
	public bool m_bHpUpItemUse;
	public float m_fHpUpValue;

	void Awake()
	{
		Instance = this;
	}

	// Before a game: every booster the player holds is used up (a drawn random booster counts as the one it drew).
	public void CheckStartItem()
	{
		m_UseingItem.Clear();

		foreach (PlayerInfo.BoosterItemInfo booster in PlayerInfo.Instance.m_BoosterItemInventory)
		{
			if (booster.instantItemID != 0)
			{
				if (booster.amount > 0)
				{
					booster.amount--;
					m_UseingItem.Add((eItemType)booster.instantItemID);
				}
			}
			else if (booster.randomItemID != 0)
			{
				m_UseingItem.Add((eItemType)booster.randomItemID);
				booster.randomItemID = 0;
			}
		}

		m_bHpUpItemUse = m_UseingItem.Contains(eItemType.HPUp);
		m_fHpUpValue = GetItemValue(eItemType.HPUp);

		PlayerInfo.SyncPlayerInfo(false);
	}

	// What a booster in use adds to the stat it raises (0 when not in use): life as is, the rest in percent, as passive skills do.
	public float GetItemValue(eItemType eType)
	{
		float value = 0f;
		foreach (eItemType type in m_UseingItem)
		{
			if (type == eType)
				value += GameInfo.m_SuvivalItemTable[(int)eType].value;
		}
		return (eType == eItemType.HPUp || eType == eItemType.Revival) ? value : value / 100f;
	}

	// The booster ids sent with GameStart.
	public List<int> GetUseItemList()
	{
		List<int> list = new List<int>();
		foreach (eItemType type in m_UseingItem)
			list.Add((int)type);
		return list;
	}
}

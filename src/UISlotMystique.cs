/*
 * One mystique cell: shows the owned item or the table entry, toggles buy and equip buttons, locks
 * by level, and sends buy or equip requests, refreshing the parent inventory.
 */
using UnityEngine;

// A cell of the mystique inventory: every mystique of the table, bought or not.
public class UISlotMystique : UISlot
{
	public UIInventoryMystique	m_ParentUI;

	public UILabel		m_LabelPrice;
	public GameObject	m_BtnBuy;
	public GameObject	m_BtnEquip;

	string	m_Index;

	public void SetItem( string index )
	{
		m_Index = index;

		RefreshItem();
	}

	Item GetOwnItem()
	{
		// Linear search by table index over the owned mystiques; null means not bought.
		foreach( Item item in ItemManager.m_Mystiques.Values )
		{
			if( item.m_Info.index == m_Index )
				return item;
		}
		return null;
	}

	public void RefreshItem()
	{
		// m_Index must be a key of m_ItemTable, or this lookup throws.
		GameInfo.ItemInfo	info	= GameInfo.m_ItemTable[m_Index];
		Item				item	= GetOwnItem();

		if( item != null )
			Set(item);
		else
			Set(info);

		m_BtnBuy.SetActive(item == null);
		m_BtnEquip.SetActive(item != null && !PlayerInfo.Instance.IsEquipedItem(item));
		m_LabelPrice.text = info.price.ToString();

		// No limit entry gives 0, so that mystique is never level-locked.
		int limit = GameInfo.m_MystiqueLimitTable.ContainsKey(m_Index) ? GameInfo.m_MystiqueLimitTable[m_Index].limitValue : 0;
		// Locked only while not bought and below the limit: limit 10 at level 7 shows "Lv.10".
		SetLock(item == null && PlayerInfo.Instance.m_Level < limit, "Lv." + limit);
	}

	public void OnClickBuy()
	{
		UI_ShopItem.BuyWithMoney(m_Index, PlayerInfo.Instance.BuyMysticque, () => PlayerInfo.Instance.m_MystiqueInfos, () => {
			UI_SkillStore.Instance.SetHaveCountLable();
			m_ParentUI.RefreshUI();
		});
	}

	// equips into the store's chosen slot
	public void OnClickEquip()
	{
		Item item = GetOwnItem();
		if( item == null )
			return;

		// The store's slot number is sent plus one.
		PlayerInfo.Instance.EquipMyticqe(item.m_UserInfo.id, UI_SkillStore.Instance.iSoltNum + 1, (p, success) => {
			if( success )
			{
				UI_OPMainLobby_Character.Instance.SetItemSlot();
				UI_SkillStore.Instance.SetSkillSlot();
				m_ParentUI.Exit();

				UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("EquipOK"), null);
			}
			else
				UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
		});
	}
}

/*
 * Shows the equip slots of either the mystique or the artifact set, chosen by m_SelectType, and
 * routes a slot click either to the matching inventory panel or to a slot purchase. SetInit resets
 * to slot 0, hides both inventories and the enchant panel, then redraws the slots and the
 * owned-count label. SetSkillSlot rereads PlayerInfo's equipped lists on every call, which is why
 * BuySlot calls it again once a purchase succeeds. iSoltNum carries the clicked slot from OpenSlot
 * to whatever the opened inventory fills.
 */
using UnityEngine;
using System.Collections.Generic;

// The mystique and artifact store: the three equip slots, the inventories and the enchant screen.
public class UI_SkillStore : UI_ShopItem
{
	/// <summary>
	/// Assigned in Awake, so it stays null until this component has awoken; a later instance
	/// replaces it.
	/// </summary>
	public static UI_SkillStore Instance;

	public UILabel			m_PlayerBookCountLable;
	public UISlot[]			m_Slots;
	public UIItemSubInfo	m_SlotMiniInfo;
	public GameObject		m_InventoryMystique;
	public GameObject		m_InventoryArtifact;
	public UI_ShopItem_Enchant	m_Enchant;
	public GameObject		m_Tutorial_MystiqueBtn;

	public int iSoltNum = 0;		// the slot being filled

	void Awake()
	{
		Instance = this;
	}

	public void SetInit( eSelectType eType )
	{
		m_SelectType	= eType;
		iSoltNum		= 0;

		m_InventoryMystique.SetActive(false);
		m_InventoryArtifact.SetActive(false);
		m_Enchant.gameObject.SetActive(false);

		SetSkillSlot();
		SetHaveCountLable();
	}

	/// <summary>
	/// Advanced counts as mystique too, because only Artifact selects the artifact lists and
	/// counts.
	/// </summary>
	bool IsMystique { get { return m_SelectType != eSelectType.Artifact; } }

	/// <summary>
	/// Slots whose index is at or above this count are drawn locked, and clicking them leads to
	/// BuySlot instead of an inventory.
	/// </summary>
	int OpenSlotCount { get { return IsMystique ? PlayerInfo.Instance.m_MystiqueSlot : PlayerInfo.Instance.m_ArtifactSlot; } }

	/// <summary>
	/// The two lists run side by side: slots[k] is the slot number and equiped[k] the value passed
	/// to ItemManager.GetItem for it. For example, slots {2, 0} and equiped {17, 5}: slot 0 is
	/// found at k = 1 and gives GetItem(5); slot 1 is not found and gives null, as does a slot
	/// entry with no value at the same k in equiped.
	/// </summary>
	Item GetSlotItem( int iSlot )
	{
		List<int> equiped	= IsMystique ? PlayerInfo.Instance.m_EquipedMystiques : PlayerInfo.Instance.m_EquipedArtifacts;
		List<int> slots		= IsMystique ? PlayerInfo.Instance.m_EquipedMystiquesSlot : PlayerInfo.Instance.m_EquipedArtifactsSlot;

		int index = slots.IndexOf(iSlot);
		return (index != -1 && index < equiped.Count) ? ItemManager.GetItem(equiped[index]) : null;
	}

	// the equipped items in their slots
	public void SetSkillSlot()
	{
		for( int i = 0; i < m_Slots.Length; i++ )
		{
			Item item = GetSlotItem(i);
			m_Slots[i].Set(item);
			m_Slots[i].SetLock(i >= OpenSlotCount, string.Empty);
		}

		// The mini info follows the remembered slot, which SetInit resets to 0.
		SetSlotMiniInfo(GetSlotItem(iSoltNum), false);
	}

	public void SetHaveCountLable()
	{
		// Mystiques are counted against the whole mystique list of GameInfo, artifacts against the
		// player's inventory limit.
		if( IsMystique )
			m_PlayerBookCountLable.text = PlayerInfo.Instance.m_MystiqueInfos.Count + "/" + GameInfo.m_MystiqueList.Count;
		else
			m_PlayerBookCountLable.text = PlayerInfo.Instance.m_ArtifactInfos.Count + "/" + PlayerInfo.Instance.m_ArtifactInvenMax;
	}

	public void SetSlotMiniInfo( Item item, bool bNextInfo )
	{
		if( item != null )
			m_SlotMiniInfo.Set(item, bNextInfo);
		else
			m_SlotMiniInfo.Clear();
	}

	public void OpenItemEnchant( Item item )
	{
		m_Enchant.gameObject.SetActive(true);
		m_Enchant.Set(item);
	}

	public void OnClickSlot1() { OpenSlot(0); }
	public void OnClickSlot2() { OpenSlot(1); }
	public void OnClickSlot3() { OpenSlot(2); }

	// an open slot opens the inventory to fill it; a locked one offers to buy it
	void OpenSlot( int iSlot )
	{
		if( iSlot >= OpenSlotCount )
		{
			BuySlot();
			return;
		}

		iSoltNum = iSlot;
		SetSlotMiniInfo(GetSlotItem(iSlot), false);

		if( IsMystique )
			m_InventoryMystique.SetActive(true);
		else
			m_InventoryArtifact.SetActive(true);
	}

	/// <summary>
	/// The payment itself happens inside PlayerInfo's Buy call; on success this only redraws, and
	/// SetSkillSlot reads the new open-slot count from PlayerInfo.
	/// </summary>
	void BuySlot()
	{
		UIManager.PopupDialog.OpenTwoBtnPopup(Locale.Get("BuyConfirm"), (bOk) => {
			if( !bOk )
				return;

			PlayerInfo.OnResult result = (p, success) => {
				if( success )
				{
					SoundManager.Instance.SoundPlay("Money_Get");
					UIManager.Instance.OpenCompletePopUp(Locale.Get("BuyOk"), true);
					SetSkillSlot();
				}
				else
					UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
			};

			if( IsMystique )
				PlayerInfo.Instance.BuyMysticqueSlot(result);
			else
				PlayerInfo.Instance.BuyArtifactSlot(result);
		});
	}

	public void Exit()
	{
		gameObject.SetActive(false);
	}
}

/*
 * Lists every stance of the item table as grid cells in numeric index order and shows the chosen
 * one's stats and buttons. RebuildUI recreates the cells and calls RefreshStanceInfo, which
 * matches cells to m_Indexes by position; prev and next move m_iSelect and refresh. Buying
 * rebuilds; equipping refreshes here and in the lobby panel.
 */
using UnityEngine;
using System.Collections.Generic;

// The stance ("fist") store: every stance, buying and equipping the chosen one; its info opens UIItemInfo for enchanting.
public class UI_FistStore : MonoBehaviour
{
	public static UI_FistStore Instance;

	public GameObject	ExitBtn;
	public GameObject	m_SlotPrefab;
	public UIGrid		m_Grid;

	public UILabel		m_LabelName;
	public UISprite		m_SpriteIcon;
	public UILabel		m_LabelHP;
	public UILabel		m_LabelDef;
	public UILabel		m_LabelPrice;
	public GameObject	m_BtnBuy;
	public GameObject	m_BtnEquip;
	public GameObject	m_EquipMark;

	List<string>	m_Indexes = new List<string>();
	int				m_iSelect;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		// Every opening starts at the first stance and rebuilds the grid.
		m_iSelect = 0;
		RebuildUI();
	}

	public void RebuildUI()
	{
		while( m_Grid.transform.childCount > 0 )
		{
			// out of the grid now: Destroy takes them only at the frame's end
			Transform cell = m_Grid.transform.GetChild(0);
			cell.parent = null;
			Destroy(cell.gameObject);
		}

		m_Indexes.Clear();
		foreach( GameInfo.ItemInfo info in GameInfo.m_ItemTable.Values )
		{
			if( info.itemType == eItemType.Stance.ToString() )
				m_Indexes.Add(info.index);
		}
		// Numeric sort so "10" follows "9"; an index that is not a number makes int.Parse throw.
		m_Indexes.Sort((a, b) => int.Parse(a).CompareTo(int.Parse(b)));

		// The prefab is active only while cloning, so the clones start active while the template
		// stays hidden.
		m_SlotPrefab.SetActive(true);
		foreach( string index in m_Indexes )
			NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		m_SlotPrefab.SetActive(false);
		m_Grid.Reposition();

		RefreshStanceInfo();
	}

	// the stances (bought ones with their level) and the chosen one, after a buy, an equip or an enchant
	public void RefreshStanceInfo()
	{
		if( m_Indexes.Count == 0 )
			return;

		UISlot[] slots = m_Grid.GetComponentsInChildren<UISlot>();
		// Cells and indexes are paired by position, so the grid's child order must match
		// m_Indexes.
		for( int i = 0; i < slots.Length && i < m_Indexes.Count; i++ )
		{
			Item item = GetItem(m_Indexes[i]);
			if( item != null )
				slots[i].Set(item);
			else
				slots[i].Set(GameInfo.m_ItemTable[m_Indexes[i]]);
			// Unbought stances show locked with no text.
			slots[i].SetLock(item == null, string.Empty);
		}

		string				index	= m_Indexes[m_iSelect];
		GameInfo.ItemInfo	info	= GameInfo.m_ItemTable[index];
		Item				select	= GetItem(index);
		// Equipped is decided by table index, not by the owned item's id.
		bool				bEquip	= PlayerInfo.Instance.m_EquipedStance == index;

		m_LabelName.text		= Locale.Get(info.name);
		m_SpriteIcon.spriteName	= "Fist_" + info.classType;
		// The skill values are cut to whole numbers; unbought shows "-".
		m_LabelHP.text			= select != null ? ((int)select.GetSkillValue("HP")).ToString() : "-";
		m_LabelDef.text			= select != null ? ((int)select.GetSkillValue("DEF")).ToString() : "-";
		m_LabelPrice.text		= info.price.ToString();

		m_BtnBuy.SetActive(select == null);
		m_BtnEquip.SetActive(select != null && !bEquip);
		m_EquipMark.SetActive(bEquip);
	}

	Item GetItem( string index )
	{
		return ItemManager.m_Stances.ContainsKey(index) ? ItemManager.m_Stances[index] : null;
	}

	public void OnClickPrev()
	{
		// Adding Count before subtracting keeps the result non-negative: with 4 stances, 0 wraps
		// to 3.
		m_iSelect = (m_iSelect + m_Indexes.Count - 1) % m_Indexes.Count;
		RefreshStanceInfo();
	}

	public void OnClickNext()
	{
		m_iSelect = (m_iSelect + 1) % m_Indexes.Count;
		RefreshStanceInfo();
	}

	// the bought stance's info, where it is enchanted
	public void OnClickInfo()
	{
		UIManager.PopupItemInfo.ShowItem(GetItem(m_Indexes[m_iSelect]), true);
	}

	public void OnClickBuy()
	{
		// After a buy the whole grid is rebuilt so the new stance shows as owned.
		UI_ShopItem.BuyWithMoney(m_Indexes[m_iSelect], PlayerInfo.Instance.BuyStance, () => PlayerInfo.Instance.m_StanceInfos, RebuildUI);
	}

	public void OnClickEquip()
	{
		Item item = GetItem(m_Indexes[m_iSelect]);
		if( item == null )
			return;

		// On success this panel and the lobby character both show the new stance.
		PlayerInfo.Instance.EquipStance(item.m_UserInfo.id, (p, success) => {
			if( success )
			{
				RefreshStanceInfo();
				UI_OPMainLobby_Character.Instance.SetStanceEffect();
				UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("EquipOK"), null);
			}
			else
				UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
		});
	}

	public void Exit()
	{
		gameObject.SetActive(false);
	}
}

/*
 * Fills an NGUI grid with one cell per artifact or mystique item, ranked from grade S down to C,
 * each time the panel is enabled, and destroys those cells when it is disabled. SetBookList gets
 * the ordered items from listSort, which picks the source list from the shop's selected type and
 * ranks entries with GetGrade. Each item's data is written onto the shared m_Item template before
 * the template is cloned into m_Item_Panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_ShopItem_BookList : MonoBehaviour
{
	public static UI_ShopItem_BookList Instance;
	public GameObject m_Item;
	public GameObject m_Item_Panel;
	public GameObject m_Info_Panel;
	public UISprite m_Sprite;
	public UISprite m_FrameSprite;
	public UISprite m_FrameBGSprite;
	public GameObject m_OwnIcon;
	public UILabel m_TitleLable;

	public GameObject m_HaveMark;

	ArrayList Arr_num = new ArrayList();

	public GameInfo.ItemInfo m_ItemInfo;

	bool bListOnce = true;

	void	Start () 
	{
		Instance = this;
	}

	void	Update () 
	{
	}

	void OnEnable()
	{
		// Runs on every enable, so OnDisable must clear the cells or repeated opens would stack
		// duplicate rows.
		SetBookList();
	}

	void OnDisable()
	{
		if (m_Item_Panel.transform.childCount > 0)
		{
			GridClear();
		}
	}

	public void SetBookList()
	{
		m_TitleLable.text = Locale.Get("ArtifactBookList");
		// The template must be active while it is cloned so the copies come out active; it is
		// hidden again after the loop.
		m_Item.SetActive(true);
		UIGrid grid = this.gameObject.GetComponentInChildren<UIGrid>();
		List<GameInfo.ItemInfo> list = new List<GameInfo.ItemInfo>();
		list = listSort();


		for (int i = 0; i < list.Count; i++ )
		{
			GameInfo.ItemInfo info = list[i];

			// These sprites are set on the template, so each clone carries this item's icon and
			// grade frame from the moment it is copied.
			m_Sprite.spriteName = info.icon;
			m_FrameSprite.spriteName = "Frame_" + info.grade;
			m_FrameBGSprite.spriteName = "Frame_" + info.grade + "BG";

			m_HaveMark.SetActive(info.IsHaveType);

			bool bEquip = false;
			// The own icon stays on unless the player's artifact list holds an entry with the same
			// index, in which case the cell is also flagged as equipped.
			m_OwnIcon.SetActive(true);
			foreach(PlayerInfo.ItemUserInfo itemInfo in PlayerInfo.Instance.m_ArtifactInfos	)
			{
				if (itemInfo.itemIndex == info.index) {
					m_OwnIcon.SetActive(false);
					bEquip = true;
					break;
				}
			}

			GameObject cell = NGUITools.AddChild(m_Item_Panel, m_Item);
			UI_ShopItem_SelectAritifact item = cell.GetComponent<UI_ShopItem_SelectAritifact>();

			item.m_ItemInfo = info;
			item.bEquipIcon = bEquip;
		}       

		m_Item.SetActive(false);

		grid.Reposition();

	}

	public void GridClear()
	{
		for (int i = 0; i < m_Item_Panel.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(m_Item_Panel.transform.GetChild(i).gameObject);
		}
	}

	public int GetGrade(string word)
	{
		int result = 0;

		switch (word)
		{
			case "S":
				result = 4;
				break;
			case "A":
				result = 3;
				break;
			case "B":
				result = 2;
				break;
			case "C":
				result = 1;
				break;
		}

		return result;
	}

	public List<GameInfo.ItemInfo> listSort()
	{
		List<string> list = null;
		if (UI_SkillStore.Instance.m_SelectType == UI_ShopItem.eSelectType.Advanced)
			list = GameInfo.m_MystiqueList;
		else
			list = GameInfo.m_ArtifactList;

		List<GameInfo.ItemInfo> clist = new List<GameInfo.ItemInfo>();
		
		foreach (string str in list)
		{
			GameInfo.ItemInfo item = GameInfo.m_ItemTable[str];
			clist.Add(item);
		}

		// Sorts descending by rank: S, then A, B and C, with any other grade ranked 0 and placed
		// last. List.Sort is not stable, so items of equal grade keep no set order.
		clist.Sort((item1, item2) => {
			if (GetGrade(item1.grade) > GetGrade(item2.grade)) {
				return -1;
			} else {
				return GetGrade(item1.grade) < GetGrade(item2.grade) ? 1 : 0;
			}
		} );

		return clist;
	}
}

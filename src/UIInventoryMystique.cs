/*
 * Fills a panel with one slot per entry of GameInfo.m_MystiqueList each time the object is
 * enabled, and destroys those slots when it is disabled or closed. The list is sorted with Sorting
 * before the slots are built. Each slot gets this component as its parent and its item index.
 * RefreshUI later asks every existing slot to redraw itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInventoryMystique : MonoBehaviour
{
	public	static	UIInventoryMystique	Instance	=	null;
	
	public	GameObject	m_Item;
	public	GameObject	m_Item_Panel;
	
	public	UILabel		m_TitleLable;

	// Use this for initialization
	void	Start ()
	{
		Instance	=	this;
	}
	
	// Update is called once per frame
	void	Update ()
	{
	
	}

	void	OnEnable()
	{
		SetSkillInventoryList();
	}

	void	OnDisable()
	{
		SetGridClear();
	}

	public	void	Exit()
	{
		SetGridClear();
		gameObject.SetActive(false);
	}
	
	public	void	SetGridClear()
	{
		if( m_Item_Panel.transform.childCount > 0 )
			GridClear();
	}
	
	/// <summary>
	/// Comparer for List.Sort that returns the first nonzero result of four checks: owned items
	/// first, then limitValue ascending, then grade, then numeric index ascending. Grade "S" is
	/// mapped to 64, just below 'A' (65), so S sorts ahead of A, B and the rest.
	/// </summary>
	private	int		Sorting(string a, string b)
	{
		if( a == b )
			return 0;

		List<PlayerInfo.ItemUserInfo>	userInfos	=	PlayerInfo.Instance.m_MystiqueInfos;

		int	aGrade	=	GameInfo.m_ItemTable[a].grade == "S" ? 64 : GameInfo.m_ItemTable[a].grade[0];
		int	bGrade	=	GameInfo.m_ItemTable[b].grade == "S" ? 64 : GameInfo.m_ItemTable[b].grade[0];

		int[]	comparisons	=	new int[]{
			(userInfos.Find(element => element.itemIndex == a) == null ? 1 : -1).CompareTo(userInfos.Find(element => element.itemIndex == b) == null ? 1 : -1),
			GameInfo.m_MystiqueLimitTable[a].limitValue							.CompareTo(GameInfo.m_MystiqueLimitTable[b].limitValue),
			aGrade																.CompareTo(bGrade),
			int.Parse(a)														.CompareTo(int.Parse(b))
		};

		foreach( int i in comparisons )
		{
			if( i != 0 )
				return i;
		}

		return 0;
	}
	
	public	void	SetSkillInventoryList()
	{
		// The template is switched on only while it is cloned so the copies start active, then
		// switched off after the loop so the template itself stays hidden.
		m_Item.SetActive(true);
		
		UIGrid	grid	=	gameObject.GetComponentInChildren<UIGrid>();

		GameInfo.m_MystiqueList.Sort(Sorting);

		foreach( string Index in GameInfo.m_MystiqueList )
		{
			GameObject			slot		=	NGUITools.AddChild(m_Item_Panel, m_Item);
			UISlotMystique		slotItem	=	slot.GetComponent<UISlotMystique>();

			slotItem.m_ParentUI	=	this;
			
			slotItem.SetItem(Index);
		}
		
		m_Item.SetActive(false);

		grid.Reposition();
	}
	
	public	void	GridClear()
	{
		// Destroy is deferred to the end of the frame, so childCount stays the same during the
		// loop and every child gets removed.
		for( int i = 0; i < m_Item_Panel.transform.childCount; i++ )
			Destroy(m_Item_Panel.transform.GetChild(i).gameObject);
	}
	
	public	void	RefreshUI()
	{
		UISlotMystique[]	slotItems	=	m_Item_Panel.GetComponentsInChildren<UISlotMystique>();

		foreach( UISlotMystique item in slotItems )
			item.RefreshItem();
	}
}

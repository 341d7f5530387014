using UnityEngine;

// One cell of the item book (UI_ShopItem_BookList).
public class UI_ShopItem_SelectAritifact : MonoBehaviour
{
	public GameInfo.ItemInfo m_ItemInfo;
	public bool bEquipIcon;		// the player owns this item

	public UI_ShopItem_BookInfo m_BookInfo;

	public void OnClick()
	{
		if( m_ItemInfo != null )
			m_BookInfo.OpenItemInfo(m_ItemInfo);
	}
}

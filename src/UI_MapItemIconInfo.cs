/*
 * Clicking the icon with a nonzero iItemIndex looks up that item in GameInfo.m_ItemTable, passes
 * it to the shared book-info view with an empty equip string and shows the info panel.
 */
using UnityEngine;

public class UI_MapItemIconInfo : MonoBehaviour {
	public UI_ShopItem_BookInfo m_UI_ShopItem_BookInfo;
	public GameObject m_Info_Panel;
	public int iItemIndex = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnClick(){
		if(iItemIndex != 0){
			// The table is keyed by the index written as a string, so index 12 is looked up under
			// "12".
			GameInfo.ItemInfo itemInfo = GameInfo.m_ItemTable [iItemIndex.ToString ()];

			m_UI_ShopItem_BookInfo.m_ItemInfo = itemInfo;
			m_UI_ShopItem_BookInfo.EquipString =string.Empty;
			m_Info_Panel.SetActive (true); 
		}
	}
}

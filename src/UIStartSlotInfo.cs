/*
 * Shows one slot entry in one of two panels. An entry of type "Item" shows the item's icon, grade
 * frame and localized name from the item table. Any other type shows a standalone icon with a
 * count.
 */
using UnityEngine;

public class UIStartSlotInfo : MonoBehaviour {
    public GameObject	m_Item;
    public GameObject	m_NoItem;
    public UISprite		m_IconSprite;
    public UISprite		m_FrameSprite;
    public UISprite     m_FrameBGSprite;
    public UILabel		m_LableName;
    public UISprite		m_NoItemIcon;
    public UILabel		m_NoItemCount;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Both panels are hidden first, so exactly one of them ends up active after the call.
    /// </summary>
    public void Set(string type, int value)
    {
        m_Item.SetActive(false);
        m_NoItem.SetActive(false);

        if (type == "Item")
        {
            m_Item.SetActive(true);
            string idx = value.ToString();

            // The item table is keyed by the decimal text of value, so value 1203 looks up the key
            // "1203".
            m_IconSprite.spriteName = GameInfo.m_ItemTable[idx].icon;
            // Frame sprite names are built from the grade, so grade 3 gives "Frame_3" here and
            // "Frame_3BG" below.
            m_FrameSprite.spriteName = "Frame_" + GameInfo.m_ItemTable[idx].grade;
            m_FrameBGSprite.spriteName = "Frame_" + GameInfo.m_ItemTable[idx].grade + "BG";
            m_LableName.text = Locale.Get(GameInfo.m_ItemTable[idx].name);

        }
        else
        {
            m_NoItem.SetActive(true);

            if (type.Contains("Booster"))
            {
                // This takes the single character at index 7, which is just past the seven letters
                // of "Booster", so "Booster2" gives "2". The type needs at least eight characters
                // here, or Substring throws.
                string idx = type.Substring(7, 1);
                UIAtlasManager.Instance.SetBoosterIcon(m_NoItemIcon, int.Parse(idx));
                m_NoItemCount.text = value.ToString();
            }
            else
            {
                // Two type strings are renamed to match enum member names. Every other non-item,
                // non-booster type must already equal an eType name, or Enum.Parse throws
                // ArgumentException.
                if (type == "Gold")
                    type = "Money";
                else if (type == "LotteryPoint")
                    type = "PresentPoint";

                UIAtlasManager.eType iType = (UIAtlasManager.eType)System.Enum.Parse(typeof(UIAtlasManager.eType), type);
                UIAtlasManager.Instance.SetPackageIcon(m_NoItemIcon, iType, 0);

                m_NoItemCount.text = value.ToString();
            }
        }
    }
}

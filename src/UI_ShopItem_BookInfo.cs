/*
 * Shows the details of one shop or inventory item. OpenItemInfo stores the item and activates the
 * panel, and activation runs SetSkillInfo through OnEnable. SetSkillInfo fills in the name, icon,
 * grade frame and descriptions, plus an effect text combined from the item's skills.
 */
using UnityEngine;

public class UI_ShopItem_BookInfo : MonoBehaviour {

	public static UI_ShopItem_BookInfo Instance = null;

	public GameInfo.ItemInfo m_ItemInfo;
	public Item m_Item;

	public GameObject m_HaveMark;
	
	public UILabel m_NameLable;
	public UISprite m_IconSprite;
	public UISprite m_IconFrameSprite;
	public UISprite m_IconFrameBGSprite;
	public UILabel m_InfoCheckLable;
	//--use item info--//
	public UILabel m_LabelGrade;
	public UILabel m_LabelEffectDesc;
	public UILabel m_LabelDesc;
	public UILabel m_LabelTurn;

	public string EquipString = string.Empty;

	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable()
	{
		SetSkillInfo();
	}

	public void OpenItemInfo(GameInfo.ItemInfo info)
	{
		m_ItemInfo = info;
		m_Item = null;
		// The fields are set before activation because OnEnable reads them. On a panel that is
		// already active, OnEnable does not run again, so the labels are not redrawn.
		gameObject.SetActive(true);
	}

	public void OpenItemInfo(Item item)
	{
		m_ItemInfo = item.m_Info;
		m_Item = item;
		gameObject.SetActive(true);
	}

	
	public void SetSkillInfo()
	{
		if (m_ItemInfo != null)
		{
			m_NameLable.text = Locale.Get(m_ItemInfo.name);
			m_IconSprite.spriteName = m_ItemInfo.icon;
			m_IconFrameSprite.spriteName = "Frame_" + m_ItemInfo.grade;
			m_IconFrameBGSprite.spriteName = "Frame_" + m_ItemInfo.grade + "BG";
	


			m_LabelDesc.text = Locale.Get(m_ItemInfo.desc);
			m_LabelGrade.text = m_ItemInfo.grade;



			string effDesc = string.Empty;
			bool first = true;
			int iCurTurn = 0;
			// Each ability entry names a skill. Their descriptions are joined with line breaks and
			// the largest activeCount is kept; for example, skills with 2 and 3 give 3.
			string[] split_str = Util.SplitForParsing(m_ItemInfo.abiliity);
			foreach (string item in split_str)
			{
				
				if (true == first)
					first = false;
				else
					effDesc += "\n";


				GameInfo.SkillInfo skillInfo = GameInfo.m_SkillTable[item];
				if (iCurTurn<skillInfo.activeCount)
				{
					iCurTurn = skillInfo.activeCount;
				}

				// Value1, Value2 and Time pick the number passed into the description. Any other
				// type besides Turn and None passes 0.
				if (skillInfo.enchantType != "Turn" && skillInfo.enchantType != "None")
				{
					float value = 0.0f;
					if (skillInfo.enchantType == "Value1")
					{
						value = skillInfo.value1;
					}
					else if (skillInfo.enchantType == "Value2")
					{
						value = skillInfo.value2;
					}
					else if (skillInfo.enchantType == "Time")
					{
						value = skillInfo.time;
					}
					
					effDesc += Locale.Get(skillInfo.desc, value);
				}
				else
				{
					effDesc += Locale.Get(skillInfo.desc);
				}
			}

			if (m_ItemInfo.IsHaveType == true)
			{
				m_HaveMark.SetActive(true);
			}
			else
			{
				m_HaveMark.SetActive(false);
			}

			m_LabelEffectDesc.text = Locale.Get(effDesc);

			m_LabelDesc.text = Locale.Get(m_ItemInfo.desc);
			// The turn count is shown only for Mystique items; other items read Passive.
			m_LabelTurn.text = m_ItemInfo.itemType == "Mystique" ? iCurTurn.ToString() : Locale.Get ("Passive");
			m_InfoCheckLable.text = EquipString;
		}

	}
	
}

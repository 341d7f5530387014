/*
 * Compact item summary: Set stores an item, and Refresh fills the grade, level bar, a main stat
 * value and a comma-joined list of effects. When the item is null, Clear blanks everything
 * instead. Every widget is optional and is skipped when unassigned. bNextInfo shows values one
 * level higher. The click handlers open the full info popup, the enchant screen or the store's
 * mini info for the stored item.
 */
using UnityEngine;

public class UIItemSubInfo : MonoBehaviour
{
	private	Item		m_Item;

	public	UILabel 	m_Grade;
	public	UISprite	m_LevelBar;
	
    public  UILabel     m_LabelStat;
    public  UILabel     m_LabelStatValue;

	public	UILabel     m_LabelEffect;

	public	UILabel		m_LabelTotalDesc;
	
	public	GameObject	m_BtnEnchant;
	public	GameObject	m_BtnEnchantMax;

	// Use this for initialization
	void	Start ()
	{	
	}

	// Update is called once per frame
	void	Update ()
	{	
	}
	
	public	void	Set( Item item, bool bNextInfo = false )
	{
		m_Item	= item;
		
		Refresh(bNextInfo);
	}
	
	private	void	Refresh( bool bNextInfo )
	{
		if( m_Item != null )
		{
			if( m_Grade != null )
				m_Grade.text = m_Item.m_Info.grade;

			// bNextInfo previews level + 1 through the same (level - 1) / 7 bar mapping, so a
			// level 7 item previewed as 8 fills the bar.
			int	level	= bNextInfo ? m_Item.m_UserInfo.level + 1 : m_Item.m_UserInfo.level;

			if( m_LevelBar != null )
				m_LevelBar.fillAmount = (level - 1) / 7.0f;

			if( m_BtnEnchant != null )
				m_BtnEnchant.SetActive(!m_Item.IsFullEnchant);

			if( m_BtnEnchantMax != null )
				m_BtnEnchantMax.SetActive(m_Item.IsFullEnchant);

			string	statValueName	= Locale.Get(m_Item.m_ItemType == eItemType.Artifact ? "~HP" : "ActiveCount");
			
            if( m_LabelStat != null )
				m_LabelStat.text = statValueName;

			Skill	hp	= m_Item.GetPassiveSkill("HP");
			// 유물일때는 한번만 출력해준다.
			string	hp_values	= hp == null ? string.Empty : hp.GetValue(Skill.eEnchantType.Value1, level).ToString();
				
			string	desc = string.Empty;

			if( m_LabelStatValue != null )
				m_LabelStatValue.text = hp_values;

			bool	bFirst	= true;
			// Artifacts skip HP, DEF and Dodge abilities because HP is already the stat value. For
			// other types, the first ability kept replaces the stat value with its Turn value.
			foreach( Skill skill in m_Item.m_AbilityList )
			{
				// 유물이라면 HP, DEF는 제외하고 다른 효과들만 사용합니다.
				if( m_Item.m_ItemType == eItemType.Artifact && (skill.Info.target == "HP" || skill.Info.target == "DEF" || skill.Info.target == "Dodge") )
					continue;

				if( bFirst )
				{
					bFirst = false;

					if( m_Item.m_ItemType != eItemType.Artifact )
						hp_values = skill.GetValue(Skill.eEnchantType.Turn, level).ToString();

					// 첫번째 것은 숫자로 출력해줍니다.
                    if( m_LabelStatValue != null )
						m_LabelStatValue.text = hp_values;
				}
				else
					desc += ", ";
				
				desc += skill.GetDesc(bNextInfo);
			}

			if( m_LabelEffect != null )
				m_LabelEffect.text = desc;

			// Total
			if( m_LabelTotalDesc != null )
				m_LabelTotalDesc.text = hp_values != "0" ? statValueName + " : " + hp_values + ", " + desc : desc;
		}
		else
			Clear();
	}

	public	void	Clear()
	{
		if( m_Grade != null )
			m_Grade.text = string.Empty;

		if( m_LevelBar != null )
			m_LevelBar.fillAmount = 0;

        if( m_LabelStat != null )
			m_LabelStat.text = string.Empty;

        if( m_LabelStatValue != null )
			m_LabelStatValue.text = string.Empty;

		if( m_LabelEffect != null )
			m_LabelEffect.text = string.Empty;

		if( m_LabelTotalDesc != null )
			m_LabelTotalDesc.text = string.Empty;

		if( m_BtnEnchant != null )
			m_BtnEnchant.SetActive(false);

		if( m_BtnEnchantMax != null )
			m_BtnEnchantMax.SetActive(false);
	}

	public	void	OnClickInfo()
	{		
		UIManager.PopupItemInfo.ShowItem(m_Item, true);
	}

	public	void	OnClickEnchant()
	{
		UI_SkillStore.Instance.OpenItemEnchant(m_Item);
	}

	public	void	SetSlotMiniInfo()
	{
		UI_SkillStore.Instance.SetSlotMiniInfo(m_Item, true);
	}
}

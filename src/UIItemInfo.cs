/*
 * Detail popup for one Item that shows either stance (fist) stats or skill and ability text, and
 * sets which action buttons appear from ownership, enchant mode and full-enchant state. ShowItem
 * or Set stores the item and calls Refresh, which toggles the buttons and fills the left panel.
 * The click handlers then read the stored m_Item and m_EnchantPrice. Equip, sell and stance
 * enchant go through PlayerInfo requests; on success they refresh other screens and check
 * achievements, and on failure they show the packet's localized error.
 */
using UnityEngine;

public class UIItemInfo : MonoBehaviour
{
	public enum eState
	{
		Equip,
		Enchant,
	}

	public GameObject     m_HaveMark;

	public UILabel      m_LabelName;
	
	// stance
	public GameObject	m_FistInfos;
	public UISprite		m_SpriteFistIcon;
	public UISprite		m_SpriteFistSimbol;

	public UILabel		m_LabelHP;
	public UILabel		m_LabelNextHP;
	public UILabel		m_LabelDef;
	public UILabel		m_LabelNextDef;

	public GameObject	m_FistUnionEffect;
	public UILabel		m_LabelUnionEffect;

	// skill
	public GameObject   m_SkillInfos;

	public UISprite		m_SpriteFrame;
	public UISprite		m_SpriteGrade;
	public UISprite 	m_SpriteIcon;

	public UILabel      m_LabelEnchant;
	public UILabel		m_LabelGrade;
	public UILabel      m_LabelActiveCount;
	public UILabel      m_LabelEffectDesc;

	public UILabel      m_LabelDesc;

	public UISprite     m_LevelBar;
	
	public GameObject   m_BtnLevel;
	public GameObject   m_BtnLevelMax;
	public GameObject 	m_BtnLevelGroup;

	public UIGrid		m_Grid;

	public GameObject	m_BtnEnchantFist;
	public UILabel		m_LabelEnchantPrice;
	public GameObject	m_BtnEnchant;

	public GameObject   m_BtnSell;
	public GameObject   m_BtnEquip;
	public GameObject	m_BtnNotHave;
	public GameObject   m_BtnComplete;

	/// <summary>
	/// Item last passed to Set; every click handler reads it, so Set or ShowItem must run first.
	/// </summary>
	private	Item		m_Item;
	/// <summary>
	/// Filled only by UpdateEnchantPrice, which Refresh calls for a stance in enchant mode that is
	/// not complete; FistEnchant checks money against this value.
	/// </summary>
	private int			m_EnchantPrice;

	// Use this for initialization
	void	Start ()
	{
	}
	
	// Update is called once per frame
	void	Update ()
	{
	}

	/// <summary>
	/// Activates the popup before filling it; a null item leaves the popup untouched.
	/// </summary>
	public	void	ShowItem( Item item, bool bEnchant = false )
	{
		if( item == null )
			return;

		gameObject.SetActive(true);
		Set(item, bEnchant);
	}

	public	void	Set( Item item, bool bEnchant = false )
	{
		if( item == null )
			return;

		m_Item	=	item;

		Refresh(bEnchant);
	}
	
	/// <summary>
	/// Example: an owned item opened with bEnchant true and not fully enchanted gives only an
	/// enchant button (fist or normal, by type). The same item fully enchanted shows only the
	/// complete button. An unowned item shows only the not-have button, and owned outside enchant
	/// mode shows sell and equip.
	/// </summary>
	private	void	Refresh( bool bEnchant )
	{
		bool	bHaveItem	= PlayerInfo.Instance.IsHaveItem(m_Item);
		bool	bCanEnchant	= bHaveItem && bEnchant && !m_Item.IsFullEnchant;
		bool	bCanEquip	= bHaveItem && !bEnchant;
		bool	bCompleted	= bEnchant && bHaveItem && m_Item.IsFullEnchant;

		bool	bIsStance	= m_Item.m_ItemType == eItemType.Stance;

		m_FistInfos.SetActive(bIsStance);
		m_FistUnionEffect.SetActive(bIsStance);
		m_SkillInfos.SetActive(!bIsStance);

		m_BtnEnchantFist.SetActive(bCanEnchant && bIsStance);

		m_BtnEnchant.SetActive(bCanEnchant && !bIsStance);
		m_BtnSell.SetActive(bCanEquip);
		m_BtnEquip.SetActive(bCanEquip);
		m_BtnNotHave.SetActive(!bHaveItem);
		m_BtnComplete.SetActive(bCompleted);

	    m_HaveMark.SetActive((m_Item.IsHaveType) ? true : false);

		m_BtnLevelGroup.SetActive(m_Item.m_ItemType == eItemType.Artifact);

		// Repositions after the toggles so the grid lays out only the buttons that are now active.
		m_Grid.Reposition();

		if( bEnchant && bIsStance && !bCompleted )
			UpdateEnchantPrice();

		SetLeftInfo(bIsStance);
	}

	private	void	SetLeftInfo( bool bIsStance )
	{
		m_LabelName.text	=	Locale.Get(m_Item.m_Info.name);
		int	level			=	m_Item.m_UserInfo.level;

		if( m_LevelBar != null )
			m_LevelBar.fillAmount = (level - 1) / 7.0f;

		if( m_BtnLevel != null )
			m_BtnLevel.SetActive(!m_Item.IsFullEnchant);

		if( m_BtnLevelMax != null )
			m_BtnLevelMax.SetActive(m_Item.IsFullEnchant);

		if( bIsStance )
		{
			m_SpriteFistIcon.spriteName		= "Fist_" + m_Item.m_Info.classType;
			m_SpriteFistSimbol.spriteName	= m_Item.m_Info.icon;

			int	hp		= (int)m_Item.GetSkillValue("HP");
			int	def		= (int)m_Item.GetSkillValue("DEF");

			m_LabelHP.text	= hp.ToString();
			m_LabelDef.text	= def.ToString();

			// Next-level labels start hidden and are shown only for a passive HP or DEF skill with
			// a positive enchantValue, using its value at level + 1.
			m_LabelNextHP.gameObject.SetActive(false);
			m_LabelNextDef.gameObject.SetActive(false);

			if( !m_Item.IsFullEnchant )
			{
				Skill	hpSkill	= m_Item.GetPassiveSkill("HP");
				if( hpSkill != null && hpSkill.Info.enchantValue > 0 )
				{
					m_LabelNextHP.gameObject.SetActive(true);

					m_LabelNextHP.text	= hpSkill.GetValue(Skill.eEnchantType.Value1, m_Item.m_UserInfo.level + 1).ToString();
				}

				Skill	defSkill	= m_Item.GetPassiveSkill("DEF");
				if( defSkill != null && defSkill.Info.enchantValue > 0 )
				{
					m_LabelNextDef.gameObject.SetActive(true);

					m_LabelNextDef.text	= defSkill.GetValue(Skill.eEnchantType.Value1, m_Item.m_UserInfo.level + 1).ToString();
				}
			}

			Skill	union_skill	= m_Item.GetUnionSkill();
			// A stance without a union skill hides the union effect box that Refresh just turned
			// on.
			if( union_skill != null )
				m_LabelUnionEffect.text	= union_skill.GetDesc();
			else
				m_FistUnionEffect.SetActive(false);
		}
		else
		{
			m_SpriteIcon.spriteName	= m_Item.m_Info.icon;
			m_SpriteFrame.spriteName = "Frame_" + m_Item.m_Info.grade;
			m_SpriteGrade.spriteName = "Frame_" + m_Item.m_Info.grade + "BG";
			m_LabelGrade.text		= m_Item.m_Info.grade;
			
			// Mystique items show the turn value of their first ability, so their m_AbilityList
			// must not be empty; other types show the localized word Passive.
			m_LabelActiveCount.text	= m_Item.m_ItemType == eItemType.Mystique ? m_Item.m_AbilityList[0].ValueTurn.ToString() : Locale.Get("Passive");

			string	desc = string.Empty;
			
			bool	bFirst	= true;
			// Joins every ability description with newlines, with no separator before the first
			// one.
			foreach( Skill skill in m_Item.m_AbilityList )
			{
				if( bFirst )
					bFirst = false;
				else
					desc += "\n";

				desc += skill.GetDesc();
			}

			m_LabelEffectDesc.text = Locale.Get(desc);
		}

		m_LabelDesc.text =	Locale.Get(m_Item.m_Info.desc);
	}

	private	void	UpdateEnchantPrice()
	{
		// Cached so that FistEnchant's money check and confirmation text use the same price shown
		// in the label.
		m_EnchantPrice = m_Item.EnchantPrice;

		m_LabelEnchantPrice.text = m_EnchantPrice.ToString();
	}

	public	void	OnClickEnchant()
	{
		// Stances are enchanted in place; other types close this popup and open the store's
		// enchant screen.
		if( m_Item.m_ItemType == eItemType.Stance )
			FistEnchant();
		else
		{
			gameObject.SetActive(false);

			UI_SkillStore.Instance.OpenItemEnchant(m_Item);
		}
	}

	public	void	OnClickEquip()
	{
		// Only an artifact that is not already equipped gets past this check; anything else shows
		// the UniqueNumDiff message.
		if( m_Item.m_ItemType != eItemType.Artifact || PlayerInfo.Instance.IsEquipedItem(m_Item) )
		{
			UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("UniqueNumDiff"), null);
			return;
		}

		if( m_Item.IsHat && ItemManager.CheckAleadyEquipedHat(UI_SkillStore.Instance.iSoltNum) )
		{
			UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("~AleadyEquipedHat"), null);
			return;
		}

		if( m_Item.IsHaveType )
		{
			UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("~CannotEquipHaveItem"), null);
			return;
		}

		// The value sent is the store's iSoltNum plus one.
		PlayerInfo.Instance.EquipArtifact(m_Item.m_UserInfo.id, UI_SkillStore.Instance.iSoltNum + 1, delegate(HttpNetwork.Packet p, bool success) {
			if	(success) {
				//장착으로 슬롯 갱신
				UI_OPMainLobby_Character.Instance.SetItemSlot();
				//아이템 인벤토리에서 해당 부분 갱신
				UI_SkillStore.Instance.SetSkillSlot();
				//아이템 정보 팝업 닫기
				gameObject.SetActive(false);

				UIInventoryArtifact.Instance.gameObject.SetActive(false);

				UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("EquipOK"), null);
				
				AchieveManager.CheckAchievements(AchieveManager.eType.EquipArtifact);
			}
			else {
				UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
			}
		});
	}
	
	public	void	OnClickSell()
	{
		if( m_Item.m_ItemType != eItemType.Artifact || PlayerInfo.Instance.IsEquipedItem(m_Item) )
		{
			UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("SellEquipItemFail"), null);
			return;
		}

		string	caution	= Locale.Get( "SellArtifactCaution", m_Item.m_Info.sellPrice );

		// Nothing is sent until the player confirms. After a successful sale, the artifact
		// inventory is cleared and rebuilt so the sold slot disappears.
		UIManager.PopupDialog.OpenTwoBtnPopup(caution, delegate(bool isOk) {
			if( isOk )
			{
				PlayerInfo.Instance.SellArtifact(m_Item.m_UserInfo.id, delegate(HttpNetwork.Packet p, bool success) {
					if (success) {
						//아이템 보유 갯수 텍스트 수치 변경
						UI_SkillStore.Instance.SetHaveCountLable();
						
						//아이템 인벤토리에서 해당 부분 삭제
						UIInventoryArtifact.Instance.SetGridClear();
						UIInventoryArtifact.Instance.SetSkillInventoryList();
						
						//돈 증가 사운드 출력
						SoundManager.Instance.SoundPlay("Money_Get");
						
						//아이텀 정보 닫기
						gameObject.SetActive(false);
						
						//판매 완료창 띄우기
						UIManager.Instance.OpenCompletePopUp(Locale.Get("SellOk"), true);
					}
					else {
						UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
					}
				});
			}
		});
	}
	
	public	void	FistEnchant()
	{
		// If money is below the cached price, the gold shop opens and this popup closes without
		// sending a request.
		if (PlayerInfo.Instance.m_Money < m_EnchantPrice) {
			//골드 부족
			UIManager.Instance.Open_GoldShop(GameInfo.PriceType.Money);
			gameObject.SetActive(false);
			return;
		}
		//PopUp 창 생성 및 숫자 넣기
		string	caution	= Locale.Get( "EnchantPriceMoney", m_EnchantPrice );
		
		UIManager.PopupDialog.OpenTwoBtnPopup(caution, delegate(bool isOk) {
			if	(isOk) {
				// Online mode sends the user item id; offline mode parses itemIndex as the id,
				// which needs a numeric index.
				int		id	= PlayerInfo.Instance.IsOnLine ? m_Item.m_UserInfo.id : int.Parse(m_Item.m_UserInfo.itemIndex);

				PlayerInfo.Instance.UpgradeStance(id, delegate(HttpNetwork.Packet p, bool success) {
					if (success) {
						// Offline, the price is deducted and the level raised locally. The item is
						// then reloaded from ItemManager.m_Stances and shown again in enchant
						// mode, which also recomputes m_EnchantPrice for the next level.
						if( !PlayerInfo.Instance.IsOnLine )
						{
							PlayerInfo.Instance.PayMoney(m_EnchantPrice);

							m_Item.LevelUp();
						}

						//돈 감소 사운드 출력
						SoundManager.Instance.SoundPlay("Money_Get");

						//변경 결과 저장
						m_Item		= ItemManager.m_Stances[m_Item.m_UserInfo.itemIndex];
						
						//아이템 정보 재설정
						ShowItem(m_Item, true);

						//아이템창 정보도 변경
						UI_FistStore.Instance.RefreshStanceInfo();

						//강화 결과 출력
						string	resultMsg	= Locale.Get("EnchantSuccess", Locale.Get(m_Item.m_Info.name));
						UIManager.PopupDialog.OpenOneBtnPopup(resultMsg, null);
						
						// Update Character Stance
						UI_OPMainLobby_Character.Instance.SetStanceEffect();
						
						// Level 8 is the top of the level bar range, so reaching it runs the lobby
						// count check and each master achievement check.
						if (m_Item.m_UserInfo.level == 8)
						{
							// Level max
							UI_OPMainLobby_Character.Instance.SendCheckCountInfo();
							
							AchieveManager.CheckAchievements(AchieveManager.eType.MantisMaster);
							AchieveManager.CheckAchievements(AchieveManager.eType.DrunkenMaster);
							AchieveManager.CheckAchievements(AchieveManager.eType.CraneMaster);
							AchieveManager.CheckAchievements(AchieveManager.eType.EagleMaster);
							AchieveManager.CheckAchievements(AchieveManager.eType.TigerMaster);
						}
						
						AchieveManager.CheckAchievements(AchieveManager.eType.StanceEnchant);
					}
					else {
						UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
					}
				});
			}
		});
	}
}

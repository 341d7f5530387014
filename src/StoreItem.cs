/*
 * Drives the booster store screen shown before a game. Enabling it resets the selection and
 * labels, fills owned counts from the player's booster inventory, and shows either the ranking or
 * the mission panel depending on store type. Tapping an item only selects it: SetSelectItem
 * records the choice in StoreItemManager, and BuySelectItem later buys whatever type is recorded
 * there. StartNoodles arms a half-second timer that Update counts down before hiding the noodle
 * effect and starting the game through UIManager.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour
{	
	public static StoreItem Instance;
	public UIRanking m_UIRanking;
	public GameObject m_UIMission;
    public GameObject[] m_BuyItemButton;
    public UILabel[] m_PlayerItemCount;
	public UILabel[] m_PlayerItemName;
	public UISprite m_RandomSprite;
    public UISprite m_SelectItemIcon;
    public UILabel m_SelectItemName;
    public UILabel m_SelectItemInfo;
    public UILabel m_SelectItemPrice;

    public GameObject m_Noodles;

    GameInfo.PriceType currPriceType;

    /// <summary>
    /// Seconds left before the game starts; zero or below means no countdown is running.
    /// </summary>
    float m_fNoodlesTime;
    public UISprite m_displayRecord;

	void Start () 
	{
		Instance = this;
	}

	void Update () 
	{
        // The timer fires once: after it crosses zero it stops being decremented until
        // StartNoodles sets it back to 0.5.
        if (m_fNoodlesTime > 0f)
        {
            m_fNoodlesTime -= Time.deltaTime;
            if (m_fNoodlesTime <= 0f)
            {
                m_Noodles.SetActive(false);
                UIManager.Instance.UI_GameStart3();
            }

        }
	}
    void OnEnable()
    {
        // The record button appears only when recording is available, and its sprite mirrors the
        // player's current setting.
        if(IABManager.Instance.RecordAvailable())
        {
            m_displayRecord.gameObject.SetActive(true);
            m_displayRecord.GetComponent<UIButton>().normalSprite = PlayerInfo.Instance.isRecordGameOn ? "Kamcord_selected" : "Kamcord";
        }
        else
        {
            m_displayRecord.gameObject.SetActive(false);
        }
        // Cancels any countdown left from an earlier opening. ClearItem must run before
        // UpdatePlayerItem, because it blanks every count label and UpdatePlayerItem then writes
        // only the nonzero ones.
        m_fNoodlesTime = 0f;
        ClearItem();
        SetModeUI();
        UpdatePlayerItem();
    }
    void OnDisable()
    {
        m_UIRanking.gameObject.SetActive(false);
        m_UIMission.SetActive(false);
    }
    public void ClearItem()
	{
		for(int i=0 ; i<m_PlayerItemCount.Length; i++)
		{
			m_PlayerItemCount[i].text = string.Empty;
            m_PlayerItemName[i].text = Locale.Get(GameInfo.m_SuvivalItemTable[i].name);
        }
		
		m_RandomSprite.spriteName = "01_Game_Mode_Icon_06";
        // slected으면
        int eType = 0;
        for (int i = 0; i < m_BuyItemButton.Length; i++)
        {
            var selectToggle = m_BuyItemButton[i].GetComponent<UIToggle>();
            if (selectToggle.isChecked)
            {
                eType = i;
            }
        }

        if(eType == 5)
        {
            eType = 0;
        }
        else
        {
            eType = eType + 1;
        }

		SetSelectItem((StoreItemManager.eItemType)eType);
    }
    public void SetModeUI()
    {
        // Store types other than Stage and Survival leave both panels as they were.
        switch (UIManager.Instance.m_StoreType)
        {
            case UIManager.eStoreType.Stage:
                m_UIRanking.gameObject.SetActive(false);
                m_UIMission.SetActive(true);
                break;
            case UIManager.eStoreType.Survival:
                m_UIRanking.ShowRank();
                m_UIMission.SetActive(false);
                break;

        }
    }



    /// <summary>
    /// The type is also the row index into m_SuvivalItemTable for name, description and price, so
    /// the table needs a row for each value passed in.
    /// </summary>
    public void SetSelectItem(StoreItemManager.eItemType eType)
    {
        if(eType != StoreItemManager.eItemType.RandomItem)
        {
            UIAtlasManager.Instance.SetBoosterIcon(m_SelectItemIcon, (int)eType);
        }
        else
        {
            m_SelectItemIcon.spriteName = "01_Game_Mode_Icon_06"; //randomitem
        }
        m_SelectItemName.text = Locale.Get(GameInfo.m_SuvivalItemTable[(int)eType].name);
        m_SelectItemInfo.text = Locale.Get(GameInfo.m_SuvivalItemTable[(int)eType].desc);

        m_SelectItemPrice.text = GameInfo.m_SuvivalItemTable[(int)eType].price.ToString();
        
        // BuySelectItem reads this back, so this value decides what the buy button purchases.
        StoreItemManager.Instance.m_ItemType = eType;
    }

    public void BuySelectItem()
    {
        BuyItem(StoreItemManager.Instance.m_ItemType);
    }

    /// <summary>
    /// Like the other Buy* handlers below, this only selects the item; nothing is bought until
    /// BuySelectItem runs.
    /// </summary>
    public void BuyHpUp()
    {
        SetSelectItem(StoreItemManager.eItemType.HPUp);
    }

    public void BuyScoreUp()
    {
        SetSelectItem(StoreItemManager.eItemType.ScoreUp);
    }

    public void BuyRevival()
    {
        SetSelectItem(StoreItemManager.eItemType.Revival);
    }

    public void BuyExpUp()
    {
        SetSelectItem(StoreItemManager.eItemType.ExpUp);
    } 

    public void BuyArmorUp()
    {
        SetSelectItem(StoreItemManager.eItemType.ArmorUp);
    }

    public void BuyMoneyUp()
    {
        SetSelectItem(StoreItemManager.eItemType.MoneyUp);
    }

    public void BuyRandomItem()
    {
        SetSelectItem(StoreItemManager.eItemType.RandomItem);
    }


	/// <summary>
	/// An entry with a nonzero instantItemID fills count label instantItemID − 1, so ID 3 writes
	/// label 2; a zero amount leaves that label blank from ClearItem. An entry with instantItemID 0
	/// is the random-item slot: label 5 is cleared, and the random sprite shows the booster for
	/// randomItemID, or the default icon when that ID is 0.
	/// </summary>
	public void UpdatePlayerItem()
	{
		for(int i=0 ; i<PlayerInfo.Instance.m_BoosterItemInventory.Count ; i++)
		{
			int instantItemKey = PlayerInfo.Instance.m_BoosterItemInventory[i].instantItemID;
			int amount = PlayerInfo.Instance.m_BoosterItemInventory[i].amount;

            int randomItemKey = PlayerInfo.Instance.m_BoosterItemInventory[i].randomItemID;

            if (instantItemKey != 0)
            {
                if (amount != 0)
                {
                    m_PlayerItemCount[instantItemKey - 1].text = amount.ToString();
                }
            }
            else
            {
                m_PlayerItemCount[5].text = string.Empty;


                if (randomItemKey == 0)
                {
                    m_RandomSprite.spriteName = "01_Game_Mode_Icon_06";
                }
                else
                {
                    UIAtlasManager.Instance.SetBoosterIcon(m_RandomSprite, randomItemKey);
                }
            }
		}
	}

	public void BuyItem(StoreItemManager.eItemType eType)
    {
		// Money is checked locally first. When it is short, the gold shop opens on the Money tab
		// and BuyBooster is not called.
		if(GameInfo.m_SuvivalItemTable[(int)eType].price <= PlayerInfo.Instance.m_Money )
		{
			// Only a successful callback logs the purchase, reports it to analytics with a count
			// of one and shows the confirmation; a failed one shows nothing here.
			PlayerInfo.Instance.BuyBooster ( (int)eType, (p, success)=>
			{
                if(success)
                {
                    Debug.Log(eType.ToString() + "_" + 1 + "_" + GameInfo.m_SuvivalItemTable[(int)eType].price);
                    AnalyticsManager.instace.Buy(eType.ToString(), 1, GameInfo.m_SuvivalItemTable[(int)eType].price);                   

                    UIManager.Instance.OpenCompletePopUp(Locale.Get("BuyOk"), true);
                }
			});
		}
		else 
		{
			UIManager.Instance.Open_GoldShop(GameInfo.PriceType.Money);
		}
    }

    public void Exit()
    {
        gameObject.SetActive(false);	
    }

    public void StartNoodles()
    {
        // Outside Stage mode the button does nothing. Starting needs stamina above zero unless the
        // free-stamina flag is set; otherwise a one-button popup opens the noodle cash shop on
        // confirm.
        if (UIManager.Instance.m_StoreType == UIManager.eStoreType.Stage)
        {
            if (PlayerInfo.Instance.m_Stamina > 0 || PlayerInfo.Instance.isStaminaFree)
            {
                SoundManager.Instance.SoundPlay("gong");
                m_Noodles.SetActive(true);
                m_fNoodlesTime = 0.5f;
            }
            else
            {
				string openMsg = Locale.Get("LackOfStamina");
				UIManager.PopupDialog.OpenOneBtnPopup(openMsg, (isOk) =>
                {
                    if(isOk)
                    {
                        UIManager.Instance.OpenCashShop_Noodles();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Flips the player's record setting and swaps the button between its selected and unselected
    /// sprites; when recording is unavailable the tap is ignored.
    /// </summary>
    public void ClickDisplayRecordBtn()
    {
        if(IABManager.Instance.RecordAvailable())
        {
            PlayerInfo.Instance.SetRecordGame(!PlayerInfo.Instance.isRecordGameOn);
            m_displayRecord.GetComponent<UIButton>().normalSprite = PlayerInfo.Instance.isRecordGameOn ? "Kamcord_selected" : "Kamcord"; 
        }
    }
}

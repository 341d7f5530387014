/*
 * Drives the artifact draw screen: it shows coin, gem, coupon and gift-point prices, confirms a
 * draw, sends it to the server and plays the box animation until the result arrives. The three
 * button handlers reset PlayerInfo.BuyID, pick a buy type and call BuyItem. BuyItem checks
 * inventory space, then checks funds behind a confirm popup, and BuyItem_Packet starts ShowEffect
 * together with the network request. The request callback and the ResultWait coroutine share
 * m_bResultOK, m_ResultItemInfo and m_bSkillExisted. ResultWait polls the flag and hands the item
 * to UI_ShopItem_BuyResult, whose retry button calls back through RetryBuyItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_ShopItem_Buy : MonoBehaviour
{
    public static UI_ShopItem_Buy Instance;
    public enum eBuyType
    {
        Normal,
        Cash,
        LotteryCoupon,
        LotteryHighCoupon,
        LotteryPoint,
    }

    public UILabel m_TitleLable;

	public UISprite		m_NormalItemIcon;
	public UILabel		m_NormalItemPrice;
	public GameObject	m_NormalItemFree;
     
	public UISprite		m_RareItemIcon;
	public UILabel		m_RareItemPrice;
	public GameObject	m_RareItemFree;

	public GameObject	m_NormalItemBuyButton;
	public GameObject	m_RareItemBuyButton;

    public GameObject m_UIItemBookList;

    public GameObject m_ResultEffect;
    public GameObject m_Normaleffect;
	public GameObject m_RareEffect;

	public UISlot		m_NormalEffectSlot;
	public UISlot		m_RareEffectSlot;

	GameObject	m_CurEffect;
	UISlot		m_CurSlot;

    public UISprite m_GiftGage;
    public UILabel m_GiftPercent;
    public UILabel m_GiftPoint;

    public UI_ShopItem_BuyResult m_UIBuyResult;

	int m_iGiftPoint;
	float iRemainder;

	List<string> MystiqueGrade_C = new List<string>();
	List<string> MystiqueGrade_B = new List<string>();
	List<string> MystiqueGrade_A = new List<string>();
	List<string> ArtifactGrade_C = new List<string>();
	List<string> ArtifactGrade_B = new List<string>();
	List<string> ArtifactGrade_A = new List<string>();
	
	public enum eItemGrade
	{
		A,
		B,
		C,
	}

	public eBuyType m_BuyType;
	 
	GameInfo.ItemInfo m_ResultItemInfo;

	/// <summary>
	/// Cleared at the start of each BuyItem_Packet, set by the server callback, and polled by
	/// ResultWait.
	/// </summary>
	bool m_bResultOK;
	bool m_bSkillExisted;

	eBuyType curEType;
	int iPrice;

	void	Start () 
	{
		Instance = this;
	}

	void	Update () 
	{
	}

	void OnEnable()
	{
        // When offline, the popup is shown and the panel closes itself before any price or list
        // setup runs.
        if (!PlayerInfo.Instance.IsOnLine)
        {
            UIManager.PopupDialog.ShowOfflinePopup();
            gameObject.SetActive(false);
            return;
        }
    
		m_ResultEffect.SetActive(false);
        
		//1차 체크 코인, 하이코인,금액 정보를 갱신해 준다.
		SetBtn();

		//2차 체크
		SetGiftBtn();

		LoadItemList();
	}

	public void LoadItemList()
	{
		List<string> list = null;
		// Groups item indices into per-grade lists. Items with any grade other than A, B or C,
		// such as S, are left out.
		list = GameInfo.m_MystiqueList;

		foreach (string str in list)
		{
			GameInfo.ItemInfo item = GameInfo.m_ItemTable[str];
		
			switch (item.grade)
			{
				case "A":
					MystiqueGrade_A.Add(item.index);
					break;
				case "B":
					MystiqueGrade_B.Add(item.index);
					break;
				case "C":
					MystiqueGrade_C.Add(item.index);
					break;
			}
		}

		list = GameInfo.m_ArtifactList;
		
		foreach (string str in list)
		{
			GameInfo.ItemInfo item = GameInfo.m_ItemTable[str];
		
			switch (item.grade)
			{
				case "A":
					ArtifactGrade_A.Add(item.index);
					break;
				case "B":
					ArtifactGrade_B.Add(item.index);
					break;
				case "C":
					ArtifactGrade_C.Add(item.index);
					break;
			}
		}
	}

	public void SetBtn()
	{
        // Price multiplier while the draw discount event runs. For example, a factor of 0.3 gives
        // 0.7, so a price of 1000 shows as 700 after truncation to int.
        float fEventCut = DaliyEventManager.Instance.IsDaliyEventActive(DaliyEventManager.eDaliyEventType.DrawPriceDown) ? 1f - DaliyEventManager.Instance.GetFactor(): 1f;

        // Holding any coupon makes the button show the coupon count instead of a price, matching
        // NomalBuyItem's choice of LotteryCoupon.
        if (PlayerInfo.Instance.m_lotteryCoupon > 0)
        {
            UIAtlasManager.Instance.SetIconName(m_NormalItemIcon, UIAtlasManager.eType.Ticket, 0);
            m_NormalItemPrice.text = PlayerInfo.Instance.m_lotteryCoupon.ToString();
            m_NormalItemFree.SetActive(true);
        }
        else
        {
            UIAtlasManager.Instance.SetIconName(m_NormalItemIcon, UIAtlasManager.eType.Money);

            float fPrice = (float)Config.Instance.normalArtifactBuyPrice * fEventCut;
            m_NormalItemPrice.text = ((int)fPrice).ToString();

            m_NormalItemFree.SetActive(false);

        }
        
        if (PlayerInfo.Instance.m_lotteryHighCoupon > 0)
        {
            UIAtlasManager.Instance.SetIconName(m_RareItemIcon, UIAtlasManager.eType.HighTicket, 0);
            m_RareItemPrice.text = PlayerInfo.Instance.m_lotteryHighCoupon.ToString();
            m_RareItemFree.SetActive(true);
        }
        else
        {
            UIAtlasManager.Instance.SetIconName(m_RareItemIcon, UIAtlasManager.eType.Cash);
            float fPrice = (float)Config.Instance.rareArtifactBuyPrice * fEventCut;
            m_RareItemPrice.text = ((int)fPrice).ToString();

            m_RareItemFree.SetActive(false);
        }
	}
 
    
	public void SetGiftBtn()
	{   
		m_iGiftPoint = 0;
		float iRemainder = 0;
		// Below 1000 points, the gift draw count is points divided by usePresentPoint, and the
		// leftover fills the gauge out of 100. At 1000 or more, the count is fixed at 10 and the
		// gauge is empty. If usePresentPoint were 100, 250 points would give 2 draws and a gauge
		// of 0.5.
		if (PlayerInfo.Instance.m_lotteryPoint < 1000)
		{
			m_iGiftPoint = (int)(PlayerInfo.Instance.m_lotteryPoint / Config.Instance.usePresentPoint);
			iRemainder = PlayerInfo.Instance.m_lotteryPoint % Config.Instance.usePresentPoint;
		}
		else
		{
			m_iGiftPoint = 10;
			iRemainder = 0;
		}
		m_GiftPoint.text = m_iGiftPoint.ToString();

		if (iRemainder > 0)
		{         
			m_GiftGage.fillAmount = iRemainder / 100;
			m_GiftPercent.text = (PlayerInfo.Instance.m_lotteryPoint % Config.Instance.usePresentPoint).ToString() + "/100";
		}
		else
		{
			m_GiftGage.fillAmount = 0;
			m_GiftPercent.text = "0/100";
		}
	}
      
    public void OpenBookObj()
    {
        m_UIItemBookList.SetActive(true);
    }

    public void GiftBuyItem()
    {
        // Clearing BuyID makes GetBuyMoney charge the full price; only RetryBuyItem keeps the ID
        // from the previous draw.
        PlayerInfo.Instance.BuyID = 0;
		if (m_iGiftPoint > 0)
		{
			m_BuyType = eBuyType.LotteryPoint;
			BuyItem(eBuyType.LotteryPoint);
		}
		else
		{
			// 수치가 모자랍니다. 팝업 띄우기.
			UIManager.Instance.OpenCompletePopUp(Locale.Get("PresentPointCaution"), true);
		}
	}
	
	public void NomalBuyItem()
	{
        PlayerInfo.Instance.BuyID = 0;
        if (PlayerInfo.Instance.m_lotteryCoupon > 0)
		{
			m_BuyType = eBuyType.LotteryCoupon;
			BuyItem(eBuyType.LotteryCoupon);
		}
		else
		{
			m_BuyType = eBuyType.Normal;
			BuyItem(eBuyType.Normal);
		}
	}
	
	public void RareBuyItem()
	{
        PlayerInfo.Instance.BuyID = 0;
        if (PlayerInfo.Instance.m_lotteryHighCoupon > 0)
		{
			m_BuyType = eBuyType.LotteryHighCoupon;
			BuyItem(eBuyType.LotteryHighCoupon);
		}
		else
		{
			m_BuyType = eBuyType.Cash;
			BuyItem(eBuyType.Cash);
		}
	}

	/// <summary>
	/// Reuses the last buy type without clearing BuyID, so a retry after a completed draw gets the
	/// lowered price from GetBuyMoney.
	/// </summary>
	public void RetryBuyItem()
	{
		BuyItem(m_BuyType);
	}


	public int GetBuyMoney( eBuyType eType )
	{
		// Coupon draws cost 1 unit and gift draws cost usePresentPoint points; only the coin and
		// gem prices take the event cut below.
		float fPrice = 0;
		if (eType == eBuyType.Normal)
		{
			fPrice = Config.Instance.normalArtifactBuyPrice;
		}
		else if ( eType == eBuyType.Cash )
		{
			fPrice = Config.Instance.rareArtifactBuyPrice;
		}
		else if (eType == eBuyType.LotteryPoint)
		{
			fPrice = Config.Instance.usePresentPoint;
		}
		else
		{
			fPrice = 1;
		}
		float fEventCut = DaliyEventManager.Instance.IsDaliyEventActive(DaliyEventManager.eDaliyEventType.DrawPriceDown) ? 1f - DaliyEventManager.Instance.GetFactor(): 1f;
		
		if (eType == eBuyType.Normal  || eType == eBuyType.Cash)
		{
			// With a BuyID from a previous draw, 0.2 more comes off the multiplier. With no event
			// this gives 0.8, so 1000 becomes 800; with a 0.3 event factor it becomes 500.
			if (PlayerInfo.Instance.BuyID != 0)
			{
				fPrice = fPrice * (fEventCut + 0.8f - 1);
			}
			else
			{
				fPrice = fPrice * fEventCut;
			}
		}
		return (int)fPrice;
	}


	public void BuyItem_Packet(int iGrade)
	{
		m_bResultOK = false;
		m_bSkillExisted = false;
		ShowEffect(iGrade);
		SoundManager.Instance.PlayLoopSingleSound("Gotcha_001");

		float fEventCut = DaliyEventManager.Instance.IsDaliyEventActive(DaliyEventManager.eDaliyEventType.DrawPriceDown) ? 1f - DaliyEventManager.Instance.GetFactor(): 1f;

		PlayerInfo.Instance.BuyArtifact(iGrade, fEventCut, (HttpNetwork.Packet p, bool success) => {
			if (success) {
				// Analytics record only coin and gem draws, using the price stored earlier by
				// BuyItem.
				if (curEType == eBuyType.Cash || curEType == eBuyType.Normal)
				{
					string key = curEType == eBuyType.Cash ? Locale.Get("Advanced Draw") : Locale.Get("DrawNomalTitle");
					Debug.Log(key + "_" + 1 + "_" + iPrice);
					AnalyticsManager.instace.Buy(key, 1, iPrice);
				}
				CustomNetwork.GATCHA recvPacket = (CustomNetwork.GATCHA)p;
				// The stored BuyID gives later retries the lowered price and makes the result
				// panel show the money draw option.
				PlayerInfo.Instance.BuyID	    = recvPacket.buyID;
				m_ResultItemInfo			    = GameInfo.m_ItemTable[recvPacket.itemOriginalID.ToString()];
				m_bResultOK = true;
				// A reply with itemID 0 is treated as the player already owning the skill, which
				// ResultWait reports with a level-up popup.
				if ( recvPacket.itemID == 0)
				{
					m_bSkillExisted = true;
				}
				MissionManager.Instance.CheckOutGameMission(MissionManager.eMissionType2.Buy, m_ResultItemInfo );
				AchieveManager.AddAchievementStep( AchieveManager.eType.Lottery, 1, false );

				//1차 체크 코인, 하이코인,금액 정보를 갱신해 준다.
				SetBtn();

				//2차 체크
				SetGiftBtn();

			} else {
				UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
				// On failure the effect is hidden and StopAllCoroutines ends ResultWait, which
				// would otherwise keep polling the unset flag.
				m_ResultEffect.SetActive(false);
				StopAllCoroutines();
			}
		});
    }

	public void BuyItem(eBuyType eType)
	{
		Debug.Log(eType.ToString());
		curEType = eType;
		if (ItemManager.m_Artifacts.Count >= PlayerInfo.Instance.m_ArtifactInvenMax)
		{
			// 유물 창고가 꽉 찼습니다. 팝업 띄우기.
			string strBuyMaxCount = Locale.Get("ArtifactMaxCountCaution");
			UIManager.PopupDialog.OpenOneBtnPopup(strBuyMaxCount,null);
		}
		else
		{
			int iGrade = 0;
			// This grade code is sent to the server and chooses the effect: 1 for coin or coupon
			// draws, 2 for gem or high coupon draws, and 10 for gift points.
			if (eType == eBuyType.Normal || eType == eBuyType.LotteryCoupon)
			{
				iGrade = 1;
			}
			else if (eType == eBuyType.Cash || eType == eBuyType.LotteryHighCoupon)
			{
				iGrade = 2;
			}
			else if (eType == eBuyType.LotteryPoint)
			{
				iGrade = 10;
			}
           


			iPrice = GetBuyMoney(eType);

			// The balance is read now, before the popup opens; this captured value is compared
			// with iPrice after the player confirms.
			long iCurMoney = 0;

			switch (eType)
			{
				case eBuyType.Cash:
					iCurMoney = PlayerInfo.Instance.m_Cash; 
					break;
				case eBuyType.Normal:
					iCurMoney = PlayerInfo.Instance.m_Money; 
					break;
				case eBuyType.LotteryCoupon:
					iCurMoney = PlayerInfo.Instance.m_lotteryCoupon; 
					break;
				case eBuyType.LotteryHighCoupon:
					iCurMoney = PlayerInfo.Instance.m_lotteryHighCoupon; 
					break;
				case eBuyType.LotteryPoint:
					iCurMoney = PlayerInfo.Instance.m_lotteryPoint; 
					break;
			}

			string strBuyCaution = Locale.Get("BuyRandomGearCaution");

			UIManager.PopupDialog.OpenTwoBtnPopup(strBuyCaution, (isOk) =>{
				if( isOk )
				{
					if (iCurMoney >= iPrice)
					{
						BuyItem_Packet(iGrade);
					}
					else
					{
						// Short funds open the shop on the gold page for grade 1 and on the gem
						// page for every other grade.
						UIManager.Instance.Open_GoldShop(iGrade == 1 ? GameInfo.PriceType.Gold : GameInfo.PriceType.Dia);
					}

					SetGiftBtn();
				}
			});   
		}
	}

	void ShowEffect(int iGrade)
	{
		m_ResultEffect.SetActive(true);

		// Grade 1 plays the normal box, and every other grade plays the rare one; the chosen box's
		// slot later receives the item.
		m_Normaleffect.SetActive( iGrade == 1 );
		m_RareEffect.SetActive( iGrade != 1 );

		m_CurEffect = ( iGrade == 1 )? m_Normaleffect : m_RareEffect;
		m_CurSlot = ( iGrade == 1 ) ? m_NormalEffectSlot : m_RareEffectSlot;

		m_CurEffect.animation.Stop();
		m_CurEffect.animation.Play("Box_Ani_Loop");

		StartCoroutine( ResultWait(2f) );
	}

	/// <summary>
	/// Waits at least fTime seconds, then polls on each fixed update until the callback sets
	/// m_bResultOK, so the box loop lasts that long even when the reply is fast.
	/// </summary>
	IEnumerator ResultWait( float fTime )
	{
		yield return new WaitForSeconds( fTime );

		while(!m_bResultOK)
		{
			yield return new WaitForFixedUpdate();
		}

		m_CurSlot.Set( m_ResultItemInfo );

		m_CurEffect.animation.Play("Box_Ani_Result");
		SoundManager.Instance.SetPlayLoop (false, "Gotcha_001");
		SoundManager.Instance.SoundPlay("Gotcha_002", -1);

		// A second pause lets the result animation play before the result panel opens over it.
		yield return new WaitForSeconds( 2f );

		m_UIBuyResult.OpenResult( m_ResultItemInfo, PlayerInfo.Instance.BuyID );

		if (m_bSkillExisted)
		{

			UIManager.Instance.OpenCompletePopUp(Locale.Get("~ExistedSkillLevelUpCompleted"), true);

		}
	}
}

/*
 * Shows the item won by a draw with its frame, owned mark and redraw price, and forwards the info
 * and retry buttons. OpenResult stores the item and BuyID, activates the panel and fills it. The
 * redraw price follows the buy type last set on UI_ShopItem_Buy.
 */
using UnityEngine;

public class UI_ShopItem_BuyResult : MonoBehaviour
{
	public UI_ShopItem_BookInfo m_Info_Panel;
	public UI_ShopItem_Buy m_UI_ShopItem_Buy;

	public GameObject m_HaveMark;

	public UILabel m_ItemName;
	public UISprite m_ItemIcon;
	public UISprite m_ItemIconFrame;
	public UISprite m_ItemIconBG;

	public UISprite m_ReBuyIcon;
	public UISprite m_ReBuyIcon_Default;

	public UILabel m_ReBuyPrice;
	public UILabel m_ReBuyPrice_Default;

	public GameObject m_Money_Draw;
	public GameObject m_Coupon_Draw;
	public UILabel m_GachaDiscount;

	GameInfo.ItemInfo m_Info;

	void	Start () 
	{

	}

	void	Update () 
	{
	}

	void OnEnable()
	{
		SetResultItem();
	}

	public void OpenResult( GameInfo.ItemInfo info, int iBuyId ) 
	{
		m_Info = info;
		// Activating an inactive panel runs OnEnable, which already fills it; the explicit call
		// below covers a panel that was already open.
		gameObject.SetActive(true);
		SetResultItem();

		m_Money_Draw.SetActive(iBuyId != 0);
		m_Coupon_Draw.SetActive(iBuyId == 0);

	}

	public void SetResultItem()
	{
		if (m_Info != null)
		{
			// The redraw discount starts at 0.2 and adds the event factor, matching GetBuyMoney's
			// lowered price. With a 0.3 factor, a 1000 price shows as 500 beside the 1000 default.
			float discountFactor = 0.2f;

			if( DaliyEventManager.Instance.IsDaliyEventActive(DaliyEventManager.eDaliyEventType.DrawPriceDown) )
			{
				discountFactor += DaliyEventManager.Instance.GetFactor();
			}

			m_ItemName.text = Locale.Get(m_Info.name);
			m_ItemIcon.spriteName = m_Info.icon;
			m_ItemIconFrame.spriteName = "Frame_" + m_Info.grade;
			m_ItemIconBG.spriteName = "Frame_" + m_Info.grade + "BG";
			m_HaveMark.SetActive(m_Info.IsHaveType ? true : false);

			// The Normal type picks icon type 0 and the coin price. Every other type, coupons
			// included, uses type 1 and the gem price.
			int type = 0;          
			if (m_UI_ShopItem_Buy.m_BuyType == UI_ShopItem_Buy.eBuyType.Normal)
			{
				type = 0;
				m_ReBuyPrice.text = (Config.Instance.normalArtifactBuyPrice * (1f - discountFactor)).ToString();
				m_ReBuyPrice_Default.text = Config.Instance.normalArtifactBuyPrice.ToString();
			}
			else
			{
				type = 1;
				m_ReBuyPrice.text = (Config.Instance.rareArtifactBuyPrice * (1f - discountFactor)).ToString();
				m_ReBuyPrice_Default.text = Config.Instance.rareArtifactBuyPrice.ToString();
			}
			UIAtlasManager.Instance.SetIconName(m_ReBuyIcon,			(UIAtlasManager.eType)type);
			UIAtlasManager.Instance.SetIconName(m_ReBuyIcon_Default,	(UIAtlasManager.eType)type);
		}
	}

	public void OpenInfo()
	{
		m_Info_Panel.OpenItemInfo( m_Info );
	}

	public void RetryBuy()
	{
		m_UI_ShopItem_Buy.RetryBuyItem();
	}
}

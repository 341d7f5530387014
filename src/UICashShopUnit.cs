/*
 * Fills one shop row from a GameInfo.ShopInfo and handles its click according to the product type.
 * Set either shows the Special sub-unit or lays out the ordinary icon, name, bonus and price, with
 * SetButtonInfo filling the button label. Set stores m_Info, and OnClick reads it later, so Set
 * must run before any click. OnClick sends Package and Special products to their popups and Cash
 * products to the in-app purchase manager. Any other type goes through a confirm dialog and then a
 * server purchase.
 */
using UnityEngine;

public class UICashShopUnit : MonoBehaviour {

	public GameInfo.ShopInfo m_Info;

	public UISprite m_SpriteEvent;
	public UISprite m_SpriteIcon;
	public UILabel m_LabelName;
	public GameObject m_Event;
	public UILabel m_LabelEventPercent;
	public UILabel m_LabelOriAmount;
	public UILabel m_LabelEvenAmountt;
	public UILabel m_LabelPrice;
	public UISprite m_LabelPrice_Icon;

	public GameObject m_ItemName;
	public GameObject m_BuyBtn;

	public GameObject m_Special;
	public GameObject m_Noodle_Free;
	public UICashPackagePopup m_PackagePopup;
	public UICashSpecialPopup m_SpecialPopup;
	public UICashShopUnit_Special m_Unit_Special;

	public GameObject m_OneTimeItem;
	public UILabel m_SaleAmount;
	public UILabel m_SalePrice;
#region Mono
	void Start () {
	
	}
	

	void Update () {
	
	}
	#endregion Mono

	public void Set(GameInfo.ShopInfo info)
	{
		m_Info = info;
		// Special products show the m_Unit_Special panel in place of the buy button and the item
		// name.
		m_BuyBtn.SetActive (m_Info.productType != UICashShop.eType.Special.ToString());
		m_Special.SetActive (m_Info.productType == UICashShop.eType.Special.ToString());
		if(m_Info.productType == UICashShop.eType.Special.ToString())
		{
			m_Unit_Special.Set( m_Info );
		}
		m_ItemName.SetActive (m_Info.productType != UICashShop.eType.Special.ToString ());

		if(m_Info.productType != UICashShop.eType.Special.ToString())
		{
			bool isPackage = m_Info.productType == UICashShop.eType.Package.ToString ();
			
			m_SpriteIcon.gameObject.SetActive (!isPackage);
			m_SpriteEvent.gameObject.SetActive (isPackage);
			m_SpriteEvent.spriteName = m_Info.iconName;
			m_SpriteIcon.spriteName = m_Info.iconName;
			// First-buy items place the icon higher, at y 53 instead of 30.
			m_SpriteIcon.transform.localPosition = new Vector3(-2, m_Info.firstBuy ? 53 : 30, 0);

			if(GameInfo.IsGSP)
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
					m_Noodle_Free.SetActive (m_Info.productID.Equals ("staminafreei"));
				else
					m_Noodle_Free.SetActive (m_Info.productID.Equals ("staminafree"));
			}
			else
			{
				m_Noodle_Free.SetActive (m_Info.productID.Equals ("staminafree"));
			}

			// The name gets the total amount appended unless the product is a Package or the
			// amount is empty or "0". For example, "100" with moreAmount 20 gives 120. A
			// non-numeric amount makes int.Parse throw.
			m_LabelName.text = Locale.Get(m_Info.name) + ((m_Info.productType == UICashShop.eType.Package.ToString()| string.IsNullOrEmpty(m_Info.amount) || m_Info.amount == "0")? string.Empty : ((int.Parse (m_Info.amount) + m_Info.moreAmount).ToString ()));

			if(m_SalePrice != null)
			{
				m_SalePrice.gameObject.SetActive(true);
				// Only Cash products other than "tier1" get a localized price line, and every
				// other product clears it.
				m_SalePrice.text = (m_Info.productType == UICashShop.eType.Cash.ToString() && !m_Info.productID.Equals("tier1"))? Locale.Get("Tips_ShopItemPrice", m_Info.price.ToString()) : string.Empty;
			}

			SetButtonInfo (m_Info.productType, m_Info.priceKr, m_Info.productID);

			if(!isPackage)
			{
				// The bonus badge appears only for a positive morePercent, but the original and
				// boosted amounts are filled either way.
				m_Event.SetActive (m_Info.morePercent > 0);
				m_LabelEventPercent.text = m_Info.morePercent + "%";
				
				m_LabelOriAmount.text = m_Info.amount;
				m_LabelEvenAmountt.text = string.IsNullOrEmpty( m_Info.amount) ? string.Empty : (int.Parse (m_Info.amount) + m_Info.moreAmount ).ToString ();

				m_OneTimeItem.SetActive(m_Info.firstBuy);
			}
		}
	}

	void SetOneTimeItem()
	{

	}

	public void SetButtonInfo( string type, string price, string productID )
	{
		// Cash products show the localized "~Buy" text with the currency icon hidden, and other
		// types show the given price beside the icon.
		m_LabelPrice.text = type == UICashShop.eType.Cash.ToString() ?  Locale.Get("~Buy") : price;
		m_LabelPrice_Icon.enabled = type == UICashShop.eType.Cash.ToString() ?  false : true;
	}

	public void OnClick()
	{
		if( m_Info.productType == UICashShop.eType.Package.ToString())
		{
			OpenPackagePopup();
		}
		else if( m_Info.productType == UICashShop.eType.Special.ToString())
		{
			OpenSpecialPopup();
		}
		else if( m_Info.productType == UICashShop.eType.Cash.ToString())
		{
			if(m_Info.productID == "tier1")
			{
				return;
			}
			else
			{
				UIManager.ShowWaitMessage (true);
				IABManager.Instance.PurchaseProduct (m_Info);
			}
		}
		else
		{
			string buyConfirm = Locale.Get ("BuyConfirm");
			// Other types buy with in-game currency. Only a confirmed dialog sends BuyShopItem,
			// and the packet's ERROR value chooses between the success popup with its sound and
			// the localized error message.
			UIManager.PopupDialog.OpenTwoBtnPopup(buyConfirm, delegate(bool isOk) {
				if (isOk) {
					PlayerInfo.Instance.BuyShopItem (m_Info.itemID, delegate(HttpNetwork.Packet p, bool success) {
						if (p.ERROR == 0) {
							var _productName = Locale.Get (m_Info.name) + ((m_Info.productType == UICashShop.eType.Package.ToString()| string.IsNullOrEmpty(m_Info.amount) || m_Info.amount == "0")? string.Empty : ((int.Parse (m_Info.amount) + m_Info.moreAmount).ToString ()));

							// Parsing amount and priceKr can throw on empty or non-numeric values.
							// The analytics call is therefore guarded, so a failure is only logged
							// and the success popup still opens.
							try {
								AnalyticsManager.instace.Buy(_productName, int.Parse(m_Info.amount), double.Parse(m_Info.priceKr));
							} catch (System.Exception e) {
								Debug.Log(e.StackTrace);
							}
							UIManager.PopupDialog.OpenOneBtnPopup( Locale.Get("BuyOk"), null);
							SoundManager.Instance.SoundPlay("Money_Get");
						} else {
							UIManager.PopupDialog.OpenOneBtnPopup( p.LOCALIZED_ERROR_MESSAGE, null);
						}
					});
				}
			});
		}
	}

	void OpenPackagePopup() 
	{
		m_PackagePopup.gameObject.SetActive (true);
		m_PackagePopup.Set (m_Info);
	}

	void OpenSpecialPopup() 
	{
		System.TimeSpan timeSpan = new System.TimeSpan (0, 0, PlayerInfo.Instance.m_iVipRemainSeconds);
		// The popup opens only when no VIP time is left or when at most three whole days remain.
		// For example, 300000 seconds is 3 days 11 hours (Days 3, opens), while 345600 seconds is
		// 4 days (stays closed).
		if(PlayerInfo.Instance.m_iVipRemainSeconds <= 0 || (PlayerInfo.Instance.m_iVipRemainSeconds > 0 && timeSpan.Days <= 3 ) )
		{
			m_SpecialPopup.gameObject.SetActive (true);
			m_SpecialPopup.Set (m_Info);
		}
	}
}

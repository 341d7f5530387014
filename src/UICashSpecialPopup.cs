/*
 * Fills the purchase popup for a subscription product from a GameInfo.ShopInfo and starts its
 * in-app purchase. Set stores the info and fills the labels, and OnClickBuy depends on Set having
 * run first.
 */
using UnityEngine;

public class UICashSpecialPopup : MonoBehaviour {

	private GameInfo.ShopInfo m_Info;
	
	public UILabel m_LabelName;
	public UILabel m_LabelDesc;
	public UILabel m_LabelAlertInfo;
	public UILabel m_LabelPrice;
	public UISprite m_LabelPrice_Icon;
	#region Mono
	void Start () {
	
	}
	
	void Update () {
	
	}
	#endregion Mono

	public void Set(GameInfo.ShopInfo info)
	{
		m_Info = info;
		Refrash ();
	}

	void Refrash()
	{
		if( m_Info != null )
		{
			m_LabelName.text = Locale.Get( m_Info.name );
			m_LabelDesc.text = Locale.Get( m_Info.desc );
			string alertInfo = Locale.Get( "~OFDP Members_ItemAlertInfo"  );
			m_LabelAlertInfo.text = alertInfo;
			// Special products show the localized "~Buy" text without the currency icon, and other
			// types show priceKr beside it.
			m_LabelPrice.text = m_Info.productType != UICashShop.eType.Special.ToString () ?  m_Info.priceKr : Locale.Get("~Buy");
			m_LabelPrice_Icon.enabled = m_Info.productType != UICashShop.eType.Special.ToString ();
		}
	}

	public void OnClickBuy()
	{
		UIManager.ShowWaitMessage (true);

		Debug.LogError ("m_Info.productID" +m_Info.productID);
		IABManager.Instance.PurchaseProduct (m_Info);
	}

}

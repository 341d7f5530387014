/*
 * Set stores the item, hides the wait and result objects and calls Refresh, which fills the slot,
 * both info panels, the price label and whichever of the enchant or max button applies.
 * OnClickEnchant sends a player short of money to the gold shop; otherwise, after a confirm popup,
 * Enchant shows the wait effect and asks for a mystique or artifact upgrade. The flags m_bResultOK
 * (server answered) and m_bWaitDone (effect closed) let the reply and EnchantUIResult come in
 * either order, and whichever comes second calls ShowResult. ShowResult fetches the item again by
 * id, shows success or fail and refreshes this and the other item screens.
 */
using UnityEngine;

// The enchant screen of a mystique or an artifact: pays the price, asks the server, and shows the outcome
// once the wait effect (UI_ShopItem_EnchantWait) has closed.
public class UI_ShopItem_Enchant : MonoBehaviour
{
	public UISlot			m_Slot;
	public UIItemSubInfo	m_CurInfo;
	public UIItemSubInfo	m_NextInfo;
	public UILabel			m_LabelPrice;
	public GameObject		m_BtnEnchant;
	public GameObject		m_BtnEnchantMax;

	public GameObject		m_EnchantWait;
	public GameObject		m_ResultSuccess;
	public GameObject		m_ResultFail;

	Item	m_Item;
	int		m_EnchantPrice;
	bool	m_bResultOK;
	bool	m_bWaitDone;
	bool	m_bSuccess;

	public void Set( Item item )
	{
		m_Item = item;

		m_EnchantWait.SetActive(false);
		m_ResultSuccess.SetActive(false);
		m_ResultFail.SetActive(false);

		Refresh();
	}

	void Refresh()
	{
		m_Slot.Set(m_Item);
		m_CurInfo.Set(m_Item);

		if( m_Item.IsFullEnchant )
			m_NextInfo.Clear();
		else
			m_NextInfo.Set(m_Item, true);

		// Cached so the money check and confirm popup use the price on the label; a price of 100
		// at level 3 gives 300.
		m_EnchantPrice		= m_Item.EnchantPrice;
		m_LabelPrice.text	= m_EnchantPrice.ToString();

		m_BtnEnchant.SetActive(!m_Item.IsFullEnchant);
		m_BtnEnchantMax.SetActive(m_Item.IsFullEnchant);
	}

	public void OnClickEnchant()
	{
		if( m_Item.IsFullEnchant )
			return;

		if( PlayerInfo.Instance.m_Money < m_EnchantPrice )
		{
			UIManager.Instance.Open_GoldShop(GameInfo.PriceType.Money);
			return;
		}

		UIManager.PopupDialog.OpenTwoBtnPopup(Locale.Get("EnchantPriceMoney", m_EnchantPrice), (bOk) => {
			if( bOk )
				Enchant();
		});
	}

	void Enchant()
	{
		m_bResultOK	= false;
		m_bWaitDone	= false;
		m_ResultSuccess.SetActive(false);
		m_ResultFail.SetActive(false);
		m_EnchantWait.SetActive(true);

		// Normally 1; during the enchant-probability event it is 1 plus the event factor, so a
		// factor of 0.2 sends 1.2 with the request.
		float	fFactor	= DaliyEventManager.Instance.IsDaliyEventActive(DaliyEventManager.eDaliyEventType.EnchantProbabilityUp) ? 1f + DaliyEventManager.Instance.GetFactor() : 1f;
		int		iPriceType	= (int)GameInfo.PriceType.Money;

		PlayerInfo.OnResult result = (p, success) => {
			if( success )
			{
				CustomNetwork.UPGRADEITEM up = p as CustomNetwork.UPGRADEITEM;
				// A successful reply without an UPGRADEITEM packet counts as a failed enchant, not
				// as an error.
				m_bSuccess	= up != null && up.upgrade != 0;
				m_bResultOK	= true;

				SoundManager.Instance.SoundPlay("Money_Get");

				if( m_bWaitDone )
					ShowResult();
			}
			else
			{
				// On an error m_bResultOK stays false, so the later EnchantUIResult shows no
				// result.
				m_EnchantWait.SetActive(false);
				UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
			}
		};

		if( m_Item.m_ItemType == eItemType.Mystique )
			PlayerInfo.Instance.UpgradeMyticqe(m_Item.m_UserInfo.id, iPriceType, fFactor, result);
		else
			PlayerInfo.Instance.UpgradeArtifact(m_Item.m_UserInfo.id, iPriceType, fFactor, result);
	}

	// the wait effect has closed
	public void EnchantUIResult()
	{
		m_bWaitDone = true;

		if( m_bResultOK )
			ShowResult();
	}

	void ShowResult()
	{
		// Cleared first so a repeated EnchantUIResult cannot show the same result twice.
		m_bResultOK = false;

		// the inventory was rebuilt from the server's list
		Item item = ItemManager.GetItem(m_Item.m_UserInfo.id);
		if( item != null )
			m_Item = item;

		m_ResultSuccess.SetActive(m_bSuccess);
		m_ResultFail.SetActive(!m_bSuccess);

		Refresh();

		if( m_bSuccess )
			UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("EnchantSuccess", Locale.Get(m_Item.m_Info.name)), null);

		UI_SkillStore.Instance.SetSkillSlot();
		UI_OPMainLobby_Character.Instance.SetItemSlot();

		if( UIInventoryMystique.Instance != null && UIInventoryMystique.Instance.gameObject.activeInHierarchy )
			UIInventoryMystique.Instance.RefreshUI();

		if( UIInventoryArtifact.Instance != null && UIInventoryArtifact.Instance.gameObject.activeInHierarchy )
			UIInventoryArtifact.Instance.Refresh();
	}

	public void Exit()
	{
		gameObject.SetActive(false);
	}
}

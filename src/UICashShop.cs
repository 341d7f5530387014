/*
 * Lists cash shop products for one tab in a grid built by cloning a template. Init refuses when
 * offline; otherwise it clears the grid, rebuilds it for eShopType, checks the matching toggle and
 * requests count info. On disable it calls Continue on the revival timer if the revival popup is
 * open.
 */
using UnityEngine;


public class UICashShop : MonoBehaviour 
{
	#region init
	public static UICashShop instance;	
	
	public enum eType
	{
		Money, Stamina, Cash, Package, Special
	} 
	
	public UICashShopUnit cashTire1;
	public eType eShopType;
	public UIGrid	m_Grid;
	public GameObject m_Template;
	public GameObject m_SpecialPopup;
	public UIToggle[] m_Toggle;
	#endregion
	
	void OnDisable()
    {

        if(UIManager.PopupRevival.gameObject.activeInHierarchy)
		{
			UIRevival_Time RevivalTime = UIManager.PopupRevival.GetComponent<UIRevival_Time>();
			RevivalTime.Continue();
		}

	}
	#region unity
	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		
	}

	void Update () 
	{

	}
	#endregion
	
	#region public
	/// <summary>
	/// Destroy is deferred to the end of the frame, so the child count stays steady while the loop
	/// runs.
	/// </summary>
	public void SetGridClear()
	{
		if(m_Grid.transform.childCount > 0)
		{
			for(int i=0 ; i<m_Grid.transform.childCount ; i++)
			{
				Destroy(m_Grid.transform.GetChild(i).gameObject);
			}
		}
	}
	
	public void SetInit()
	{
		// The template is active while being cloned, then hidden afterwards so it doesn't show in
		// the grid itself.
		m_Template.SetActive(true);
		
		// Cash products flagged firstBuy count as Special, so they move from the Cash tab to the
		// Special tab.
		GameInfo.ShopInfo[] CashList = System.Array.FindAll(GameInfo.m_ShopInfoTable, obj =>
        {
			string curType = obj.productType;
			if(curType == eType.Cash.ToString() && obj.firstBuy == true)
			{
				curType = eType.Special.ToString();
			}

            return curType == eShopType.ToString();
        });
		
		for(int i=0 ; i<CashList.Length; i++)
		{
			// Special items that came from Cash are hidden once their count is above zero.
			if(eShopType == eType.Special && CashList[i].productType == eType.Cash.ToString() && CashList[i].count >0)
			{
				continue;
			}
			else if(CashList[i].productID == "adfreei" ||CashList[i].productID == "staminafreei"||CashList[i].productID == "tier1" )
			{
				continue;
			}
			
			GameObject obj = Instantiate(m_Template) as GameObject;
			
			obj.transform.parent = m_Grid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			
			
			UICashShopUnit info = obj.GetComponent<UICashShopUnit>();
			info.Set(CashList[i]);
			if(info.m_Info.productID == "tier1")
			{
				cashTire1 = info;
			}
		}
		
		m_Template.SetActive(false);
		m_Grid.repositionNow = true;
		UIManager.Instance.UIGridResetPosition(m_Grid);
	}
	
	public void Init()
	{
		if(PlayerInfo.Instance.IsOnLine == false)
		{
			UIManager.PopupDialog.ShowOfflinePopup();
		}
		else
		{
			
			gameObject.SetActive(true);
			SetGridClear();
			SetInit();
			SetToggle();
			
			SetOFDPMembers();
		}
	}
	#endregion
	
	#region private
	public void SetToggle()
	{
		for(int i=0 ; i<m_Toggle.Length ; i++)
		{
			m_Toggle[i].isChecked = false;
		}
		// Toggle order must follow the eType order: Money 0, Stamina 1, Cash 2, Package 3, Special
		// 4.
		m_Toggle[(int)eShopType].isChecked = true;
	}
	
	#region OFDP
	public void SetOFDPMembers()
	{
		UI_OPMainLobby_Character.Instance.SendCheckCountInfo();
		
        m_SpecialPopup.SetActive(false);
	}

	#endregion
	#endregion
}

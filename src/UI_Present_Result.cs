/*
 * Displays one present card: Init shows the face-down cover on enable, and Open turns the card
 * over. The revealed side shows the assigned item's icon and amount, with the highlight effect
 * only on the picked card.
 */
using UnityEngine;

public class UI_Present_Result : MonoBehaviour {

	public UISprite m_ItemIcon;
	public UILabel m_ItemAmount;

	public GameObject m_Result;
	public GameObject m_ResultEffect;
	public GameObject m_OpenBG;

	public GameInfo.GamblingInfo m_Item;
	public bool bResult;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable()
	{
		Init();
	}

	public void Init()
	{
		m_OpenBG.SetActive(true);
		m_Result.SetActive(false);
	}

	public void Open()
	{
		m_OpenBG.SetActive(false);
		m_Result.SetActive(true);
		m_ResultEffect.SetActive(bResult);

		int iType = 0;
		string iconName = string.Empty;
		iType = UIAtlasManager.Instance.GetTypeNum(m_Item.type);
		// On unpicked cards, types 3 to 5 use a mission icon and leave iconName empty. That also
		// empties the amount label below.
		if (iType >= 3 && iType <= 5 && !bResult)
			m_ItemIcon.spriteName = UIAtlasManager.Instance.GetMissionIconReward(m_Item.type);
		else
			iconName = UIAtlasManager.Instance.SetIconName(m_ItemIcon, (UIAtlasManager.eType)iType, UI_Present.Instance.m_iPreasentIndex);

		m_ItemAmount.text = string.Format("{0}", m_Item.count.ToString("#,##0"));

		if (iType >= 3 && iType <= 5)
		{
			m_ItemAmount.text = iconName;
		}
	}

}

/*
 * Shows how many present draws the player's lottery points buy, with a gauge for the leftover
 * points, and puts the draw panel behind a confirmation popup. Init runs on each enable, and the
 * draw panel calls it again after a lottery result.
 */
using UnityEngine;

public class UI_Present : MonoBehaviour {

	public static UI_Present Instance = null;
	
	public UILabel m_PreasentDrawCount;
	public UISprite m_Preasentgage;
	
	public GameObject m_PreasentDraw;
	public GameObject m_PreasentResult;
	public UILabel m_PreasentPercent;

	public int m_iPreasentType;
	public int m_iPreasentIndex;
	public int m_iPreasentCount;

	private int iDivide;		//몫
	private float iRemainder;	//나머지
	
	//================================================================================
	//	Unity MonoBehaviour
	//================================================================================
	
	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnEnable () {
		Init();
	}
	
	public void Init() {
		
		// Example, if usePresentPoint were 100: 250 points give 2 draws and a remainder of 50, so
		// the gauge fills to 0.5 and reads 50/100. From 1000 points on, the count is fixed at 10
		// and the gauge is empty.
		if (PlayerInfo.Instance.m_lotteryPoint < 1000) {
			iDivide = (int)(PlayerInfo.Instance.m_lotteryPoint / Config.Instance.usePresentPoint);
			iRemainder = PlayerInfo.Instance.m_lotteryPoint % Config.Instance.usePresentPoint;
		}
		else {
			iDivide = 10;
			iRemainder = 0;
		}

		m_PreasentDrawCount.text = iDivide.ToString();

		if (iRemainder > 0) {
			m_Preasentgage.fillAmount = iRemainder / 100.0f;
			m_PreasentPercent.text = (PlayerInfo.Instance.m_lotteryPoint % Config.Instance.usePresentPoint).ToString()  + "/100";
		}
		else {
			m_Preasentgage.fillAmount = 0;
			m_PreasentPercent.text = "0/100";
		}

		m_Preasentgage.enabled = false;
		m_Preasentgage.enabled = true;
		
	}

	public void OpenPreasentDraw() 
	{
		// With zero draws only a caution popup is shown. Otherwise the draw panel opens only after
		// the player confirms.
		if (iDivide>0)
		{
			UIManager.PopupDialog.OpenTwoBtnPopup(Locale.Get("PresentPointUse"), (bool CheckOk) => {
				if (CheckOk)
				{
					m_PreasentDraw.SetActive(true);
				}});
		}
		else
		{
			UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("PresentPointCaution"), null);
		}
	}

	public void OpenPreasentResult()
	{
		m_PreasentResult.SetActive(true);
	}

}

/*
 * Shows the weekly bonus schedule with an option to dismiss it for the day. OnEnable fills the
 * seven day labels, marks today and hides the popup again unless it should be shown. OnDisable
 * stores today's date when the toggle is on, and OnEnable compares that date to keep the popup
 * hidden for the rest of the day.
 */
using UnityEngine;

public class UIDailyEventPopUp : MonoBehaviour {

	public UIToggle m_UIToggle;
	public string _Date;

	public GameObject[] m_EventMark;

	public UILabel m_Info_MON;
	public UILabel m_Info_TUE;
	public UILabel m_Info_WED;
	public UILabel m_Info_THU;
	public UILabel m_Info_FRI;
	public UILabel m_Info_SAT;
	public UILabel m_Info_SUN;

	void Start () {
		
	}
	
	void Update () {
		
	}
	
	static bool firstTime = true;
	void OnEnable()
	{
		SetLabel ();
		// m_EventMark is indexed from Monday 0 to Sunday 6, matching what GetToDay returns.
		m_EventMark [GetToDay ()].SetActive (true);
		
		bool bDontWatch = false;
		System.DateTime now = System.DateTime.Now;
		// _Date must be built before the popup can deactivate itself below, because OnDisable then
		// stores it. The yyyy/MM/dd form is compared as a plain string with the saved dismiss
		// date.
		_Date = now.ToString("yyyy") + "/" + now.ToString ("MM") + "/" + now.ToString ("dd");
		if(PlayerInfo.Instance.m_DailyEventRemainTime == _Date)
		{
			bDontWatch = true;
		}
		
		System.TimeSpan timeSpan = new System.TimeSpan (0, 0, PlayerInfo.Instance.m_iVipRemainSeconds);
		if( !bDontWatch && PlayerInfo.Instance.m_bShowDailyEvent &&  PlayerInfo.Instance.m_DaliyEventActive)
		{
			// Clearing the show flag keeps the popup from appearing again until that flag is set
			// elsewhere.
			PlayerInfo.Instance.m_bShowDailyEvent = false;
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	void OnDisable()
	{
		// Because the flag is static, the "enter" analytics event fires only on the first disable
		// across all instances.
		if (firstTime) 
		{
			AnalyticsManager.instace.Event("enter", string.Empty);
			firstTime = false;
		}

		if( m_UIToggle.value == true )
		{
			PlayerInfo.Instance.m_DailyEventRemainTime = _Date;

			PlayerInfo.SyncPlayerInfo(false);
		}
	}
	
	int GetToDay()
	{
		int _result = 0;
		switch(System.DateTime.Now.DayOfWeek)
		{
		case System.DayOfWeek.Monday:
			_result = 0;
			break;
		case System.DayOfWeek.Tuesday:
			_result = 1;
			break;
		case System.DayOfWeek.Wednesday:
			_result = 2;
			break;
		case System.DayOfWeek.Thursday:
			_result = 3;
			break;
		case System.DayOfWeek.Friday:
			_result = 4;
			break;
		case System.DayOfWeek.Saturday:
			_result = 5;
			break;
		case System.DayOfWeek.Sunday:
			_result = 6;
			break;
		}
		return _result;
	}
	
	void SetLabel()
	{
		m_Info_MON.text = Locale.Get("~DEMONInfo", GetFactor(Config.Instance.daliyEventFactorMonday));
		m_Info_TUE.text = Locale.Get("~DETUEInfo", GetFactor(Config.Instance.daliyEventFactorTuesday));
		m_Info_WED.text = Locale.Get("~DEWEDInfo", GetFactor(Config.Instance.daliyEventFactorWednesday));
		m_Info_THU.text = Locale.Get("~DETHUInfo", GetFactor(Config.Instance.daliyEventFactorThursday));
		m_Info_FRI.text = Locale.Get("~DEFRIInfo", GetFactor(Config.Instance.daliyEventFactorFriday));
		m_Info_SAT.text = Locale.Get("~DESATInfo", GetFactor(Config.Instance.daliyEventFactorSaturday));
		m_Info_SUN.text = Locale.Get("~DESUNInfo", GetFactor(Config.Instance.daliyEventFactorSunday));
	}
	
	float GetFactor(float fNum)
	{
		// Factors below 1 are treated as fractions and turned into percents, so 0.5 becomes 50
		// while 2 stays 2.
		return (fNum < 1f)? fNum * 100f : fNum;
	}
}

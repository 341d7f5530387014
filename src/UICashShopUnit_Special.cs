/*
 * Shows a VIP entry in one of three panels, inactive, renewal or active, chosen from the player's
 * remaining VIP seconds. Set stores the info, runs Init to pick the panel, refreshes the countdown
 * and only then enables polling. After that, Update refreshes the display only when the remaining
 * seconds change.
 */
using UnityEngine;

public class UICashShopUnit_Special : MonoBehaviour {

	private GameInfo.ShopInfo m_Info;

	public GameObject m_Inactive;
	public GameObject m_Active;
	public GameObject m_Renewal;
	public UILabel m_Active_Label;
	public UILabel m_Renewal_Label;


	private int iOldTime;

	public eStep m_StartSpecialStep;
	public eStep m_SpecialStep;
	#region Mono
	void Start () {
	
	}
	
	void Update () {
		// Skips the refresh until Set has run and the remaining seconds differ from the value
		// recorded at the last refresh.
		if(iOldTime != PlayerInfo.Instance.m_iVipRemainSeconds && m_bUpdate)
		{
			SetUpdate();
		}
	}
	#endregion Mono

	private bool m_bUpdate;
	public void SetUpdate()
	{
		if( m_Info != null )
		{
			iOldTime = PlayerInfo.Instance.m_iVipRemainSeconds;
			if(m_Renewal.activeInHierarchy)
			{
				// NGUI color markup shows the renewal countdown in red.
				m_Renewal_Label.text = "[FF0000]" + GetRemainTime();
			}
			else if(m_Active.activeInHierarchy)
			{
				m_Active_Label.text = GetRemainTime();
			}

			eStep curStep;
			if(PlayerInfo.Instance.m_iVipRemainSeconds <= 0)
				curStep = eStep.Inactive;
			else if(PlayerInfo.Instance.m_iVipRemainSeconds > 0 && GetTimeSpan().Days <= 3)
				curStep = eStep.Renewal;
			else
				curStep = eStep.Active;

			// The panels are rebuilt only when the step computed now differs from the one Init
			// last chose, for example when the remaining time falls under four days.
			if(m_StartSpecialStep != curStep)
				Init();
		}
	}

	public void Init()
	{
		m_Inactive.SetActive(false);
		m_Active.SetActive(false);
		m_Renewal.SetActive(false);

		if(PlayerInfo.Instance.m_iVipRemainSeconds <= 0)
		{
			m_StartSpecialStep = eStep.Inactive;
			m_Inactive.SetActive(true);
		}
		else if(PlayerInfo.Instance.m_iVipRemainSeconds > 0 && GetTimeSpan().Days <= 3)
		{
			m_StartSpecialStep = eStep.Renewal;
			m_Renewal.SetActive(true);
		}
		else
		{
			m_StartSpecialStep = eStep.Active;
			m_Active.SetActive(true);
		}

		m_SpecialStep = m_StartSpecialStep;
	}

	public System.TimeSpan GetTimeSpan()
	{
		System.TimeSpan timeSpan = new System.TimeSpan (0, 0, PlayerInfo.Instance.m_iVipRemainSeconds);
		return timeSpan;
	}

	public string GetRemainTime()
	{
		string _time;
		_time = Util.ToRemainTimeString(PlayerInfo.Instance.m_iVipRemainSeconds) + " " + Locale.Get("~Remain");
		return _time;
	}

	public void Set(GameInfo.ShopInfo info)
	{
		m_Info = info;
		Init();
		SetUpdate();
		m_bUpdate = true;
	}

	public enum eStep
	{
		Inactive,
		Renewal,
		Active
	}
}

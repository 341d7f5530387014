using UnityEngine;
using System;

public class UILobby_MonthBtn : MonoBehaviour
{
	public UILabel m_RemainTime;
	public	GameObject	m_BuyEffect;
	public	GameObject	m_ReBuyEffect;
	public UILabel m_ReBuyLable;

	private int m_iOldSecond;
	private int m_iNowSecond;
	
	public DateTime m_StartTime = new DateTime();
	private bool m_bSaveTime = true;
	
	// Use this for initialization
	void	Start ()
	{
	
	}
	
	// Update is called once per frame
	void	Update ()
	{
	
	}
	public void SetUpdate()
	{
		// Built from the value before this call's deduction, so the three-day checks lag by one
		// call. Days counts whole days: 3 days 23 hours still counts as 3.
		TimeSpan remainVipTimeSpan = new TimeSpan (0, 0, PlayerInfo.Instance.m_iVipRemainSeconds);
		m_BuyEffect.SetActive((PlayerInfo.Instance.m_iVipRemainSeconds > 0));
        m_ReBuyEffect.SetActive(PlayerInfo.Instance.m_iVipRemainSeconds > 0 && !(remainVipTimeSpan.Days > 3));
		if ( PlayerInfo.Instance.m_iVipRemainSeconds > 0 )
		{
			// The start time is taken only once per component, on the first call with time left.
			if	( m_bSaveTime )
			{
				//VIP 시간량을 처음으로 사용할 시점에서 현재 시간을 저장
				m_StartTime = DateTime.Now;
				
				//갱신시 현재 시간 갱신 방지
				m_bSaveTime = false;
			}
			
			//VIP 시간량을 사용하기 시작한 시점에서부터 지난 시간(초 단위) 계산
			m_iNowSecond = (int)System.DateTime.Now.Subtract(m_StartTime).TotalSeconds;
			
			// Only whole elapsed seconds are deducted. For example, calls at 0.4 s and 2.1 s after
			// the start deduct 0 and then 2.
			if	(m_iNowSecond - m_iOldSecond >= 1)
			{
				//VIP 시간량에서 경과한 시간만큼 시간 감소
				PlayerInfo.Instance.m_iVipRemainSeconds -= m_iNowSecond - m_iOldSecond;
				
				//이전에 계산했던 시간 갱신
				m_iOldSecond = m_iNowSecond;
			}
			
			m_RemainTime.text = Util.ToRemainTimeString(PlayerInfo.Instance.m_iVipRemainSeconds);
			
            if (remainVipTimeSpan.Days <= 3)
			{
				m_ReBuyLable.text	=	Locale.Get("~VIPRenewalRewardInfo");
				// NGUI colour tag that turns the remaining time red.
				m_RemainTime.text = "[FF0000]" + m_RemainTime.text;
			}
		}
		else {
			m_RemainTime.text = Locale.Get("Tips_VIPRenewal");
		}
	}
}

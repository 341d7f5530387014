/*
 * Shows the attendance stamp board. Show stores the count and remaining days before activating, so
 * OnEnable can mark each slot; closing hands off to the image notice popup.
 */
using UnityEngine;

public class UIAttendCheck : MonoBehaviour 
{
	public UIAttendReward[] m_Slots;
	public UILabel m_LabelRemainDay;

	int m_iAttendCount;
	int m_iRemainedDay;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}

	void OnDisable()
	{
        UIManager.Instance.SetImageNoticePopup();
	}

	void OnEnable()
	{
		for(int i=0;i<m_Slots.Length;i++ )
		{
			GameInfo.AttendRewardInfo info = GameInfo.m_AttendTable[i];

			UIAttendReward.eStempState eState = UIAttendReward.eStempState.NotYet;
			
			// Slot state follows the attendance count: with a count of 3, indices 0–2 are Done, 3
			// is Active and later ones are NotYet.
			if(info.index < m_iAttendCount)
			{
				eState = UIAttendReward.eStempState.Done;
			}
			else if(info.index == m_iAttendCount)
			{
				eState = UIAttendReward.eStempState.Active;
			}
			else if(info.index > m_iAttendCount)
			{
				eState = UIAttendReward.eStempState.NotYet;
			}

			m_Slots[i].Set(info.type,info.value,eState);
		}
		m_LabelRemainDay.text = Locale.Get("~xDay",m_iRemainedDay);
	}

	public void Show(int iAttendCount, int iRemainedDay)
	{
		// Opens only while the attend flag is set and the tutorial state is past 1; clearing the
		// flag stops it reopening.
		if (PlayerInfo.Instance.m_Attend && PlayerInfo.Instance.m_TutorialState > 1)
		{
			PlayerInfo.Instance.m_Attend = false;
			m_iAttendCount = iAttendCount;
			m_iRemainedDay = iRemainedDay;
			gameObject.SetActive(true);
		}
		else
		{
			
		}
	}
}

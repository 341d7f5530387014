/*
 * Shows one mission or achievement row; both paths go through Show with clamped progress. The
 * reward click sends the matching request, then plays the reward feedback and re-renders the row
 * or the achievement list.
 */
using UnityEngine;

// One row of the mission screen: a daily mission or an achievement, its progress and its reward button.
public class UI_MissionInfo : MonoBehaviour
{
	public UILabel		m_LabelName;
	public UILabel		m_LabelDesc;
	public UILabel		m_LabelProgress;
	public UISprite		m_ProgressBar;
	public UISprite		m_SpriteReward;
	public UILabel		m_LabelReward;
	public GameObject	m_BtnReward;
	public GameObject	m_DoneMark;

	MissionManager.Mission		m_Mission;
	GameInfo.AchievementInfo	m_Achieve;

	public void Set( MissionManager.Mission mission )
	{
		m_Mission	= mission;
		m_Achieve	= null;

		// A mission without data has step 0, which shows 0/0 and an empty bar.
		int		step	= mission.m_Data != null ? mission.m_Data.step : 0;
		bool	bDone	= mission.m_Info.isClear != 0;

		// Count is clamped to step, so 7 of 5 shows 5/5; the button shows only for a success not
		// yet cleared.
		Show(mission.m_Data, Mathf.Min(mission.m_iCount, step), step, mission.m_bSuccess && !bDone, bDone);
	}

	public void Set( GameInfo.AchievementInfo achieve )
	{
		m_Mission	= null;
		m_Achieve	= achieve;

		// Reward is ready once the clamped count reaches step and the achievement is not marked
		// done.
		int count = Mathf.Min(AchieveManager.CheckAchievement(achieve, false), achieve.step);

		Show(achieve, count, achieve.step, !achieve.bIsDone && count >= achieve.step, achieve.bIsDone);
	}

	void Show( GameInfo.AchievementInfo data, int count, int step, bool bReward, bool bDone )
	{
		m_LabelName.text		= data != null ? Locale.Get(data.name) : string.Empty;
		m_LabelDesc.text		= data != null ? Locale.Get(data.desc, step) : string.Empty;
		m_LabelProgress.text	= count + "/" + step;
		// Step 0 gives an empty bar instead of dividing by zero; 3 of 4 fills 0.75.
		m_ProgressBar.fillAmount = step > 0 ? (float)count / step : 0f;

		if( data != null )
		{
			m_LabelReward.text = data.rewardValue.ToString();
			// Only "Cash" gets the cash icon; any other type shows money.
			if( data.rewardType == "Cash" )
				UIAtlasManager.Instance.SetIconName(m_SpriteReward, UIAtlasManager.eType.Cash, 0);
			else
				UIAtlasManager.Instance.SetIconName(m_SpriteReward, UIAtlasManager.eType.Money, 0);
		}

		m_BtnReward.SetActive(bReward);
		m_DoneMark.SetActive(bDone);
	}

	public void OnClickReward()
	{
		if( m_Mission != null )
		{
			// An active reward-up event multiplies by 1 plus its factor, so 0.5 sends 1.5.
			float fFactor = DaliyEventManager.Instance.IsDaliyEventActive(DaliyEventManager.eDaliyEventType.DaliyMissionRewardUp) ? 1f + DaliyEventManager.Instance.GetFactor() : 1f;

			PlayerInfo.Instance.Mission(m_Mission.m_Info.missionID, fFactor, (p, success) => {
				if( success )
				{
					// Marked cleared here so the Set below hides the button and shows the done
					// mark.
					m_Mission.m_Info.isClear = 1;
					Rewarded();
					Set(m_Mission);
				}
				else
					UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
			});
		}
		else if( m_Achieve != null )
		{
			PlayerInfo.Instance.AchievementReward(m_Achieve.index, (p, success) => {
				if( success )
				{
					Rewarded();
					// Achievements are redrawn through the mission screen's whole list.
					UIManager.Instance.m_Mission.SetAchieveList();
				}
				else
					UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
			});
		}
	}

	void Rewarded()
	{
		SoundManager.Instance.SoundPlay("Money_Get");
		UIManager.Instance.OpenCompletePopUp(Locale.Get("BuyOk"), true);
		MissionManager.Instance.SetMissionSuccessMark();
	}
}

/*
 * Shows the end-of-game result. OnEnable resets the labels and counters through SetResult and
 * Init, then SetResultAni picks the clear, fail or survival visuals and the star effect for the
 * life factor. Update then counts the score label up each frame. When the count reaches
 * RewardScore, Update calls SetReward, which rebuilds the bonus money and exp from
 * UIPanel_ResultControl's result packet and the stage table. Update then writes the final totals
 * and shows the OK button. The count runs only while m_bGameScore_Label_Ani is true, which Init
 * sets and Update clears.
 */
using System.Collections.Generic;

using UnityEngine;

public class UIPanel_Result : MonoBehaviour {

	public static UIPanel_Result	Instance;

	public UILabel 					m_GameScore_Label;
	public UILabel 					m_GameMoney_Label;
	public UILabel 					m_GameExp_Label;
	public UILabel 					m_LevelBonusEXP_Label;

	public GameObject				m_ResultOKBtn;

	public GameObject				m_ClearMark;
	public GameObject				m_FailMark;
	public GameObject				m_ClearTitle;
	public GameObject				m_FailTitle;
	public GameObject				m_ClearAni;
	
	public GameObject				m_BoxExp;
	public GameObject				m_BoxMoney;
	public GameObject				m_LevelExp;

	public UILabel					m_BoxExp_Label;
	public UILabel					m_BoxMoney_Label;
	public UILabel					m_LevelExp_Label;

	public GameObject				m_Title_SuvivalDeco;

	public GameObject				m_MoneyResult_Total;
	public GameObject[]				m_MoneyResult;
	public UILabel					m_MoneyResult_Label;

	/// <summary>
	/// Number of money-multiplier objects to show: 1, 2 or 3 for life factors "1", "1.2" and "1.4",
	/// or 0 for any other factor. It also supplies the StarEffect animation suffix.
	/// </summary>
	public int		    			iMoneyResultFactor				=	0;

	public GameObject				m_EventStageMode;
	public GameObject				m_EventSurvivalMode;

	private bool					m_bGameScore_Label_Ani			=	false;

	private int						m_Score_AddNum					=	0;
	/// <summary>
	/// The score is counted up in this many steps; Init divides RewardScore by it to get the
	/// per-frame increment.
	/// </summary>
	private float					m_Score_DivisionNum				=	40;
	private float					m_fStart_Score					=	0;
	
	/// <summary>
	/// Bonus exp and money added on top of RewardManager's values; SetReward zeroes both before
	/// rebuilding them, and Update adds them into the displayed totals.
	/// </summary>
	private float					m_fAddExpStage					=	0;
	private float					m_fAddMoneyStage				=	0;

	public string					_Factor							=	string.Empty;

	Animation						ClearAni;

	void Start() {
		Instance	=	this;
	}

	void Update() {
		if (m_bGameScore_Label_Ani) {
			// One step per frame: a RewardScore of 1000 gives a step of 25, so the label reaches
			// 1000 after 40 frames. A step that overshoots (1010 also gives 25, so the label
			// passes it at 1025) is harmless because the else branch writes the exact value.
			if (RewardManager.Instance.RewardScore > m_fStart_Score) {
				m_fStart_Score	+=	m_Score_AddNum;
				m_GameScore_Label.text	=	m_fStart_Score.ToString();
			}
			else {
				// Runs in the frame the count finishes, so the money and exp totals below use the
				// accumulators SetReward has just rebuilt.
				SetReward();

				MissionManager.Instance.CheckInGameMission(MissionManager.eMissionType2.Score, null);

				m_bGameScore_Label_Ani	=	false;
				m_GameScore_Label.text	=	string.Format("{0:n0}", RewardManager.Instance.RewardScore);
				m_GameMoney_Label.text	=	string.Format("{0:#,##0}", m_fAddMoneyStage + RewardManager.Instance.RewardMoney);

				int exp = (int)m_fAddExpStage + RewardManager.Instance.RewardExp;
				// Exp is shown as 0 when both the tutorial's survival flag and survival mode are
				// set.
				if (TutorialUICustom.Instance.m_bSuvival && GameMode.IsSuvival)
					exp = 0;

				m_GameExp_Label.text	=	exp.ToString();
				
				m_ResultOKBtn.SetActive(true);
			}
		}
	}

	void OnEnable() {
		SetResult();
		SetResultAni();
	}

	public void Init() {
		m_Title_SuvivalDeco.SetActive(GameMode.IsSuvival);

		m_bGameScore_Label_Ani	=	true;
		
		// The cast truncates, so a RewardScore below 40 gives a step of 0 that would never
		// advance. In that case the next line starts the count at the target, and Update finishes
		// on its first frame.
		m_Score_AddNum	=	(int)(RewardManager.Instance.RewardScore / m_Score_DivisionNum);
		m_fStart_Score	=	0;

		if (m_Score_AddNum == 0) m_fStart_Score	=	RewardManager.Instance.RewardScore;

		m_GameScore_Label.text	=	"0";
		m_GameMoney_Label.text	=	"0";
		m_GameExp_Label.text	=	"0";

		m_LevelBonusEXP_Label.text	=	GameInfo.CurrentLevelInfo.scoreBonusRate.ToString() + "%";

		m_ResultOKBtn.SetActive(false);

		InitRewardBox();

		// Assumes m_MoneyResult holds at least three entries; SetMoneyResult later turns on the
		// first iMoneyResultFactor of them.
		for (int i = 0; i < 3; i++)
			m_MoneyResult[i].SetActive(false);

		m_MoneyResult_Label.text	=	string.Empty;
	}

	public void InitRewardBox() {
		m_BoxExp.SetActive(false);
		m_BoxMoney.SetActive(false);
		m_LevelExp.SetActive(false);
	}

	public void SetResultAni() {
		ClearAni = m_ClearAni.GetComponent<Animation>();
		// In stage mode this is overridden below, so the multiplier row shows only on a win.
		m_MoneyResult_Total.SetActive(!GameMode.IsSuvival);

		if (!GameMode.IsSuvival) {
			m_ClearMark.SetActive(GameManager.Instance.GameWin);
			m_ClearTitle.SetActive(GameManager.Instance.GameWin);
			m_FailMark.SetActive(!GameManager.Instance.GameWin);
			m_FailTitle.SetActive(!GameManager.Instance.GameWin);
			
			m_ClearAni.SetActive(GameManager.Instance.GameWin);
			m_MoneyResult_Total.SetActive(GameManager.Instance.GameWin);

			Animation animation;

			if (GameManager.Instance.GameWin) {
				animation	=	m_ClearTitle.GetComponent<Animation>();
				animation.Play("panel_cleareffect");

				string		aniName	=	"StarEffect";
				iMoneyResultFactor	=	0;

				_Factor	=	RewardManager.Instance.RewardLifeFactor.ToString();

				// Maps the factor's string form to a count: a factor of 1.2 gives "1.2", a count
				// of 2 and the animation "StarEffect2". An unmatched factor leaves 0 and plays
				// "StarEffect0".
				switch (_Factor) {
				case "1"	:
					iMoneyResultFactor = 1;
					break;
				case "1.2"	:
					iMoneyResultFactor = 2;
					break;
				case "1.4"	:
					iMoneyResultFactor = 3;
					break;
				}

				aniName	+=	iMoneyResultFactor;

				ClearAni.Play(aniName);
			}
			else {
				animation	=	m_FailTitle.GetComponent<Animation>();
				animation.Play("panel_faileffect");
			}
			
			m_EventStageMode.SetActive(true);
			m_EventSurvivalMode.SetActive(false);
		}
		else {
			// Survival always shows the clear visuals, with no fail state and no star effect.
			m_ClearMark.SetActive(true);
			m_FailMark.SetActive(false);
			m_ClearTitle.SetActive(true);

			Animation animation	=	m_ClearTitle.GetComponent<Animation>();
			animation.Play("panel_cleareffect");

			m_FailTitle.SetActive(false);
			m_ClearAni.SetActive(false);

			m_EventStageMode.SetActive(false);
			m_EventSurvivalMode.SetActive(true);
		}
	}

	public void SetBoxMoney() {
				int type	=	UIPanel_ResultControl.Instance.m_GameResultPacket.reward.type;

				// Money rewards only raise the money accumulator, while exp rewards also reveal
				// the exp box with the amount. Other reward types are ignored.
				if (type == (int)UIAtlasManager.eType.Money) {
					m_fAddMoneyStage	+=	UIPanel_ResultControl.Instance.m_GameResultPacket.reward.amount;
				}
				else if (type == (int)UIAtlasManager.eType.ExpPoint) {
					m_BoxExp.SetActive(true);
					m_BoxExp_Label.text	=	UIPanel_ResultControl.Instance.m_GameResultPacket.reward.amount.ToString();

					m_fAddExpStage		+=	UIPanel_ResultControl.Instance.m_GameResultPacket.reward.amount;
				}
	}

	public void SetMoneyResult() {

		for (int i = 0; i < iMoneyResultFactor; i++)
			m_MoneyResult[i].SetActive(true);

		// A factor of 1 prints as "X 1", so ".0" is appended to match the "X 1.2" and "X 1.4"
		// forms.
		string	str	=	"X " + RewardManager.Instance.RewardLifeFactor.ToString();

		if (iMoneyResultFactor == 1)
			str	+=	".0";

		m_MoneyResult_Label.text	=	str;
	}

	public void SetReward() {
		InitRewardBox();

		m_BoxExp_Label.text		=	string.Empty;
		m_BoxMoney_Label.text	=	string.Empty;
		m_LevelExp_Label.text	=	string.Empty;

		m_fAddMoneyStage		=	0;
		m_fAddExpStage			=	0;

		SetMoneyResult();

		// Grade rewards count only on a win; the loop condition skips a null gradeReward array.
		if (GameManager.Instance.GameWin) {
			int	gradeExp	=	0;
			int	gradeMoney	=	0;

			CustomNetwork.GameResultGradeReward[]	packet	=	UIPanel_ResultControl.Instance.m_GameResultPacket.gradeReward;

			for (int i = 0; packet != null && i < packet.Length; i++) {
				if (packet[i].type == (int)UIAtlasManager.eType.Money)	gradeMoney	+=	packet[i].amount;
				else if (packet[i].type == (int)UIAtlasManager.eType.ExpPoint)	gradeExp	+=	packet[i].amount;		
			}

			if (gradeMoney != 0) {
				m_fAddMoneyStage	+=	gradeMoney;
			}

			// Only grade-reward exp gets its own visible box; grade money just joins the money
			// total.
			if (gradeExp != 0) {
				m_LevelExp.SetActive(true);
				m_LevelExp_Label.text	=	gradeExp.ToString();

				m_fAddExpStage		+=	gradeExp;
			}
		}

		// The stage base reward comes from the hard or normal table at the current wave index and
		// is halved on a loss. A rewardValue1 of 100 adds 100 after a win and 50 after a loss.
		// Survival mode gets no stage reward.
		if (!GameMode.IsSuvival) {
			int	divisor	=	1;
			if (!GameManager.Instance.GameWin) {
				divisor	=	2;
			}

			List<StageInfo>	list	=	null;

			if (GameMode.IsHard) {
				list	=	Config.m_HardStages;
			} else {
				list	=	Config.m_Stages;
			}

			m_fAddMoneyStage	+=	list[Config.Instance.wave].rewardValue1 / divisor;
			m_fAddExpStage		+=	list[Config.Instance.wave].rewardValue2 / divisor;
		}
	}

	public void SetResult() {
		Init();
	}

	public void Result_OK() {
		// Init hides the OK button and re-arms the score count before control passes to UIManager.
		Init();
		UIManager.Instance.Result_OK();
	}
}

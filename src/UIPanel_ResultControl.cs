/*
 * Owns the game result packet that the result, reward box and level reward panels read, and routes
 * between those sub-panels. OnEnable hides the whole hierarchy and then shows one step. A stage
 * win goes to treasure selection when PlayerInfo allows the clear reward, and otherwise to
 * m_FailStage, as do losses and survival. RewardBoxResultOK moves on to the level reward only when
 * the packet has grade rewards, and LevelRewardResultOK ends at m_FailStage.
 */
using UnityEngine;
using System.Collections;

using CustomNetwork;

public class UIPanel_ResultControl : MonoBehaviour {

	public static	UIPanel_ResultControl	Instance;

	public	GAMERESULT	m_GameResultPacket;

	public	GameObject	m_Selecttreasure;
	public	GameObject	m_FailStage;
	public	GameObject	m_ClearLevelReward;
	public	ArrayList	m_AddMoneySkillList;
	public  ArrayList	m_AddExpSkillList;
	public GameObject displayBtn;

	void Start() {
		Instance	=	this;
	}

	void Update() {

	}

	void OnEnable() {
		bool bAvailable = IABManager.Instance.RecordAvailable() && PlayerInfo.Instance.isRecordGameOn && !GameMode.IsSuvival && IABManager.Instance.CanDisplayRecordGame();
		displayBtn.SetActive( bAvailable );

		Util.SetAllVisible (this.gameObject.transform, false);

		if (!GameMode.IsSuvival){

			string mode = GameMode.IsHard? Locale.Get("~Hard Mode"): Locale.Get("~Normal Mode");
			// The analytics event name is the localized mode name, an underscore and the starting
			// map index.
			string eventType = mode + "_" + UIManager.Instance.m_iMapStart;
			Debug.Log("finishLevel" + eventType);
			if(GameManager.Instance.GameWin) {

				AnalyticsManager.instace.FinishLevel(eventType);

				if (PlayerInfo.Instance.IsShowClearReward ()) {
					m_Selecttreasure.SetActive (true);
				} else {
					m_FailStage.SetActive (true);
				}
			}else{
				AnalyticsManager.instace.FailLevel(eventType);
				m_FailStage.SetActive (true);
			}
		}else{
			m_FailStage.SetActive (true);
		}

		Init ();
	}	

	public void SetRecordPlayBtn( bool show ) {
		// Uses the same availability test as OnEnable, except that it does not ask
		// CanDisplayRecordGame.
		bool bAvailable = IABManager.Instance.RecordAvailable() && PlayerInfo.Instance.isRecordGameOn && !GameMode.IsSuvival;
		if (show && bAvailable ) {
			displayBtn.SetActive( true );
		} else {
			displayBtn.SetActive( false );
		}
	}

	public void Init() {
	}

	public void RewardBoxResultOK() {

		m_Selecttreasure.SetActive (false);

		if (m_GameResultPacket != null && m_GameResultPacket.gradeReward != null && m_GameResultPacket.gradeReward.Length > 0) {
			m_ClearLevelReward.SetActive (true);
		} else {
			m_FailStage.SetActive (true);
		}
	}
	
	public void LevelRewardResultOK() {
		m_ClearLevelReward.SetActive (false);

		m_FailStage.SetActive (true);
	}

	public void ClickDisplayRecord() {
		IABManager.Instance.DisplayRecordGame();
	}
}

/*
 * Shows a stage's three grade-reward thresholds against its clear count and animates the progress
 * gained by this clear. OnEnable classifies each reward box as already opened, still closed, or
 * the one unlocked by exactly this clear count. It then starts OpenReward, which fills the bar
 * from the previous clear count to the current one, pops the newly reached icons and opens the
 * unlocked box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CustomNetwork;
using Assets.Script.Common;

public class UIPanel_RewardBox : MonoBehaviour {
	
	public UIPanel_RewardBoxResult[]		m_ItemList;

	public UISprite							rewardProcess;


	public GameObject						m_SelectText;
	public GameObject						m_TouchText;    
	
	public GameObject[]						rewardIcons;
	public UILabel[]						rewardTexts;


	private int								currClearCount	=	0;
	private int								iSelectMap		=	-1;
	private int								openIndex		=	-1;

	private List<StageInfo>					stageInfo		=	new List<StageInfo>();


	void Start () {

	}
	
	void Update () {
		
	}

	void OnEnable() {
		foreach (GameObject item in rewardIcons) {
			item.SetActive(false);
		}
		
		m_TouchText.SetActive(false);
		
		iSelectMap	=	Config.Instance.wave;

		if (GameMode.IsHard) {
			stageInfo = Config.m_HardStages;
		} else {
			stageInfo = Config.m_Stages;
		}

		currClearCount	=	PlayerInfo.Instance.GetCurrentClearStageInfo().clearCount;


		// One threshold per reward box, so m_ItemList is expected to have at most three entries.
		int[] rewardCounts	=	new int[3]{
			stageInfo[iSelectMap].gradeReward1Count,
			stageInfo[iSelectMap].gradeReward2Count,
			stageInfo[iSelectMap].gradeReward3Count
		};

		openIndex = -1;

		for (int i = 0; i < m_ItemList.Length; ++i) {
			//기본상태 => 이전에 보상안됨!
			if (currClearCount < rewardCounts[i]) {
				m_ItemList[i].Init(false);
			}

			//지금 보상될 때
			else if (currClearCount == rewardCounts[i]) {
				m_ItemList[i].Init(false);
				openIndex = i;
			}

			//보상이 끝났을 때!
			else {
				m_ItemList[i].Init(true);
			}
		}
		
		StartCoroutine(OpenReward());
	}

	private IEnumerator OpenReward() {

		float currentProcess	=	Util.GetPercent(
			stageInfo[iSelectMap].gradeReward1Count,
			stageInfo[iSelectMap].gradeReward3Count,
			stageInfo[iSelectMap].gradeReward2Count,
			currClearCount);
		
		float oldProcess	=	Util.GetPercent(
			stageInfo[iSelectMap].gradeReward1Count,
			stageInfo[iSelectMap].gradeReward3Count,
			stageInfo[iSelectMap].gradeReward2Count,
			currClearCount - 1);
		
		// The bar starts at the value for one fewer clear, so the animation shows only this
		// clear's gain.
		rewardProcess.fillAmount = oldProcess;
		
		
		int[] rewardCounts	=	stageInfo[iSelectMap].GradeRewardCount;
		
		for (int i = 0; i < rewardTexts.Length; ++i)
			rewardTexts[i].text	=	Locale.Get("Tips_RewardInfo", rewardCounts[i]);
		
		for (int i = 0; i < rewardIcons.Length; ++i) {
			// Icons for thresholds reached before this clear appear at once, without animation.
			if (rewardCounts[i] <= currClearCount - 1) {
				rewardIcons[i].SetActive(true);
			}
		}
		
		yield return new WaitForSeconds(1.0f);
		
		while (oldProcess < currentProcess) {
			// Advances by Time.deltaTime per frame, one unit of fill per second, and is clamped so
			// it stops exactly at the current value.
			oldProcess	+=	Time.deltaTime;
			if (oldProcess > currentProcess)	oldProcess	=	currentProcess;
			
			rewardProcess.fillAmount = oldProcess;
			yield return 1;
		}
		
		for (int i = 0; i < rewardIcons.Length; ++i) {
			// Only icons not already shown are animated, which are the thresholds this clear
			// reached.
			if (rewardCounts[i] <= currClearCount && !rewardIcons[i].activeInHierarchy) {
				rewardIcons[i].SetActive(true);
				rewardIcons[i].animation.Play();
			}
		}

		yield return new WaitForSeconds(0.4f);

		if (openIndex >= 0) {
			m_ItemList[openIndex].Open();
		}
		
		m_TouchText.SetActive(true);
	}

	public void OpenPreasent() {
		
		List<GameInfo.GamblingInfo>			list	=	GameInfo.m_GamblingTable["Reward_Stage"];
		List<GameInfo.GamblingInfo>			newList	=	UIAtlasManager.Instance.GetGamblingNum(list, UIPanel_ResultControl.Instance.m_GameResultPacket.reward.type, UIPanel_ResultControl.Instance.m_GameResultPacket.reward.amount);
		
		
		// Swaps the selection prompt for the touch prompt.
		m_SelectText.SetActive(false);
		m_TouchText.SetActive(true);
	}
}

/*
 * Shows a player's league result: the league name and rank, plus the icon and amount of the reward
 * for that rank band. When bReal is set, booster rewards are also passed to
 * PlayerInfo.AddBoosterItem.
 */
using System;
using UnityEngine;

using Assets.Script.Common;

public class UIRankResult : MonoBehaviour {
	public	UISprite m_SpriteIcon;

	public	UILabel	 m_LabelValue;
	public	UILabel  m_LabelOrder;
	
	void Start () {
	
	}

	void Update () {

	}

	public void ShowResult(int iGrade, int iRank, bool bReal = false) {
		gameObject.SetActive(true);


		GameInfo.RankRewardInfo aInfo = Array.Find(GameInfo.m_RankInfoTable, element => element.index == iGrade);
		if (m_LabelOrder != null) {
			m_LabelOrder.text = Locale.Get(aInfo.name)
				+ " " + Locale.Get("~League")
				+ " " + Locale.Get("~rankOrder", iRank.ToString());
		}

		string[] strRank = new string[1];
		// Ranks 1, 2 and 3 each have their own string; 4 to 10 use tenthOver, 11 to 50
		// fiftiethOver, and 51 and above hundredthOver. Ranks below 1 also fall into tenthOver.
		if ( iRank == 1 ) {
			strRank = aInfo.first.Split(' ');
		} else if ( iRank == 2 ) {
			strRank = aInfo.second.Split(' ');
		} else if ( iRank == 3) {
			strRank = aInfo.third.Split(' ');
		} else if ( iRank < 11 ) {
			strRank = aInfo.tenthOver.Split(' ');
		} else if ( iRank < 51 ) {
			strRank = aInfo.fiftiethOver.Split(' ');
		} else {
			strRank = aInfo.hundredthOver.Split(' ');
		}

		// Each reward string is a kind, a space and an amount. A Booster kind ends in its booster
		// type digit, so "Booster2 5" shows booster icon 2 and, if bReal, adds 5 of that type. A
		// string with no space has no strRank[1].
		if ( strRank[0] == "Money" ) {
			UIAtlasManager.Instance.SetIconName(m_SpriteIcon, UIAtlasManager.eType.Money, 0);
		} else if ( strRank[0] == "Cash" ) {
			UIAtlasManager.Instance.SetIconName(m_SpriteIcon, UIAtlasManager.eType.Cash, 0);
		} else if ( strRank[0].Contains("Booster") ) {
			int iBoosterType = int.Parse(strRank[0].Substring(strRank[0].Length-1, 1));
			UIAtlasManager.Instance.SetBoosterIcon(m_SpriteIcon, iBoosterType);
			if(bReal) PlayerInfo.Instance.AddBoosterItem(iBoosterType, int.Parse(strRank[1]));
		}
		m_LabelValue.text = strRank[1];
	}


	
}

/*
 * Builds the league reward table when enabled by cloning a template row into a grid for each rank
 * reward entry, and destroys the rows when disabled.
 */
using UnityEngine;

using Assets.Script.Common;

public class UIRankReward : MonoBehaviour {

	public	UIGrid	m_Grid;
	public	UILabel	m_LeagueRankInfo;
	public	UIRankRewardUnit		template;

	void Start () {
	
	}

	void OnEnable() {
		template.gameObject.SetActive(true);

		foreach (GameInfo.RankRewardInfo info in GameInfo.m_RankInfoTable) {
			UIRankRewardUnit unit	=	(Instantiate(template.gameObject) as GameObject).GetComponent<UIRankRewardUnit>();
			unit.transform.parent	=	m_Grid.transform;
			unit.transform.localPosition	=	Vector3.zero;
			unit.transform.localScale		=	Vector3.one;

			unit.Set(info);
		}

		// The template is active only while cloning, so the copies start active; afterwards the
		// template itself is hidden.
		template.gameObject.SetActive(false);
		m_Grid.repositionNow	=	true;
		m_LeagueRankInfo.text	=	Locale.Get("LeagueRankInfo");
	}

	void OnDisable() {
		SetGridClear();
	}

	public void SetGridClear() {
		if(m_Grid.transform.childCount > 0) {
			// Destroy takes effect at the end of the frame, so childCount stays fixed while this
			// loop runs.
			for(int i = 0; i < m_Grid.transform.childCount; ++i) 
				Destroy(m_Grid.transform.GetChild(i).gameObject);
		}
	}

	void Update () {
		
	}
}

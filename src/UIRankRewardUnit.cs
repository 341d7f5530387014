/*
 * Fills one row of the league reward table. Set stores a rank reward entry and fills six
 * icon-and-amount cells from its reward strings. CheckMyPosition then highlights the row and marks
 * the rank band when the entry is the player's league.
 */
using UnityEngine;
using Assets.Script.Common;


public class UIRankRewardUnit : MonoBehaviour {

	private GameInfo.RankRewardInfo m_Info;

	public	UILabel		m_LabelGrade;
	public	GameObject	m_GradeBG;
	public	UISprite[]	m_SpriteIcons;
	public	UILabel[]	m_LabelValues;
	public	GameObject[]	m_Marks;

	void Start () {
	
	}

	void Update () {
	
	}

	public void Set(GameInfo.RankRewardInfo info) {
		m_Info	=	info;
		SetInfo();
	}

	void	SetInfo() {
		if (m_Info != null) {
			m_LabelGrade.text	=	Locale.Get(m_Info.name);

			string[] strRank = {
				m_Info.first, 
				m_Info.second,
				m_Info.third,
				m_Info.tenthOver,
				m_Info.fiftiethOver,
				m_Info.hundredthOver
				};
			
			// Each string splits into a kind and an amount, as in UIRankResult; m_SpriteIcons and
			// m_LabelValues need six entries.
			for(int i = 0; i < strRank.Length; ++i) {
				string[]	result =	strRank[i].Split(' ');
				if ( result[0] == "Money" ) {
					UIAtlasManager.Instance.SetIconName(m_SpriteIcons[i], UIAtlasManager.eType.Money, 0);
				} else if ( result[0] == "Cash" ) {
					UIAtlasManager.Instance.SetIconName(m_SpriteIcons[i], UIAtlasManager.eType.Cash, 0);
				} else if ( result[0].Contains("Booster") ) {
					UIAtlasManager.Instance.SetBoosterIcon(m_SpriteIcons[i], int.Parse(result[0].Substring(result[0].Length-1, 1)));
				}

				m_LabelValues[i].text	=	result[1];
			}

			CheckMyPosition();
		}
	}

	public void CheckMyPosition() {
		if (m_Info.index == PlayerInfo.Instance.m_LeagueGrade) {

			m_GradeBG.SetActive(true);

			int	idx	=	0;
			// Maps rank to band: ranks 1 to 3 give 0 to 2, 4 to 10 give 3, 11 to 50 give 4, and
			// anything higher gives 5. For example, rank 7 marks index 3.
			if (PlayerInfo.Instance.m_LeagueRank < 4)	idx	=	PlayerInfo.Instance.m_LeagueRank - 1;
			else if (PlayerInfo.Instance.m_LeagueRank < 11)	idx	=	3;
			else if (PlayerInfo.Instance.m_LeagueRank < 51)	idx	=	4;
			else	idx	=	5;

			m_Marks[idx].SetActive(true);
		}
	}
}

/*
 * The survival store's ranking panel opens at once and fills its list, the player's rank, score
 * and reward when the ranking request answers.
 */
using UnityEngine;

// The survival store's ranking panel: the league list and the reward for the player's place.
public class UIRanking : MonoBehaviour
{
	public DListViewController	m_RankList;
	public UIRankResult			m_RankResult;
	public UILabel				m_LabelMyRank;
	public UILabel				m_LabelMyScore;

	public void ShowRank()
	{
		gameObject.SetActive(true);

		PlayerInfo.Instance.RankingList((p, success) => {
			// When syncing fails the old list stays; the error popup shows only if a response came
			// back.
			if( !UI_TotalRank.SyncRankingList(p) )
			{
				if( p != null )
					UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
				return;
			}

			m_RankList.SetArrayModel(PlayerInfo.Instance.m_RankingList.ToArray());
			m_RankList.ResetPosition();

			m_LabelMyRank.text	= Locale.Get("~RankScoreNum", PlayerInfo.Instance.m_LeagueRank);
			// Thousands separators, so 1234567 shows as 1,234,567; with no score it shows 0.
			m_LabelMyScore.text	= PlayerInfo.Instance.m_LeaderboardScores.Count > 0 ? string.Format("{0:#,##0}", PlayerInfo.Instance.m_LeaderboardScores[0]) : "0";

			m_RankResult.ShowResult(PlayerInfo.Instance.m_LeagueGrade, PlayerInfo.Instance.m_LeagueRank);
		});
	}
}

/*
 * Fills PlayerInfo's ranking state from a RANKLIST server packet and draws it.
 * UpdateLeaderboardRankAll resets every UI_RankInfo and asks PlayerInfo.RankingList for the list;
 * once SyncRankingList accepts the reply, it shows the player's own rank and score on each cell.
 * OpenLeaderboardUI only shows the stored m_RankingList, so it shows whatever the last successful
 * sync left there.
 */
using UnityEngine;

// The lobby's ranking screen: the player's rank on each board (UI_RankInfo) and the ranking list.
public class UI_TotalRank : MonoBehaviour
{
	public UI_RankInfo[]		m_RankInfos;
	public GameObject			m_LeaderboardPanel;
	public DListViewController	m_RankList;
	public UILabel				m_LabelTitle;

	// PlayerInfo's ranking from the server's list (the guest gets a made-up one)
	public static bool SyncRankingList( HttpNetwork.Packet p )
	{
		CustomNetwork.RANKLIST list = p as CustomNetwork.RANKLIST;
		// A packet of another type, a nonzero ERROR or a missing ranking array gives false and
		// leaves PlayerInfo untouched.
		if( list == null || list.ERROR != 0 || list.ranking == null )
			return false;

		PlayerInfo info = PlayerInfo.Instance;
		info.m_RankingList.Clear();
		foreach( CustomNetwork.RankInfo rank in list.ranking )
		{
			// Entries without a character get an empty ServerItemInfo before UserSimpleInfo is
			// built from them.
			if( rank.character == null )
				rank.character = new CustomNetwork.ServerItemInfo();
			info.m_RankingList.Add(new PlayerInfo.UserSimpleInfo(rank));
		}

		if( list.league != null )
			info.m_LeagueGrade = list.league.grade;
		// Without a my block the rank and score lists keep their earlier contents; with one they
		// are cleared and hold exactly one entry each.
		if( list.my != null )
		{
			info.m_LeagueRank = list.my.rank;
			info.m_LeaderboardRanks.Clear();
			info.m_LeaderboardRanks.Add(list.my.rank.ToString());
			info.m_LeaderboardScores.Clear();
			info.m_LeaderboardScores.Add(list.my.score);
		}
		return true;
	}

	public void UpdateLeaderboardRankAll()
	{
		foreach( UI_RankInfo rankInfo in m_RankInfos )
			rankInfo.Init();

		PlayerInfo.Instance.RankingList((p, success) => {
			// When the sync fails or no own rank is stored, the cells keep the state Init gave
			// them.
			if( !SyncRankingList(p) || PlayerInfo.Instance.m_LeaderboardRanks.Count == 0 )
				return;

			foreach( UI_RankInfo rankInfo in m_RankInfos )
				rankInfo.Refresh(PlayerInfo.Instance.m_LeaderboardRanks[0], string.Format("{0:#,##0}", PlayerInfo.Instance.m_LeaderboardScores[0]));
		});
	}

	// index: the board, from 1
	public void OpenLeaderboardUI( int index )
	{
		m_LeaderboardPanel.SetActive(true);
		// The title is the localized league word followed by index; the list shown does not depend
		// on index.
		m_LabelTitle.text = Locale.Get("~League") + " " + index;
		m_RankList.SetArrayModel(PlayerInfo.Instance.m_RankingList.ToArray());
		m_RankList.ResetPosition();
	}

	public void CloseLeaderboardUI()
	{
		m_LeaderboardPanel.SetActive(false);
	}
}

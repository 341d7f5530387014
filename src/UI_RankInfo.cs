/*
 * One leaderboard entry. It starts in a loading state, gets its icon and index from Init, and
 * switches to showing rank and score once Refresh is called.
 */
using UnityEngine;

public class UI_RankInfo : MonoBehaviour
{
	//================================================================================
	//	Member Variable
	//================================================================================
	
	public UISprite m_IconSprite;
	public UILabel m_RankLabel;
	public UILabel m_ScoreLabel;
	public GameObject m_LoadingGo;
	public GameObject m_InfoGo;

	private int m_Index;
	
	public int Index { get { return m_Index; } }
	
	//================================================================================
	//	Member Function
	//================================================================================
	
	void Awake()
	{
		Init();
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	public void Init()
	{
		m_InfoGo.SetActive(false);
		m_LoadingGo.SetActive(true);
	}
	
	/// <summary>
	/// Leaves the loading state unchanged; only Refresh reveals the entry.
	/// </summary>
	public void Init(GameInfo.ItemInfo info, int index)
	{
		m_IconSprite.spriteName = info.icon;
		
		m_Index = index;
	}
	
	public void Refresh(string rank, string score)
	{
		m_InfoGo.SetActive(true);
		m_LoadingGo.SetActive(false);
		
		m_RankLabel.text = rank;
		m_ScoreLabel.text = score;
	}
	
	public void SetScore(int score)
	{
		m_ScoreLabel.text = score.ToString();
	}
	
	public void OnClickUI()
	{
		// Clicks are ignored until Refresh has replaced the loading view.
		if (m_LoadingGo.activeInHierarchy == true)
		{
			return;
		}
		
		// The stored index is zero-based and the leaderboard call gets it plus one, so entry 0
		// opens leaderboard 1.
		UIManager.Instance.m_TotalRank.OpenLeaderboardUI(m_Index + 1);
	}
}

/*
 * Shows a score target on the HUD during play. In survival mode it shows the next player above in
 * the ranking list and how many points remain to pass them. In stage mode it shows the points
 * still needed to beat the stored best score. Init fills the labels on every enable, and
 * SetStartRank picks the starting position in m_RankingList. SetScore is called from outside to
 * refresh the gap against RewardManager's current score, moving up the list as players are passed.
 * Reaching first place or changing target starts a one-second blink of m_RankBG, which Update
 * plays out.
 */
using UnityEngine;

public class UIHUD_RankScore : MonoBehaviour {
    public static UIHUD_RankScore Instance;

	public GameObject m_Rank_Show;
	public GameObject m_Stage_Show;
	public UILabel m_Rank_One;
	public UILabel m_RankNum;
	public UILabel m_RankScore;
	public UILabel m_RankPlayerName;
	public UILabel m_StageScore;
	public UISprite m_RankBG;

	public UILabel m_RankNum_Title;
	public UILabel m_RankNum_End;

	private bool m_bRankBGUP = false;
	private float m_fRankBGUPTime = 1.0f; //순위점수가 감소될때 RankBG 표시 시간.

	/// <summary>
	/// Position pointer that SetScore reads into m_RankingList at an offset of -2. Zero means no
	/// target was found or, in stage mode, that first place has already been claimed.
	/// </summary>
	private int m_iStartRank = 0;
	private int m_iStageRank = 1;
	private int m_iStageScore = 0;
	private int m_iRankNum = 0;
	private int m_iRankScore = 0;
	private string m_Nickname = string.Empty;
	void Start () {
		Instance = this;
	}

	void OnEnable () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		//순위점수가 감소될때 RankBG 표시.
		if (m_bRankBGUP) {
			// Unscaled time keeps the blink running while the game is paused or slowed. Counting
			// down from 1.0, alpha goes 0, 1, 0, 1 at the 0.8, 0.5 and 0.3 marks, which gives two
			// flashes, and the effect stops once the timer reaches zero.
			m_fRankBGUPTime -= Time.unscaledDeltaTime;
			float fAlpha = 0;

			if (m_fRankBGUPTime >= 0.8f) {
				fAlpha = 0;
			}else if (0.8f > m_fRankBGUPTime && m_fRankBGUPTime >= 0.5f) {
				fAlpha = 1;
			}else if (0.5f > m_fRankBGUPTime && m_fRankBGUPTime >= 0.3f) {
				fAlpha = 0;
			}else if (0.3f > m_fRankBGUPTime) {
				fAlpha = 1;
			}
			m_RankBG.color = new Color (255, 255, 255, fAlpha);
			if (m_fRankBGUPTime <= 0) {
				m_bRankBGUP = false;
			}
		}
	}
	/// <summary>
	/// Runs on every enable, so each run resets the labels and the target from the current ranking
	/// list and game mode.
	/// </summary>
	public void Init () {
		m_Rank_Show.SetActive (GameMode.IsSuvival);
		m_Stage_Show.SetActive (!GameMode.IsSuvival);
		m_Rank_One.text = string.Empty;
		m_RankNum.text = string.Empty;
		m_RankScore.text = "0";
		m_RankPlayerName.text = string.Empty;
		m_StageScore.text = "0";
		m_iRankScore = 0;
		m_RankBG.color = new Color (255, 255, 255, 1);

		if (GameMode.IsSuvival) {
			foreach (PlayerInfo.UserSimpleInfo userInfo in PlayerInfo.Instance.m_RankingList) {
				if (userInfo.m_iScore == 0) { //점수가 없는 유저는 생존모드 뒤쪽에 위치하므로 Lable에 출력.
					SetLable (userInfo.m_iRank, userInfo.m_iScore, userInfo.m_NickName);
					break;
				}else if (PlayerInfo.Instance.m_RankingList.Count == 1) {
					SetLable (PlayerInfo.Instance.m_RankingList[0].m_iRank, PlayerInfo.Instance.m_RankingList[0].m_iScore, PlayerInfo.Instance.m_RankingList[0].m_NickName);
					break;
				}
			}
			//모든 유저의 점수가 0 이상일 경우.
			if (m_RankNum.text == string.Empty) {
				// Fallback when no loop branch wrote the rank label, so the label text doubles as
				// a flag. It uses the second-to-last entry, which needs at least two entries in
				// the list.
				SetLable (PlayerInfo.Instance.m_RankingList[PlayerInfo.Instance.m_RankingList.Count-2].m_iRank, PlayerInfo.Instance.m_RankingList[PlayerInfo.Instance.m_RankingList.Count-2].m_iScore, PlayerInfo.Instance.m_RankingList[PlayerInfo.Instance.m_RankingList.Count-2].m_NickName);
			}
		}else {
			int MapIndex = UIManager.Instance.m_iMapStart;
			PlayerInfo.ClearStageInfo info = PlayerInfo.Instance.GetCurrentClearStageInfo();
			int iStageScore = 0;
			if (info != null) {
				iStageScore = info.bestScore;
			}else {
				iStageScore = 0;
			}
				
			m_iStageScore = iStageScore;
			m_iStageRank = 1;
			m_Nickname = PlayerInfo.Instance.m_Nickname;
			m_iStartRank = 1;
			m_StageScore.text = string.Format ("{0:#,##0}", iStageScore);
		}
		if (GameMode.IsSuvival) {



			// A run starts at zero points, so the start position comes from the first listed
			// player at or below zero.
			SetStartRank (0);
		}

	}

	/// <summary>
	/// The rank and score are kept in fields beside the labels so SetScore can tell whether the
	/// shown target has changed.
	/// </summary>
	public void SetLable (int iRankNum, int iRankScore, string RankPlayerName) {
		m_iRankNum = iRankNum;
		m_RankNum.text = Locale.Get ("~RankScoreNum", iRankNum);

		m_iRankScore = iRankScore;
		m_RankScore.text = string.Format ("{0:#,##0}", iRankScore);

		m_RankPlayerName.text = RankPlayerName;
	}

	//순위에 1등일때 순위 표시 Object 변화.
	public void SetRankObj (bool bSet) {
		// Shows the first-place text for the current mode. Passing true hides both target panels
		// and starts the background blink. It also makes later survival SetScore calls do nothing,
		// because m_Rank_Show is no longer active.
		if (GameMode.IsSuvival) {
			m_Rank_One.text = Locale.Get ("RankSuvivalFirst");
		}else {
			m_Rank_One.text = Locale.Get ("RankStageFirst");
		}
		m_Rank_Show.SetActive (!bSet);
		m_Stage_Show.SetActive (!bSet);
		if (bSet) {
			//1등이 되는 순간 BG ON
			m_bRankBGUP = true;
			m_fRankBGUPTime = 1f;
		}

	}
	public void SetStartRank (int iScore) {
		// Scans the list in order for the first player whose score is at or below iScore and
		// stores that player's rank plus one. If nobody qualifies, the pointer stays 0, which
		// makes SetScore skip the survival update.
		m_iStartRank = 0;
		foreach (PlayerInfo.UserSimpleInfo userInfo in PlayerInfo.Instance.m_RankingList) {
			if (userInfo.m_iScore <= iScore) {
				m_iStartRank = userInfo.m_iRank + 1;
				break;
			}
		}
	}

	public void SetScore () {
	    int curScore = RewardManager.Instance.RewardScore;
		int score = 0;
		int rank = m_iRankNum;
		if (GameMode.IsSuvival) {
			if (m_Rank_Show.activeInHierarchy) {
				// The pointer minus 2 is the list index of the current target. For example, a
				// start position of 4 reads index 2.
				int offset = -2;

				score = m_iRankScore;
				if (m_iStartRank + offset >= 0) {
					// While the target still has at least the current score, only the gap is
					// shown. For example, 1,200 against 900 shows 300.
					if (PlayerInfo.Instance.m_RankingList[m_iStartRank + offset].m_iScore >= curScore) {
						SetLable (PlayerInfo.Instance.m_RankingList[m_iStartRank + offset].m_iRank
						, PlayerInfo.Instance.m_RankingList[m_iStartRank + offset].m_iScore - curScore
						, PlayerInfo.Instance.m_RankingList[m_iStartRank + offset].m_NickName);
					} else {
						// Passing the entry at index 0 leaves nobody above, so first place is
						// shown.
						if (m_iStartRank + offset == 0) {
							SetRankObj (true);
						} else {
							bool bSearching = true;
							int tempScore = 0;
							// Walks up one entry at a time until it finds a player whose score is
							// at or above the current one. Each step decrements m_iStartRank, so
							// the new position carries over to later calls. If the walk passes
							// index 0, first place is shown instead.
							while (bSearching) {
								tempScore = PlayerInfo.Instance.m_RankingList[m_iStartRank + offset].m_iScore - curScore;
								if (tempScore < 0) {
									m_iStartRank = m_iStartRank - 1;
								} else {
									bSearching = false;
									SetLable (PlayerInfo.Instance.m_RankingList[m_iStartRank + offset].m_iRank
										, tempScore
										, PlayerInfo.Instance.m_RankingList[m_iStartRank + offset].m_NickName);
									break;
								}
								if(m_iStartRank + offset < 0) {
									bSearching = false;
									SetRankObj (true);
									break;
								}
							}
						}
					}
					if (m_iStartRank + offset >= 0) {
						// Comparing against the rank shown before this call flashes the background
						// whenever the target player changed.
						if (rank != PlayerInfo.Instance.m_RankingList[m_iStartRank + offset].m_iRank) {
							m_bRankBGUP = true;
							m_fRankBGUPTime = 1.0f;
						}
					}
				}
			}

		}else {
			// Shows the points still needed to reach the best score. For example, best 5,000 and
			// current 3,200 shows 1,800.
			if (m_iStageScore >= curScore) {
				
				m_StageScore.text = string.Format ("{0:#,##0}", m_iStageScore - curScore);
			} else {
				if (m_iStartRank == 1) {
					SetRankObj (true);
					//1등이 되는 순간 BG ON
					m_bRankBGUP = true;
					m_fRankBGUPTime = 1f;
					// Clearing the pointer makes the first-place switch fire only once until Init
					// sets it back to 1.
					m_iStartRank = 0;
				}
			}
		}

	}

}

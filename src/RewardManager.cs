/*
 * Accumulates one run's score, money and experience, storing each total as a string made by
 * PlayerInfo's encryption helpers and reading it back through properties. Scores added here are
 * scaled by TotalBonusFactor. AddOriginScore records the last raw points, which AddBonusFactor
 * later scales again. Execute applies the player's money and experience factors to the totals.
 * Clear resets everything for a new run, including the perfect and no-hit flags.
 */
using UnityEngine;
using System.Collections.Generic;
public class RewardManager : MonoBehaviour 
{
	public static RewardManager Instance;

	/// <summary>
	/// Raw points from the latest AddOriginScore call; AddBonusFactor uses them as its base.
	/// </summary>
	private int m_iCurScore = 0;

	private int m_iBonusScore = 0;

	private float m_fRewardLifeFactor = 0;
    
    public class RewardInfo
    {
        public string type;
        public string value;
        public RewardInfo(string t, string v)
        {
            type = t;
            value = v;
        }
    }

    private bool m_bPerfect = true;
    private bool m_bNoHit = true;

	public int iClearLevel;
	
	string m_iTotScore = string.Empty;
    string m_iRewardMoney = string.Empty;

    string m_iRewardExp = string.Empty;

    List<RewardInfo> m_RewardItemList = new List<RewardInfo>();
	
    public int RewardScore {
        get {
            return PlayerInfo.Instance.GetEncryptionValue(m_iTotScore);
        }
        set {
            m_iTotScore = PlayerInfo.Instance.SetEncryptionValue(value);
        }
    }
    public int RewardMoney { 
		get { 
			return PlayerInfo.Instance.GetEncryptionValue(m_iRewardMoney); 
		} 
		set { 
			m_iRewardMoney = PlayerInfo.Instance.SetEncryptionValue(value); 
		} 
	}

	public float RewardLifeFactor { get { return m_fRewardLifeFactor; } set { m_fRewardLifeFactor = value; } }
	public int RewardExp { get { return PlayerInfo.Instance.GetEncryptionValue(m_iRewardExp); } set { m_iRewardExp = PlayerInfo.Instance.SetEncryptionValue(value); } }

	/// <summary>
	/// Example: a point factor of 1.2 and a scoreBonusRate of 50 give 1.2 times 1.5 = 1.8.
	/// </summary>
	public float TotalBonusFactor { get 
		{ 
			return PlayerInfo.Instance.m_Stat.m_fPointFactor * 
				(1 + (float)GameInfo.CurrentLevelInfo.scoreBonusRate / 100); 
		} 
	}

    public bool Perfect { get { return m_bPerfect; } set { m_bPerfect = value; } }
    public bool NoHit { get { return m_bNoHit; } set { m_bNoHit = value; } }
	
	public bool IsAllPerfect { get { return Perfect && NoHit; } }

    void Start () 
	{
		Instance = this;
	}

    void Update () 
	{    
	}

	/// <summary>
	/// Example: with 100 last raw points, a factor of 0.5 and a TotalBonusFactor of 1.8, this adds
	/// (int)(50 times 1.8) = 90.
	/// </summary>
	public void AddBonusFactor(float fFactor)
	{
		AddBonusScore(m_iCurScore*fFactor);
	}

	public void AddBonusScore (float fPoints)
	{
		int calScore = (int)(fPoints * TotalBonusFactor);

		if(calScore > 0 )
			Util.DebugLog("AddBonusScore : " + calScore.ToString());

		// Bonus points go into the same encoded total as regular score, while m_iBonusScore tracks
		// them separately.
		m_iTotScore = PlayerInfo.Instance.AddEncryptionValue(m_iTotScore, calScore);

		m_iBonusScore += calScore;
	}

	public void AddOriginScore (float points)
	{
		m_iCurScore = (int)points;
        int score = this.RewardScore;

		Util.DebugLog("AddOriginScore : " + m_iCurScore.ToString());

		// Example: 100 points at a factor of 1.8 add 180; the total is then kept within 0 to
		// 1,000,000,000.
		score += (int)(points * TotalBonusFactor);
		score = Mathf.Clamp(score, 0, 1000000000);

        this.RewardScore = score;

		AddScore();
	}

	public void AddScore ()
	{
	}

	public void AddRewardMoney (int iMoney)
	{
		if(iMoney > 0 )
			Util.DebugLog("AddRewardMoney : " + iMoney.ToString());

		m_iRewardMoney = PlayerInfo.Instance.AddEncryptionValue(m_iRewardMoney, iMoney);
	}

	public void AddRewardExp (int iExp)
	{
		if(iExp > 0 )
			Util.DebugLog("AddRewardExp : " + iExp.ToString());

		m_iRewardExp = PlayerInfo.Instance.AddEncryptionValue(m_iRewardExp, iExp);
	}

	public int StageRewardLevel
	{
		get
		{
			return iClearLevel;			
		}
		set
		{
			iClearLevel = value;
		}
	}

	public void Execute()
	{
		// Each call multiplies the current totals by the factors and truncates toward zero; for
		// example, a money factor of 1.5 turns 200 into 300.
		RewardMoney = (int)(RewardMoney * PlayerInfo.Instance.m_Stat.m_fMoneyFactor);
		RewardExp = (int)(RewardExp * PlayerInfo.Instance.m_Stat.m_fExpFactor);
	}

    public void Clear()
    {
		m_iTotScore = string.Empty;
		m_iCurScore = 0;
		m_iBonusScore = 0;
		UIFlyIn.Instance.Clear_Range_Streak_Count();

		m_iRewardMoney = string.Empty;
        m_iRewardExp = string.Empty;

        Perfect = true;
        NoHit = true;

        m_RewardItemList.Clear();
    }
}

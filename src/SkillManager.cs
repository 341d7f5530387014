/*
 * Singleton that owns the equipped skill list and the shared values that skills read or write,
 * such as slow factors, passive stats and flags for held artifact abilities. Update ticks every
 * skill each frame and counts IronFistTime down on unscaled time. Gameplay code fires skills
 * through CheckAndActive with a trigger type and asks CheckOccupied whether a matching skill is
 * busy. m_SkillList stays null until Load runs, which Start does only for logged-in players;
 * IsLoaded reports this, and most methods index the list without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class SkillManager : MonoBehaviour {
    #region property

    public List<Skill> m_SkillList = null;

    public PlayerInfo.StatInfo m_PassiveStat = new PlayerInfo.StatInfo();

    public static SkillManager Instance;

	float m_fEnemySlowFactor = 1.0f; // 적 슬로우 효과

    float m_fBrawlSlowFactor = 1.0f; // 난투극 슬로우 효과

    public float m_fClosestMoneyFactor = 1.0f;

    public float m_fThrowWeaponRate = 1.0f; // 무기를 몇 킬이나 더 잡을수 있는가

    public float m_EnemyGenFactor = 1.0f; // 몬스터 젠 효과

	bool m_bSuper = false;	// 슈퍼콤보 중인가

	bool m_bSuperEnemyStop = false;

	public float m_fClosestMoneyLength;

	public float m_fSaveTopSpeed;

	public int m_iImpactGold;

	public int m_iBrawlGold;

	/// <summary>
	/// Counted down to zero in Update while the skill list exists.
	/// </summary>
	float m_fIronFistTime = 0.0f;

	public float m_bThrowMoreKillRate = 0;

	public float m_fRevivalAddRate = 0;

	public bool m_bHaveSmash = false; // 업적용 때문에 필요
	public float m_fSmashPointFactor = 0;
	public bool m_bHaveFatality = false; // 업적용 때문에 필요
	public float m_fFatalityPointFactor = 0;
	public bool m_bHaveLastHit = false; // 업적용 때문에 필요
	public float m_fLastHitPointFactor = 0;
	public bool m_bHavePickWeapon = false; // 업적용 때문에 필요
	public int m_iPickWeaponPoint = 0;

	public float EnemySlowFactor { get { return m_fEnemySlowFactor; } set { m_fEnemySlowFactor = value; } }
	public float BrawlSlowFactor { get { return m_fBrawlSlowFactor; } set { m_fBrawlSlowFactor = value; } }
    public bool IsSuper 
	{ 
		get { 
			return m_bSuper; 
		} 
		set { 
			m_bSuper = value; 
		} 
	}
	public bool IsSuperEnemyStop { 
		get { 
			return m_bSuperEnemyStop; 
		} 
		set { 
			m_bSuperEnemyStop = value; 
		} 
	}
	public float IronFistTime { get { return m_fIronFistTime; } set { m_fIronFistTime = value; } }

	public bool m_bSkillUse = true;

	#endregion

	#region mono

	void Start()
	{
		Instance = this;

		// 세이브가 있는버전이면
		if(PlayerInfo.Instance.m_bIsLogined == true)
		{
			Load();
		}
	}

    void Update()
    {
        if (m_SkillList != null)
        {
			for (int i = 0; i < m_SkillList.Count; ++i)
            {
				m_SkillList[i].Update();
            }
			
			if (m_fIronFistTime > 0)
			{
				m_fIronFistTime -= Time.unscaledDeltaTime;
				if (m_fIronFistTime < 0)
				{
					m_fIronFistTime = 0.0f;
				}
			}
        }
    }
	#endregion

	#region methods

	/// <summary>
	/// Static, but it goes through Instance, so Start must have set Instance first; it also builds
	/// the item inventory.
	/// </summary>
	public static void Load()
    {
		Instance.m_SkillList = new List<Skill>();
		ItemManager.CreateInven();
    }

    public static bool IsLoaded()
    {
		return Instance.m_SkillList != null;
    }

    public void EquipSkill(Skill skill)
    {
        // Duplicate equips are ignored.
        if (!m_SkillList.Contains(skill))
            m_SkillList.Add(skill);
    }

    public void UnequipSkill(Skill skill)
    {
        // The skill is cleared before it leaves the list; skills not in the list are ignored.
        if (m_SkillList.Contains(skill))
        {
            skill.Clear();
            m_SkillList.Remove(skill);
        }
    }

	public void AddActiveCount()
	{
		for (int i = 0; i < m_SkillList.Count; ++i)
        {
			m_SkillList[i].AddTurn();
        }
	}

	public bool CheckAndActive(Skill.eActiveType eType, Unit target = null, Unit.eDirection dir = Unit.eDirection.None)
	{
		// Becomes true when any matching active skill's Use reports success.
		bool check = false;

        // && binds tighter than ||, so Death and BonusScore triggers fire even when skills are
        // hidden or a bonus is active; other types need neither condition.
        if (!GameMode.IsHideSkill && !BonusManager.IsActive || eType == Skill.eActiveType.Death || eType == Skill.eActiveType.BonusScore)
        {
            for (int i = 0; i < m_SkillList.Count; ++i)
            {
                Skill skill = m_SkillList[i];
                if (skill.ActiveType == eType && skill.IsActive)
                {
                    if (skill.Use(target, dir))
                    {
                        check = true;

						// A Super trigger stops after its first successful skill and clears angels
						// once.
						if (eType == Skill.eActiveType.Super)
						{
							GameManager.Instance.ClearAngels();
							break;
						}
                    }
                }
            }
        }
		return check;
	}

	public bool CheckOccupied(string action)
	{
		for (int i = 0; i < m_SkillList.Count; ++i)
        {
			if (m_SkillList[i].Action == action && m_SkillList[i].IsOccupied)
			{
				return true;
			}
        }
		return false;
	}

	public bool CheckOccupied(Skill.eActiveType eType)
	{
		for (int i = 0; i < m_SkillList.Count; ++i)
        {
			if (m_SkillList[i].ActiveType == eType && m_SkillList[i].IsOccupied)
			{
				return true;
			}
        }
		return false;
	}

	/// <summary>
	/// A null or empty action cancels every occupied skill; otherwise only occupied skills with
	/// that action are cancelled.
	/// </summary>
	public void SkillCancel(string action = null)
	{
		for (int i = 0; i < m_SkillList.Count; ++i)
        {
            if(string.IsNullOrEmpty(action) || m_SkillList[i].Action == action)
            {
    			if (m_SkillList[i].IsOccupied)
    			{
    				m_SkillList[i].Cancel();
    			}
            }
        }
	}

	public void SetSkillUse(bool bSet)
	{
		// Disabling cancels every skill, occupied or not, before the flag is cleared.
		if(!bSet)
		{
			for (int i = 0; i < m_SkillList.Count; ++i)
			{
				m_SkillList[i].Cancel();
			}
		}

		m_bSkillUse = bSet;
	}

    /// <summary>
    /// Re-enables skill use and clears each skill's state but keeps the skills equipped, unlike
    /// Clear, which also empties the list.
    /// </summary>
    public void Reset()
    {
		SetSkillUse(true);

        for (int i = 0; i < m_SkillList.Count; ++i)
        {
            m_SkillList[i].Clear();
        }
    }

    public void Clear()
    {
        // After Clear the list is empty but not null, so IsLoaded still returns true.
        if (m_SkillList != null)
        {
            for (int i = 0; i < m_SkillList.Count; ++i)
            {
                m_SkillList[i].Clear();
            }
            m_SkillList.Clear();
        }
    }

	public PlayerInfo.StatInfo CalculatePassiveStat()
	{
		// Returns the m_PassiveStat field itself: it is reset here and then left as the passive
		// skills' Use calls leave it, so every caller shares this one instance.
		m_PassiveStat.Reset();

        for (int i = 0; i < m_SkillList.Count; ++i)
        {
            Skill skill = m_SkillList[i];
            if (skill.ActiveType == Skill.eActiveType.Passive)
                skill.Use(null, Unit.eDirection.None);
        }
        return m_PassiveStat;
	}

	public void InitStayHeal()
	{
		for (int i = 0; i < m_SkillList.Count; ++i)
        {
			if (m_SkillList[i].Action == "StayHeal")
			{
				m_SkillList[i].Clear(false);
			}
        }
	}

	public void CheckhaveSkill()
	{
		ClearHaveSkillFactor();

		// Have-type abilities come from every artifact in ItemManager.m_Artifacts, not from the
		// equipped list; the flags are reset first so that only current artifacts set them.
		foreach(Item item in ItemManager.m_Artifacts.Values)
		{
	        foreach (Skill skill in item.m_AbilityList)
	        {
	            if (skill.ActiveType == Skill.eActiveType.Have)
	            {
	                skill.Use(null, Unit.eDirection.None);
	            }
	        }
		}
	}

	public void ClearHaveSkillFactor()
	{
		m_bHaveSmash = false;
		m_bHaveFatality = false;
		m_bHaveLastHit = false;
		m_bHavePickWeapon = false;

		m_fSmashPointFactor = 0.0f;
		m_fFatalityPointFactor = 0.0f;
		m_fLastHitPointFactor = 0.0f;
		m_iPickWeaponPoint = 0;
	}

	public void SkipRevival()
	{
        for (int i = 0; i < m_SkillList.Count; ++i)
        {
			Skill skill = m_SkillList[i];
			if(skill.ActiveType == Skill.eActiveType.Death)
			{
				// Applies to every Death-trigger skill, the same type that CheckAndActive lets
				// through even when skills are hidden.
				skill.SkipFirstUsing();
			}
        }
	}
	#endregion   
}

using UnityEngine;

/// <summary>
/// BrawlController.cs : a brawler struck bare-handed starts a brawl : the others are pushed away and the hero
/// must answer the brawler's commands; the brawler strikes back when the hero is too slow.
/// </summary>
public class BrawlController : MonoBehaviour
{
	public static BrawlController Instance;

	public float m_fAttackDelay = 1.5f;		// time the hero has for each blow

	private Enemy m_Brawler;
	private float m_fSpeed = 1f;
	private float m_fTimer;

	public static bool IsBrawling
	{
		get { return Instance != null && Instance.m_Brawler != null; }
	}

	public bool IsActive { get { return m_Brawler != null; } }
	public Enemy Brawler { get { return m_Brawler; } }
	public float Speed { get { return m_fSpeed; } set { m_fSpeed = value; } }
	public bool IsMissDelay
	{
		get { return GameManager.Instance != null && GameManager.Instance.m_Hero != null && GameManager.Instance.m_Hero.IsMissDelay; }
	}

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (m_Brawler == null)
			return;
		if (m_Brawler.IsDeath || !GameManager.Instance.m_IsGameStart)
		{
			EndBrawl(null);
			return;
		}

		Hero hero = GameManager.Instance.m_Hero;
		if (IsMissDelay || m_Brawler.IsHit || hero.m_Action != Character.eAction.Idle)
			return;

		m_fTimer += Time.deltaTime * m_fSpeed;
		if (m_fTimer >= m_fAttackDelay && Util.Abs(m_Brawler.HeroDistance) < 1f)
		{
			m_fTimer = 0f;
			m_Brawler.SetAttack(hero);
			m_Brawler.Attack();
		}
	}

	public void StartBrawl(Enemy brawler)
	{
		m_Brawler = brawler;
		m_fSpeed = SkillManager.Instance.BrawlSlowFactor;
		m_fTimer = 0f;
		GameManager.Instance.SetupBrawl();
		SkillManager.Instance.CheckAndActive(Skill.eActiveType.Brawl, brawler);
	}

	public bool IsValidBrawler(Enemy enemy)
	{
		return m_Brawler != null && m_Brawler == enemy;
	}

	public void Hit(Unit c)
	{
		m_fTimer = 0f;
	}

	public void EndBrawl(Unit c = null)
	{
		if (m_Brawler != null)
			m_Brawler.BrawlMasterEffect = false;
		m_Brawler = null;
		m_fTimer = 0f;
		m_fSpeed = 1f;
	}

	// the brawl stops without a winner (revival, the one, tutorial)
	public void CancelBrawl()
	{
		EndBrawl(null);
	}
}

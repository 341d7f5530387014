using UnityEngine;

/// <summary>
/// SpecialAttackManager.cs : The One (the gauge's special : time nearly stops and the hero cuts down a number of enemies
/// anywhere in reach) and the Smash of the smash round (a timed click sets the power of the finishing blow).
/// </summary>
public class SpecialAttackManager : MonoBehaviour
{
	public enum eType
	{
		TheOne,
		Smash,
	}

	public static SpecialAttackManager Instance;

	public float m_fTheOneTime = 5f;			// seconds (real time) per gauge stack
	public int m_iTheOneEnemiesPerStack = 5;
	public float m_fSmashWaitMax = 3f;			// the smash strikes by itself when nobody clicks
	public int m_iTheOneEnemies;

	private bool m_bTheOne;
	private float m_fTheOneRemain;
	private bool m_bSmash;
	private float m_fSmashTime;
	private Enemy m_SmashTarget;

	public bool IsTheOneActive { get { return m_bTheOne; } }
	public bool IsSmashActive { get { return m_bSmash; } }

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (m_bTheOne)
		{
			m_fTheOneRemain -= Time.unscaledDeltaTime;
			if (m_fTheOneRemain <= 0f || GameManager.Instance == null || !GameManager.Instance.m_IsGameStart)
				StopTheOne();
			else
				PointTheOneArrow();
		}

		if (m_bSmash)
		{
			m_fSmashTime += Time.unscaledDeltaTime;
			if (m_fSmashTime > m_fSmashWaitMax)
				SmashAttack();
		}
	}

	// the one : as many enemies as gauge stacks allow
	public void StartTheOneActive()
	{
		float fGage = UIUnitController.Instance.m_AniTheOneGage.fillAmount;
		int iStack = fGage >= 0.99f ? 3 : (fGage >= 0.66f ? 2 : 1);

		m_bTheOne = true;
		m_iTheOneEnemies = iStack * m_iTheOneEnemiesPerStack;
		m_fTheOneRemain = iStack * m_fTheOneTime;

		UIUnitController.Instance.InitStartAniTheOneGage();
		UITheOne.Instance.SetTheOneProgress_Bar(m_fTheOneRemain);
		PointTheOneArrow();
		SoundManager.Instance.SoundPlay("VoiceYell", -1);
	}

	void PointTheOneArrow()
	{
		Hero hero = GameManager.Instance.m_Hero;
		Unit nearest = null;
		foreach (Unit unit in StreamManager.Instance.GetEnemyList())
		{
			if (unit != null && !unit.IsDeath && !unit.IsWeapon &&
				(nearest == null || Util.Abs(unit.HeroDistance) < Util.Abs(nearest.HeroDistance)))
				nearest = unit;
		}
		if (nearest != null)
			UITheOne.Instance.SetTheOneArrowobj(nearest.Position.x > hero.Position.x);
		else
			UITheOne.Instance.SetTheOneArrowobjActive(false);
	}

	public void SpecialAttackReward(eType type, int iScore)
	{
		RewardManager.Instance.AddBonusScore(iScore);
		if (type == eType.TheOne)
			m_iTheOneEnemies--;
	}

	public void CheckTheOneEnd()
	{
		if (m_bTheOne && m_iTheOneEnemies <= 0)
			StopTheOne();
	}

	public void StopTheOne()
	{
		if (!m_bTheOne)
			return;
		m_bTheOne = false;
		m_iTheOneEnemies = 0;
		m_fTheOneRemain = 0f;
		UITheOne.Instance.SetTheOneArrowobjActive(false);
		UITheOne.Instance.SetTheOneProgress_Bar(false);
		TimeScaleManager.Instance.TimeSlowEnd();
	}

	// smash round : the finishing blow waits for the smash click
	public void StartSmash(Enemy target)
	{
		m_bSmash = true;
		m_fSmashTime = 0f;
		m_SmashTarget = target;
		GameManager.Instance.SetStreamStop(true);
		UIGuide_Smash.Instance.StartSmash();
	}

	public void SmashAttack()
	{
		if (!m_bSmash)
			return;
		m_bSmash = false;

		float fPower = UIGuide_Smash.Instance.m_fSmashVector;
		UIGuide_Smash.Instance.SmashClear();
		GameManager.Instance.SetStreamStop(false);

		Hero hero = GameManager.Instance.m_Hero;
		Enemy target = m_SmashTarget;
		m_SmashTarget = null;
		if (target == null || target.IsDeath || hero.IsDeath)
			return;

		hero.m_IsPowerHitActive = fPower >= 0.5f;
		hero.SetAttack(target);
		hero.Attack();
		hero.m_IsPowerHitActive = false;
	}
}

/*
 * Runs a timed bonus stage through static state that other managers read. AddActivePoint outside
 * the bonus schedules Setup one second later; Setup clears effects, drops and skills, fades to
 * black and counts down two seconds, after which Update calls StartBonus to equip the bonus weapon
 * and fade back in. In survival mode a bonus timer runs down and EndBonus then requests the next
 * wave; EndBonus also undoes the setup if called before the bonus starts. BackgroundManager checks
 * IsSetup and IsActive each frame to flicker the bonus backdrop.
 */
using UnityEngine;

public class BonusManager : MonoBehaviour
{
	public static BonusManager Instance;

	public Weapon.eWeaponType m_BonusType = Weapon.eWeaponType.LightSword;

	/// <summary>
	/// Static, so IsActive and IsSetup are readable without an instance.
	/// </summary>
	static bool m_bBonus;

	static float m_fBonusSetupTime;
	static float m_fSetupDelayTime;
	static float m_fBonusTime;
	static float m_fBonusTimeMax;

	int m_LifeMax = 3;
	int m_Life;

	int m_iActivePoint;
	int m_iActivePointMax = 150;

	/// <summary>
	/// Setup length in seconds, also used as the fade-to-black duration and the stream attack delay
	/// so all three end together.
	/// </summary>
	static float m_BonusSetupTimeMax = 2f;

	GameObject m_EffectFire;

	public static bool IsActive
	{
		get { return m_bBonus; }
	}

	public static bool IsSetup
	{
		get { return m_fBonusSetupTime > 0f; }
	}

	public static bool IsSetupDelay
	{
		get { return m_fSetupDelayTime > 0f; }
	}
	
	public static float SetupTime
	{
		get { return m_fBonusSetupTime; }
	}

	public int Life
	{
		get { return m_Life; }
	}

	public bool LifeFull
	{
		get { return m_Life == m_LifeMax; }
	}

	public int ActivePoint
	{
		get { return m_iActivePoint; }
	}

	/// <summary>
	/// How many points remain up to the configured maximum.
	/// </summary>
	public int SumActivePoint
	{
		get { return Config.Instance.bonusCountMax - m_iActivePoint; }
	}


	void Start()
	{
		Instance = this;
	}
    
	void Update()
	{
        if (IsSetup)
        {
            m_fBonusSetupTime -= Time.deltaTime;
            // Only a value below zero starts the bonus; clamping the timer to 0 turns IsSetup
            // false so StartBonus runs once.
            if (m_fBonusSetupTime < 0f)
            {
                m_fBonusSetupTime = 0f;
                StartBonus();
            }
        }

        if (IsSetupDelay)
        {
            // Same pattern for the one-second delay: when it expires Setup begins the two-second
            // setup.
            m_fSetupDelayTime -= Time.deltaTime;
            if (m_fSetupDelayTime < 0f)
            {
                m_fSetupDelayTime = 0f;
                Setup();
            }
        }

        if (m_bBonus)
        {
            if (GameMode.IsSuvival)
            {
                // In survival the bonus lasts a set time; when it runs out the bonus ends and the
                // next wave is requested.
                m_fBonusTime -= Util.SafeRealTime();

                UIHUD.Instance.FeverBarEffect(m_fBonusTime, m_fBonusTimeMax);

                if (m_fBonusTime <= 0f)
                {
                    EndBonus();
                    GameManager.Instance.IsNextWave(true);
                }
            }
        }
	}

	public void SetupDelay()
	{
		// Each call restarts the delay at one second, so repeated calls push Setup back instead of
		// stacking.
		m_fSetupDelayTime = 1f;
    }

	public void Setup()
	{
        // 보너스 세팅

		Pool.ClearAll(Pool.PoolType.Effect);        

		DropObjManager.Instance.Clear_DropObj();

		SkillManager.Instance.SkillCancel(null);

		TimeScaleManager.Instance.SetZoomEffect(false, 0f, 0f);
		TimeScaleManager.Instance.TimeSlowEnd();

		EffectManager.Instance.ClearDeepImpactEffect();

		GameManager.Instance.KillCount = 0;

		// Setting this makes IsSetup true; Update counts it down to StartBonus. The fade below
		// holds black (bStay) until StartBonus fades back in.
		m_fBonusSetupTime = m_BonusSetupTimeMax;

		GameManager.Instance.StartEnemyRunawaySetup();

		BackgroundManager.Instance.SetFadeBlack(0f, 1f, m_BonusSetupTimeMax, true);

		StreamManager.Instance.SetStreamAttackDelay(m_BonusSetupTimeMax);

		UIEffect.Instance.SetFeverStartEffectActive(true);
		UIUnitController.Instance.SetTheOneActive(false);
	}

    public void StartBonus()
    {
        // 보너스 스테이지 시작

        SkillManager.Instance.IsSuper = false;

        TimeScaleManager.Instance.TimeSlowEnd();

        EffectManager.Instance.ClearDeepImpactEffect();

        // From here IsActive is true, which also makes BackgroundManager flicker the bonus
        // backdrop.
        m_bBonus = true;

        m_LifeMax = Config.Instance.bonusLifeMax;
        m_Life = m_LifeMax;

        BackgroundManager.Instance.SetBonusBackGround(true);
        BackgroundManager.Instance.SetFadeBlack(1f, 0f, 1f, false);

        GameManager.Instance.SetSpecialMode(true, true, true);

        GameManager.Instance.Enemy_Clear();
        GameManager.Instance.m_Hero.DropAllWeapon();

        Weapon w = EffectPool.Instantiate(GameManager.Instance.m_WeaponObject).GetComponent<Weapon>();

        w.SetWeapon(m_BonusType, 0);
        GameManager.Instance.m_Hero.AddNormalWeapon(w);
        w.Life = 100000f;
        w.ThisObject.SetActive(false);

        SoundManager.Instance.SoundPlay("laser_on", -1);

        BGMManager.Instance.SetBonusBGM();

        // 무한모드
        if (GameMode.IsSuvival)
        {
            // The survival bonus lasts 10 seconds scaled by the player's time factor; e.g. a
            // factor of 1.5 gives 15.
            m_fBonusTimeMax = m_fBonusTime = 10f * PlayerInfo.Instance.m_Stat.m_fTimeFactor;

            UIInGame_SlotManager.Instance.SetSlotActive(true);
            UITheOne.Instance.SetTheOneProgress_Bar(false);
            UIEffect.Instance.SuperSkill_TouchButton(false);
        }

        UIEffect.Instance.SetFeverStartEffectActive(false);
    }

	public void EndBonus()
	{
        // Does nothing unless the bonus is running or in setup; a cancelled setup drops the held
        // black overlay with a zero-time fade.
        if(IsActive || IsSetup)
        {
            if(IsSetup)
            {
                m_fBonusSetupTime = 0f;
                BackgroundManager.Instance.SetFadeBlack(1f, 0f, 0f, false);
                UIEffect.Instance.SetFeverStartEffectActive(false);
            }

            m_bBonus = false;

            // Alternates the weapon type so the next bonus uses the other one.
            m_BonusType = m_BonusType == Weapon.eWeaponType.LightSword ? Weapon.eWeaponType.Nunchaku : Weapon.eWeaponType.LightSword;

            if (m_EffectFire != null) { EffectManager.Instance.DestroyEffect(m_EffectFire, 0f); m_EffectFire = null; }

            // Hiding the bonus backdrop may also start the survival map change in
            // BackgroundManager.
            BackgroundManager.Instance.SetBonusBackGround(false);

            GameManager.Instance.SetSpecialMode(false, true, false);

            GameManager.Instance.m_Hero.DropAllWeapon();
            GameManager.Instance.m_Hero.CurColor = Color.white;

            //태엽이속
            StreamManager.Instance.Speed = 0f;

            TimeScaleManager.Instance.TimeSlow(0.5f);

            UIUnitController.Instance.SetTheOneActive(true);

            // 무한모드
            if (GameMode.IsSuvival)
            {
                UIInGame_SlotManager.Instance.SetSlotActive(false);
            }
        }
    }

	public void Miss()
	{
        // 보너스 스테이지 도중에 미스했을 경우
	}

	public void ShowEffectFire()
	{
	}
	
	public void AddActivePoint()
	{
        // Outside the bonus a point stops a running TheOne attack and schedules the setup; inside
        // it, once kills pass half the stream's enemy max and no fire effect exists,
        // ShowEffectFire is called.
        if (!IsActive)
        {
            if (SpecialAttackManager.Instance.IsTheOneActive)
            {
                SpecialAttackManager.Instance.StopTheOne();
            }

            SetupDelay();
        }
        else
        {
            if(GameManager.Instance.KillCount > StreamManager.Instance.EnemyMax / 2 && m_EffectFire == null)
            {
                ShowEffectFire();
            }
        }
	}

	public void Reset()
	{
		// Returns to LightSword as the first bonus type.
		m_iActivePoint = 0;
		m_BonusType = Weapon.eWeaponType.LightSword;
	}
}

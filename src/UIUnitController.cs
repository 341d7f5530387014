/*
 * Drives the battle buttons and the TheOne gauge. Each left or right button press shows a click
 * effect for a quarter second of unscaled time. The gauge fills on positive input through
 * SetTheOneGage and lights one, two or four stack markers at 0.33, 0.66 and 0.99. The first time
 * it passes 0.33, SetTheOne readies the button. InitAniTheOneGage and SetStartTheOneGage snap the
 * gauge down to the last threshold reached. StartTheOne checks many game conditions, stops ongoing
 * actions and hands off to SpecialAttackManager. Awake caches the button's scale and the gauge
 * width for later repositioning.
 */
using UnityEngine;

public class UIUnitController : MonoBehaviour {
    public static UIUnitController Instance;
    public GameObject m_Effect_Button_Click_Left;
    public GameObject m_Effect_Button_Click_Right;
    /// <summary>
    /// Each flag pairs with a countdown, and Update hides the matching effect once its countdown
    /// reaches zero.
    /// </summary>
    private bool bLeftClick = false;
    private bool bRightClick = false;
    private float fLeftClickTime = 0f;
    private float fRightClickTime = 0f;
    /// <summary>
    /// 더 원
    /// </summary>
    public GameObject m_TheOne;
    /// <summary>
    /// 더 원 터치
    /// </summary>
    public GameObject m_TheOne_Touch;
    /// <summary>
    /// 더 원 버튼 애니메이션 추상 리스트
    /// </summary>
    public Animation m_AniTheOne;
    public UISprite m_AniTheOneGage;
    public GameObject m_TheOneGageEffect;
    /// <summary>
    /// Holds the gauge sprite's width from Awake. The gauge effect is placed at this width times
    /// the fill amount.
    /// </summary>
    private float m_fTheOneGageEffect = 0f;
    /// <summary>
    /// SetTheOne sets this, so SetTheOneGage only calls SetTheOne on the first crossing of 0.33.
    /// Only InitStartAniTheOneGage clears it.
    /// </summary>
    private bool m_bTheOne = false;
    /// <summary>
    /// The button's original X scale, used to restore it in SetTheOne and StartTheOne.
    /// </summary>
    private float m_fTheOneSizeX = 0f;
    /// <summary>
    /// 더원 버튼
    /// </summary>
    public GameObject Button_TheOne;
    public GameObject m_TheOneStack_1;
    public GameObject m_TheOneStack_2;
    public GameObject m_TheOneStack_3;
    public GameObject m_TheOneStack_Max;

	// Use this for initialization
	void Awake () {
        Instance = this;
        // Awake runs before any Start, so Instance and the cached sizes are ready when other
        // components begin.
        m_fTheOneSizeX = m_TheOne.transform.localScale.x;
        m_fTheOneGageEffect = m_AniTheOneGage.localSize.x;
	}

    // Update is called once per frame
    void Update()
    {
        if (bLeftClick)
        {
            // Unscaled time keeps the flash at a quarter of a real second, even while the time
            // scale is slowed.
            fLeftClickTime -= Time.unscaledDeltaTime;
            if (fLeftClickTime <= 0f)
            {
                bLeftClick = false;
                m_Effect_Button_Click_Left.SetActive(false);
            }
        }
        if(bRightClick)
        {
            fRightClickTime -= Time.unscaledDeltaTime;
            if (fRightClickTime <= 0f)
            {
                bRightClick = false;
                m_Effect_Button_Click_Right.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 버튼 클릭 이펙트
    /// </summary>
    /// <param name="bSet"></param>
    public void SetButtonEffect(bool bSet)
    {
        // True flashes the left button and false the right. A repeat press restarts its 0.25
        // second countdown.
        if(bSet)
        {
            fLeftClickTime = 0.25f;
            bLeftClick = true;
            m_Effect_Button_Click_Left.SetActive(true);
        }
        else
        {
            fRightClickTime = 0.25f;
            bRightClick = true;
            m_Effect_Button_Click_Right.SetActive(true);
        }
    }

    /// <summary>
    /// 티 원 버튼 UI를 켜진 상태로 시작
    /// </summary>
    public void SetStartTheOneGage()
    {
        // Snaps down to the last threshold, so 0.8 becomes 0.66 and 0.4 becomes 0.33. Below 0.33
        // the value is left unchanged, unlike InitAniTheOneGage, which zeroes it.
        if (m_AniTheOneGage.fillAmount >= 0.99f)
        {
            m_AniTheOneGage.fillAmount = 1f;
        }
        else if (m_AniTheOneGage.fillAmount >= 0.66f)
        {
            m_AniTheOneGage.fillAmount = 0.66f;
        }
        else if (m_AniTheOneGage.fillAmount >= 0.33f)
        {
            m_AniTheOneGage.fillAmount = 0.33f;
        }

        m_TheOneGageEffect.SetActive(false);
    }

    public void ClearTheOneStack()
    {
        m_TheOneStack_1.SetActive(false);
        m_TheOneStack_2.SetActive(false);
        m_TheOneStack_3.SetActive(false);
        m_TheOneStack_Max.SetActive(false);
    }

    public void SetTheOneStack()
    {
        ClearTheOneStack();
        // At 0.99 or more all four markers show, at 0.66 two, at 0.33 one, and below that none.
        if (m_AniTheOneGage.fillAmount >= 0.99f)
        {
            m_TheOneStack_1.SetActive(true);
            m_TheOneStack_2.SetActive(true);
            m_TheOneStack_3.SetActive(true);
            m_TheOneStack_Max.SetActive(true);
        }
        else if (m_AniTheOneGage.fillAmount >= 0.66f)
        {
            m_TheOneStack_1.SetActive(true);
            m_TheOneStack_2.SetActive(true);
        }
        else if (m_AniTheOneGage.fillAmount >= 0.33f)
        {
            m_TheOneStack_1.SetActive(true);
        }
    }

    public void SetTheOne()
    {
        // Below a third this does nothing. Otherwise it restores the scale, restarts the button
        // animation and enables touch.
        if (m_AniTheOneGage.fillAmount >= 0.33f)
        {
            m_TheOne.transform.localScale = new Vector3(m_fTheOneSizeX, 1f, 1f);
            m_AniTheOne.Stop();
            m_AniTheOne.Play("TheOne_Button_Ani");
            
            // Near-full values are set to exactly 1, so the equality checks against 1 in
            // SetTheOneGage and SetTheOneActive treat the gauge as full.
            if (m_AniTheOneGage.fillAmount >= 0.99f)
            {
                m_AniTheOneGage.fillAmount = 1f;
                m_TheOneGageEffect.SetActive(false);
            }
            m_bTheOne = true;

            SetTheOneTouchActive(true);
        }
    }
    /// <summary>
    /// 티 원 게이지 제어
    /// </summary>
    /// <param name="fNum"></param>
    public void SetTheOneGage(float fNum)
    {
		// The gauge is frozen while TheOne is active, during a bonus, and in the dagger, defender
		// and bomb round modes.
		if (!SpecialAttackManager.Instance.IsTheOneActive &&
            GameMode.m_Mode != GameMode.eMode.DaggerRound &&
            GameMode.m_Mode != GameMode.eMode.DefenderRound &&
            GameMode.m_Mode != GameMode.eMode.BombRound &&
            !BonusManager.IsActive)
        {
            // Only the sign of fNum matters. Each positive call adds one ninetieth times the stat
            // factor, so with factor 1 thirty calls reach about 0.333 and cross the first
            // threshold.
            if (fNum > 0f)
            {
                m_AniTheOneGage.fillAmount += 0.011111111f * PlayerInfo.Instance.m_Stat.m_fTheOneGageFactor;
            }
            m_TheOneGageEffect.transform.localPosition = new Vector2(m_fTheOneGageEffect * m_AniTheOneGage.fillAmount, 0f);

            // The effect is only switched on here. At exactly 0 or 1 it keeps whatever state it
            // already had.
            if (m_AniTheOneGage.fillAmount > 0f && m_AniTheOneGage.fillAmount != 1f)
            {
                m_TheOneGageEffect.SetActive(true);
            }

            // The m_bTheOne check limits this to the first time the gauge reaches a third.
            if (m_AniTheOneGage.fillAmount >= 0.33f &&
                !m_bTheOne)
            {
                SetTheOne();
            }
            SetTheOneStack();
        }
    }
    /// <summary>
    /// 티 원 게이지 초기화
    /// </summary>
    public void ClearTheOneGage()
    {
        // During a bonus the gauge keeps its value and markers.
        if (!BonusManager.IsActive)
        {
            InitAniTheOneGage();
            SetTheOneStack();
        }
    }
    /// <summary>
    /// 티 원 게이지 초기화
    /// </summary>
    public void InitStartAniTheOneGage()
    {
        // Full reset regardless of thresholds. It is also the only place that clears m_bTheOne, so
        // the next crossing of a third readies the button again.
        m_bTheOne = false;
        m_AniTheOneGage.fillAmount = 0f;
        m_TheOneGageEffect.SetActive(false);
        SetTheOneTouchActive(false);
        m_TheOneGageEffect.transform.localPosition = new Vector2(0f, 0f);

        ClearTheOneStack();
    }
    /// <summary>
    /// 티 원 게이지 게이지 조절
    /// </summary>
    public void InitAniTheOneGage()
    {
        // Snaps down like SetStartTheOneGage, but below a third it empties the gauge and disables
        // touch. m_bTheOne is left unchanged.
        if (m_AniTheOneGage.fillAmount >= 0.99f)
        {
            m_AniTheOneGage.fillAmount = 1f;
        }
        else if (m_AniTheOneGage.fillAmount >= 0.66f)
        {
            m_AniTheOneGage.fillAmount = 0.66f;
        }
        else if (m_AniTheOneGage.fillAmount >= 0.33f)
        {
            m_AniTheOneGage.fillAmount = 0.33f;
        }
        else
        {
            m_AniTheOneGage.fillAmount = 0f;
            m_TheOneGageEffect.SetActive(false);
            SetTheOneTouchActive(false);
        }
        // Moves the effect to match the snapped fill, so 0.66 places it at 66 percent of the
        // cached width.
        m_TheOneGageEffect.transform.localPosition = new Vector2(m_fTheOneGageEffect * m_AniTheOneGage.fillAmount, 0f);
    }

    /// <summary>
    /// The one 버튼 터치 활성화
    /// </summary>
    /// <param name="bSet"></param>
    public void SetTheOneTouchActive(bool bSet)
    {
        m_TheOne_Touch.SetActive(bSet);
    }

    /// <summary>
    /// The one 버튼 활성화
    /// </summary>
    /// <param name="bSet"></param>
    public void SetTheOneActive(bool bSet)
    {
        m_TheOne.SetActive(bSet);
        if(bSet)
        {
            // SetTheOne only acts when the gauge is at a third or more.
            SetTheOne();
        }
        // This runs whether bSet is true or false, restarting the animation whenever the gauge is
        // exactly full.
        if (m_AniTheOneGage.fillAmount == 1f)
        {
            m_AniTheOne.Stop();
            m_AniTheOne.Play("TheOne_Button_Ani");
        }
    }

    /// <summary>
    /// 더 원 시작
    /// </summary>
    public void StartTheOne()
    {
        // Every condition must hold: at least a third of the gauge, no active TheOne, bonus or
        // bonus setup, a started and unfinished game, a living hero, no brawl or glory state, and
        // no super skill active or occupied.
        if (!SpecialAttackManager.Instance.IsTheOneActive &&
            m_AniTheOneGage.fillAmount >= 0.33f &&
            !BonusManager.IsActive &&
            GameManager.Instance.m_IsGameStart &&
            !GameManager.Instance.m_Hero.IsDeath &&
            !GameManager.Instance.GameFinished &&
            !BrawlController.IsBrawling &&
			!GameManager.Instance.m_bGlory &&
            !BonusManager.IsSetup &&
            !SkillManager.Instance.IsSuper &&
            !SkillManager.Instance.CheckOccupied(Skill.eActiveType.Super))
        {
			// During an enemy runaway its setup flag and both iron fist counters are cleared
			// first.
			if (GameManager.Instance.IsEnemyRunaway)
			{
				if (GameManager.Instance.IsEnemyRunawaySetup)
				{
					GameManager.Instance.IsEnemyRunawaySetup = false;
				}

				if (GameManager.Instance.IronFistMove > 0 || SkillManager.Instance.IronFistTime > 0)
				{
					GameManager.Instance.IronFistMove = 0;
					SkillManager.Instance.IronFistTime = 0;
				}
			}

			// Effects, moving weapons, the current skill, slow motion and the hero's weapons are
			// all dropped before the special attack starts.
			EffectManager.Instance.ClearEffectBackRay();
			StreamManager.Instance.ClearMovingWeapon();

            SkillManager.Instance.SkillCancel(null);
            TimeScaleManager.Instance.TimeSlowEnd();        

            GameManager.Instance.m_Hero.DropAllWeapon();            

            m_AniTheOne.Stop();
            m_TheOne.transform.localScale = new Vector3(m_fTheOneSizeX, 1f, 1f);

			SpecialAttackManager.Instance.StartTheOneActive();

            // Only the stack markers are hidden. The gauge's fill amount is not changed here.
            ClearTheOneStack();
        }
    }

    /// <summary>
    /// 더원 버튼 활성화
    /// </summary>
    /// <param name="bSet"></param>
    public void SetTheOneButtonActive(bool bSet)
    {
        Button_TheOne.SetActive(bSet);
    }
}

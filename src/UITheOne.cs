/*
 * Shows a direction arrow and a draining bar for a timed effect. The bar counts down either a
 * fixed duration passed to SetTheOneProgress_Bar(float) or a Skill's remaining time passed through
 * SetSkillBar. Both entry points call Init_Bar, which shows the bar, fills it and starts the
 * countdown. Update then sets the fill to remaining over starting time and refills the bar when
 * time runs out.
 */
using UnityEngine;

public class UITheOne : MonoBehaviour {
    public static UITheOne Instance;
    /// <summary>
    /// 더원 화살표
    /// </summary>
    public GameObject m_TheOneArrow;
    /// <summary>
    /// 더원 화살표 외부
    /// </summary>
    public GameObject m_TheOneArrow_Top;
    /// <summary>
    /// 더원 화살표 내부
    /// </summary>
    public UISprite m_TheOneArrow_Bar;

    /// <summary>
    /// Gates the countdown in Update. Init_Bar sets it, and it is cleared once the remaining time
    /// reaches zero.
    /// </summary>
    private bool bStartSkill = false;
    private float m_fSkillTime = 0f;
    private float m_fSkillStartTime = 0f;

    private Skill   m_Skill;

	// Use this for initialization
	void Start () {
        Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
        if( bStartSkill)
        {
            m_fSkillTime -= Util.SafeRealTime();

            // With a skill attached, its remaining time replaces the decremented value, so the
            // fixed countdown only applies when m_Skill is null.
            if( m_Skill != null)
                m_fSkillTime = m_Skill.GetRemainTime;

            // With 1.5 of 3 seconds left the fill is 0.5. The starting time must be positive for
            // this to be a fraction.
            m_TheOneArrow_Bar.fillAmount = m_fSkillTime / m_fSkillStartTime;

            if( m_fSkillTime <= 0f)
            {
                bStartSkill = false;
                // The bar is refilled, but its container stays visible.
                Clear_UITheOne();
            }
        }
	}
    public void Clear_UITheOne()
    {
        m_TheOneArrow_Bar.fillAmount = 1f;
    }

    public void SetTheOneArrowobj(bool bRight)
    {
        m_TheOneArrow.SetActive(true);

        // Right puts the arrow at x 150 with no turn. Left puts it at x -150 and turns it 180
        // degrees about Y, mirroring it.
        float x = (bRight) ? 150f : -150f;
        m_TheOneArrow.transform.localPosition = new Vector2(x, m_TheOneArrow.transform.localPosition.y);

        float y = (bRight) ? 0f : 180f;
        m_TheOneArrow.transform.rotation = Quaternion.Euler(0f, y, 0f);
    }

    public void SetTheOneArrowobjActive(bool bAct)
    {
        m_TheOneArrow.SetActive(bAct);
    }

    // 연무장 진행 바
    public void SetTheOneProgress_Bar(bool bAct)
    {
        m_TheOneArrow_Top.SetActive(bAct);
    }

    public void Init_Bar()
    {
        SetTheOneProgress_Bar(true);
        m_TheOneArrow_Bar.fillAmount = 1f;
        bStartSkill = true;
    }

    // 연무장 진행 바
    public void SetTheOneProgress_Bar(float fTime)
    {
        Init_Bar();

        // The skill is dropped, so Update uses the fixed duration rather than an earlier skill's
        // time.
        m_Skill = null;
        m_fSkillTime = fTime;
        m_fSkillStartTime = fTime;
    }

    public void SetSkillBar(Skill skill)
    {
        Init_Bar();

        m_Skill = skill;
        // The starting time is sampled once here. Update then reads the skill's remaining time
        // each frame and divides by this value.
        m_fSkillStartTime = m_Skill.GetRemainTime;
    }
   
}

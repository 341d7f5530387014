/*
 * Shows short localized callouts, such as skill names, combo and kill-streak messages, on three
 * layered labels and plays a "FlyIn" animation over a bar object. ComboFlyIn and KillStreakFlyIn
 * pick a message and a scale at fixed counts, show it through Fly_In_Streak and add bonus score.
 * Fly_In_Skills instead uses a green-to-black gradient, where streaks use yellow-to-red. Both
 * paths run SetLabel and then SetAni, which restarts the animation. Update rushes a running fly-in
 * to its end during a close-camera fatality or while IsTheOneActive is set, and ClearFlyIn blanks
 * the labels and hides the bar.
 */
using UnityEngine;

public class UIFlyIn : MonoBehaviour
{
    public static UIFlyIn Instance;

    public UILabel      Left_Label;
    public UILabel      Right_Label;
    public UILabel      Front_Label;
    public GameObject   m_BarObj;

    public Animation    m_Ani;

    bool                m_bActive = true;
    bool                m_bStay_On_Screen = false;
    bool                m_bShow_Bar = true;
    bool                m_bBar_Behind = false;

    float               m_fCounter = 10.0f;

    float               m_fScale = 0.3f;
    float               m_fScale2 = 0;
    float               Y = 435;
    float               X = 640;
    
    public eLabelType   m_LabelType;
    
    string              m_Text;
    string              m_Say = string.Empty;

    public int          m_iBall_Count;
    public int          m_iRange_Streak;

    public enum eLabelType
    {
        Skill,
        Nomal
    }

    void Awake()
    {
        Instance = this;

        m_Ani = GetComponentInChildren<Animation>();
    }

    void Update()
    {
        if (GameManager.Instance != null)
        {
            // && binds tighter than ||, so this reads (fatality active and camera size below 2.5)
            // or IsTheOneActive. The special-attack flag alone is enough to stop the fly-in.
            if (GameManager.Instance.m_Hero.m_IsFatalityActive == true && TimeScaleManager.Instance.CameraSize < 2.5f || SpecialAttackManager.Instance.IsTheOneActive)
            {
                StopFlyIn();
            }
        }
    }

    public void Fly_in(string text, string say, bool stay_on_screen)
    {
        m_Text = text;
        m_Say = say;
        m_bStay_On_Screen = stay_on_screen;

        Y = 577;
        m_bShow_Bar = false;
    }

    public void SetLabel(string text, eLabelType Type, params object[] parameters)
    {
        // Parameters are substituted by Locale.Get. All three labels get the same text so the
        // layered copies stay aligned.
        text = Locale.Get(text, parameters);

        Left_Label.text = text;
        Right_Label.text = text;
        Front_Label.text = text;

        Color topColor = new Color();
        Color bottomColor = new Color();

        switch (Type)
        {
            case eLabelType.Nomal:
                topColor = Color.yellow;
                bottomColor = Color.red;
                break;

            case eLabelType.Skill:
                topColor = Color.green;
                bottomColor = Color.black;
                break;
        }

        Left_Label.gradientTop = topColor;
        Left_Label.gradientBottom = bottomColor;

        Right_Label.gradientTop = topColor;
        Right_Label.gradientBottom = bottomColor;

        Front_Label.gradientTop = topColor;
        Front_Label.gradientBottom = bottomColor;
    }

    public void Fly_In_Skills(string text)
    {
        if (gameObject.activeInHierarchy == true)
        {
            m_LabelType = eLabelType.Skill;

            SetLabel(text, m_LabelType);

            // For skills only the two side labels are enlarged to 2.5 while the front stays at 1,
            // whereas Fly_In_Streak scales all three alike.
            Left_Label.transform.localScale = new Vector2(2.5f, 2.5f);
            Right_Label.transform.localScale = new Vector2(2.5f, 2.5f);
            Front_Label.transform.localScale = new Vector2(1f, 1f);

            // The heal tip passes false, so it keeps the normal speed even in slow motion; every
            // other skill text can get the fast speed.
            SetAni((text != "Tips_FlyIn_Heal") ? true : false);
        }
    }

    public void Fly_In_Streak(string text, float scale = 3f, params object[] parameters)
    {
        m_LabelType = eLabelType.Nomal;

        SetLabel(text, m_LabelType, parameters);
        
        Left_Label.transform.localScale = new Vector2(scale, scale);
        Right_Label.transform.localScale = new Vector2(scale, scale);
        Front_Label.transform.localScale = new Vector2(scale, scale);

        SetAni();
    }

    public void Fly_in(string text)
    {
        m_Text = text;
        Y = 165;
    }

    void SetAni(bool bSet = true)
    {
        // The bar may have been hidden by ClearFlyIn, so it is shown again before playing.
        if (!m_BarObj.activeInHierarchy)
        {
            m_BarObj.SetActive(true);
        }

        // Stopping first makes a new call restart the clip from its start instead of letting the
        // earlier play continue.
        if (m_Ani.IsPlaying("FlyIn"))
        {
            m_Ani.Stop();
        }

        // The speed is 2 plus twice the unscaled frame time, so a 0.016 s frame gives 2.032. At a
        // time scale of 0.9 or lower, and with bSet true, the speed is 10 instead.
        float _AniSpeed = (2f + (2f * Time.unscaledDeltaTime));

        if (Time.timeScale <= 0.9f && bSet == true)
        {
            _AniSpeed = (10.0f);
        }

        m_Ani["FlyIn"].speed = _AniSpeed;

        m_Ani.Play("FlyIn");
    }

    void StopFlyIn()
    {
        if (m_Ani.IsPlaying("FlyIn") == true)
        {
            // The speed is raised instead of calling Stop, so the clip finishes almost at once
            // rather than being cut off midway.
            m_Ani["FlyIn"].speed = (100f);
        }
    }

    public void ClearFlyIn()
    {
        Left_Label.text = string.Empty;
        Right_Label.text = string.Empty;
        Front_Label.text = string.Empty;
        
        m_BarObj.SetActive(false);
    }

    public void ComboFlyIn(int iComboCount)
    {
        // While BonusManager is setting up or active, or IsTheOneActive is set, no callout is
        // shown and no bonus score is added.
        if (BonusManager.IsSetup == false && BonusManager.IsActive == false && SpecialAttackManager.Instance.IsTheOneActive == false)
        {
            string _message = null;
            float _Scale = 0f;
            float _Bonus = 0f;
            
            // Only 5, 10, 15, 20 and 25 match, and for any other count the message stays null and
            // the check below skips the call. For example, 15 gives a scale of 2.8 and a bonus of
            // 100.
            if (iComboCount == 5)
            {
                _message = "Tips_FlyIn_SUPER_COMBO";
                _Scale = (2.6f);
                _Bonus = (25f);
            }

            if (iComboCount == 10)
            {
                _message = "Tips_FlyIn_ULTRA_COMBO";
                _Scale = (2.7f);
                _Bonus = (50f);
            }

            if (iComboCount == 15)
            {
                _message = "Tips_FlyIn_MASTER_COMBO";
                _Scale = (2.8f);
                _Bonus = (100f);
            }

            if (iComboCount == 20)
            {
                _message = "Tips_FlyIn_GODLY_COMBO";
                _Scale = (2.9f);
                _Bonus = (250f);
            }

            if (iComboCount == 25)
            {
                _message = "Tips_FlyIn_IMPOSSIBLE_COMBO";
                _Scale = (3.0f);
                _Bonus = (500f);
            }

            if (iComboCount == 5 || iComboCount == 10 || iComboCount == 15 || iComboCount == 20 || iComboCount == 25)
            {
                Fly_In_Streak(_message, _Scale);
                RewardManager.Instance.AddBonusScore(_Bonus);
            }
        }
    }
    
    public void KillStreakFlyIn(int iKillCount)
    {
        if (BonusManager.IsSetup == false && BonusManager.IsActive == false && SpecialAttackManager.Instance.IsTheOneActive == false)
        {
            string _message = "Tips_FlyIn_KILL_STREAK";
            float _Scale = (0f);
            // The bonus equals the kill count itself, so 50 kills add 50 bonus score. The count is
            // also passed as a format parameter into the localized text.
            float _Bonus = (iKillCount);

            if (iKillCount == 10)
            {
                _Scale = (2.6f);
            }

            if (iKillCount == 25)
            {
                _Scale = (2.7f);
            }

            if (iKillCount == 50)
            {
                 _Scale = (2.8f);
            }

            if (iKillCount == 100)
            {
                _Scale = (2.9f);
            }

            if (iKillCount == 250)
            {
                _Scale = (3.0f);
            }

            if (iKillCount == 500)
            {
                _Scale = (3.1f);
            }

            // The scale starts at 0 and only these six counts set it, so the same list decides
            // whether anything is shown.
            if (iKillCount == 10 || iKillCount == 25 || iKillCount == 50 || iKillCount == 100 || iKillCount == 250 || iKillCount == 500)
            {
                Fly_In_Streak(_message, _Scale, iKillCount.ToString());
                RewardManager.Instance.AddBonusScore(_Bonus);
            }
        }
    }

    public void Clear_Ball_Count()
    {
        m_iBall_Count = 0;
    }

    public void Clear_Range_Streak_Count()
    {
        m_iRange_Streak = 0;
    }

}

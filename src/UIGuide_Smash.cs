/*
 * Runs the smash timing prompt. StartSmash shows two target images and plays a clip, and
 * ClickSmash grades the tap by the first image's current scale into a label and m_fSmashVector,
 * then arms a one-second wait. Update counts that wait down in unscaled time, so it still runs
 * when timeScale is zero. When the wait expires it calls SmashClear and then
 * SpecialAttackManager.SmashAttack.
 */
using UnityEngine;

public class UIGuide_Smash : MonoBehaviour
{
    public static UIGuide_Smash Instance;

    public GameObject m_Guide_Smash;

    public Animator m_Guide_SmashAni;

    public GameObject m_TargetImg1;
    public GameObject m_TargetImg2;

    public GameObject m_TargetClickEffect;

    public Animation m_LabelAni;
    public UILabel m_ClickLabel;
    public float m_fSmashVector;

    private float m_fSmashWaitTime = 0;

    void Start()
    {
        Instance = this;
        // Replaces the assigned Animation with the first one found on that object or its children,
        // so the field must start assigned.
        m_LabelAni = m_LabelAni.GetComponentInChildren<Animation>();
    }

    void Update()
    {
        // Only runs after ClickSmash arms the wait; once it reaches zero the check fails, so the
        // clear and the attack fire once per click.
        if (0 < m_fSmashWaitTime)
        {
            m_fSmashWaitTime -= Time.unscaledDeltaTime;
            if (m_fSmashWaitTime <= 0)
            {
                SmashClear();
                SpecialAttackManager.Instance.SmashAttack();
            }
        }
    }

    public void SmashClear()
    {
        m_TargetImg1.SetActive(false);
        m_TargetImg2.SetActive(false);
        m_TargetClickEffect.SetActive(false);
        m_ClickLabel.text = string.Empty;
        m_fSmashVector = 0f;
    }

    public void StartSmash()
    {
        m_TargetImg1.SetActive(true);
        m_TargetImg2.SetActive(true);
        m_Guide_SmashAni.Play("Guide_Smash");
    }

    public void ClickSmash()
    {
        m_TargetImg1.SetActive(false);
        m_TargetImg2.SetActive(false);
        m_TargetClickEffect.SetActive(true);

        // Scale is read after hiding the images, and the grading is symmetric around 0.5. Example:
        // 0.5 gives PERFECT and 1.0; 0.6 gives GOOD and 0.5; 0.8 gives NORMAL and 0.3. Above 1 no
        // band matches, so the text key stays empty and the vector stays 0.
        float fScale = m_TargetImg1.transform.localScale.x;
        string str = string.Empty;
        float fSmashVector = 0f;

        if (fScale <= 1f && fScale >= 0.9f)
        {
            str = "Tips_FlyIn_BAD";
            fSmashVector = 0.1f;
        }
        else if (fScale < 0.9f && fScale >= 0.7f)
        {
            str = "Tips_FlyIn_NORMAL";
            fSmashVector = 0.3f;
        }
        else if (fScale < 0.7f && fScale >= 0.55f)
        {
            str = "Tips_FlyIn_GOOD";
            fSmashVector = 0.5f;
        }
        else if (fScale < 0.55f && fScale >= 0.45f)
        {
            str = "Tips_FlyIn_PERFECT";
            fSmashVector = 1f;
        }
        else if (fScale < 0.45f && fScale >= 0.3f)
        {
            str = "Tips_FlyIn_GOOD";
            fSmashVector = 0.5f;
        }
        else if (fScale < 0.3f)
        {
            str = "Tips_FlyIn_NORMAL";
            fSmashVector = 0.3f;
        }
        

        m_fSmashVector = fSmashVector;
        m_ClickLabel.text = Locale.Get(str);
        m_LabelAni.Play("Smash_Label");
        // Gives the label one unscaled second to play before Update triggers the attack.
        m_fSmashWaitTime = 1;
    }
}

/*
 * Drives the overkill panel. SetAssaultUI shows or hides the panel and the one direction button
 * that matches the hero's facing, and starts the progress bar at full. Update then drains the bar
 * from the hero's remaining fatality time until that time reaches zero. PlayAssaultAni writes a
 * hit count into the counter label and plays the combo animation.
 */
using UnityEngine;

public class UIFatality : MonoBehaviour
{
    public static UIFatality Instance;

    public GameObject m_Overkill_Button_Right;
    public GameObject m_Overkill_Button_Left;
    public GameObject m_Overkill_top_obj;

    public UISprite m_Overkill_Progress_Bar;

    public UILabel AssaultCounter_Label;

    public Animation m_Ani;

    bool m_StartBar = false;
    bool m_bProgressValueFlag_OverKill = false;

    void Start()
    {
        Instance = this;
    }

    void Update()
    {
        if (m_bProgressValueFlag_OverKill == true)
        {
            if (GameManager.Instance.m_Hero.m_fFatalityTime > (0.0f))
            {
                // The fill is the remaining time halved, so a time of 1.0 gives a half bar and 2.0
                // a full one.
                m_Overkill_Progress_Bar.fillAmount = (GameManager.Instance.m_Hero.m_fFatalityTime / 2.0f);
            }
            else
            {
                // Clearing the flag stops further writes, so the bar stays empty until
                // SetAssaultUI(true) refills it.
                m_bProgressValueFlag_OverKill = false;
                m_Overkill_Progress_Bar.fillAmount = (0.0f);
            }
        }
    }

    public void SetAssaultUI(bool bSet)
    {
        m_Overkill_top_obj.SetActive(bSet);
        m_StartBar = bSet;

        if (bSet == true)
        {
            // The button is chosen from the hero's facing only at this call and is not updated if
            // the hero turns later.
            m_Overkill_Button_Right.SetActive(!GameManager.Instance.m_Hero.IsDirectionLeft);
            m_Overkill_Button_Left.SetActive(GameManager.Instance.m_Hero.IsDirectionLeft);

            m_Overkill_Progress_Bar.fillAmount = (1.0f);
            m_bProgressValueFlag_OverKill = true;
        }
        else
        {
            m_Overkill_Button_Right.SetActive(bSet);
            m_Overkill_Button_Left.SetActive(bSet);
            AssaultCounter_Label.text = string.Empty;
        }
    }

    public void PlayAssaultAni(string _HitCount)
    {
        AssaultCounter_Label.text = _HitCount;
        m_Ani.Play("Fatality_combo");
    }

}

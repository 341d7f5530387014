/*
 * Runs a ten-second revival countdown on a label and, once it runs out, cancels the attached
 * popup. Init starts it only when it is armed, Clear re-arms it, Stop halts and disarms it, and
 * Continue restarts it from ten.
 */
using UnityEngine;

public class UIRevival_Time : MonoBehaviour
{
    public UI_Popup m_UI_Popup;                         //UI팝업
    public UILabel m_Time_Lable;                        //시간

    private bool m_bTimeCheck = false;                      //시간 체크
    private float m_fRemainTime = 10.0f;                    //카운트 시작
    private bool m_bOnce = true;                            //한번만


    void Start()
    {

    }

    void Update()
    {
        if (m_bTimeCheck)
        {
            m_fRemainTime -= Time.deltaTime;
            if (m_fRemainTime > 0)
            {
                // The cast truncates, so 9.7 seconds left shows 9, and the label reads 0 during
                // the last second.
                m_Time_Lable.text = ((int)m_fRemainTime).ToString();
            }
            else
            {
                m_UI_Popup.OnClickCancel();
            }
        }
    }

    //재시작 중지
    public void Stop()
    {
        m_bOnce = false;
        m_bTimeCheck = false;
    }

    //재시작 초기화
    public void Continue()
    {
        m_bOnce = true;
        m_fRemainTime = 10.0f;
        m_bTimeCheck = true;

        m_Time_Lable.text = Locale.Get("~RevivalRemainTime", m_fRemainTime);
    }

    //초기화
    public void Init()
    {
        // Repeated Init calls do nothing until Clear or Continue sets m_bOnce again.
        if(m_bOnce)
        {            
            m_bOnce = false;
            m_bTimeCheck = true;
            m_fRemainTime = 10f;
        }
    }

    //다시 초기화
    public void Clear()
    {
        m_bOnce = true;      
    }
}

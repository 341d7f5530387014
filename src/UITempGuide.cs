/*
 * Drives a three-part guide indicator (center, left, right) plus a miss marker. SetGuideState
 * colors the parts for Normal, Miss or Hit and records the state. SetLeftOn and SetRightOn tint
 * the side sprites only while that state is Normal, so Miss or Hit coloring survives later side
 * input.
 */
using UnityEngine;

public class UITempGuide : MonoBehaviour {
    /// <summary>
    /// Assigned in Start, so this only refers to the component after its Start has run.
    /// </summary>
    public static   UITempGuide     Instance;

    public UISprite                 m_Center;
    public UISprite                 m_Left;
    public UISprite                 m_Right;    
    public GameObject               m_Miss; 

    public enum eGuideState
    {
        Normal,
        Miss,
        Hit,
    }

    /// <summary>
    /// Starts as Normal because that is the enum's first value. SetGuideState is the only method
    /// that changes it.
    /// </summary>
    private eGuideState             m_State;

    /// <summary>
    /// Grey marks an idle side, a blue tint an active left side and a red tint an active right
    /// side.
    /// </summary>
    private Color                   m_NormalColor = new Color(0.38f, 0.38f, 0.38f);
    private Color                   m_LeftOnColor = new Color(0.38f, 0.38f, 1f);
    private Color                   m_RightOnColor = new Color(1f, 0.38f, 0.38f);

    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public  void    SetVisible(bool bShow)
    {
        this.gameObject.SetActive(bShow);
    }

    public  void    SetGuideState(eGuideState   eState)
    {
        if (eState == eGuideState.Normal)
        {
            m_Center.color = Color.white;
            m_Left.color = m_NormalColor;
            m_Right.color = m_NormalColor;
            m_Miss.SetActive(false);
        }
        else if (eState == eGuideState.Miss)
        {
            // Miss leaves the center sprite's color as it was.
            m_Left.color = Color.black;
            m_Right.color = Color.black;
            m_Miss.SetActive(true);
        }
        else   if (eState == eGuideState.Hit)
        {
            // Hit does not touch the miss marker, so a marker shown by an earlier Miss stays
            // visible.
            m_Center.color = Color.red;
            m_Left.color = Color.black;
            m_Right.color = Color.black;
        }

        // The state is stored after recoloring, and SetLeftOn and SetRightOn read it to decide
        // whether they may recolor.
        m_State = eState;
    }

    public  void    SetLeftOn(bool  bActive)
    {
        // Outside Normal the call is ignored, so the black sides set for Miss or Hit are not
        // overwritten.
        if (m_State == eGuideState.Normal)
            m_Left.color = ((bActive) ? m_LeftOnColor : m_NormalColor);
    }

    public  void    SetRightOn(bool bActive)
    {
        if (m_State == eGuideState.Normal)
            m_Right.color = ((bActive) ? m_RightOnColor : m_NormalColor);
    }
}

/*
 * SetLable shows m_Word with either a check or an alert icon; while the tutorial is active,
 * enabling this object registers it with the tutorial as a button and disabling it resets the
 * tutorial object.
 */
using UnityEngine;

public class UI_Complete : MonoBehaviour {

    public enum eIconType{  Check, Alert}

    public UILabel  m_Lable;
    public string   m_Word;

    public UISprite m_Check;
    public UISprite m_Alert;

    public eIconType m_IconType;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable() {
        if (TutorialUICustom.Instance.m_Active)
            TutorialUICustom.Instance.SetButton(gameObject, true);
    }

    void OnDisable(){
        if (TutorialUICustom.Instance.m_Active)
            TutorialUICustom.Instance.ReSetObj();
    }

    public void SetLable()
    {
        m_Lable.text = m_Word;

        m_Check.enabled = (m_IconType == eIconType.Check) ? true : false;
        // Exactly one icon is visible, and Alert shows for any type other than Check.
        m_Alert.enabled = !m_Check.enabled;

    }

}

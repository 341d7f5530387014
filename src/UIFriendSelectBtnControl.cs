/*
 * Row control for choosing one friend to play with. It reads the user from the UIUserInfoPanel on
 * the same object and hides the select toggle, showing a remaining-time label instead, while the
 * play-date check still returns text. A checked toggle stores that user in
 * PlayerInfo.m_PlayFriend.
 */
using UnityEngine;

public class UIFriendSelectBtnControl : MonoBehaviour
{
    public UIToggle m_ToggleSelect;
    public GameObject m_AleadyUsed;
    public UILabel m_LabelTime;
    public GameObject m_SelectedBG;

    void OnEnable()
    {
        // Each enable unchecks the toggle so a reopened row starts unselected, though m_PlayFriend
        // itself is not cleared here.
        m_ToggleSelect.isChecked = false;
        SetButtonState();
    }

    public void OnToogleSelect()
    {
        if (m_ToggleSelect.isChecked == true)
        {
            PlayerInfo.Instance.m_PlayFriend = GetComponent<UIUserInfoPanel>().m_Info;
        }
        else
        {
            // Unchecking clears the shared selection, whichever row set it.
            PlayerInfo.Instance.m_PlayFriend = null;
        }
        m_SelectedBG.SetActive(m_ToggleSelect.isChecked);
    }

    public void OnClickUserInfo()
    {
        UIManager.PopupUserInfo.ShowInfo(GetComponent<UIUserInfoPanel>().m_Info.m_iUserID);
    }

    void SetButtonState()
    {
        PlayerInfo.UserSimpleInfo _info = GetComponent<UIUserInfoPanel>().m_Info;
        if (_info != null)
        {
            string _time = Util.RemainTimeCheckTimer(_info.m_PlayDate, 12);

            bool Play = (string.IsNullOrEmpty(_time) == true) ? true : false;
            m_ToggleSelect.gameObject.SetActive(Play);

            m_AleadyUsed.SetActive(!Play);
            if (Play == false)
            {
                m_LabelTime.text = _time;
            }
        }
    }
}

/*
 * Per-row buttons for one user in the friend screen. Set stores the user and shows only the
 * buttons for the given tab: delete and gift (or a wait label) for friends, admit and deny for
 * requests, and request for strangers. Each click shows a wait message and calls the matching
 * PlayerInfo server method. On success it updates the local PlayerInfo lists and calls
 * RefrashParent so the enclosing UIFriend redraws; on failure it shows the server's localized
 * error. Set must run before any click so that m_Info is filled.
 */
using UnityEngine;

public class UIFriendButtonControl : MonoBehaviour
{
    public GameObject m_BtnDelete;
    public GameObject m_BtnGift;
    public GameObject m_BtnRequestDeny;
    public GameObject m_BtnRequestAdmit;
    public GameObject m_BtnRequest;
    public GameObject m_AleadyUsed;
    public UILabel m_LabelTime;

    PlayerInfo.UserSimpleInfo m_Info;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Set(PlayerInfo.UserSimpleInfo info, UIFriend.UIState eState)
    {
        m_Info = info;

        // Every button is hidden first, so a row reused for a different tab keeps none from its
        // previous state.
        m_BtnDelete.SetActive(false);
        m_BtnGift.SetActive(false);
        m_BtnRequestDeny.SetActive(false);
        m_BtnRequestAdmit.SetActive(false);
        m_BtnRequest.SetActive(false);
        m_AleadyUsed.SetActive(false);

        if (eState == UIFriend.UIState.Friends)
        {
            m_BtnDelete.SetActive(true);

            // An empty result allows a gift. Any other string is shown as the remaining time
            // beside the already-used marker.
            string _time = Util.RemainTimeCheckTimer(m_Info.m_PresentDate, 12);

            bool bGift = (string.IsNullOrEmpty(_time) == true) ? true : false;
            m_BtnGift.SetActive(bGift);

            m_AleadyUsed.SetActive(!bGift);
            if (bGift == false)
            {
                m_LabelTime.text = _time;
            }
        }
        else if (eState == UIFriend.UIState.WaitRequest)
        {
            m_BtnRequestDeny.SetActive(true);
            m_BtnRequestAdmit.SetActive(true);
        }
        else if (eState == UIFriend.UIState.Stranger)
        {
            m_BtnRequest.SetActive(true);
        }
    }

    public void OnClickDelete()
    {
        UIManager.PopupDialog.OpenTwoBtnPopup(Locale.Get("~FriendDelete"), (bool isOk) =>
        {
            if (isOk == true)
            {
                UIManager.ShowWaitMessage(true);

                PlayerInfo.Instance.FriendDelete(m_Info.m_iUserID, (HttpNetwork.Packet p, bool success) =>
                {
                    UIManager.ShowWaitMessage(false);
                    if (success == true)
                    {
                        // Removing the user locally mirrors the server change, so Refrash, which
                        // rebuilds from these lists, drops the row without another fetch.
                        PlayerInfo.Instance.m_FriendInfos.Remove(m_Info);
                        RefrashParent();
                        UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("~FriendDeleteOK"), null);
                    }
                    else
                    {
                        UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
                    }
                });
            }

        });
    }

    public void OnClickGift()
    {
        UIManager.ShowWaitMessage(true);

        PlayerInfo.Instance.FriendGift(m_Info.m_iUserID, (HttpNetwork.Packet p, bool success) =>
        {
            UIManager.ShowWaitMessage(false);
            if (success == true)
            {
                // Stamping the present date and rerunning Set makes the row re-evaluate the gift
                // wait from this new date.
                m_Info.m_PresentDate = System.DateTime.Now;
                Set(m_Info, UIFriend.UIState.Friends);
                UIManager.Instance.OpenCompletePopUp(Locale.Get("~FriendGiftOK"), true);
                AchieveManager.AddAchievementStep(AchieveManager.eType.FriendPoint, 1);
            }
            else
            {
                UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
            }
        });
    }

    public void OnClickRequestDeny()
    {
        UIManager.ShowWaitMessage(true);

        // Denying a request uses the same FriendDelete call as removing a friend; only the local
        // list it removes from differs.
        PlayerInfo.Instance.FriendDelete(m_Info.m_iUserID, (HttpNetwork.Packet p, bool success) =>
        {
            UIManager.ShowWaitMessage(false);
            if (success == true)
            {
                PlayerInfo.Instance.m_FriendRequestInfos.Remove(m_Info);
                RefrashParent();
                // The lobby's pending-request count is refreshed because one request is now gone.
                UI_OPMainLobby_Character.Instance.SetFriendRequestCount();
            }
            else
            {
                UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
            }
        });
    }

    public void OnClickRequestAdmit()
    {
        // Admitting is refused locally once 20 friends exist, while 19 friends still allow one
        // more.
        if (PlayerInfo.Instance.m_FriendInfos.Count < 20)
        {
            UIManager.ShowWaitMessage(true);

            PlayerInfo.Instance.FriendRequestAdmit(m_Info.m_iUserID, (HttpNetwork.Packet p, bool success) =>
            {
                UIManager.ShowWaitMessage(false);
                if (success == true)
                {
                    PlayerInfo.Instance.m_FriendRequestInfos.Remove(m_Info);
                    PlayerInfo.Instance.m_FriendInfos.Add(m_Info);
                    RefrashParent();
                    UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("~FriendRequestAdmit"), null);
                    UI_OPMainLobby_Character.Instance.SetFriendRequestCount();
                }
                else
                {
                    UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
                }
            });
        }
        else
        {
            UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("~FriendAddMax"), null);
        }
    }

    public void OnClickRequest()
    {
        // Pending requests and current friends share one limit of 20, so 15 friends plus 5
        // requests gives 20 and shows the max popup.
        int _size = PlayerInfo.Instance.m_friendRequestCount + PlayerInfo.Instance.m_FriendInfos.Count;

        if (_size < 20)
        {

            UIManager.ShowWaitMessage(true);

            PlayerInfo.Instance.FriendRequest(m_Info.m_iUserID, (HttpNetwork.Packet p, bool success) =>
            {
                UIManager.ShowWaitMessage(false);
                if (success == true)
                {
                    // The user is dropped from the suggestions so the redrawn tab no longer lists
                    // them.
                    PlayerInfo.Instance.m_FriendFindInfos.Remove(m_Info);
                    RefrashParent();
                    UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("~FriendRequest"), null);
                    AchieveManager.AddAchievementStep(AchieveManager.eType.FriendRequest, 1);
                }
                else
                {
                    UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
                }
            });
        }
        else
        {
            UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("~FriendRequestMax"), null);
        }
    }

    void RefrashParent()
    {
        // This searches up the hierarchy. If the row has no UIFriend above it, the local lists
        // still change but nothing redraws.
        UIFriend parent = GetComponentInParent<UIFriend>();
        if (parent != null)
        {
            parent.Refrash();
        }
    }
}

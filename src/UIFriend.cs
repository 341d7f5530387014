/*
 * Friend screen list view with three tabs: friends, pending requests and suggested strangers. Each
 * tab toggle calls its SetUIState handler, which fills the inherited list model from the matching
 * PlayerInfo list. OnEnable fetches the friend data from the server, while the stranger tab
 * fetches suggestions each time it is checked. m_eUIState remembers the current tab, so Refrash,
 * called by row buttons after a change, can redraw it along with the friend count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIFriend : DListViewController
{
    public enum UIState
    {
        Friends = 0,
        WaitRequest = 1,
        Stranger = 2,
    }

    public UIToggle m_ToggleFriend;
    public UIToggle m_ToggleWait;
    public UIToggle m_ToggleFind;

    public UILabel m_Friend_Count;

    List<PlayerInfo.UserSimpleInfo> m_Friends = new List<PlayerInfo.UserSimpleInfo>();
    List<PlayerInfo.UserSimpleInfo> m_WaitRequests = new List<PlayerInfo.UserSimpleInfo>();
    List<PlayerInfo.UserSimpleInfo> m_Strangers = new List<PlayerInfo.UserSimpleInfo>();

    UIState m_eUIState;

    bool m_bIsFirst = true;
    bool m_bSetFriend;
    bool m_bSetRequest;

    void Start()
    {
    }

    void OnEnable()
    {
        RequestFriendList();
        ResetPosition();

        if (m_bSetFriend)
        {
            m_bSetFriend = false;
            m_ToggleFriend.SendMessage("OnClick");
        }

        if (m_bSetRequest)
        {
            m_bSetRequest = false;
            m_ToggleFind.SendMessage("OnClick");
        }
    }

    public void OpenForce(UIState eState)
    {
        gameObject.SetActive(true);
        // SetActive(true) runs OnEnable at once, and the coroutine then waits until the end of the
        // frame before clicking the tab. WaitRequest has no branch, so it only opens the screen.
        StartCoroutine(WaitEnable(eState));
    }

    IEnumerator WaitEnable(UIState eState)
    {
        yield return new WaitForEndOfFrame();

        if (eState == UIState.Friends)
        {
            m_ToggleFriend.SendMessage("OnClick");
        }
        else if (eState == UIState.Stranger)
        {
            m_ToggleFind.SendMessage("OnClick");
        }
    }

    public void SetUIStateFriend()
    {
        // Only a checked toggle switches the list; the scroll position is reset either way.
        if (m_ToggleFriend.isChecked == true)
        {
            SetUIState(UIState.Friends);
        }
        ResetPosition();
    }

    public void SetUIStateWaitRequest()
    {
        if (m_ToggleWait.isChecked == true)
        {
            SetUIState(UIState.WaitRequest);
        }
        ResetPosition();
    }

    public void SetUIStateStranger()
    {
        if (m_ToggleFind.isChecked == true)
        {
            // Suggestions are fetched again on every check, and the list is filled from the
            // callback rather than here.
            RequestFriendFind();
        }
        ResetPosition();
    }

    public void Refrash()
    {
        ResetPosition();
        SetFrindTabCount();
        SetUIState(m_eUIState);
    }

    public void SetUIState(UIState eState)
    {
        m_eUIState = eState;
        if (eState == UIState.Friends)
        {
            // ToArray hands the view a copy, so later changes to the PlayerInfo lists appear only
            // when SetUIState runs again, as Refrash does.
            SetArrayModel(PlayerInfo.Instance.m_FriendInfos.ToArray());
        }
        else if (eState == UIState.WaitRequest)
        {
            SetArrayModel(PlayerInfo.Instance.m_FriendRequestInfos.ToArray());
        }
        else if (eState == UIState.Stranger)
        {
            SetArrayModel(PlayerInfo.Instance.m_FriendFindInfos.ToArray());
        }
    }

    void SetFrindTabCount()
    {
        m_Friend_Count.text = Locale.Get("친구목록") + " ("
            + PlayerInfo.Instance.m_FriendInfos.Count + ")";
    }

    void RequestFriendList()
    {
        UIManager.ShowWaitMessage(true);

        PlayerInfo.Instance.FriendList((HttpNetwork.Packet p, bool success) =>
        {
            UIManager.ShowWaitMessage(false);
            if (success == true)
            {
                // On the first successful load the tab defaults to Friends; later reloads keep
                // whichever tab was current.
                if (m_bIsFirst)
                {
                    m_bIsFirst = false;
                    m_eUIState = UIState.Friends;
                }
                SetUIState(m_eUIState);
                SetFrindTabCount();
            }
            else
            {
                // On failure the list is left as it was and only the error popup is shown.
                UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
            }
        });
    }

    void RequestFriendFind()
    {
        UIManager.ShowWaitMessage(true);

        PlayerInfo.Instance.FriendSuggest((HttpNetwork.Packet p, bool success) =>
        {
            UIManager.ShowWaitMessage(false);
            if (success == true)
            {
                SetUIState(UIState.Stranger);
            }
            else
            {
                UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
            }
        });

    }
}

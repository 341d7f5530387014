/*
 * Fetches another user's details by ID and displays them. The panel is activated only when the
 * request succeeds, and a failure shows a one-button popup with the localized error. Set fills the
 * name, level and league, then the stance slot, then clears and refills the mystique and artifact
 * slots in order.
 */
using UnityEngine;
using System;
using CustomNetwork;

public class UIUserDetailInfo : MonoBehaviour
{
    public UILabel m_LableName;
    public UILabel m_LableLevel;
    public UISlot m_StanceInfo;
    public UILabel m_LabelLeague;
    public UISlot[] m_MystiqueInfos;
    public UISlot[] m_ArtifactInfos;

    public void ShowInfo(int iUserID)
    {
        // The reply arrives in a callback, so the panel keeps its earlier state until then.
        PlayerInfo.Instance.RequestUserDetailInfo(iUserID, (HttpNetwork.Packet p, bool success) =>
        {
            if (success)
            {
                // The cast assumes a successful reply is a USERDETAIL packet. Any other packet
                // type throws InvalidCastException.
                USERDETAIL PACKET = (USERDETAIL)p;

                gameObject.SetActive(true);
                Set(PACKET.detail);
            }
            else
            {
                UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
            }
        });
    }

    void Set(UserDetailInfo userInfo)
    {
        if (m_LableName != null)
        {
            m_LableName.text = userInfo.nickname;
        }

        if (m_LableLevel != null)
        {
            m_LableLevel.text = userInfo.level.ToString();
        }

        if (m_LabelLeague != null)
        {
            // Grade 0 is shown as "-". Any other grade is matched against the index field of the
            // rank table.
            if (userInfo.leagueGrade == 0)
            {
                m_LabelLeague.text = "-";
            }
            else
            {
                var target = Array.Find(GameInfo.m_RankInfoTable, element => element.index == userInfo.leagueGrade);
                m_LabelLeague.text = Locale.Get(target.name);
            }
        }

        Item stance = new Item(new PlayerInfo.ItemUserInfo(userInfo.character));
        m_StanceInfo.Set(stance);

        // Every slot is cleared first, so entries from a previously shown user do not linger.
        foreach (var slot in m_MystiqueInfos)
        {
            slot.Clear();
        }

        foreach (var slot in m_ArtifactInfos)
        {
            slot.Clear();
        }

        // Skills fill slots from index 0 in order. More skills than slots would throw
        // IndexOutOfRangeException.
        int uiSlotIdx = 0;
        if (userInfo.skills != null)
        {
            foreach (var item in userInfo.skills)
            {
                Item mystique = new Item(new PlayerInfo.ItemUserInfo(item));
                m_MystiqueInfos[uiSlotIdx++].Set(mystique);
            }
        }

        // The index is reset so artifacts also start at slot 0, following the same rule as the
        // skills.
        uiSlotIdx = 0;
        if (userInfo.treasures != null)
        {
            foreach (var item in userInfo.treasures)
            {
                Item artifact = new Item(new PlayerInfo.ItemUserInfo(item));
                m_ArtifactInfos[uiSlotIdx++].Set(artifact);
            }
        }
    }
}

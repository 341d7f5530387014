/*
 * Fills one user row from a UserSimpleInfo and sets its friend buttons by the list the user is in.
 */
using UnityEngine;

// One user's row in a list (friends, requests, ranking).
public class UIUserInfoPanel : MonoBehaviour
{
	public PlayerInfo.UserSimpleInfo m_Info;

	public UILabel	m_LabelRank;
	public UILabel	m_LabelNickName;
	public UILabel	m_LabelLevel;
	public UILabel	m_LabelScore;
	public UILabel	m_LabelAccessTime;
	public UISprite	m_SpriteStance;

	public void Set( PlayerInfo.UserSimpleInfo info )
	{
		m_Info = info;

		// Each label is optional; a prefab without one skips that field.
		if( m_LabelRank != null )
			m_LabelRank.text = info.m_iRank.ToString();

		if( m_LabelNickName != null )
			m_LabelNickName.text = info.m_NickName;

		if( m_LabelLevel != null )
			m_LabelLevel.text = info.m_ilevel.ToString();

		if( m_LabelScore != null )
			m_LabelScore.text = string.Format("{0:#,##0}", info.m_iScore);

		if( m_LabelAccessTime != null )
			m_LabelAccessTime.text = info.m_AccessTime;

		// The ?? keeps a null index out of ContainsKey, which throws on null keys; unknown stances
		// leave the sprite unchanged.
		if( m_SpriteStance != null && info.m_StanceInfo != null && GameInfo.m_ItemTable.ContainsKey(info.m_StanceInfo.itemIndex ?? string.Empty) )
			m_SpriteStance.spriteName = "Fist_" + GameInfo.m_ItemTable[info.m_StanceInfo.itemIndex].classType;

		// the friend buttons depend on which list the user is in
		UIFriendButtonControl buttons = GetComponent<UIFriendButtonControl>();
		if( buttons != null )
		{
			// Friends are checked first, so a user in both lists shows as a friend; neither list
			// means Stranger.
			UIFriend.UIState eState = PlayerInfo.Instance.m_FriendInfos.Contains(info) ? UIFriend.UIState.Friends
				: PlayerInfo.Instance.m_FriendRequestInfos.Contains(info) ? UIFriend.UIState.WaitRequest : UIFriend.UIState.Stranger;
			buttons.Set(info, eState);
		}
	}
}

/*
 * Fills the lobby character panel once logged in: nickname, equipped mystique and artifact slots,
 * the equipped stance with its level and union effect, present points, and counts of friend
 * requests and messages. The new-item flags are set from outside; RefreshCountInfo shows them and
 * each inventory click clears its own. Other screens call the setters to redraw parts after
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

// The lobby's character panel: nickname, the equipped stance and items, new-item marks, presents and friend requests.
public class UI_OPMainLobby_Character : MonoBehaviour
{
	public static UI_OPMainLobby_Character Instance;

	public CharAnimationLobby	m_AniController;
	public GameObject	m_StartBtns;

	public UILabel		m_LabelNickName;

	public UISprite		m_SpriteStanceIcon;
	public UISprite		m_SpriteStanceSimbol;
	public UILabel		m_LabelStanceLevel;
	public GameObject	m_UnionEffect;
	public UILabel		m_LabelUnionEffect;

	public UISlot[]		m_MystiqueSlots;
	public UISlot[]		m_ArtifactSlots;

	public GameObject	m_NewStanceMark;
	public GameObject	m_NewMystiqueMark;
	public GameObject	m_NewArtifactMark;

	public UILabel		m_LabelPresentPoint;
	public GameObject	m_PresentReadyMark;

	public UILabel		m_LabelFriendRequest;
	public GameObject	m_FriendRequestMark;
	public UILabel		m_LabelMessageCount;
	public GameObject	m_MessageMark;

	public bool	m_bNewStance;
	public bool	m_bNewMystique;
	public bool	m_bNewAritfact;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// Start runs once, so before login the panel stays empty until these setters are called
		// elsewhere.
		if( !PlayerInfo.Instance.m_bIsLogined )
			return;

		SetNickName();
		SetItemSlot();
		SetStanceEffect();
		SetPresentLable();
		RefreshCountInfo();
	}

	public void SetNickName()
	{
		m_LabelNickName.text = PlayerInfo.Instance.m_Nickname;
	}

	// the equipped mystiques and artifacts, each in its slot
	public void SetItemSlot()
	{
		PlayerInfo info = PlayerInfo.Instance;

		SetSlots(m_MystiqueSlots, info.m_EquipedMystiques, info.m_EquipedMystiquesSlot, info.m_MystiqueSlot);
		SetSlots(m_ArtifactSlots, info.m_EquipedArtifacts, info.m_EquipedArtifactsSlot, info.m_ArtifactSlot);
	}

	void SetSlots( UISlot[] uiSlots, List<int> equiped, List<int> slots, int iOpen )
	{
		for( int i = 0; i < uiSlots.Length; i++ )
		{
			// slots holds the slot position of each equipped entry, parallel to equiped: slots
			// {2,0} with equiped {71,35} puts 35 in cell 0, 71 in cell 2, and leaves cell 1 empty.
			int		index	= slots.IndexOf(i);
			Item	item	= (index != -1 && index < equiped.Count) ? ItemManager.GetItem(equiped[index]) : null;

			uiSlots[i].Set(item);
			// Cells at or past the open count are locked; iOpen 2 locks cell 2 on.
			uiSlots[i].SetLock(i >= iOpen, string.Empty);
		}
	}

	// the equipped stance on the character and its marks
	public void SetStanceEffect()
	{
		// Without an owned stance matching the equipped index, the stance display is left
		// unchanged.
		if( !ItemManager.m_Stances.ContainsKey(PlayerInfo.Instance.m_EquipedStance) )
			return;

		Item stance = ItemManager.m_Stances[PlayerInfo.Instance.m_EquipedStance];

		m_SpriteStanceIcon.spriteName	= "Fist_" + stance.m_Info.classType;
		m_SpriteStanceSimbol.spriteName	= stance.m_Info.icon;
		// Level 1 shows +0 and level 3 shows +2; a full enchant shows the max-level text.
		m_LabelStanceLevel.text			= stance.m_UserInfo.IsFullEnchant ? Locale.Get("Tips_Info_MaxLevel") : "+" + (stance.m_UserInfo.level - 1);

		if( m_AniController != null )
			m_AniController.playIdle(stance.m_Info.classType);

		SetUnionEffect(stance);
	}

	public void SetUnionEffect( Item item )
	{
		Skill union = item.GetUnionSkill();

		m_UnionEffect.SetActive(union != null);
		if( union != null )
			m_LabelUnionEffect.text = union.GetDesc();
	}

	public void SetPresentLable()
	{
		m_LabelPresentPoint.text = PlayerInfo.Instance.m_lotteryPoint + "/" + Config.Instance.usePresentPoint;
		// The ready mark shows once points reach the configured cost.
		m_PresentReadyMark.SetActive(PlayerInfo.Instance.m_lotteryPoint >= Config.Instance.usePresentPoint);
	}

	public void SetFriendRequestCount()
	{
		// The count is taken from the request list held in PlayerInfo, not asked from the server.
		PlayerInfo.Instance.m_friendRequestCount = PlayerInfo.Instance.m_FriendRequestInfos.Count;

		RefreshCountInfo();
	}

	// asks the server for the lobby counts (mail, friend requests), then shows them
	public void SendCheckCountInfo()
	{
		// Counts are redrawn whether or not the request succeeded.
		PlayerInfo.Instance.Lobby((p, success) => {
			RefreshCountInfo();
		});
	}

	void RefreshCountInfo()
	{
		int iRequest	= PlayerInfo.Instance.m_friendRequestCount;
		int iMessage	= PlayerInfo.Instance.m_messageCount;

		m_LabelFriendRequest.text	= iRequest.ToString();
		m_FriendRequestMark.SetActive(iRequest > 0);
		m_LabelMessageCount.text	= iMessage.ToString();
		m_MessageMark.SetActive(iMessage > 0);

		// The new marks follow the flags, so a flag set elsewhere shows on the next refresh.
		m_NewStanceMark.SetActive(m_bNewStance);
		m_NewMystiqueMark.SetActive(m_bNewMystique);
		m_NewArtifactMark.SetActive(m_bNewAritfact);
	}

	// opening an inventory clears its new mark
	public void OnClickStance()
	{
		// Clearing the flag too keeps a later RefreshCountInfo from showing the mark again.
		m_bNewStance = false;
		m_NewStanceMark.SetActive(false);
		UIManager.Instance.m_Lobby_Stance.SetActive(true);
	}

	public void OnClickMystique()
	{
		m_bNewMystique = false;
		m_NewMystiqueMark.SetActive(false);
		UIManager.Instance.UISet_MystiqueStore();
	}

	public void OnClickArtifact()
	{
		m_bNewAritfact = false;
		m_NewArtifactMark.SetActive(false);
		UIManager.Instance.UISet_ArtifactStore();
	}
}

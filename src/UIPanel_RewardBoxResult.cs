/*
 * Drives one reward box on the reward box panel. Init sets its closed or already-opened look, and
 * Open reveals it and fills the icon and amount from the first grade reward in
 * UIPanel_ResultControl's packet.
 */
using UnityEngine;

using CustomNetwork;
public class UIPanel_RewardBoxResult : MonoBehaviour {

	public UISprite					m_ItemIcon;
	public UILabel					m_ItemAmount;

	public GameObject				m_Result;

	public GameObject				m_ResultEffect;

	public GameObject				m_OpenBG;

	void Start () {
	
	}

	void OnEnable () {

	}

	public void Init(bool isOpened) {
		// Opened boxes show only m_Result; closed ones show the background, icon, amount and
		// effect instead.
		m_OpenBG.SetActive(!isOpened);

		m_Result.SetActive(isOpened);

		m_ItemIcon.gameObject.SetActive(!isOpened);
		m_ItemAmount.gameObject.SetActive(!isOpened);

		m_ResultEffect.SetActive(!isOpened);
	}

	public void Open() {
		m_OpenBG.SetActive(false);

		m_Result.SetActive(true);
		m_ResultEffect.SetActive(true);

		CustomNetwork.GameResultGradeReward[]	rewardList	=	UIPanel_ResultControl.Instance.m_GameResultPacket.gradeReward;

		if (rewardList != null && rewardList.Length > 0) {
			// Item rewards look up the item table by itemID and refresh the player's data for the
			// item's type. Other types are drawn with item ID 0. An itemType matching none of the
			// three names leaves type at 0 for the refresh.
			if (rewardList[0].type == (int)UIAtlasManager.eType.Mystique
				|| rewardList[0].type == (int)UIAtlasManager.eType.Stance
				|| rewardList[0].type == (int)UIAtlasManager.eType.Artifact) {
				GameInfo.ItemInfo itemInfo	=	GameInfo.m_ItemTable[rewardList[0].itemID.ToString()];

				int type	=	0;

				//현재 타입

				if (itemInfo.itemType == "Mystique")	type	=	(int)UIAtlasManager.eType.Mystique;
				else if (itemInfo.itemType == "Stance")	type	=	(int)UIAtlasManager.eType.Stance;
				else if (itemInfo.itemType == "Artifact")	type	=	(int)UIAtlasManager.eType.Artifact;


				PlayerInfo.Instance.RefreshInfo((UIAtlasManager.eType)type);

				UIAtlasManager.Instance.SetIconName(m_ItemIcon, (UIAtlasManager.eType)rewardList[0].type, rewardList[0].itemID);
			}
			else {
				UIAtlasManager.Instance.SetIconName(m_ItemIcon, (UIAtlasManager.eType)rewardList[0].type, 0);
			}

			m_ItemAmount.text	=	rewardList[0].amount.ToString();
		}
	}
}

/*
 * Lists the grade rewards from UIPanel_ResultControl's packet on the level-clear reward panel.
 * OnEnable hides every slot, then SetResultItem shows and positions one slot per reward and clears
 * each. Item rewards are then filled through UISlot.Set, while other rewards get their icon and
 * amount set directly.
 */
using UnityEngine;

using CustomNetwork;

public class UIPanel_Reward_ClearLevel : MonoBehaviour {

	public	GameInfo.ItemInfo		m_ItemInfo;

	public	UISlot[]				LevelSlot;

	public	UISprite[]				LevelSlot_Icon;
	public	UISprite[]				LevelSlot_IconFrame;
	public	UILabel[]				LevelSlot_Amount;

	void Start () {
	
	}

	void Update () {
		
	}

	void OnEnable() {
		for (int i = 0; i < LevelSlot.Length; i++)
			LevelSlot[i].gameObject.SetActive(false);

		SetResultItem();
	}

	public void SetResultItem () {

		CustomNetwork.GameResultGradeReward[]	rewardList	=	UIPanel_ResultControl.Instance.m_GameResultPacket.gradeReward;

		if (rewardList != null) {

			// Slots sit 140 units apart: one reward at -70, two at -140 and 0, three at -210, -70
			// and 70. Only lengths 1 to 3 get a layout.
			if (rewardList.Length == 1) {
				LevelSlot[0].gameObject.SetActive(true);
				LevelSlot[1].gameObject.SetActive(false);
				LevelSlot[2].gameObject.SetActive(false);
				LevelSlot[0].gameObject.transform.localPosition	=	new Vector2(-70, 0);
			}
			else if (rewardList.Length == 2) {
				LevelSlot[0].gameObject.SetActive(true);
				LevelSlot[1].gameObject.SetActive(true);
				LevelSlot[2].gameObject.SetActive(false);
				LevelSlot[0].gameObject.transform.localPosition	=	new Vector2(-140, 0);
				LevelSlot[1].gameObject.transform.localPosition	=	new Vector2(0, 0);
			}
			else if (rewardList.Length == 3) {
				LevelSlot[0].gameObject.SetActive(true);
				LevelSlot[1].gameObject.SetActive(true);
				LevelSlot[2].gameObject.SetActive(true);
				LevelSlot[0].gameObject.transform.localPosition	=	new Vector2(-210, 0);
				LevelSlot[1].gameObject.transform.localPosition	=	new Vector2(-70, 0);
				LevelSlot[2].gameObject.transform.localPosition	=	new Vector2(70, 0);
			}

			for (int i = 0; i < rewardList.Length; i++) {
				//초기화
				LevelSlot[i].Set((Item)null);
			}

			for (int i = 0; i < rewardList.Length; i++) {

				if (rewardList[i].type == (int)UIAtlasManager.eType.Mystique
					|| rewardList[i].type == (int)UIAtlasManager.eType.Stance
					|| rewardList[i].type == (int)UIAtlasManager.eType.Artifact) {
					// Holds the last item looked up. Each item reward also refreshes the player's
					// data for its type, and an itemType matching none of the three names passes
					// type 0.
					m_ItemInfo	=	GameInfo.m_ItemTable[rewardList[i].itemID.ToString()];

					LevelSlot[i].Set(m_ItemInfo);
					
					int type	=	0;
					
					if (m_ItemInfo.itemType == "Mystique")	type	=	(int)UIAtlasManager.eType.Mystique;
					else if (m_ItemInfo.itemType == "Stance")	type	=	(int)UIAtlasManager.eType.Stance;
					else if (m_ItemInfo.itemType == "Artifact")	type	=	(int)UIAtlasManager.eType.Artifact;
					
					PlayerInfo.Instance.RefreshInfo((UIAtlasManager.eType)type);
				}
				else {
					UIAtlasManager.Instance.SetIconName(LevelSlot_Icon[i], (UIAtlasManager.eType)rewardList[i].type, rewardList[i].itemID);
					LevelSlot_Amount[i].text	=	rewardList[i].amount.ToString();
					// Non-item rewards get an empty frame sprite name.
					LevelSlot_IconFrame[i].spriteName	=	string.Empty;
				}
			}
		}
	}

}

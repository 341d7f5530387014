/*
 * Fills the in-game and intro skill slots from the player's equipped mystiques and artifacts.
 * SetUIInSlot and Set first clear all three slots of each kind and then assign items, so slots
 * without an item show blank. PlayerInfo keeps paired lists: m_EquipedMystiques holds item keys
 * into ItemManager, and m_EquipedMystiquesSlot holds the target slot for the same position. The
 * same pairing holds for artifacts. SetIntroSlot shows the pre-game slots, marking places beyond
 * the unlocked count as locked and the rest as empty until an item is placed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInGame_SlotManager : MonoBehaviour {
	public static UIInGame_SlotManager Instance;
	
	public GameObject[] m_Mystique_Slot;
	public GameObject[] m_Artifact_Slot;

    public GameObject m_LockSkill;

    public GameObject m_IntroSlot;
    public UISlot[] m_Mystique_IntroSlot;
    public UISlot[] m_Artifact_IntroSlot;

    public GameObject[] m_Mystique_IntroLock;
    public GameObject[] m_Artifact_IntroLock;

    public GameObject[] m_Mystique_IntroEmpty;
    public GameObject[] m_Artifact_IntroEmpty;

	private UIGrid Boostergrid;
	void Awake () {
		Instance = this;
	}

	// Update is called once per frame
	void Update () {

	}

	void OnDisable () {
	}
	
	public void SetUIInSlot (bool bSet) {
		// The in-game UI is only shown when bSet is true, but the slots are refilled either way.
		if (bSet) {
			UIManager.Instance.ShowInGameUI (bSet);	
		}
        {
            List<int> MystiquesList = PlayerInfo.Instance.m_EquipedMystiques;
            List<int> ArtifactsList = PlayerInfo.Instance.m_EquipedArtifacts;

            UIInGame_SlotItem_Mystique mystique;
            for (int i = 0; i < 3; ++i) {
                mystique = m_Mystique_Slot[i].GetComponent<UIInGame_SlotItem_Mystique>();
                mystique.m_Item = null;
                mystique.SetSkill();
            }

            // The i-th key and the i-th slot value describe the same item, so the two lists are
            // read in step. The slot list's Count drives the loop, and its values, not i, pick the
            // target slot.
            for (int i = 0; i < PlayerInfo.Instance.m_EquipedMystiquesSlot.Count; ++i) {
                mystique = m_Mystique_Slot[PlayerInfo.Instance.m_EquipedMystiquesSlot[i]].GetComponent<UIInGame_SlotItem_Mystique>();
                mystique.m_Item = ItemManager.m_Mystiques[MystiquesList[i]];
                mystique.SetSkill();
            }

            UIInGame_SlotItem_Artifact artifact;
            for (int i = 0; i < 3; ++i) {
                artifact = m_Artifact_Slot[i].GetComponent<UIInGame_SlotItem_Artifact>();
                artifact.m_Item = null;
                artifact.SetSkill();
            }

            for (int i = 0; i < PlayerInfo.Instance.m_EquipedArtifactsSlot.Count; ++i) {
                artifact = m_Artifact_Slot[PlayerInfo.Instance.m_EquipedArtifactsSlot[i]].GetComponent<UIInGame_SlotItem_Artifact>();
                artifact.m_Item = ItemManager.m_Artifacts[ArtifactsList[i]];
                artifact.SetSkill();
            }            
        }
	}

	/// <summary>
	/// Fills slots 0 to 2 in list order and clears slots past the end of each list. For example,
	/// two mystiques fill slots 0 and 1 and clear slot 2.
	/// </summary>
	public void Set (List<Item> MystiquesList, List<Item> ArtifactsList) {
		for (int i = 0; i < 3; ++i) {
			UIInGame_SlotItem_Mystique mystique = m_Mystique_Slot [i].GetComponent<UIInGame_SlotItem_Mystique> ();
			if (i <= MystiquesList.Count - 1) {
                mystique.m_Item = MystiquesList[i];
			} else {
                mystique.m_Item = null;
			}
			mystique.SetSkill ();
		}

		for (int i = 0; i < 3; ++i) {
			UIInGame_SlotItem_Artifact artifact = m_Artifact_Slot [i].GetComponent<UIInGame_SlotItem_Artifact> ();
			if (i <= ArtifactsList.Count - 1) {
                artifact.m_Item = ArtifactsList[i];
			} else {
                artifact.m_Item = null;
			}
			artifact.SetSkill ();
		}
	}

    public void SetSlotActive() {
    }

    public void SetSlotActive(bool bSet)
    {
        m_LockSkill.SetActive(bSet);        
    }

    /// <summary>
    /// Resets every intro place to empty, hiding both items and locks.
    /// </summary>
    public void SetIntroSlot_Clear()
{
    for (int i = 0; i < 3; ++i)
    {
        m_Mystique_IntroSlot[i].gameObject.SetActive(false);
        m_Artifact_IntroSlot[i].gameObject.SetActive(false);

        m_Mystique_IntroLock[i].SetActive(false);
        m_Artifact_IntroLock[i].SetActive(false);

        m_Mystique_IntroEmpty[i].SetActive(true);
        m_Artifact_IntroEmpty[i].SetActive(true);

    }
}


public void SetIntroSlot()
{
    // When the game mode hides skills, the intro panel is turned off and nothing else is set.
    m_IntroSlot.SetActive(!GameMode.IsHideSkill);
    if (GameMode.IsHideSkill) return;

    SetIntroSlot_Clear();

    List<int> MystiquesList = PlayerInfo.Instance.m_EquipedMystiques;
    List<int> ArtifactsList = PlayerInfo.Instance.m_EquipedArtifacts;

    Item item = null;

    for (int i = 0; i < 3; ++i)
    {
        {
            // Place i is unlocked when i+1 does not exceed m_MystiqueSlot. For example, with 2
            // unlocked, places 0 and 1 can hold items and place 2 shows the lock.
            if (i + 1 <= PlayerInfo.Instance.m_MystiqueSlot)
            {
                if (i < PlayerInfo.Instance.m_EquipedMystiques.Count)
                {
                    item = ItemManager.m_Mystiques[PlayerInfo.Instance.m_EquipedMystiques[i]];
                    // The item goes to the place named in the slot list, which may differ from i,
                    // while locking uses i directly.
                    m_Mystique_IntroSlot[PlayerInfo.Instance.m_EquipedMystiquesSlot[i]].gameObject.SetActive(true);
                    m_Mystique_IntroSlot[PlayerInfo.Instance.m_EquipedMystiquesSlot[i]].Set(item);

                    m_Mystique_IntroEmpty[PlayerInfo.Instance.m_EquipedMystiquesSlot[i]].SetActive(false);
                }
            }
            else
            {
                m_Mystique_IntroLock[i].SetActive(true);
                m_Mystique_IntroEmpty[i].SetActive(false);
            }
        }
    }

    for (int i = 0; i < 3; ++i)
    {
        {
            // Artifacts follow the same unlock and placement rules, using m_ArtifactSlot.
            if (i + 1 <= PlayerInfo.Instance.m_ArtifactSlot)
            {
                if (i < PlayerInfo.Instance.m_EquipedArtifacts.Count)
                {
                    item = ItemManager.m_Artifacts[PlayerInfo.Instance.m_EquipedArtifacts[i]];
                    m_Artifact_IntroSlot[PlayerInfo.Instance.m_EquipedArtifactsSlot[i]].gameObject.SetActive(true);
                    m_Artifact_IntroSlot[PlayerInfo.Instance.m_EquipedArtifactsSlot[i]].Set(item);

                    m_Artifact_IntroEmpty[PlayerInfo.Instance.m_EquipedArtifactsSlot[i]].SetActive(false);

                }
            }
            else
            {
                m_Artifact_IntroLock[i].SetActive(true);
                m_Artifact_IntroEmpty[i].SetActive(false);
            }
        }
    }
}

}

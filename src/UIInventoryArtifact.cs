/*
 * Builds the artifact inventory grid. Every artifact from ItemManager is sorted by grade and index
 * and placed in its own cloned slot, followed by empty slots up to the owned capacity and nine
 * locked slots beyond it. The grid is cleared and rebuilt on enable, on Refresh and after a
 * successful slot purchase, and cleared on disable. BuySlot confirms a price with the player, asks
 * PlayerInfo to buy more capacity, and rebuilds the grid from the capacity in the reply.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInventoryArtifact : MonoBehaviour {
	public static UIInventoryArtifact Instance;

	public GameObject m_SlotPrefab;
	public UILabel m_TitleLable;
	public UILabel m_PlayerBookCountLable;

	private UIGrid m_Grid;
	
	void Awake () {
		Instance = this;
		m_Grid = this.gameObject.GetComponentInChildren<UIGrid> ();
	}

	// Update is called once per frame
	void Update () {

	}

	void OnEnable () {	
        SetGridClear ();
		SetSkillInventoryList ();
	}

	void OnDisable () {
		SetGridClear ();
	}

	public void SetGridClear () {
		if (m_Grid.transform.childCount > 0) {
			for (int i = 0; i < m_Grid.transform.childCount; ++i) {
				// Destroy takes effect at the end of the frame, so childCount stays the same
				// during the loop and every child is visited. The old slots are still children
				// until then.
				Destroy (m_Grid.transform.GetChild (i).gameObject);
			}
		}
	}

    public GameObject GetTut_Obj()
    {
        GameObject go = m_Grid.transform.GetChild(0).gameObject;
        if (go != null)
        {
            return go;
        }
        return null;
    }

	public void SetSkillInventoryList () {
		m_PlayerBookCountLable.text = UI_SkillStore.Instance.m_PlayerBookCountLable.text;
		// The template is switched on only while cloning so the copies start active. It is
		// switched off again afterwards so the template itself stays hidden.
		m_SlotPrefab.SetActive (true);
		
        List<Item> AritifactList = AritifactSort();

        int iAllArtifacts = PlayerInfo.Instance.m_ArtifactInvenMax;
		for (int i = 0; i < iAllArtifacts + 9; ++i) { //보유 슬롯 + (2줄 + 잠김이1줄) 추가
			// Slots at index capacity and above are locked. For example, capacity 15 creates 24
			// slots, of which the last 9 are locked.
			CreateInvenSlot (i < AritifactList.Count ? AritifactList [i] : null, i > iAllArtifacts - 1 ? true : false);
		}
		m_SlotPrefab.SetActive (false);
		m_Grid.repositionNow = true;
		UIManager.Instance.UIGridResetPosition (m_Grid);
	}
	private void CreateInvenSlot (Item item, bool bLock) {
		GameObject prefab = Instantiate (m_SlotPrefab) as GameObject;
		prefab.transform.parent = m_Grid.transform;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		UISlot slot = prefab.GetComponent<UISlot> ();
		slot.Set (item);
		slot.SetLock (bLock, string.Empty);
	}

	public void BuySlot () {
		if (PlayerInfo.Instance.m_ArtifactInvenMax != 150) { //max 조건 150
			int Pric = 10;
			if (PlayerInfo.Instance.m_ArtifactInvenMax != 15) {
				// The price is 10 at capacity 15 and rises by 10 for every 9 slots above that. For
				// example, capacity 33 gives ((33-15)/9+1)*10 = 30. No purchase is offered at 150.
				Pric = ((PlayerInfo.Instance.m_ArtifactInvenMax - 15) / 9 + 1) * Pric;
			}

			string str = Locale.Get ("BuyArtifactInven", Pric);
			UIManager.PopupDialog.OpenTwoBtnPopup (str, (CheckOk) => {
				if (CheckOk) {
					UIManager.ShowWaitMessage (true, false);
					PlayerInfo.Instance.BuyTreasureInventory ((p, success) => {
						UIManager.ShowWaitMessage (false, false);
						if (success) {
							Debug.Log (Locale.Get("Extended 9 cell bar items")+"_"+1+"_"+Pric);
							AnalyticsManager.instace.Buy(Locale.Get("Extended 9 cell bar items"), 1, Pric);
							UIManager.Instance.OpenCompletePopUp (Locale.Get ("BuyOk"), true);
							SoundManager.Instance.SoundPlay ("Money_Get", -1);

							CustomNetwork.BUYTREASUREINVEN recvPacket = (CustomNetwork.BUYTREASUREINVEN) p;
							// Capacity is taken from the server reply rather than incremented
							// locally.
							PlayerInfo.Instance.m_ArtifactInvenMax = recvPacket.treasureInventory;
							UI_SkillStore.Instance.SetHaveCountLable ();
							m_PlayerBookCountLable.text = UI_SkillStore.Instance.m_PlayerBookCountLable.text;
							SetGridClear ();
							SetSkillInventoryList ();
						} else {
							UIManager.PopupDialog.OpenOneBtnPopup (p.LOCALIZED_ERROR_MESSAGE, (_CheckOk) => {
								if (_CheckOk) {

								}
							});
						}
					});
				}
			});
		}
		else {
			string tempString = Locale.Get ("BuyArtifactInvenMax");

			UIManager.PopupDialog.OpenOneBtnPopup (tempString, null);
		}
	}

	public void Refresh () {
		SetGridClear ();
		SetSkillInventoryList ();
	}



    public List<Item> AritifactSort()
    {
        List<Item> AritifactList = new List<Item>();

        foreach (Item item in ItemManager.m_Artifacts.Values)
        {
            AritifactList.Add(item);
        }

        AritifactList.Sort(
                delegate(Item item1, Item item2) {
                    // Grade S maps to 64, just below 'A' (65), so S sorts ahead of letter grades,
                    // which otherwise order by their first character. Ties order by the numeric
                    // index, and int.Parse throws if an index is not numeric.
                    int grade1 = item1.m_Info.grade == "S" ? 64 : (int)item1.m_Info.grade[0];
                    int grade2 = item2.m_Info.grade == "S" ? 64 : (int)item2.m_Info.grade[0];
                    if (grade1 == grade2)
                    {
                        int index1 = int.Parse(item1.m_Info.index);
                        int index2 = int.Parse(item2.m_Info.index);
                        if (index1 == index2) return 0;
                        return index1 > index2 ? 1 : -1;
                    }
                    return (grade1 > grade2) ? 1 : -1;
                }
            );

        return AritifactList;
    }

}

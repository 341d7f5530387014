/*
 * Loading screen that shows a random A-grade artifact with a nonzero gatchaRate in its slot. Awake
 * starts GetData, which waits until GameInfo is loaded and then builds the list. The first
 * OnEnable, which runs right after Awake, may come before that finishes, so the slot stays hidden
 * until data is ready.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UILoading : MonoBehaviour
{
	public	GameObject	m_InfoObj;
	public	GameObject	m_OnlyLoadingObj;
	public	UISlot		m_Slot;

	private bool					m_bDataReady = false;
	List<GameInfo.ItemInfo>	m_List = new List<GameInfo.ItemInfo>();

	void	Awake()
	{
		StartCoroutine(GetData());
	}

	// Update is called once per frame
	void	Update ()
	{
	}

	void	OnEnable()
	{
		if (m_bDataReady) {
			m_Slot.gameObject.SetActive(true);
			// Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1
			// can be picked.
			m_Slot.Set(m_List[UnityEngine.Random.Range(0, m_List.Count)]);
		} else {
			m_Slot.gameObject.SetActive(false);
		}
	}

	IEnumerator	GetData()
	{
	    // Polls once per fixed update until the game tables are loaded.
	    while( !GameInfo.IsLoaded )
	        yield return new WaitForFixedUpdate();

		foreach( string index in GameInfo.m_ArtifactList )
		{
			if (GameInfo.m_ItemTable[index].grade == "A" && GameInfo.m_ItemTable[index].gatchaRate != 0)
				m_List.Add(GameInfo.m_ItemTable[index]);
		}

		m_bDataReady = true;
	}
}

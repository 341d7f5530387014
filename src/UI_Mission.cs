/*
 * Fills one shared grid with either daily missions or achievements, depending on which of the two
 * toggles is checked, by cloning the inactive m_Item template and handing each clone's
 * UI_MissionInfo its data. Each list rebuild first clears the grid's children and then repositions
 * the grid. OnEnable gates everything on being online, and it rebuilds only on the second and
 * later enables. Achievements are sorted in place in GameInfo.m_AchievementTable, and one entry
 * per type is kept for display.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Mission : MonoBehaviour {
	
	public GameObject m_Item;
	public UIGrid m_Grid;
	public UIToggle m_MissionToggle;
	public UIToggle m_ToggleAchieve;
	public UILabel m_Mission_Title;
	public UILabel m_Achieve_Title;
	public GameObject m_MissionNewMark;
	public GameObject m_AchieveNewMark;
    
	/// <summary>
	/// Cleared on the first enable, so that enable only sets the titles and every later one
	/// rebuilds the lists.
	/// </summary>
	bool m_bFirst = true;

	void Start(){
		
	}
	
	void Update () {
		
	}
	
	void OnDisable() {

	}

	void OnEnable() {
		// When offline, the panel shows the offline popup and shuts itself before touching any
		// mission data.
		if(!PlayerInfo.Instance.IsOnLine)
		{
			UIManager.PopupDialog.ShowOfflinePopup();
			gameObject.SetActive(false);
			return;
		}

		if(m_bFirst)
		{
			m_bFirst = false;
			m_Mission_Title.text = Locale.Get("일일미션") + " (" + MissionManager.Instance.m_MissionList.Count + ")";
			m_Achieve_Title.text = Locale.Get("업적");
		}
		else
		{
			SetMissionList();
			SetAchieveList();
		}
		
	}
	
	public void SetGridClear(){
		
		if(m_Grid.transform.childCount > 0){
			// Unity's Destroy is deferred until the end of the frame, so childCount stays the same
			// while this loop runs and every child is visited.
			for( int i  = 0 ; i < m_Grid.transform.childCount ; i++){
				Destroy(m_Grid.transform.GetChild(i).gameObject);
			}
		}
	}
	
	public void SetMissionList(){

		// Both list methods are called on each enable, and only the one whose toggle is checked
		// rebuilds the grid.
		if(m_MissionToggle.isChecked)
		{
			SetGridClear();
			// The template is switched on so that its clones start active, and it is switched off
			// again after the loop.
			m_Item.SetActive(true);
			bool bSuccess = true;
			// Two passes over the mission list: the first adds missions whose m_bSuccess is true,
			// and the second adds the rest. Completed missions therefore come first.
			for(int i = 0 ; i < 2 ; i++)
			{
				for(int j = 0 ; j < MissionManager.Instance.m_MissionList.Count;j++)
				{
					if(MissionManager.Instance.m_MissionList[j].m_bSuccess == bSuccess)
					{
						GameObject insItem = Instantiate(m_Item) as GameObject;
						insItem.transform.parent = m_Grid.transform;
						insItem.transform.localPosition = Vector3.zero;
						insItem.transform.localScale = Vector3.one;
						UI_MissionInfo script = insItem.GetComponent<UI_MissionInfo>();
						script.Set(MissionManager.Instance.m_MissionList[j]);
					}
				}

				bSuccess = false;
			}

			m_Item.SetActive(false);

			m_Grid.repositionNow = true;
			UIManager.Instance.UIGridResetPosition(m_Grid);
			m_Mission_Title.text = Locale.Get("일일미션") + " (" + MissionManager.Instance.m_MissionList.Count + ")";
		}
	}

	public void SetAchieveList(){
		if(m_ToggleAchieve.isChecked)
		{
			SetGridClear();

			// Holds one achievement per type, keyed by type.
			Dictionary<string, GameInfo.AchievementInfo> dict = new Dictionary<string, GameInfo.AchievementInfo>();

			// Achievements that are not done sort first. Among those, the ones whose current
			// progress already reaches their step come first. Ties fall back to index order.
			System.Array.Sort(GameInfo.m_AchievementTable, Sorting);

			foreach(GameInfo.AchievementInfo a in GameInfo.m_AchievementTable)
			{
				// Entries with a null id are skipped entirely.
				if(a.id != null)
				{
					if(dict.ContainsKey(a.type))
					{
						// For each type, the kept achievement is replaced by a not-done one with a
						// lower step, or by a done one with a higher step. For example, a type
						// with done step 1 and not-done steps 2 and 3 is sorted as 2, 3, 1. Step 2
						// is added first, and neither 3 nor 1 replaces it.
						if((!a.bIsDone && dict[a.type].step > a.step) || (a.bIsDone && dict[a.type].step < a.step))
						{
							dict[a.type] = a;
						}
					}
					else
					{
						dict.Add(a.type, a);
					}
				}
			}

			m_Item.SetActive(true);
			foreach(GameInfo.AchievementInfo a in dict.Values)
			{
				GameObject insItem = Instantiate(m_Item) as GameObject;
				insItem.transform.parent = m_Grid.transform;
				insItem.transform.localPosition = Vector3.zero;
				insItem.transform.localScale = Vector3.one;
				UI_MissionInfo script = insItem.GetComponent<UI_MissionInfo>();
				script.Set(a);
			}
			m_Achieve_Title.text = Locale.Get("업적") + " (" + dict.Count + ")";

			m_Item.SetActive(false);
			
			m_Grid.repositionNow = true;
			UIManager.Instance.UIGridResetPosition(m_Grid);	

		}
	}

	int Sorting(GameInfo.AchievementInfo a, GameInfo.AchievementInfo b)
	{
		if(a == b)
		{
			return 0;
		}

		int[] compare = new int[3];
		compare[0] = (a.bIsDone ? 1 : -1).CompareTo(b.bIsDone ? 1 : -1);
		// A progress value that has reached the step maps to -1, so an achievement ready to claim
		// orders before one still in progress.
		compare[1] = ((AchieveManager.CheckAchievement(a, false) >= a.step) ? -1 : 1).CompareTo((AchieveManager.CheckAchievement(b, false) >= b.step) ? -1 : 1);
		compare[2] = a.index.CompareTo(b.index);

		// The first nonzero comparison decides the order, so bIsDone outranks readiness, and
		// readiness outranks index.
		foreach(int i in compare)
		{
			if(i == 0) continue;

			return i;
		}

		return 0;
	}
	
	public void SetMissionNewMarkVisible(bool visible)
	{
		m_MissionNewMark.SetActive(visible);
	}
	 
	public void SetAchieveNewMarkVisible(bool visible)
	{
		m_AchieveNewMark.SetActive(visible);
	}
}

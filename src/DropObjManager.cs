/*
 * Spawns and tracks falling obstacles near the hero. SetObjectArraylist builds the candidate
 * prefab set for the current map. Add then places pooled copies at random x positions around the
 * hero and skips spots too close to existing ones. Spawned objects and, for house styles, their
 * support children are kept in lists that IsDropObjDeath queries to decide whether a unit dies at
 * an obstacle, and that Clear_DropObj empties. SetObjectPosition sets shared spacing state for
 * each picked prefab, so it runs before each position check.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropObjManager : MonoBehaviour {
	public enum eType
	{
		None = 0,
		DropObj,
		House,
	}

	private eType m_Style = eType.None;

	public GameObject  m_DropObject_Shrub_Obj;
	
	private GameObject[] m_DropObject_CurMap;
	public GameObject[] m_DropObject_Ground_Public;
	public GameObject[] m_DropObject_Map1;
	public GameObject[] m_DropObject_Map2;
	public GameObject[] m_DropObject_Map3;
	public GameObject[] m_DropObject_Map4;
	public GameObject[] m_DropObject_Map5;
	public GameObject[] m_DropObject_Map6;
	public GameObject[] m_DropObject_Map7;

	/// <summary>
	/// Candidate prefabs for the current map, rebuilt by SetObjectArraylist; Add places nothing
	/// while it is empty.
	/// </summary>
	private List<GameObject> m_DropObject_Set = new List<GameObject>();
	private List<DropObject_List> m_DropObject_List = new List<DropObject_List>();
	private List<DropObject_HouseSupportList> m_DropObject_HouseSupportList = new List<DropObject_HouseSupportList>();

	public List<Unit> m_FreezDeathList = new List<Unit>();

	//谡 變熱
	private int iDir=0;
	
	//萃檣蕾
	private float m_num_min;
	private float m_num_max;

	//塭給檣蕾
	private float m_box_existing_min;
	private float m_box_existing_max;

	private float m_offsetX =0.0f;
	private float m_offsetX_Range=0.0f;
	private float m_offsetY;

	//だ蜚熱 寞秣 膠Щ塵
	private float m_LastDropOffSet=0f;


	//檜めお 蝸桂
	private float m_EffectScaleSize =0.0f;

	public static DropObjManager Instance;


	public List<DropObject_List> GetEffect_DropObj()
	{
		return m_DropObject_List;
	}

	public List<DropObject_HouseSupportList> GetEffect_DropObj_HouseSupport()
	{
		return m_DropObject_HouseSupportList;
	}

	// Use this for initialization
	void Start () {
		// Instance is assigned in Start rather than Awake, so it is null for code that runs before
		// this component starts.
		Instance = this;
	}

	/// <summary>
	/// Tries one spawn for each missing slot, from the current list size up to count. A slot whose
	/// random x falls too close to an existing object is skipped without a retry, so the list can
	/// end below count. Nothing happens in LightSwordRound and NunchakuRound.
	/// </summary>
	public void Add(int count, bool bSet = false)
	{
		if((GameMode.m_Mode != GameMode.eMode.LightSwordRound)&&(GameMode.m_Mode != GameMode.eMode.NunchakuRound)){
			int start = m_DropObject_List.Count;
			
			for(int i = start; i < count; i++) {
				
				if (m_DropObject_Set.Count > 0) {
					int ran = Random.Range(0, m_DropObject_Set.Count);
					
					SetObjectPosition(ran);
					
					Vector3 position = GameManager.Instance.m_Hero.Position;
					// Example: a DropObj prefab gives range 5.5, so with the hero at x=10 the
					// candidate x lies in [4.5, 15.5].
					m_offsetX = Random.Range(position.x - m_offsetX_Range, position.x + m_offsetX_Range);
					
					//쥬裝蝶(寥ぜ) 燴棟 嬪纂 渠珆
					bool bSpawn = true;
					if(m_DropObject_List.Count > 0){
						
						for(int j = 0; j < m_DropObject_List.Count; j++) {
							m_box_existing_min = m_DropObject_List[j].transform.position.x - m_LastDropOffSet;
							m_box_existing_max = m_DropObject_List[j].transform.position.x + m_LastDropOffSet;
							
							// Rejects a candidate strictly within m_LastDropOffSet of an existing
							// object. With offset 2 and an object at 8, x=9.5 is rejected and x=10
							// is not. The offset comes from the new candidate's type, not from the
							// existing object's.
							if( m_box_existing_min<m_offsetX && m_box_existing_max>m_offsetX ) {
								bSpawn = false;
								break;
							}
						}
					}
					
					if(bSpawn == true){
						SoundManager.Instance.SoundPlay("chain", -1);
						// For a single-object request the spawn is forced to x=0 and the first set
						// entry, after a spacing check that used the random candidate.
						// SetObjectPosition runs again so the style and spacing match entry 0.
						if(count == 1) {
							m_offsetX = 0f;
							ran = 0;
							SetObjectPosition(ran);
						}
						DropObject_List dropObject = Pool.Instantiate(m_DropObject_Set[ran], new Vector2(m_offsetX, 4f), Quaternion.identity).GetComponent<DropObject_List>();					
						
						m_DropObject_List.Add(dropObject);
						
						if(m_Style == eType.House) {
							DropObject_HouseSupportList[] childHouseList = dropObject.GetComponentsInChildren<DropObject_HouseSupportList>();
							foreach(var item in childHouseList)	{
								m_DropObject_HouseSupportList.Add(item);
							}
						}
					}
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {

	}
	/// <summary>
	/// Map index 0 to 6 selects one of the seven per-map arrays. With bpublic only element 0 is
	/// used, otherwise elements 1 onward, and the shared ground prefabs are appended in both cases.
	/// </summary>
	public void SetObjectArraylist(bool bpublic)
	{
		m_DropObject_CurMap = null;
		m_DropObject_Set.Clear();

		switch(BackgroundManager.Instance.m_MapNum)
		{
		case 0:		m_DropObject_CurMap = m_DropObject_Map1;		break;
		case 1:		m_DropObject_CurMap = m_DropObject_Map2;		break;
		case 2:		m_DropObject_CurMap = m_DropObject_Map3;		break;
		case 3:		m_DropObject_CurMap = m_DropObject_Map4;		break;
		case 4:		m_DropObject_CurMap = m_DropObject_Map5;		break;
		case 5:		m_DropObject_CurMap = m_DropObject_Map6;		break;
		case 6:		m_DropObject_CurMap = m_DropObject_Map7;		break;


		}
		//だ蜚 嶸盪
		if (bpublic) {
			m_DropObject_Set.Add(m_DropObject_CurMap[0]);
		}else {
			if(m_DropObject_CurMap.Length > 1) {
				for(int j = 1; j < m_DropObject_CurMap.Length;j++){
					m_DropObject_Set.Add(m_DropObject_CurMap[j]);
				}
			}
		}

		for(int i=0;i<m_DropObject_Ground_Public.Length;i++)
		{
			m_DropObject_Set.Add(m_DropObject_Ground_Public[i]);
		}

	}

	/// <summary>
	/// DropObj prefabs spawn within 5.5 of the hero with a spacing of 2; any other style uses a
	/// range of 10 and a spacing of 12.
	/// </summary>
	public void SetObjectPosition(int iRanNum)
	{
		if(m_DropObject_Set[iRanNum].GetComponent<DropObject_List>().m_Style == DropObject_List.eType.DropObj) {
			m_Style = eType.DropObj;
			m_offsetX_Range = 5.5f;
			m_LastDropOffSet = 2f;
		}else {
			m_Style = eType.House;
			m_offsetX_Range = 10f;
			m_LastDropOffSet = 12f;
		}
	}
	/// <summary>
	/// A unit counts as dying at an obstacle when its x is within 0.2 of one. IsType true checks
	/// only DropObj-style objects. False checks house supports that do not yet hold a pinned unit;
	/// on a hit it reparents the unit to that support and marks it, so each support takes one unit.
	/// </summary>
	public bool IsDropObjDeath(Transform trans, bool IsType)
	{
		bool IsRandomDeath = false;

		if(IsType == true) {
			for(int i =0; i < m_DropObject_List.Count; i++) {
				if(m_DropObject_List[i] != null && trans != null)
				{
					if(m_DropObject_List[i].GetComponent<DropObject_List>().m_Style == DropObject_List.eType.DropObj) {
						if(trans.position.x >= m_DropObject_List[i].transform.position.x - 0.2f) {
							if(trans.position.x <= m_DropObject_List[i].transform.position.x + 0.2f) {
								IsRandomDeath = true;
								i = m_DropObject_List.Count;
								break;
							}
						}
					}
				}
			}
		}else{
			for(int i =0; i < m_DropObject_HouseSupportList.Count; i++) {
				if(m_DropObject_HouseSupportList[i] != null && trans != null)
				{
					if(trans.position.x >= m_DropObject_HouseSupportList[i].transform.position.x - 0.2f) {
						if(trans.position.x <= m_DropObject_HouseSupportList[i].transform.position.x + 0.2f) {
							if(m_DropObject_HouseSupportList[i].PinDeath == false) {
								if(Random.Range(0,1) ==0 ){

									trans.parent = m_DropObject_HouseSupportList[i].transform;
									m_DropObject_HouseSupportList[i].PinDeath = true;
									i = m_DropObject_HouseSupportList.Count;
									IsRandomDeath = true;
									break;
								}
							}
						}
					}
				}
			}
		}
		return IsRandomDeath;
	}

	public GameObject SetShrub_Obj(Vector2 _v2)
	{
		return Pool.Instantiate(m_DropObject_Shrub_Obj, _v2, Quaternion.identity);
	}

	/// <summary>
	/// For each tracked object, detaches the first child Enemy found and calls DeathPin on it, then
	/// returns the object to the pool. Both lists and the frozen list are emptied afterwards.
	/// </summary>
	public void Clear_DropObj()
	{
		for(int i =0; i < m_DropObject_List.Count; i++) {
			DropObject_List dropObject = m_DropObject_List[i].GetComponent<DropObject_List>();

			Enemy[] enemies = dropObject.GetComponentsInChildren<Enemy>();
			for(int j =0; j < enemies.Length; j++) {
				if(enemies[j] != null) {
					enemies[j].transform.parent = null;
					enemies[j].DeathPin();
					break;
				}
			}
			dropObject.Destroy();
		}
		m_DropObject_List.Clear();
		m_DropObject_HouseSupportList.Clear();

		ClearFreezDeathList();
	}

	/// <summary>
	/// Makes each body dynamic and pushes it with a random force in the given ranges, applied at
	/// the world origin.
	/// </summary>
	public void Test_rigid(Rigidbody2D[] m_Arr_rigidbody, float RigidbodyX_Min, float RigidbodyX_Max, float RigidbodyY_Min, float RigidbodyY_Max)
	{
		for(int i = 0; i < m_Arr_rigidbody.Length; i++) {
			m_Arr_rigidbody[i].isKinematic = false;
			m_Arr_rigidbody[i].AddForceAtPosition(new Vector3(Random.Range(RigidbodyX_Min, RigidbodyX_Max), Random.Range(RigidbodyY_Min, RigidbodyY_Max), 0), Vector3.zero);
		}
	}

	public void SetFreezDeathList(Unit _unit)
	{
		m_FreezDeathList.Add(_unit);
	}

	/// <summary>
	/// Entries are cast to Enemy, so only Enemy units are expected here.
	/// </summary>
	public void ClearFreezDeathList()
	{
		if(m_FreezDeathList!=null && m_FreezDeathList.Count > 0) {
			for(int i=0; i <m_FreezDeathList.Count; i++) {
				(m_FreezDeathList[i] as Enemy).Frozen_destroy();
			}
		}
		m_FreezDeathList.Clear();
	}

	struct SpriteSortingOrder{
		public SpriteRenderer sprite;
		public int sortingOrder;
	}

	List<SpriteSortingOrder> objs = new List<SpriteSortingOrder>();
	/// <summary>
	/// true records every Character-layer sprite with sortingOrder 0 or above on tracked objects
	/// and drops it to -2; false restores the recorded values. Call true and false in pairs: a
	/// second true clears the record and skips sprites already at -2, so their original order is
	/// lost.
	/// </summary>
	public void SetupTheOne(bool setup) {
		if(setup) {
			objs.Clear ();
			foreach (DropObject_List dropo in m_DropObject_List) {
				SpriteRenderer[] spritesInChild = dropo.GetComponentsInChildren<SpriteRenderer>();
				foreach(var item in spritesInChild) {
					if(item.sortingLayerName =="Character" && item.sortingOrder > -1) {
						objs.Add (new SpriteSortingOrder{ sprite = item, sortingOrder = item.sortingOrder});
						item.sortingOrder = -2;
					}
				}
			}
		}else {
			foreach(var item in objs) {
				if(item.sprite != null) {
					item.sprite.sortingOrder = item.sortingOrder;
				}
			}
		}
	}
}

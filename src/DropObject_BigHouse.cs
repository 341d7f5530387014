/*
 * Runs a house obstacle built from a big house flanked by two small ones. It falls into place, its
 * chains rise away, and its four supports decide when parts collapse. Update polls every frame:
 * when both supports of a small house are gone, that side collapses and lowers m_BigHouseLife. At
 * zero the big house collapses and leaves the manager's list, and a flag guards each collapse so
 * it runs once.
 */
using UnityEngine;

public class DropObject_BigHouse : MonoBehaviour {
	private GameObject m_temp;
	public int m_BigHouseLife;
	public GameObject m_BigHouse;
	public GameObject m_SmallHouseLeft;
	public GameObject m_SmallHouseRight;

	public GameObject m_1_House_Roof;
	public GameObject m_1_House_Door;
	public GameObject m_2_House_Roof;
	public GameObject m_2_House_Door;
	public GameObject m_03_House_Wall;

	public GameObject m_01_House_Support;
	public GameObject m_02_House_Support;
	public GameObject m_03_House_Support;
	public GameObject m_04_House_Support;

	private DropObject_HouseSupportList Temp_obj;

	private bool IsHouseDestroy_Left = true;
	private bool IsHouseDestroy_Right = true;
	private bool IsHouseDestroy_Big = true;


	public GameObject[] m_ArrChain;
	private bool IsMove = true;
	private bool IsMoveChain = false;
	private float m_MoveDownSpeed = 10f;
	private float m_MoveUpSpeed = 5f;
	// Use this for initialization
	void Start () {
		SetCollider2D(false);
	}
	
	// Update is called once per frame
	void Update () {
		// Falls at 10 units per second until it passes y=0, then snaps to 0, plays the landing
		// effect, starts the chains and enables the support colliders that Start turned off during
		// the fall.
		if(IsMove) {
			float fPosY = transform.position.y - Time.deltaTime*m_MoveDownSpeed;
			transform.position = new Vector2(transform.position.x, fPosY);
			if(transform.position.y < 0f) {
				IsMove = false;
				transform.position = new Vector2(transform.position.x, 0f);

				EffectManager.Instance.SetEffectDropObj(new Vector2(transform.position.x, 0f), 3f);

				IsMoveChain = true;
				SetCollider2D(true);
			}
		}

		if(IsMoveChain) {
			for(int i = 0; i < m_ArrChain.Length; i++) {
				float fPosY = m_ArrChain[i].transform.position.y + (Time.deltaTime*m_MoveUpSpeed);
				m_ArrChain[i].transform.position = new Vector2(m_ArrChain[i].transform.position.x, fPosY);
			}
			// Only the last chain is tested, so the order of m_ArrChain matters. Chains rise at 5
			// units per second and are all hidden once that chain passes y=6.
			if(m_ArrChain[m_ArrChain.Length - 1].transform.position.y > 6f) {
				IsMoveChain = false;
				for(int i = 0; i < m_ArrChain.Length; i++) {
					m_ArrChain[i].SetActive(false);
				}
			}
		}

		// Support references read as null once those objects are destroyed.
		if(IsHouseDestroy_Left && m_01_House_Support == null && m_02_House_Support == null) {
			IsHouseDestroy_Left = false;
			SetDestroy_Left();
		}

		if(IsHouseDestroy_Right && m_03_House_Support == null && m_04_House_Support == null) {
			IsHouseDestroy_Right = false;
			SetDestroy_Right();
		}

		// Example: with m_BigHouseLife set to 2, the left and right collapses bring it to 0 and
		// the big house falls at the next check. The test is for exactly 0.
		if(IsHouseDestroy_Big && m_BigHouseLife == 0) {
			IsHouseDestroy_Big = false;
			SetDestroy_BigHouse();
		}
	}

	public void SetCollider2D(bool bSet)
	{
		m_01_House_Support.GetComponent<BoxCollider2D>().enabled = bSet;
		m_02_House_Support.GetComponent<BoxCollider2D>().enabled = bSet;
		m_03_House_Support.GetComponent<BoxCollider2D>().enabled = bSet;
		m_04_House_Support.GetComponent<BoxCollider2D>().enabled = bSet;
	}

	/// <summary>
	/// Removing the entry from DropObjManager's list stops spacing checks and Clear_DropObj from
	/// using it. The object itself is destroyed 3 seconds later, after the wall animation, and in
	/// SmashRound the collapse counts as a kill.
	/// </summary>
	public void SetDestroy_BigHouse()
	{
		EffectManager.Instance.SetEffectHousedestroy(new Vector2(m_03_House_Wall.transform.position.x,0f));

		DropObjManager.Instance.GetEffect_DropObj().Remove(m_BigHouse.GetComponent<DropObject_List>());

		Animator m_Animator = m_03_House_Wall.GetComponent<Animator>();
		m_Animator.SetTrigger("House_Wall");

		Destroy (m_BigHouse, 3f);

		//捏滲(眈啗) 賅萄橾 陽 鎰瑞 蝶纔鎰蝶
		if(GameMode.m_Mode == GameMode.eMode.SmashRound) {
			GameManager.Instance.AddKillCount();
		}
	}

	public void SetDestroy_Left()
	{
		EffectManager.Instance.SetEffectHousedestroy(new Vector2(m_SmallHouseLeft.transform.position.x - 3f,0.2f));

		Animator m_Animator  = m_1_House_Roof.GetComponent<Animator>();
		if(m_Animator != null) {
			m_Animator.SetTrigger("House_Fall");
		}
		m_Animator = m_1_House_Door.GetComponent<Animator>();
		if(m_Animator != null) {
			m_Animator.SetTrigger("House_Fall");
		}
		
		Destroy (m_SmallHouseLeft, 3f);
		m_BigHouseLife--;
	}

	public void SetDestroy_Right()
	{
		EffectManager.Instance.SetEffectHousedestroy(new Vector2(m_SmallHouseRight.transform.position.x - 3f,0.2f));

		Animator m_Animator  = m_2_House_Roof.GetComponent<Animator>();
		if(m_Animator != null) {
			m_Animator.SetTrigger("House_Fall");
		}
		m_Animator = m_2_House_Door.GetComponent<Animator>();
		if(m_Animator != null) {
			m_Animator.SetTrigger("House_Fall");
		}
		
		Destroy (m_SmallHouseRight, 3f);
		m_BigHouseLife--;
	}


}

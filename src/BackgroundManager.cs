/*
 * Scrolls a three-tile parallax background around the hero and swaps its artwork per map. Each
 * Update compares the hero's local x with the last frame's, and Screen_Move turns that difference
 * into offsets for the background, ground and foreground tile triples, wrapping each layer by one
 * map width so the three tiles keep covering the view. Map numbers 0 to 6 index the sprite arrays
 * and pick one of seven scene-object sets; Set_mapchange picks a map and starts the SetMapChange
 * coroutine that animates the swap. The class also drives a black fade overlay, the slow-dodge
 * dimming, the bonus backdrop and a two-part light-up effect.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour
{

	/// <summary>
	/// Set in Start; other managers reach the backgrounds through this field.
	/// </summary>
	public static BackgroundManager Instance;

	public int m_MapNum;

	/// <summary>
	/// Width of one tile in local units; tile spacing and every wrap below use it, so the sprites
	/// must be laid out at this width.
	/// </summary>
	public float m_fMapSize = 15.36f;
	/// <summary>
	/// Static scroll state, reset by Set_Background_Clear. The View_ values track where each layer
	/// sits inside its wrap window, while Back_X, Ground_X and Fore_X hold the offsets written to
	/// the tiles.
	/// </summary>
	public static float View_Background_X;
	public static float View_Ground_X;
	public static float View_Fore_X;
	public static float Ground_X;
	public static float Back_X;
	public static float Fore_X;
	/// <summary>
	/// Hero x from the previous and current frame; their difference is the scroll amount passed to
	/// Screen_Move.
	/// </summary>
	public static float Old_Hero_x;
	public static float New_Hero_x;
	public SpriteRenderer m_Backdrop; 
	Transform m_BackdropTransform;
	public Transform m_Backdrop_Set;
	public Transform m_Ground_Collider;
	public Transform m_Backdrop_RiverBase;
	public GameObject[] m_BackObjectMap1;
	public GameObject[] m_BackObjectMap2;
	public GameObject[] m_BackObjectMap3;
	public GameObject[] m_BackObjectMap4;
	public GameObject[] m_BackObjectMap5;
	public GameObject[] m_BackObjectMap6;
	public GameObject[] m_BackObjectMap7;

	//태엽그리기 이미지
	public SpriteRenderer[] m_BackdropMiddle;
	/// <summary>
	/// Each layer is laid out as three tiles at -m_fMapSize, 0 and +m_fMapSize; the sprite loops
	/// index m_Ground, m_Foreground and m_BackdropMiddle by m_Background's length, so those arrays
	/// must be at least as long.
	/// </summary>
	public SpriteRenderer[] m_Background;
	public SpriteRenderer[] m_Ground;
	public SpriteRenderer[] m_Foreground;
	public static SpriteRenderer temp_image_change;
	/// <summary>
	/// Per-map sprites, indexed by map number 0 to 6.
	/// </summary>
	public Sprite[] image_background;
	public Sprite[] image_foreground;
	public Sprite[] image_ground;
	public Sprite[] image_backdrop;
	public Sprite[] image_backdropmiddle;

	//체인지맵 관련
	public int iStart_MapNum;
	public int iChang_MapNum;


	public GameObject m_XrayBack;
	public SpriteRenderer m_BackBonus;
	public GameObject m_BackBonusBlack;
	public Sprite m_ImageLightSwordBack;
	public Sprite m_ImageNunchakuBack;

	/// <summary>
	/// Full-screen black overlay shared by the timed fade and the slow-dodge dimming.
	/// </summary>
	public SpriteRenderer m_FadeBlack;
	int m_iFadeDefaultsortingOrder;
	float m_fFadeMin;
	float m_fFadeMax;
	float m_fFadeTimeFactor;
	/// <summary>
	/// Fade progress from 0 to 1; m_fFadeTimeFactor is the inverse duration that advances it.
	/// </summary>
	float m_fFadeTime;
	float m_fFadeFactor;
	bool m_bIsFadeWorking;
	bool m_bFadeStay;

	public GameObject m_LightUpLeft;
	public GameObject m_LightUpRight;
	SpriteRenderer m_LightUpLeftRenderer;
	SpriteRenderer m_LightUpRightRenderer;
	/// <summary>
	/// Remaining distance the two light-up halves still have to travel apart.
	/// </summary>
	float m_fLightUpLength;

	public GameObject m_TheOne;


	public bool IsFade
	{
		// True while the overlay is shown with a visible alpha from the timed fade; slow-dodge
		// dimming does not update m_fFadeFactor.
		get { return m_FadeBlack.gameObject.activeSelf && m_fFadeFactor > 0f; }
	}

	public bool IsShowLightUpEffect
	{
		get { return m_LightUpLeft.activeSelf; }
	}

	// Use this for initialization
	void Start()
	{
		Instance = this;

		m_LightUpLeftRenderer = m_LightUpLeft.GetComponent<SpriteRenderer>();
		m_LightUpRightRenderer = m_LightUpRight.GetComponent<SpriteRenderer>();
		
		m_BackdropTransform = m_Backdrop.transform;
		m_iFadeDefaultsortingOrder = m_FadeBlack.sortingOrder;

		View_Background_X = 6.4f;
		View_Fore_X = 0.0f;
		View_Ground_X = 0.0f;

		// Seeding the previous x with the current one keeps the first Update from reading the
		// hero's start position as a scroll step. Without a GameManager it falls back to 0.
		Old_Hero_x = GameManager.Instance ? GameManager.Instance.m_Hero.ThisTransform.localPosition.x : 0.0f;

		SetBackground(UIManager.Instance ? UIManager.Instance.m_iBGMapNum : 0);

	}

	/// <summary>
	/// Applies the map's sprite to every layer at once and shows only that map's scene objects,
	/// with no animation; SetMapChange is the animated path.
	/// </summary>
	public void SetBackground(int m_MapNum)
	{
		this.m_MapNum = m_MapNum;
		//initial setting
		temp_image_change = m_Backdrop;
		temp_image_change.sprite = image_backdrop[m_MapNum];


		for (int i = 0; i < m_Background.Length; i++)
		{
			temp_image_change = m_Background[i];
			temp_image_change.sprite = image_background[m_MapNum];

			temp_image_change = m_Ground[i];
			temp_image_change.sprite = image_ground[m_MapNum];

			temp_image_change = m_Foreground[i];
			temp_image_change.sprite = image_foreground[m_MapNum];

			temp_image_change = m_BackdropMiddle[i];
			temp_image_change.sprite = image_backdropmiddle[m_MapNum];
		}

		SetBackGroundObject(m_MapNum, true);
	}

	public void ClearGroundObject()
	{
		GameObject[] m_BackObjectMap = null;

		// Walks every map index 0 to 6 so the objects of whichever map was shown before are
		// hidden.
		for (int i = 0; i < 7; i++)
		{			
			m_BackObjectMap = GetGroundObject(i);
			for (int j = 0; j < m_BackObjectMap.Length; j++)
			{
				m_BackObjectMap[j].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Maps a map number to its object set; the arrays are not used in their numbered order (map 0
	/// uses m_BackObjectMap4). Any number outside 0 to 6 returns null.
	/// </summary>
	public GameObject[] GetGroundObject(int m_MapNum)
	{
		GameObject[] m_BackObjectMap = null;

		switch (m_MapNum)
		{
			case 0: //밭
				m_BackObjectMap = m_BackObjectMap4;
				break;
			case 1: //항구
				m_BackObjectMap = m_BackObjectMap3;
				break;
			case 2: //숲
				m_BackObjectMap = m_BackObjectMap5;
				break;
			case 3: //산
				m_BackObjectMap = m_BackObjectMap7;
				break;
			case 4: //강
				m_BackObjectMap = m_BackObjectMap1;
				break;
			case 5: //폐허
				m_BackObjectMap = m_BackObjectMap2;
				break;
			case 6: //사막
				m_BackObjectMap = m_BackObjectMap6;
				break;									
		}

		return m_BackObjectMap;
	}

	public void SetBackGroundObject(int m_MapNum, bool IsActive)
	{
		// Hiding all sets first leaves at most one map's objects visible; with IsActive false
		// every set ends hidden.
		ClearGroundObject();
		GameObject[] m_BackObjectMap = null;		
		
		m_BackObjectMap = GetGroundObject(m_MapNum);

		for(int i = 0; i < m_BackObjectMap.Length; i++)
		{
			m_BackObjectMap[i].SetActive(IsActive);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// The slow-dodge pass runs after the timed fade and overwrites the overlay color while
		// slow dodge is on.
		UpdateFade();
		UpdateSlowDodgeFade();

		New_Hero_x = GameManager.Instance != null ? GameManager.Instance.m_Hero.ThisTransform.localPosition.x : 0.0f;

		// Screen_Move runs only on frames where the hero moved; Old_Hero_x is updated every frame
		// either way.
		if(New_Hero_x - Old_Hero_x != 0.0f)
		{
			Screen_Move(New_Hero_x - Old_Hero_x);
		}
		Old_Hero_x = New_Hero_x;

		if (BonusManager.IsSetup || BonusManager.IsActive)
		{
			if (BonusManager.IsActive)
			{
				// While the bonus is running its backdrop flickers to a random brightness between
				// 80 and 100 percent.
				m_BackBonus.color = Color.white * UnityEngine.Random.Range(0.8f, 1f);
			}
		}

		// 라이트 업
		if (m_fLightUpLength > 0f)
		{
			// Unscaled time keeps the light-up moving at 20 units per second during slow motion.
			// The step is clamped to what is left, so the halves travel exactly the length given
			// to SetLightUpEffect; e.g. length 3 at 60 fps moves 1/3 per frame and stops after 9
			// frames.
			float v = Time.unscaledDeltaTime * 20f;

			if (v > m_fLightUpLength) v = m_fLightUpLength;

			Vector3 pos = m_LightUpLeft.transform.position;
			pos.x -= v;
			m_LightUpLeft.transform.position = pos;

			pos = m_LightUpRight.transform.position;
			pos.x += v;
			m_LightUpRight.transform.position = pos;

			m_fLightUpLength -= v;

			// Each frame of travel leaves a ghost copy of both halves.
			EffectManager.Instance.CreateGhost(m_LightUpLeftRenderer);
			EffectManager.Instance.CreateGhost(m_LightUpRightRenderer);
		}
	}

	/// <summary>
	/// Puts the hero back at the origin and every layer at its starting layout, with the same View_
	/// values Start sets, so scrolling restarts from zero.
	/// </summary>
	public void Set_Background_Clear()
	{
		GameManager.Instance.m_Hero.ThisTransform.localPosition = new Vector2(0f, 0f);

		View_Background_X = 6.4f;
		View_Ground_X = 0.0f;
		View_Fore_X = 0.0f;
		Ground_X = 0.0f;
		Back_X = 0.0f;
		Fore_X = 0.0f;
		New_Hero_x = 0.0f;
		Old_Hero_x = 0.0f;

		iStart_MapNum = 0;
		iChang_MapNum = 0;

		m_Ground_Collider.localPosition = new Vector2(0f, m_Ground_Collider.localPosition.y);
		m_Backdrop_Set.localPosition = new Vector2(0f, m_Backdrop_Set.localPosition.y);
		m_Backdrop_RiverBase.localPosition = new Vector3(0f, m_Backdrop_RiverBase.localPosition.y, m_Backdrop_RiverBase.localPosition.z);
		m_BackdropTransform.localPosition = new Vector2(New_Hero_x, m_BackdropTransform.localPosition.y);
		m_Background[0].transform.localPosition = new Vector2(-m_fMapSize, m_Background[0].transform.localPosition.y);
		m_Background[1].transform.localPosition = new Vector2(0.0f, m_Background[1].transform.localPosition.y);
		m_Background[2].transform.localPosition = new Vector2(m_fMapSize, m_Background[2].transform.localPosition.y);	
		m_Foreground[0].transform.localPosition = new Vector3(-m_fMapSize, m_Foreground[0].transform.localPosition.y, m_Foreground[0].transform.localPosition.z);
		m_Foreground[1].transform.localPosition = new Vector3(0.0f, m_Foreground[1].transform.localPosition.y, m_Foreground[1].transform.localPosition.z);
		m_Foreground[2].transform.localPosition = new Vector3(m_fMapSize, m_Foreground[2].transform.localPosition.y, m_Foreground[2].transform.localPosition.z);
		m_Ground[0].transform.localPosition = new Vector3(-m_fMapSize, m_Ground[0].transform.localPosition.y, m_Ground[0].transform.localPosition.z);
		m_Ground[1].transform.localPosition = new Vector3(0.0f, m_Ground[1].transform.localPosition.y, m_Ground[1].transform.localPosition.z);
		m_Ground[2].transform.localPosition = new Vector3(m_fMapSize, m_Ground[2].transform.localPosition.y, m_Ground[2].transform.localPosition.z);

	}
	

	//맵체인지 초기 설정 /*true=배경체인지 false=거꾸로체인지*/
	public void Set_mapchange(bool bSet, bool bHouse)
	{
		// With bSet the loop draws from 0 to 6 until it differs from the current map; it ends
		// because six other values exist. The old map's objects are hidden now and the new ones
		// only when the coroutine finishes. Otherwise the map returns to the one held by UIManager
		// and its objects show at once.
		if (bSet)
		{
			while (true)
			{
				int iNewMapNum = UnityEngine.Random.Range(0, 7);

				if (iNewMapNum != m_MapNum)
				{
					SetBackGroundObject(m_MapNum, false);
					m_MapNum = iNewMapNum;

					break;
				}
			}
		}
		else
		{
			m_MapNum = UIManager.Instance.m_iBGMapNum;

			SetBackGroundObject(m_MapNum, true);
		}

		// With bHouse the drop objects are rebuilt: SmashRound adds 20, and modes other than the
		// defender and boss rounds add one turret.
		if (bHouse)
		{
			DropObjManager.Instance.SetObjectArraylist(GameMode.m_Mode != GameMode.eMode.SmashRound);

			if (GameMode.m_Mode == GameMode.eMode.SmashRound)
				DropObjManager.Instance.Add(20);
			else if(GameMode.m_Mode != GameMode.eMode.DefenderRound && GameMode.m_Mode != GameMode.eMode.BossRound_Raid && GameMode.m_Mode != GameMode.eMode.BossRound)
				DropObjManager.Instance.Add(1, true); 	// 포탑 생성
		}

		// The animation reads m_MapNum as it runs, so the map number must be set before this.
		StartCoroutine(SetMapChange());
	}

	/// <summary>
	/// hide true deactivates the background and foreground tiles; ground and backdrop stay visible.
	/// </summary>
	void Hide(bool hide)
	{
		foreach (SpriteRenderer image in m_Background)
		{
			image.gameObject.SetActive(hide == false);
		}
		foreach (SpriteRenderer image in m_Foreground)
		{
			image.gameObject.SetActive(hide == false);
		}
	}

	//맵체인지 효과 Event
	IEnumerator SetMapChange()
	{
		//하늘 땅 언덕 올라가기
		float m_AddMove = 0.2f;
		// Phase one: over 20 fixed-update steps the background and foreground sink 0.2 each, 4
		// units in total.
		for (int i = 0; i < 20; i++)
		{
			for (int m_Num = 0; m_Num < 3; m_Num++)
			{
				m_Background[m_Num].transform.localPosition = new Vector3(
					 m_Background[m_Num].transform.localPosition.x,
					 m_Background[m_Num].transform.localPosition.y - m_AddMove,
					 m_Background[m_Num].transform.localPosition.z);

				m_Foreground[m_Num].transform.localPosition = new Vector3(
											 m_Foreground[m_Num].transform.localPosition.x,
											 m_Foreground[m_Num].transform.localPosition.y - (m_AddMove),
											 m_Foreground[m_Num].transform.localPosition.z);
			}

			yield return new WaitForFixedUpdate();
		}

		//백드랍 사라지기
		m_AddMove = 0.04f;
		float m_color_a = 0f;
		// Phase two: the backdrop shrinks 0.04 per step on every axis, 0.8 in total, and its alpha
		// drops 0.05 per step from 1 down to 0.05, then is forced to 0 so the sprite is swapped
		// while invisible.
		for (int i = 0; i < 20f; i++)
		{
			//음표 부분
			m_BackdropTransform.localScale = new Vector3(m_BackdropTransform.localScale.x - m_AddMove,
					m_BackdropTransform.localScale.y - m_AddMove,
					m_BackdropTransform.localScale.z - m_AddMove);
			temp_image_change = m_Backdrop;
			temp_image_change.color = new Color(1f, 1f, 1f, (1f - m_color_a));

			yield return new WaitForFixedUpdate();

			m_color_a += 0.05f;
		}
		temp_image_change.color = new Color(1f, 1f, 1f, 0f);
		temp_image_change = m_Backdrop;
		temp_image_change.sprite = image_backdrop[m_MapNum];

		//이미지 바꾸기
		for (int i = 0; i < m_Background.Length; i++)
		{
			// Background, foreground and middle sprites change here while those layers are sunk;
			// the ground waits for the next phase.
			temp_image_change = m_Background[i];
			temp_image_change.sprite = image_background[m_MapNum];
			
			temp_image_change = m_Foreground[i];
			temp_image_change.sprite = image_foreground[m_MapNum];

			temp_image_change = m_BackdropMiddle[i];
			temp_image_change.sprite = image_backdropmiddle[m_MapNum];
		}


		m_AddMove = 0.04f;
		m_color_a = 0.2f;
		// Phase three reverses the shrink, 0.8 of scale back over 20 steps, with alpha rising from
		// 0.2 and then set to exactly 1.
		for (int i = 0; i < 20f; i++)
		{
			//음표 부분
			m_BackdropTransform.localScale = new Vector3(m_BackdropTransform.localScale.x + m_AddMove,
					m_BackdropTransform.localScale.y + m_AddMove,
					m_BackdropTransform.localScale.z + m_AddMove);
			temp_image_change = m_Backdrop;
			temp_image_change.color = new Color(1f, 1f, 1f, m_color_a);

			yield return new WaitForFixedUpdate();
			m_color_a += 0.05f;
		}
		temp_image_change.color = new Color(1f, 1f, 1f, 1f);

		//하늘 땅 언덕 내려가기
		m_AddMove = 0.2f;
		// Phase four raises background and foreground by the same 4 units. The ground dips 0.1 per
		// step for ten steps and rises 0.1 for ten, a net move of zero, and its sprite swaps at
		// step 10 when it is lowest.
		for (int i = 0; i < 20; i++)
		{
			for (int m_Num = 0; m_Num < 3; m_Num++)
			{
				m_Background[m_Num].transform.localPosition = new Vector3(
					 m_Background[m_Num].transform.localPosition.x,
					 m_Background[m_Num].transform.localPosition.y + m_AddMove,
					 m_Background[m_Num].transform.localPosition.z);

				m_Foreground[m_Num].transform.localPosition = new Vector3(
											 m_Foreground[m_Num].transform.localPosition.x,
											 m_Foreground[m_Num].transform.localPosition.y + (m_AddMove),
											 m_Foreground[m_Num].transform.localPosition.z);

				if (i == 10)
				{
					for (int z = 0; z < m_Background.Length; z++)
					{
						temp_image_change = m_Ground[z];
						temp_image_change.sprite = image_ground[m_MapNum];
					}
				}

				if (i < 10)
				{
					m_Ground[m_Num].transform.localPosition = new Vector3(
												 m_Ground[m_Num].transform.localPosition.x,
												 m_Ground[m_Num].transform.localPosition.y - (0.1f),
												 m_Ground[m_Num].transform.localPosition.z);
				}
				else
				{
					m_Ground[m_Num].transform.localPosition = new Vector3(
												 m_Ground[m_Num].transform.localPosition.x,
												 m_Ground[m_Num].transform.localPosition.y + (0.1f),
												 m_Ground[m_Num].transform.localPosition.z);
				}
			}

			yield return new WaitForFixedUpdate();
		}

		// The new map's objects appear only after every animation phase.
		SetBackGroundObject(m_MapNum, true);
	}


	/* 스크린 이동 및 포어그라운드 로직 */
	void Screen_Move(float move)
	{
		//각 배경 무빙
		Back_X += (move / 2.0f);
		// The background moves half the hero's step for parallax; e.g. a move of 2 adds 1 to
		// Back_X and takes 1 from View_Background_X. Once the view value leaves the window from
		// -m_fMapSize/2 to 1.5 m_fMapSize, both shift by one tile, so the tile triple jumps back
		// under the camera.
		View_Background_X -= (move / 2.0f);
		if (View_Background_X >= m_fMapSize + (m_fMapSize / 2.0f))
		{
			View_Background_X -= m_fMapSize;
			Back_X -= m_fMapSize;
		}
		if (View_Background_X <= -(m_fMapSize / 2.0f))
		{
			View_Background_X += m_fMapSize;
			Back_X += m_fMapSize;
		}
		//각 지면 무빙
		Ground_X += move;
		// The ground tiles stay put while the hero walks over them; after a full tile of travel
		// View_Ground_X shifts by m_fMapSize and Move_Ground relays the triple. E.g. with 15.36
		// per tile, walking right 15.36 puts the tiles at 0, 15.36 and 30.72.
		if (Ground_X >= m_fMapSize)
		{
			Ground_X -= m_fMapSize;
			View_Ground_X += m_fMapSize;
			Move_Ground();
		}
		if (Ground_X <= -m_fMapSize)
		{
			Ground_X += m_fMapSize;
			View_Ground_X -= m_fMapSize;
			Move_Ground();
		}

		//각 전경 무빙
		Fore_X -= move;
		// The foreground offset runs against the hero's movement; when View_Fore_X passes half a
		// tile either way, Fore_X jumps by a whole tile.
		View_Fore_X += move;
		if (View_Fore_X >= m_fMapSize / 2.0f)
		{
			View_Fore_X -= (m_fMapSize / 2.0f);
			Fore_X += m_fMapSize;
		}
		if (View_Fore_X <= -(m_fMapSize / 2.0f))
		{
			View_Fore_X += (m_fMapSize / 2.0f);
			Fore_X -= m_fMapSize;
		}


		// Collider, backdrop set, river base and backdrop follow the hero's x so they never scroll
		// away.
		m_Ground_Collider.localPosition = new Vector2(New_Hero_x, m_Ground_Collider.localPosition.y);
		m_Backdrop_Set.localPosition = new Vector2(New_Hero_x, m_Backdrop_Set.localPosition.y);
		m_Backdrop_RiverBase.localPosition = new Vector3(New_Hero_x, m_Backdrop_RiverBase.localPosition.y, m_Backdrop_RiverBase.localPosition.z);
		m_BackdropTransform.localPosition = new Vector2(New_Hero_x, m_BackdropTransform.localPosition.y);
		// Tiles sit one map width apart around each layer's offset.
		m_Background[0].transform.localPosition = new Vector2(Back_X - m_fMapSize, m_Background[0].transform.localPosition.y);
		m_Background[1].transform.localPosition = new Vector2(Back_X, m_Background[1].transform.localPosition.y);
		m_Background[2].transform.localPosition = new Vector2(Back_X + m_fMapSize, m_Background[2].transform.localPosition.y);
		m_Foreground[0].transform.localPosition = new Vector3(Fore_X - m_fMapSize, m_Foreground[0].transform.localPosition.y, m_Foreground[0].transform.localPosition.z);
		m_Foreground[1].transform.localPosition = new Vector3(Fore_X, m_Foreground[1].transform.localPosition.y, m_Foreground[1].transform.localPosition.z);
		m_Foreground[2].transform.localPosition = new Vector3(Fore_X + m_fMapSize, m_Foreground[2].transform.localPosition.y, m_Foreground[2].transform.localPosition.z);
	}


	/// <summary>
	/// Called only when Ground_X wraps, so the ground tiles move in whole-tile jumps.
	/// </summary>
	void Move_Ground()
	{
		m_Ground[0].transform.localPosition = new Vector3(View_Ground_X - m_fMapSize, m_Ground[0].transform.localPosition.y, m_Ground[0].transform.localPosition.z);
		m_Ground[1].transform.localPosition = new Vector3(View_Ground_X, m_Ground[1].transform.localPosition.y, m_Ground[1].transform.localPosition.z);
		m_Ground[2].transform.localPosition = new Vector3(View_Ground_X + m_fMapSize, m_Ground[2].transform.localPosition.y, m_Ground[2].transform.localPosition.z);
	}

	public void SetXrayBackGround(bool IsSet)
	{
		m_XrayBack.SetActive(IsSet);
	}

	public void SetBonusBackGround(bool bActive)
	{
		m_BackBonus.gameObject.SetActive(bActive);
		m_BackBonusBlack.SetActive(bActive);

		if(bActive)
		{
			// The bonus backdrop matches BonusManager's current weapon type.
			m_BackBonus.sprite = BonusManager.Instance.m_BonusType == Weapon.eWeaponType.LightSword ? m_ImageLightSwordBack : m_ImageNunchakuBack;
		}       

		// Leaving the bonus brings the layers back; in survival mode, with the hero alive, it also
		// starts a change to a random new map.
		if (!bActive)
		{
			Hide(false);
			
			if (GameMode.IsSuvival && GameManager.Instance.m_Hero.IsDeath == false)
			{
				Instance.Set_mapchange(GameMode.IsSuvival, false);
			}
		}
		else
		{
			Hide(true);
		}
	}

	public void SetFadeBlack(float fStart, float fEnd, float fTime, bool bStay = false)
	{
		m_bIsFadeWorking = true;
		m_fFadeTime = 0f;
		m_fFadeMin = fStart;
		m_fFadeMax = fEnd;
		// A zero duration uses a factor of 100000 so the fade ends on the next frame instead of
		// dividing by zero. E.g. SetFadeBlack(0, 1, 2) reaches alpha 0.5 after one second.
		m_fFadeTimeFactor = fTime != 0f ? 1f / fTime : 100000f;
		m_bFadeStay = bStay;

		// Color is reset to opaque black; UpdateFade then overwrites its alpha each frame.
		m_FadeBlack.color = Color.black;
	}

	void UpdateFade()
	{
		if(m_bIsFadeWorking)
		{
			if (!m_FadeBlack.gameObject.activeSelf) m_FadeBlack.gameObject.SetActive(true);

			// Scaled deltaTime, so changes to the time scale change the fade speed.
			m_fFadeTime += Time.deltaTime * m_fFadeTimeFactor;

			// At the end the progress is clamped to 1 so the final alpha equals fEnd exactly;
			// without bStay the overlay is also turned off.
			if(m_fFadeTime > 1f)
			{
				m_bIsFadeWorking = false;
				m_fFadeTime = 1f;

				if (!m_bFadeStay)
				{
					m_FadeBlack.gameObject.SetActive(false);
				}
			}

			m_fFadeFactor = Mathf.Lerp(m_fFadeMin, m_fFadeMax, m_fFadeTime);

			Color c = m_FadeBlack.color;
			c.a = m_fFadeFactor;
			m_FadeBlack.color = c;
		}
	}

	void UpdateSlowDodgeFade()
	{
		if(TimeScaleManager.Instance.IsSlowDodge)
		{
			if (!m_FadeBlack.gameObject.activeSelf) m_FadeBlack.gameObject.SetActive(true);

			Color c = m_FadeBlack.color;

			float t = TimeScaleManager.Instance.SlowDodgeTime;

			// Dimming ramps to half alpha over the first 10/60 second of slow dodge: t times 6
			// reaches 1 at t = 1/6. E.g. t = 0.05 gives alpha 0.15. Multiplying Color.black scales
			// alpha too, so the overlay is half-transparent black.
			if (t > 10f / 60f)
			{
				c = Color.black * 0.5f;
			}
			else
			{
				c = Color.black * Mathf.Lerp(0f, 0.5f, t * 6f);
			}

			m_FadeBlack.color = c;
		}
	}

	/// <summary>
	/// Showing resets both halves to local x 0 and sets how far Update spreads them; hiding zeroes
	/// the remaining length so movement stops.
	/// </summary>
	public void SetLightUpEffect(bool bShow, float fLength = 0f)
	{
		if(bShow)
		{
			Vector3 pos = m_LightUpLeft.transform.localPosition;
			pos.x = 0f;
			m_LightUpLeft.transform.localPosition = pos;

			pos = m_LightUpRight.transform.localPosition;
			pos.x = 0f;
			m_LightUpRight.transform.localPosition = pos;
		}

		m_fLightUpLength = bShow ? fLength : 0f;

		m_LightUpLeft.SetActive(bShow);
		m_LightUpRight.SetActive(bShow);
	}

	public void SetTheOne(bool bSet)
	{
		m_TheOne.SetActive(bSet);
	}
}

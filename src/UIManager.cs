/*
 * Singleton MonoBehaviour that drives the lobby and in-game UI: it holds the popup and panel
 * references, switches between lobby and in-game views, starts stage or survival runs through
 * GameManager, and routes the Escape key and app pause. Start begins an additive scene load whose
 * coroutine sets m_SceneLoad; CheckForGameStart and the login callback wait on that flag before
 * hiding the wait popup and replaying queued offline packets. Start then takes one of three paths:
 * guest goes straight to the survival store and game start, a logged-in player sees the lobby and
 * notice, and anyone else is logged in once player data has loaded. OpenShop stores a survival
 * flag and map index that StageStart, RetryStageStart and NextStageStart reuse. GameEnd leads to
 * SetUIobj("EndGame"), which either fetches the server result for the result panel or calls
 * Result_OK to restore the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using PathologicalGames;

public class UIManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake; the static popup accessors below read it without a null check, so they work
	/// only after this component's Awake has run.
	/// </summary>
	public static UIManager Instance;

	public enum eStoreType
	{
		Stage,
		Survival

	}

	#region public Component
	//PopUp
	public bool m_bProgressValueFlag_TheOne = false;
	public UI_Popup m_Popup;
	public UI_Popup m_EXIT_Popup;
	public UI_Popup m_PopupRevival;
	public UIItemInfo m_ItemPopup;
	public UIUserDetailInfo m_UserPopup;
	public UIAttendCheck m_AttendCheck;
	public UI_Mission m_Mission;
	public UICashShop m_CashStore;
	public UI_SkillStore m_SkillStore;
	public UILoading m_WaitPopup;
	public UI_TotalRank m_TotalRank;

	//UIObj
	public GameObject m_UIRoot;
	public GameObject m_Lobby_BG;
	public GameObject m_Lobby;
	public GameObject m_Lobby_Menu;
	public GameObject m_Lobby_GameStore;
	public GameObject m_Lobby_Ranking;
	public GameObject m_Lobby_CharSkillTrea;
	public GameObject m_Lobby_WorldMap;
	public GameObject m_UIResult;
	public GameObject m_UISkillStore;
	public GameObject m_UIPresent;
	public GameObject m_Levelup_Popup;
	public GameObject m_ItemInfoPopup;
	public GameObject m_Complete;
	public GameObject m_BM_Enchant_Popup;
	public GameObject m_UIStartBtn;
	
	//Pause
	public UI_InGame_Pause m_InGame_Pause;
	//EnemySprit
	public GameObject m_EnemyPanelPrefab;
	public Transform m_EnemyPanelRoot;

	public GameObject m_InGameUI;
	public GameObject m_InGame_HUD;
	public GameObject m_bannerAd;

	public GameObject m_SpecialPopup;
	public GameObject m_DailyEventPopup;
	public GameObject m_UIImageNotice;

	public GameObject m_Lobby_Friend;
	public GameObject m_Lobby_Stance;
	public eStoreType m_StoreType;
	#endregion

	/// <summary>
	/// Returns null when no GameManager exists, which lets ShowInGameUI skip the hero reset.
	/// </summary>
	public Hero m_Hero {
		get { return GameManager.Instance == null ? null : GameManager.Instance.m_Hero; }
    }

	public bool m_SceneLoad = false;

	public static UI_Popup PopupDialog{
		get { return Instance.m_Popup; }
	}
	
	public static UI_Popup PopupRevival{
		get { return Instance.m_PopupRevival; }
	}

	public static UI_Popup EXIT_Popup{
		get { return Instance.m_EXIT_Popup; }
	}
	
	public static UIItemInfo PopupItemInfo{
		get { return Instance.m_ItemPopup; }
	}

	public static UIUserDetailInfo PopupUserInfo{
		get { return Instance.m_UserPopup; }
	}

	/// <summary>
	/// Does nothing before Instance exists. bShowItem decides which of the two child objects is
	/// shown, and exactly one of them is active after each call.
	/// </summary>
	public static void ShowWaitMessage(bool bShow, bool bShowItem = false)
	{
        if (UIManager.Instance != null)
        {
            UIManager.Instance.m_WaitPopup.gameObject.SetActive(bShow);
            Instance.m_WaitPopup.m_InfoObj.SetActive(bShowItem);
            Instance.m_WaitPopup.m_OnlyLoadingObj.SetActive(!bShowItem);
        }
	}

	bool m_StartBar;
	bool m_bProgressValueFlag_OverKill = false;
	bool m_bMapStart = false;
	public int m_iMapStart = 0;
	public int m_iBGMapNum = 0;
	public GameObject m_reporter;
	public List<SpawnPool> spawns = new List<SpawnPool>();
	/// <summary>
	/// Counts only non-survival runs, incremented at the end of GameStart, and feeds the stage
	/// branch of shouldShowInterstitialAd.
	/// </summary>
	int stagePlayCount = 0;
	
	/// <summary>
	/// True only when every pool reports Initialise; an empty list also yields true.
	/// </summary>
	public bool initilizePoolManager
	{
		get {
			foreach (SpawnPool sp in spawns)
			{
				if( !sp.Initialise )
					return false;
			}
			
			return true;
		}
	}

	/// <summary>
	/// Instance is assigned here, before any Start runs, so other components can reach the manager
	/// from their own Start.
	/// </summary>
	void Awake() {
		Instance = this;

		if(!PlayerInfo.Instance.isAdFree)
			PreloadAd();

		m_reporter.SetActive(false);
	}

	/// <summary>
	/// Shows the wait popup with item info, waits two seconds, then loads the game scene additively
	/// at low background priority. Offline packets are replayed here only if login has already
	/// finished; otherwise the login callback in HideUIUntilLoadingCompleted does it once it sees
	/// m_SceneLoad.
	/// </summary>
	IEnumerator LoadLevel () {
        ShowWaitMessage(true, true);
		yield return new WaitForSeconds(2.0f);
		Application.backgroundLoadingPriority = ThreadPriority.Low;
        AsyncOperation async = Application.LoadLevelAdditiveAsync("GameScene01_test2");
        async.priority = 100;
        yield return async;

		if( PlayerInfo.Instance.m_bIsLogined )
        {
            ShowWaitMessage(false);

            StartCoroutine(ProcessOfflinePacket());
		}
		m_SceneLoad = true;
	}

    void Start() {
		StartCoroutine(LoadLevel());
		// The inventory is created before the branch so every path below has it.
		ItemManager.CreateInven();

        Application.targetFrameRate = 60;

		// A guest loads config and game info locally and goes straight to the survival store;
		// CheckForGameStart then waits for the scene load before starting.
		if( PlayerInfo.Instance.IsGuest )
		{
			Config.Load();
			GameInfo.Load();

			SetStoreType_Survival();
			UI_GameStart3();
        }
		else if( PlayerInfo.Instance.m_bIsLogined )
		{
			SetUIStart();
			SetNoticePopup();
        }
        else {
			// Neither guest nor logged in: show the lobby behind the wait popup and log in once
			// player data has loaded.
			StartCoroutine(HideUIUntilLoadingCompleted());
		}

		m_TotalRank.UpdateLeaderboardRankAll();
	}

	/// <summary>
	/// With the tutorial done, Escape pauses an ongoing game. In the lobby it closes the topmost
	/// Esc unit and exits only when none was open and the lobby is visible. During the tutorial it
	/// only closes the topmost Esc unit.
	/// </summary>
	void Update() {
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if( TutorialUICustom.Instance.IsDone())
			{
				if( GameManager.Instance.m_IsGameStart )
				{
					Pause_Game();
				}else{
					//Escape버튼으로 종료하기
					if(!UIEscUnitUse() && m_Lobby.activeInHierarchy)
						Exit_Game();
				}
			}else {
				UIEscUnitUse();
			}
		}

		AchieveManager.SendAchieveProgress(); //update
	}

	/// <summary>
	/// The last entry in ListEscControll is treated as the topmost; its Use is called. Returns
	/// whether any entry existed.
	/// </summary>
	bool UIEscUnitUse()
	{
		if(UIEscUnit.ListEscControll.Count > 0)
		{
			UIEscUnit.ListEscControll[UIEscUnit.ListEscControll.Count - 1].Use();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Going to background mid-game (outside a tutorial stage) opens the pause menu. On resume, if
	/// a leaderboard or achievements screen was opened, it starts a short check for a platform
	/// sign-out.
	/// </summary>
	void OnApplicationPause(bool bPause) 
	{
		if( bPause )
		{
			if( GameManager.Instance != null &&  GameManager.Instance.m_IsGameStart && !TutorialUICustom.Instance.m_bInGameStage)
				Pause_Game();
		}else
		{
			if( m_bCheckSocialSignOut )
			{
				m_bCheckSocialSignOut = false;
				m_fCheckSignOutTime = 0;
				StartCoroutine(CheckGoogleSignOut());
			}
		}
	}

	float m_fCheckSignOutTime = 0;
	/// <summary>
	/// Polls each fixed update for about one second of unscaled time. If the platform's local user
	/// is no longer authenticated, it resets player and achievement state and returns to the splash
	/// scene.
	/// </summary>
	IEnumerator CheckGoogleSignOut()
	{
		while(m_fCheckSignOutTime < 1)
		{
			yield return new WaitForFixedUpdate();
			m_fCheckSignOutTime += Time.unscaledDeltaTime;
			
			if(!Social.localUser.authenticated)
			{
				PlayerInfo.Instance.Reset();
				AchieveManager.Reset();
				Application.LoadLevel("SplashScene01");
				break;
			}
		}
		
		m_fCheckSignOutTime = 0;
	}

	/// <summary>
	/// Polls every fixed update until player data is loaded, then issues one login with the stored
	/// credentials and leaves the loop; the result arrives later in the callback.
	/// </summary>
	IEnumerator HideUIUntilLoadingCompleted() {
		Config.Load();
		GameInfo.Load();

        ShowWaitMessage(true, true);
		SetUIStart();

		while(true) {
			if( PlayerInfo.Instance.IsDataLoaded() )  
			{
				PlayerInfo.Instance.Login(PlayerInfo.Instance.m_LoginID, PlayerInfo.Instance.m_LoginPW, delegate(HttpNetwork.Packet p, bool success) { 
					if( success )
					{
						SkillManager.Load();

						//로그인 Manager
						if(m_SceneLoad)
						{
                            UIManager.ShowWaitMessage(false);
							StartCoroutine(ProcessOfflinePacket());
						}
						
						SetNoticePopup();
					}
					else {
						// A failed login returns to the splash scene.
						Application.LoadLevel("SplashScene01");
					}
				});
				break;
			}
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Acts as a toggle. If the pause panel is already shown, the topmost Esc unit is closed;
	/// otherwise the panel opens, the pause flag freezes time and the splat effect ends.
	/// </summary>
	public void Pause_Game() {
		if( TutorialUICustom.Instance.IsDone())
		{
	        if (m_InGame_Pause.gameObject.activeInHierarchy) // 이미 띄워진 창이 있다면 닫는다
			{
				//최상단 UI닫기
				UIEscUnitUse();
			}else{
				m_InGame_Pause.Show();

				//게임멈춤으로 TimeScale적용!!
				TimeScaleManager.Instance.IsGamePause = true;
				UIEffect.Instance.EndSplat();
			}
		}
	}

	public void Exit_Game() {
		IABManager.Instance.ExitGame();
	}

	/// <summary>
	/// Reverses Pause_Game by hiding the panel and clearing the pause flag.
	/// </summary>
	public void Continue_Game() {
		m_InGame_Pause.gameObject.SetActive(false);

		//게임멈춤 해제!!
		TimeScaleManager.Instance.IsGamePause = false;
	}

	public void Quit_Game() {
		m_Hero.RestoreFriendCharacter();
		m_InGame_Pause.gameObject.SetActive(false);
		// GameQuit is set before GameEnd; when SetUIobj's EndGame branch reads it set, it skips
		// the server result and calls Result_OK.
		GameManager.Instance.GameQuit = true; //강제 그만두기
		GameManager.Instance.GameEnd(false); //게임 끝내기. 패배시 FaileDownAction
		Open_BM_Enchant_Popup(false);
	}

	public void PreloadAd()
	{

	}

	public void DestroyBannerAd(bool ifNotLoaded)
	{

	}

	/// <summary>
	/// Restores the lobby and hides the in-game UI, then picks one branch: the first tutorial step,
	/// the stance or in-game tutorial end, the survival tutorial, or normal play. In normal play
	/// the world map shows only for stage mode, survival reopens its store, and a stage loss opens
	/// the enchant popup.
	/// </summary>
	public void Result_OK() {
		EffectManager.Instance.ClearModeEffect();
		m_Lobby_BG.SetActive(true);
		m_Lobby.SetActive(true);

		ShowInGameUI(false);
		m_Lobby_Menu.SetActive(true);
		m_Lobby_CharSkillTrea.SetActive(true);

		m_UIResult.SetActive(false);
		m_UIStartBtn.SetActive(true);

		if( PlayerInfo.Instance.m_TutorialState < 2 && TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.TutorialStart )
		{
			m_Lobby_WorldMap.SetActive(false);
			TutorialUICustom.Instance.NextStep();
		}else{
			if( PlayerInfo.Instance.m_TutorialState < 2 && (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.StanceEnd ||
			   												TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.InGameEnd))
			{
				m_Lobby_WorldMap.SetActive(false);
				TutorialUICustom.Instance.StanceNextStep();
			}else{
				//생존모드 튜토리얼
				if(TutorialUICustom.Instance.m_bSuvival && TutorialUICustom.Instance.m_SuvivalStepType >= TutorialUICustom.eSuvivalStepType.StartSuvival)
				{
					m_StoreType = eStoreType.Survival;
					m_Lobby_GameStore.SetActive(true);
					TutorialUICustom.Instance.SuvivalNextStep();

				}else{
					
					m_Lobby_WorldMap.SetActive(!GameMode.IsSuvival);
					
					if( GameMode.IsSuvival )
					{
						SetStoreType_Survival();
					}
					
					if (GameManager.Instance.GameWin == false && GameMode.IsSuvival == false) { // 패배시
						Open_BM_Enchant_Popup(true);
					}
				}
			}
		}
		UI_OPMainLobby_Character.Instance.SendCheckCountInfo();
	}

	// 생존모드시 인터스티셜 AD를 띄울 것인가?
	public bool shouldShowInterstitialAd
	{
		get
		{
			// 킬 갯수가 설정한 킬 갯수보다 크거나 같으면 띄운다
			return (GameMode.IsSuvival && GameManager.Instance.TotalKillCount >= Config.Instance.survivalKillCountForAd) ||
				   // 클리어 || 설정한 횟수 이상 클리어 했으면 띄운다
				   (!GameMode.IsSuvival && stagePlayCount % Config.Instance.stageCountForAd == 0);
		}
	}

	public void SetUIStart() {
		m_Lobby_BG.SetActive(true);
		m_Lobby.SetActive(true);
		m_Lobby_Menu.SetActive(true);

		ShowInGameUI(false);
	}

	// 1 어텐스 체크 띄우기기
	public void SetAttendCheck()
	{
		if( !CheckAttend() )
		{
			SetImageNoticePopup();
		}
	}

	// 1-2 어텐스 체크 조건
	public bool CheckAttend()
	{
		// Shown only when there is an attendance count and the notice has not yet been shown.
		if( PlayerInfo.Instance.m_AttendCount > 0 && !PlayerInfo.Instance.m_bShowNotice )
		{
			m_AttendCheck.Show(PlayerInfo.Instance.m_AttendCount, PlayerInfo.Instance.m_AttendRemainDays);
			return true;
		}
		
		return false;
	}

	// 2 공지 메인로비 이미지 띄우기
	public void SetNoticePopup()
	{
		// The notice appears only once the tutorial state is past 1.
		if(PlayerInfo.Instance.m_TutorialState > 1)
			UIMainLobbyBG.Instance.ShowNotice();
	}
	
	// 3 (현재는 스페셜팝업 이벤트없음)
	public void SetImageNoticePopup()
	{
		if( !string.IsNullOrEmpty(PlayerInfo.Instance.m_NoticeTexUrl) )
		{
			m_UIImageNotice.SetActive(true);
		}else{
			SetSpecialPopup();
		}
	}

	public void UI_GameStart() {



	}

	public void UI_GameStart2() {

	}

	public void UI_GameStart3() {
		StartCoroutine( CheckForGameStart() );
	}
	
	/// <summary>
	/// Waits for the additive scene load before starting. A stage run records the last stage and
	/// closes the store; survival always starts at map 0.
	/// </summary>
	IEnumerator CheckForGameStart()
	{
        UIManager.ShowWaitMessage(true);

		while( m_SceneLoad == false )
		{
			yield return new WaitForFixedUpdate();
		}
		
		
        UIManager.ShowWaitMessage(false);

		if( m_StoreType == eStoreType.Stage )
		{
			PlayerInfo.Instance.m_LastStage = m_iMapStart;
			m_Lobby_GameStore.SetActive(false);
			
			GameStart(m_bMapStart, m_iMapStart);
		}else{
			GameStart(true, 0);
		}
	}

	public void UISet_MystiqueStore() {
		m_UISkillStore.SetActive(true);
		UI_SkillStore.Instance.SetInit( UI_SkillStore.eSelectType.Mystique );
		
		// The tutorial step runs only while this store's tutorial flag is still false.
		if( !PlayerInfo.Instance.m_Tutorial_Mystique )
			TutorialUICustom.Instance.MystiqueNextStep();
	}

	public void UISet_ArtifactStore() {
		m_UISkillStore.SetActive(true);
		UI_SkillStore.Instance.SetInit( UI_SkillStore.eSelectType.Artifact );
		
		if( !PlayerInfo.Instance.m_Tutorial_Artifact )	
			TutorialUICustom.Instance.ArtifactNextStep();
	}

	public void UISet_Levelup_Open() {
		m_Levelup_Popup.SetActive(true);
	}
	
	public void UISet_Levelup_Close() {
		m_Levelup_Popup.SetActive(false);
	}

	/// <summary>
	/// Each booster slot with a positive amount, or one with no instant item but a random item, is
	/// reported as one use priced from the survival item table, indexed by instantItemID.
	/// </summary>
	void ItemUmengAnalytics()
	{
		for( int i = 0; i < PlayerInfo.Instance.m_BoosterItemInventory.Count ; i ++)
		{
			int instantItemID = PlayerInfo.Instance.m_BoosterItemInventory[i].instantItemID;
			int amount = PlayerInfo.Instance.m_BoosterItemInventory[i].amount;
			int randomItemID = PlayerInfo.Instance.m_BoosterItemInventory[i].randomItemID;
			
			if( amount > 0 || ( instantItemID == 0 && randomItemID != 0 ))
			{
				UnityEngine.Debug.Log( ((StoreItemManager.eItemType)instantItemID).ToString() + "_" + 1 + "_" + GameInfo.m_SuvivalItemTable[instantItemID].price);
				AnalyticsManager.instace.Use (((StoreItemManager.eItemType)instantItemID).ToString(), 1, GameInfo.m_SuvivalItemTable[instantItemID].price);
			}
		}
	}


	/// <summary>
	/// The analytics level name joins the localized mode label and the map index, for example the
	/// hard label plus "_4" for map 4. The style is stored before GameInit so initialisation sees
	/// it.
	/// </summary>
	public void GameStart(bool bIsSuvival = true, int iMapIndex = 0, GameMode.Style Style = GameMode.Style.HPCONSUME_DEATH_SURVIVAL) {
		ItemUmengAnalytics();
		
		if (bIsSuvival == false)
		{
			string levelName = (GameMode.IsHard ? Locale.Get("~Hard Mode") : Locale.Get("~Normal Mode")) + "_" + iMapIndex;
			AnalyticsManager.instace.StartLevel(levelName); 
		} else {
			AnalyticsManager.instace.Event("enterSuvival", string.Empty);
		}
		
		GameMode.m_Style = Style; //게임 방식 저장. 최대한 일찍 설정해야됨

		GameManager.Instance.GameInit(bIsSuvival, iMapIndex);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// Counted after init, so the result screen's ad check includes this run.
		if (!bIsSuvival) stagePlayCount++;
	}

	public void SetGameStartUI() {
		m_Lobby.SetActive(false);
		m_Lobby_WorldMap.SetActive(false);

		if( UIInGame_SlotManager.Instance != null )
			UIInGame_SlotManager.Instance.SetUIInSlot(true);

		if(m_Lobby.activeInHierarchy == true)
			m_Lobby.SetActive(false);

		if(m_Lobby_BG.activeInHierarchy == true)
			m_Lobby_BG.SetActive(false);
	}

	public void UISkillActiveOption(bool bSet) {
	}

	/// <summary>
	/// Recording stops only when it is available, was switched on, and the run is not survival.
	/// </summary>
	public void GameEnd() {
		// 생존 모드가 아니고 게임 시작 직전의 설정 상태가 녹화 ON 일 때만 해야됨!!!
		if( IABManager.Instance.RecordAvailable() == true && 
			PlayerInfo.Instance.isRecordGameOn == true && 
			GameMode.IsSuvival == false )
		{
			IABManager.Instance.StopRecordGame();								
		}

		SetUIobj("EndGame");
	}

	/// <summary>
	/// Dispatches on a state string; any other string does nothing.
	/// </summary>
	public void SetUIobj(string state) {
		switch(state) {
		case "GameStart":
			ShowInGameUI(false);

			break;
		case "EndGame":
			// The server result is requested only for a normal end and when the wait popup is not
			// already up; otherwise the lobby is restored directly.
			if (GameManager.Instance.GameQuit == false && m_WaitPopup.gameObject.activeInHierarchy == false)
			{
				PlayerInfo.Instance.GameResult(delegate(HttpNetwork.Packet p, bool success) { 

					if( success )
					{
						m_UIResult.SetActive(true);
						CustomNetwork.GAMERESULT gr = (CustomNetwork.GAMERESULT)p;

						m_UIResult.GetComponentInChildren<UIPanel_ResultControl>().m_GameResultPacket = gr;
						ShowInGameUI(false);
					}else{
						// On a failed result request, confirming the error popup quits the
						// application.
						PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, (CheckOk) => {
							if( CheckOk )
							{
								Application.Quit();
							}
						});
					}

				});
			}else{
				Result_OK();
			}
			break;
		case "ReGameStart":
			// The integer Range excludes its maximum, so the background index is 0 to 6.
			int num = UnityEngine.Random.Range(0, 7);
			BackgroundManager.Instance.SetBackground(num);

			break;
		}
	}

	public void CreateEnemyPanel(Enemy e) {
		// && binds tighter than ||, so panels are skipped in hard stage mode and in hard survival.
		if(GameMode.IsHard && GameMode.IsSuvival == false || 
		   PlayerInfo.Instance.IsHardSuvival == true)
			return;

		UIEnemyPanel p = ItemPool.Instantiate(m_EnemyPanelPrefab).GetComponent<UIEnemyPanel>();
		// Reparenting keeps the world transform, so the local scale is reset to one under the
		// panel root.
		p.transform.parent = m_EnemyPanelRoot;
		p.transform.localScale = Vector3.one;
		p.SetOwner(e);
	}
	
	public void Start_Mob() {
		GameStart(false);
	}

	/// <summary>
	/// Stores the choice for later starts; the bool is passed as GameStart's survival flag.
	/// </summary>
	public void OpenShop(bool bSet, int iNum)
	{
		m_bMapStart = bSet;
		m_iMapStart = iNum;
		m_Lobby_GameStore.SetActive(true);
	}
	

	public void StageStart()
	{
		m_Lobby_GameStore.SetActive(false);

		GameStart(m_bMapStart, m_iMapStart);
	}

	public void RetryStageStart()
	{
		m_UIResult.SetActive(false);

		GameStart(m_bMapStart, m_iMapStart);
	}

	public void NextStageStart()
	{
		m_UIResult.SetActive(false);
		// The stored index is advanced before starting, so Retry afterwards replays the new stage.
		m_iMapStart += 1;
		GameStart(m_bMapStart, m_iMapStart);
	}

	public void SetStoreType_Stage()
	{
		blindMode = false;
		m_StoreType = eStoreType.Stage;
		m_Lobby_WorldMap.SetActive(true);
	}

	public void SetStoreType_Survival()
	{
		// While offline, only the popup is shown; the store type and blindMode stay unchanged.
		if( PlayerInfo.Instance.IsOffLine )
		{
			PopupDialog.ShowOfflinePopup();
		}
		else
		{
			blindMode = false;
			m_StoreType = eStoreType.Survival;
			m_Lobby_GameStore.SetActive(true);
			UI_OPMainLobby_Character.Instance.m_StartBtns.SetActive(false);	
		}
	}
	
	public void SetStoreType_Survival2()
	{
		// The only store entry that sets blindMode.
		blindMode = true;
		m_StoreType = eStoreType.Survival;
		m_Lobby_GameStore.SetActive(true);
		BGMManager.Instance.SetBGM("select", false);
	}


	public void StoreBack()
	{
		m_Lobby_GameStore.SetActive(false);
	}

	public void OpenCompletePopUp(string _Word, bool _Icon = true)
	{
		m_Complete.SetActive (true);
		UI_Complete complete = m_Complete.GetComponent<UI_Complete>();
		complete.m_Word = _Word;
		complete.m_IconType = UI_Complete.eIconType.Check;

		// _Icon true shows the check icon, false the alert icon.
		if( !_Icon )
			complete.m_IconType = UI_Complete.eIconType.Alert;
		
		complete.SetLable();
	}

	public bool blindMode = false;

	public void LogOut() {
		// Online, logout waits for confirmation. Offline, it resets at once, also clearing offline
		// mode and the login flag before returning to the splash scene.
		if( PlayerInfo.Instance.IsOnLine )
		{
            PopupDialog.OpenTwoBtnPopup(Locale.Get("~Logout"), (bOk) => { 
                if ( bOk ) {
					PlayerInfo.SyncPlayerInfo(false);
					PlayerInfo.Instance.Reset();
					CharacterPool.Reset();
					AchieveManager.Reset();
		            IABManager.Instance.Logout();
                    Application.LoadLevel("SplashScene01");
                }
            });		
		}else{
			PlayerInfo.SyncPlayerInfo(false);
			PlayerInfo.Instance.Reset();
			CharacterPool.Reset();
			HttpNetwork.offlineMode = false;
			PlayerInfo.Instance.m_bIsLogined = false;
			Application.LoadLevel("SplashScene01");
		}
	}
	public void Tutorial_UIStance_Out()
	{
		m_ItemInfoPopup.SetActive(false);
	}
	public void Open_BM_Enchant_Popup(bool bSet)
	{
		m_BM_Enchant_Popup.SetActive(bSet);
	}
	public void Open_ServiceCenter()
	{
		Application.OpenURL("http://www.naver.com/");
	}

	public void Open_GoldShop(GameInfo.PriceType currPriceType)
	{
		// When online, the cash shop opens on the tab for the lacking currency; in either case the
		// lack message is then shown in the completion popup.
		if( PlayerInfo.Instance.IsOnLine )
		{
			if(currPriceType == GameInfo.PriceType.Cash)
			{
				OpenCashShop_Cash();
			}else{
				OpenCashShop_Money();
			}
		}
		
		string Word = string.Empty;
		if( currPriceType == GameInfo.PriceType.Cash )
			Word = Locale.Get("LackOfCash");
		else
			Word = Locale.Get("LackOfMoney");
		
		OpenCompletePopUp(Word, true);
	}
	public void CheckTut()
	{
		TutorialUICustom.Instance.CheckTut();
	}
	/// <summary>
	/// The null check guards only the panel toggle. Hiding also ends bonuses and re-inits the hero
	/// with full life whenever a hero exists.
	/// </summary>
	public void ShowInGameUI (bool bShow) {
		if(m_InGameUI != null) 
		{
			m_InGameUI.SetActive(bShow);
			UIGuide.Instance.SetVisible(bShow);
		}


		if( bShow == false && m_Hero != null )
		{
			BonusManager.Instance.EndBonus();
			m_Hero.Init(PlayerInfo.Instance.m_Stat.m_fLife, false);
		}
	}

	public void OpenCashShop_Money()
	{
		m_CashStore.eShopType = UICashShop.eType.Money;
		m_CashStore.Init();
	}
	
	public void OpenCashShop_Cash()
	{
		m_CashStore.eShopType = UICashShop.eType.Cash;
		m_CashStore.Init();
	}
	
	public void OpenCashShop_Noodles()
	{
		if( PlayerInfo.Instance.IsOnLine )
		{
			m_CashStore.eShopType = UICashShop.eType.Stamina;
			m_CashStore.Init();
		}else{
			PopupDialog.ShowOfflinePopup();
		}
	}
	
	public void OpenCashShop_Package()
	{
		m_CashStore.eShopType = UICashShop.eType.Package;
		m_CashStore.Init();
	}
	
	public void OpenCashShop_Special()
	{
		m_CashStore.eShopType = UICashShop.eType.Special;
		m_CashStore.Init();
	}

	public void OpenGPGLeaderBoard()
	{
		if(Social.localUser.authenticated)
        {
			// Sets the flag so resuming from the platform screen triggers the sign-out check.
			m_bCheckSocialSignOut = true;
			Social.ShowLeaderboardUI();
        }
	}
	
	public void OpenGPGAchievements()
	{
		if(Social.localUser.authenticated)
		{
			m_bCheckSocialSignOut = true;
			Social.ShowAchievementsUI();
		}
	}
	
	bool m_bCheckSocialSignOut = false;
	
	public void UIGridResetPosition(UIGrid _Grid)
	{
		UIScrollView scrollView = _Grid.GetComponentInParent<UIScrollView>();
		if( scrollView != null)
		{
			scrollView.ResetPosition();
		}
	}
	
	public void SetSpecialPopup()
	{
		m_SpecialPopup.SetActive(true);
	}
	
	public void SetDailyEventPopup()
	{
		m_DailyEventPopup.SetActive(true);
	}
	
	/// <summary>
	/// Sends queued packets oldest first, one at a time. The placeholder user ID is replaced with
	/// the real one, so with player 42 the JSON text "userID":-1 becomes "userID":42.
	/// </summary>
	IEnumerator ProcessOfflinePacket()
	{
		if( PlayerInfo.Instance.IsOnLine && PlayerInfo.Instance.m_OfflinePackets.Count > 0 )
		{
			ShowWaitMessage(true);
			while (PlayerInfo.Instance.m_OfflinePackets.Count > 0) {
				HttpNetwork.Packet p = PlayerInfo.Instance.m_OfflinePackets[0];
				
				string send = (string)p.GetSendingObject();
				// userID를 세팅해준다.
				p.objectToSend = send.Replace("\"userID\":-1", "\"userID\":" + PlayerInfo.Instance.m_PlayerID.ToString());
				Util.DebugLog("OfflinePacket - url:" + p.m_url + "\nJSON:" + p.GetSendingObject());
				p.RebuildWWW();
				
				WWW www = p.GetWWW();
				yield return www;
				
				Util.DebugLog("OfflineRequest - URL:" + www.url + " Error : " + www.error);
				// A failed request stops the loop and leaves it and every later packet queued; a
				// packet is removed only after it succeeds.
				if (!string.IsNullOrEmpty(www.error))
					break;	// 보내지 못한 패킷은 남겨 두고 다음 로그인에 다시 보낸다
				PlayerInfo.Instance.m_OfflinePackets.RemoveAt(0);
			}
			
			// Info is refreshed and saved even when a packet failed, once anything was queued.
			PlayerInfo.Instance.RefreshInfo(UIAtlasManager.eType.Item);
			PlayerInfo.Instance.RefreshInfo(UIAtlasManager.eType.Stance);
			
			PlayerInfo.Save(); // 새로 스폐셜팝업이 오기 때문에 여기서 저장
			ShowWaitMessage(false);
		}
	} 
}

/*
 * Runs the game's guided tutorials: an opening in-game chain, then separate chains for stance,
 * mystique, artifact, brawler, survival, TheOne, smash round and angel, plus short tips after
 * mistakes. Each chain keeps its own step position, and its step method performs the current
 * step's UI changes and then increments that position. ClickText routes each player click to the
 * chain named by m_TutorialStep. On the first qualifying Update, CheckTut uses the server value
 * PlayerInfo.m_TutorialState to pick the chain to start, and InGameReward moves that value
 * forward. The m_b* flags mark the running chain for IsDone and SkipInGameStage, and two unscaled
 * countdowns in Update advance steps automatically after timed highlights.
 */
using UnityEngine;
using System;

public class TutorialUICustom : TutorialUISet 
{
	/// <summary>
	/// Position in the opening in-game chain. NextStep performs the step named here and then
	/// increments it, so the declared order of eStep is the order the player sees.
	/// </summary>
	private TutorialUICustom.eStep m_StepType;
	
	/// <summary>
	/// Chooses the highlight that SetEffect toggles. Most values map to a fixed slot of
	/// m_Tutorial_Effect (slots 0 to 13) and TheOne uses m_Effect_ClickHere. Smash has no case in
	/// SetEffect, so passing it changes nothing.
	/// </summary>
	public enum eStepEffect
	{
		Shop_ShowItem,
		InGame_Hide_Btn,
		InGame_LeftClick,
		InGame_RightClick,
		Stance_Hide_Btn,
		Fist_ShowItem,
		Rank_ShowItem,
		Mystique_Hide_Btn,
		Artifact_Hide_Btn1,
		Artifact_Hide_Btn2,
		TheOne,
		Rank_Hide_Btn,
		Artifact_Hide_Btn0,
		Fist_Hide_Btn,
		Fist_Hide_Btn2,
		Smash,
	};
	
	private TutorialUICustom.eStepEffect m_StepEffectType;
	
	/// <summary>
	/// Values match the integers in PlayerInfo.m_TutorialState, which CheckTut casts directly:
	/// TutorialStart 0, InGameEnd 1, StanceEnd 2, ArtifactEnd 3, BrawlerEnd 4, MystiqueEnd 5, up to
	/// TheOndEnd 10. End and ReadySkill are aliases of TutorialStart, so both equal 0 and compare
	/// equal to it.
	/// </summary>
	public enum eTutorialStep
	{
		TutorialStart,
		InGameEnd,
		StanceEnd,
		ArtifactEnd,
		BrawlerEnd,
		MystiqueEnd,
		SuvivalEnd,
		SmashEnd,
		TutorialEnd,
		AngelEnd,
		TheOndEnd,
		End = TutorialStart, ReadySkill = TutorialStart,
	};
	
	/// <summary>
	/// Decides which chain ClickText advances. Each chain's first step sets it to that chain's
	/// value; some endings set TutorialEnd, which ClickText has no branch for, so clicks then do
	/// nothing.
	/// </summary>
	public TutorialUICustom.eTutorialStep m_TutorialStep;
	
	/// <summary>
	/// One position per sub-tutorial chain, starting at the enum's first value (zero). It moves
	/// only through its own step method's increment, the stance shortcut in StanceNextStep, or
	/// SkipInGameStage, which forces it to End or EndStep so that later calls match no case.
	/// </summary>
	private TutorialUICustom.eStanceStep m_StanceStepType;
	private TutorialUICustom.eMystiqueStep m_MystiqueStepType;
	private TutorialUICustom.eArtifactStep m_ArtifactStepType;
	private TutorialUICustom.eBrawlerStep m_BrawlerStepType;
	/// <summary>
	/// These four positions are public, so code outside this class can set them, for example to
	/// eSuvivalStepType.StartSuvival.
	/// </summary>
	public TutorialUICustom.eAngelStep m_AngelStepType;
	public TutorialUICustom.eSuvivalStep m_SuvivalStepType;
	public TutorialUICustom.eTutorialTheOneStep m_TheOneStepType;
	public TutorialUICustom.eTutorialSmashRoundStep m_SmashStepType;
	
	/// <summary>
	/// Prefix of the localization keys. Each step appends its number, so m_Desc + "16" asks Locale
	/// for "~Tutorial_desc_16".
	/// </summary>
	private string m_Desc = "~Tutorial_desc_";
	/// <summary>
	/// Assigned in Start. PopupDialog and every caller that uses Instance need Start to have run
	/// first.
	/// </summary>
	public static TutorialUICustom Instance;
	public TutorialTextAnimation m_TextAniScript;
	public UIInventoryArtifact m_InventoryArtifact;

	/// <summary>
	/// Shared button that the stance and mystique chains equip with a TutorialButtonClick component
	/// in one step and strip with RemoveAll in the next.
	/// </summary>
	public GameObject m_Tutorial_TempBtn;
	public GameObject m_Tutorial_EscBtn_Obj;
	
	/// <summary>
	/// Root object of the tutorial overlay. CheckTut and the first step of each sub-chain turn it
	/// on.
	/// </summary>
	public GameObject m_Tutorial;
	public GameObject m_Tutorial_Char, m_Tutorial_OKBtn, m_Tutorial_EtcOKBtn, m_Tutorial_BG;
	public GameObject m_Tutorial_Reward, m_Tutorial_Reward_OkBtn;
	public GameObject m_Tutorial_SuvivalBackUI;
	public GameObject m_Tutorial_UIItemInfo_Btn;
	public GameObject m_Tutorial_EntOK_Btn;
	public GameObject m_Tutorial_Confirm_Btn;
	public GameObject m_Tutorial_OPPopUpBtn;
	public GameObject m_Tutorial_BtnEquip;
	public GameObject m_Tutorial_SuvivalFriendStart_Btn;

	public UILabel m_Tutorial_Label;
	
	/// <summary>
	/// Highlight targets for the opening and stance chains. Slots 1 to 4 are used, and each slot
	/// that gets SetButton is passed to RemoveAll in the following step.
	/// </summary>
	public GameObject[] m_Tutorial_InGame_Obj;
	public GameObject[] m_Tutorial_Stance_Obj;
	/// <summary>
	/// Highlight objects addressed by SetEffect. Slots 0 to 13 must be filled, or the matching
	/// effect type fails.
	/// </summary>
	public GameObject[] m_Tutorial_Effect;
	/// <summary>
	/// Pointing marker that SetEffectClickHere moves to preset coordinates. The TheOne effect also
	/// reuses it as its timed highlight.
	/// </summary>
	public GameObject m_Effect_ClickHere;

    public GameObject m_SkipBtn;
	
	/// <summary>
	/// True while the opening chains run. CheckTut sets it, InGameReward clears it when stage 2 is
	/// granted, and StepCheck reads it.
	/// </summary>
	public bool m_Active;
	/// <summary>
	/// Raised while a chain needs in-game play (opening chain, brawler, the in-game half of
	/// survival, smash round) and cleared when that chain ends or is skipped.
	/// </summary>
	public bool m_InGameActive;
	public bool m_Tutorial_Brawler;
	/// <summary>
	/// Counters used by Check_TutorialEtcStep. Three misses or one hit trigger a tip and reset the
	/// counter to zero.
	/// </summary>
	public int m_Tutorial_Miss;
	public int m_Tutorial_Hit;
	
	/// <summary>
	/// m_bInGameStage and the m_b* flags below mark the chain that is running. IsDone reports
	/// unfinished while the ones it tests are set, and SkipInGameStage cancels the first one it
	/// finds set.
	/// </summary>
	public bool m_bInGameStage;
	private bool m_bStance;
	public bool m_bBrawler;
	private bool m_bMystique;
	private bool m_bArtifact;
	public bool m_bSuvival;
	private bool m_bTheOne;
	private bool m_bSmashRound;
	private bool m_bEtc;
	/// <summary>
	/// Raised by a Hit tip so that EtcStepClear refills the hero's life when the tip closes.
	/// </summary>
	private bool m_bMaxHP;
	private bool m_bAngel;
	private bool m_bInGame;
	
	/// <summary>
	/// Highlight most recently stored by SetEffect. The Update countdowns and the skip branches
	/// deactivate whatever object it holds at that moment, so a later SetEffect call that stores a
	/// different object redirects them.
	/// </summary>
	private GameObject m_Tutorial_EffectBtn;
	
	/// <summary>
	/// Label that step text is written to. It is copied from m_Tutorial_Label only in CheckTut, so
	/// every step method needs CheckTut to have run first.
	/// </summary>
	private UILabel m_TutorialLabel;
	
	/// <summary>
	/// Seconds left before a ShowItem highlight advances the chain on its own. It is set to 2 by
	/// SetEffect and counted down in Update.
	/// </summary>
	private float fEffectTime;
	/// <summary>
	/// Seconds left before the TheOne highlight calls TheOneStep again. It is set to 3 by
	/// SetEffect.
	/// </summary>
	private float fTheOneEffectTime;
	
	private int m_iDescIndex;
	
	public UI_Popup m_Popup;
	
	/// <summary>
	/// Tutorial enemy from StreamManager.SetTutorialEnemy. Steps that set m_bRibbonHold on it rely
	/// on an earlier spawn step, and the skip branches clear enemies only when this field is
	/// non-null.
	/// </summary>
	private Enemy enemy;

    /// <summary>
    /// Lets Update call CheckTut once per arming. ReSetStart sets it back to true.
    /// </summary>
    private bool bStart = true;

    public TutorialUICustom()
    {

    }
	
	/// <summary>
	/// Registers the singleton and clears the chain flags. The tutorial itself starts later, from
	/// Update, once the required game objects exist.
	/// </summary>
	void Start()
	{
		TutorialUICustom.Instance = this;
        SetStartTutorial();
	}
	
	/// <summary>
	/// Restarts tutorial detection. It clears the PlayerInfo seen-flags of the sub-tutorials and
	/// re-arms bStart, so the next qualifying Update calls CheckTut, which rebuilds those flags
	/// from the player's progress.
	/// </summary>
	public void ReSetStart()
	{
		bStart = true;
        PlayerInfo.Instance.m_Tutorial_Brawler = false;
        PlayerInfo.Instance.m_Tutorial_Mystique = false;
        PlayerInfo.Instance.m_Tutorial_Artifact = false;
        PlayerInfo.Instance.m_Tutorial_Suvival = false;
        PlayerInfo.Instance.m_Tutorial_TheOne = false;
        PlayerInfo.Instance.m_Tutorial_SmashRound = false;
        PlayerInfo.Instance.m_Tutorial_Angel = false;
		
		SetStartTutorial();
	}
	
	/// <summary>
	/// Clears the running-chain flags. m_bMaxHP, m_Active and the step positions are left
	/// unchanged.
	/// </summary>
	public void SetStartTutorial()
	{
		m_bInGameStage = false;
        m_bStance = false;
        m_bBrawler = false;
        m_bMystique = false;
        m_bArtifact = false;
        m_bSuvival = false;
        m_bTheOne = false;
		m_bSmashRound = false;
        m_bEtc = false;
        m_bInGame = false;
        m_bAngel = false;
	}
	
	/// <summary>
	/// Returns false while the server state is 0 or 1, or while any of the flags tested below is
	/// set; otherwise it returns true. For example, state 3 with m_bMystique set gives false.
	/// Update uses this to decide whether an expired highlight should advance the text.
	/// </summary>
	public bool IsDone()
	{
		bool bDone = true;
		if( PlayerInfo.Instance.m_TutorialState <= 1 || m_bInGameStage == true || m_bStance == true || m_bBrawler == true || m_bMystique == true || m_bArtifact == true || m_bSuvival == true || m_bTheOne == true || m_bSmashRound == true || m_bEtc == true || m_bInGame == true )
		{
			bDone = false;
		}
		
		return bDone;
	}
	
	void Update()
	{
		// Waits until game data is loaded, the player is logged in and the lobby character exists,
		// then clears bStart so CheckTut runs exactly once for this arming.
		if( GameInfo.IsLoaded && PlayerInfo.Instance.m_bIsLogined && bStart && UI_OPMainLobby_Character.Instance != null )
        {
            bStart = false;
            CheckTut();
        }
		
		// Counts down in unscaled time, so it keeps running while game time is scaled or paused.
		// At zero it hides the stored highlight and, if a tutorial is unfinished, behaves like a
		// click. A ShowItem highlight therefore moves its chain forward after two seconds.
		if( fEffectTime > 0f )
		{
			fEffectTime -= Time.unscaledDeltaTime;
			
			if( fEffectTime <= 0f )
			{
				fEffectTime = 0f;
				m_Tutorial_EffectBtn.SetActive(false);
				if( IsDone() == false )
					ClickText();
			}
		}

		// Three seconds after TheOneStep's Start step shows its highlight, this calls TheOneStep
		// again, which runs the End step.
		if (fTheOneEffectTime > 0f)
		{
			fTheOneEffectTime -= Time.unscaledDeltaTime;
			
			if (fTheOneEffectTime <= 0f)
			{
				fTheOneEffectTime = 0f;
				m_Tutorial_EffectBtn.SetActive(false);
				TheOneStep();
			}
		}
	}
	
	/// <summary>
	/// Copies the label, mirrors the server state into m_TutorialStep and marks sub-tutorials as
	/// seen from progress. It then starts the opening chain when the state is below StanceEnd (2).
	/// </summary>
	public void CheckTut()
	{
		m_TutorialLabel = m_Tutorial_Label;
		m_TutorialStep = (TutorialUICustom.eTutorialStep)PlayerInfo.Instance.m_TutorialState;
		
		StartTutCheck();
		
		bool bComplete = false;
		
		// With a state of 4 or 5, every sub-tutorial is marked as seen so none of them triggers,
		// and Angel is marked only at 5. bComplete stays false, so only the state decides here.
		if( bComplete || PlayerInfo.Instance.m_TutorialState == 4 || PlayerInfo.Instance.m_TutorialState == 5 )
		{
			m_TutorialStep = (TutorialUICustom.eTutorialStep)PlayerInfo.Instance.m_TutorialState;
			
			PlayerInfo.Instance.m_Tutorial_Brawler = true;
	        PlayerInfo.Instance.m_Tutorial_Mystique = true;
	        PlayerInfo.Instance.m_Tutorial_Artifact = true;
	        PlayerInfo.Instance.m_Tutorial_Suvival = true;
	        PlayerInfo.Instance.m_Tutorial_TheOne = true;
	        PlayerInfo.Instance.m_Tutorial_SmashRound = true;
			if( PlayerInfo.Instance.m_TutorialState == 5 )
        		PlayerInfo.Instance.m_Tutorial_Angel = true;
		}
		
		// State 0 starts the opening in-game chain through StartTut. State 1 (in-game part done,
		// stance part not) starts the stance chain at Intro1 immediately. Both cases switch on
		// m_Active and the overlay.
		if( PlayerInfo.Instance.m_TutorialState < (int)TutorialUICustom.eTutorialStep.StanceEnd )
		{
			m_Active = true;
			m_Tutorial.SetActive(true);
			
			switch( PlayerInfo.Instance.m_TutorialState )
			{
				case (int)TutorialUICustom.eTutorialStep.TutorialStart:
					m_InGameActive = true;
					StartTut();
					break;
				
				case (int)TutorialUICustom.eTutorialStep.InGameEnd:
					
					m_StanceStepType = TutorialUICustom.eStanceStep.Intro1;
					m_TutorialStep = (TutorialUICustom.eTutorialStep)PlayerInfo.Instance.m_TutorialState;
					StanceNextStep();
					
					break;
			}
		}
		
		// For states below 5, the seen-flags set above are sent with SendCheck_Tutorial.
		if( PlayerInfo.Instance.m_TutorialState < 5 )
			PlayerInfo.Instance.SendCheck_Tutorial();
	}
	
	/// <summary>
	/// Marks sub-tutorials as seen from progress, so players past a feature never see its tutorial.
	/// Artifact needs state 3 or more or any equipped artifact, mystique needs any equipped
	/// mystique, brawler needs 3 cleared normal stages, TheOne needs 7, and angel needs 1 cleared
	/// hard stage. Flags are only ever set to true here.
	/// </summary>
	public void StartTutCheck()
	{
		if( PlayerInfo.Instance.m_TutorialState >= 3 || PlayerInfo.Instance.m_EquipedArtifacts.Count > 0 )
		{
			PlayerInfo.Instance.m_Tutorial_Artifact = true;
		}
		if( PlayerInfo.Instance.m_EquipedMystiques.Count > 0 )
		{
			PlayerInfo.Instance.m_Tutorial_Mystique = true;
		}
		if( PlayerInfo.Instance.m_ClearedStages_Nomal.Count >= 3 )
		{
			PlayerInfo.Instance.m_Tutorial_Brawler = true;
		}
		if( PlayerInfo.Instance.m_ClearedStages_Nomal.Count >= 7 )
		{
			PlayerInfo.Instance.m_Tutorial_TheOne = true;
		}
		if( PlayerInfo.Instance.m_ClearedStages_Hard.Count >= 1 )
		{
			PlayerInfo.Instance.m_Tutorial_Angel = true;
		}
		// The smash flag compares the number of cleared normal stages with the index of the first
		// configured SmashRound stage. For example, an index of 10 needs 10 cleared normal stages.
		StageInfo smashStage = Config.m_Stages.Find( x => x.gameMode == GameMode.eMode.SmashRound.ToString());
		if( PlayerInfo.Instance.m_ClearedStages_Nomal.Count >= smashStage.index )
		{
			PlayerInfo.Instance.m_Tutorial_SmashRound = true;
		}
	}
	
	/// <summary>
	/// Rewinds the opening chain to Intro1 and asks UIManager to start the game. The first step's
	/// text appears only when NextStep is called through ClickText.
	/// </summary>
	public void StartTut()
	{
		m_StepType = TutorialUICustom.eStep.Intro1;
		
		UIManager.Instance.UI_GameStart3();
	}
	
	/// <summary>
	/// bSet shows or hides the character. bEtcActive chooses which OK button appears, and exactly
	/// one of the two is active after each call whatever bSet is.
	/// </summary>
	public void SetActiveTutorial_Char(bool bSet = false, bool bEtcActive = false)
	{
		m_Tutorial_Char.SetActive(bSet);
		
		m_Tutorial_OKBtn.SetActive( !bEtcActive );
		m_Tutorial_EtcOKBtn.SetActive( bEtcActive );
	}

	public void SetActiveTutorial_BG(bool bSet = false)
	{
		m_Tutorial_BG.SetActive(bSet);
	}
	
	/// <summary>
	/// While the text is still animating, a click only completes it. Otherwise the click advances
	/// the chain named by m_TutorialStep: InGameEnd and StanceEnd both go to StanceNextStep, and
	/// TutorialEnd and TheOndEnd have no branch, so a click then does nothing.
	/// </summary>
	public void ClickText()
	{
		if( m_TextAniScript.IsLabelAni )
			m_TextAniScript.SkipText();
		else
		{
			if( m_TutorialStep == TutorialUICustom.eTutorialStep.TutorialStart)
				NextStep();
			else if( m_TutorialStep == TutorialUICustom.eTutorialStep.InGameEnd )
				StanceNextStep();
			else if( m_TutorialStep == TutorialUICustom.eTutorialStep.StanceEnd )
				StanceNextStep();
			else if( m_TutorialStep == TutorialUICustom.eTutorialStep.MystiqueEnd )
				MystiqueNextStep();
			else if( m_TutorialStep == TutorialUICustom.eTutorialStep.ArtifactEnd )
				ArtifactNextStep();
			else if( m_TutorialStep == TutorialUICustom.eTutorialStep.SuvivalEnd )
				SuvivalNextStep();
			else if( m_TutorialStep == TutorialUICustom.eTutorialStep.BrawlerEnd )
				BrawlerNextStep();
			else if (m_TutorialStep == TutorialUICustom.eTutorialStep.SmashEnd)
				SmashRoundStep();
			else if (m_TutorialStep == TutorialUICustom.eTutorialStep.AngelEnd)
				AngelStep();
		}
	}
	
	/// <summary>
	/// Toggles the highlight for _Type. Only Shop_ShowItem, Fist_ShowItem and Rank_ShowItem arm the
	/// 2-second auto-advance, and TheOne the 3-second one, and only when bActive is true. The
	/// position arguments are used only by InGame_Hide_Btn (when turning it on) and by TheOne
	/// (always).
	/// </summary>
	public void SetEffect(TutorialUICustom.eStepEffect _Type, bool bActive = true, float xPosition = 0f, float yPosition = 0f)
	{
		switch( _Type )
		{
			case TutorialUICustom.eStepEffect.Shop_ShowItem:
				if( bActive == true )
					fEffectTime = 2f;
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 0];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			// These four cases do not store their object in m_Tutorial_EffectBtn, so the timers
			// and skip branches never hide them through that field. Callers switch them off by
			// passing false.
			case TutorialUICustom.eStepEffect.InGame_Hide_Btn:
				m_Tutorial_Effect[ 1].SetActive(bActive);
				if( bActive == true )
					m_Tutorial_Effect[ 1].transform.localPosition = new Vector3(xPosition, yPosition);
				break;
			
			case TutorialUICustom.eStepEffect.InGame_LeftClick:
				m_Tutorial_Effect[ 2].SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.InGame_RightClick:
				m_Tutorial_Effect[ 3].SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Stance_Hide_Btn:
				m_Tutorial_Effect[ 4].SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Fist_ShowItem:
				if( bActive == true )
					fEffectTime = 2f;
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 5];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Rank_ShowItem:
				if( bActive == true )
					fEffectTime = 2f;
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 6];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Mystique_Hide_Btn:
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 7];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Artifact_Hide_Btn1:
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 8];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Artifact_Hide_Btn2:
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 9];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			// The TheOne case repositions the shared pointing marker, so a later
			// SetEffectClickHere call moves it again.
			case TutorialUICustom.eStepEffect.TheOne:
				if( bActive == true )
					fTheOneEffectTime = 3f;
				m_Tutorial_EffectBtn = m_Effect_ClickHere;
				m_Tutorial_EffectBtn.transform.localPosition = new Vector3(xPosition, yPosition);
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Rank_Hide_Btn:
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 10];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Artifact_Hide_Btn0:
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 11];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Fist_Hide_Btn:
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 12];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
			
			case TutorialUICustom.eStepEffect.Fist_Hide_Btn2:
				m_Tutorial_EffectBtn = m_Tutorial_Effect[ 13];
				m_Tutorial_EffectBtn.SetActive(bActive);
				break;
		}
	}
	
	/// <summary>
	/// True only while the opening chains are active and m_TutorialStep is still TutorialStart.
	/// </summary>
	public bool StepCheck()
	{
		bool bCheck = false;
		if( m_Active == true )
		{
			if( m_TutorialStep == TutorialUICustom.eTutorialStep.TutorialStart )
				bCheck = true;
		}
		return bCheck;
	}
	
	/// <summary>
	/// Moves the server tutorial state up to iNum. Requests that do not exceed the current state
	/// are ignored, so progress only goes forward and repeated calls do nothing. A wait message
	/// covers the request. On success the new state comes from the reply when online, or is iNum
	/// when offline; on failure only the wait message is hidden.
	/// </summary>
	public void InGameReward(int iNum, bool bReward = true)
	{
		if( iNum > PlayerInfo.Instance.m_TutorialState )
		{
			UIManager.ShowWaitMessage(true, false);
			PlayerInfo.Instance.Tutorial(iNum, delegate(HttpNetwork.Packet p, bool success) {
				UIManager.ShowWaitMessage(false, false);
				if( success == true )
				{
					if( PlayerInfo.Instance.IsOnLine == true )
					{
						CustomNetwork.TUTORIAL data = (CustomNetwork.TUTORIAL)p;
						PlayerInfo.Instance.m_TutorialState = data.tutorial;
					}
					else
						PlayerInfo.Instance.m_TutorialState = iNum;
					
					// 1 sets InGameEnd; 2 clears m_Active and sets StanceEnd; 3 sets ArtifactEnd,
					// and bReward shows the reward panel for all three. 4 records five
					// sub-tutorials with Check_Tutorial(..., false) and sends them, and 5 records
					// angel with true. These changes land when the reply arrives, after the
					// calling step has returned.
					if( iNum == 1 )
					{
						if( bReward )
							m_Tutorial_Reward.SetActive(true);
						m_TutorialStep = TutorialUICustom.eTutorialStep.InGameEnd;
					}
					else if( iNum == 2 )
					{
						if( bReward )
							m_Tutorial_Reward.SetActive(true);
						m_Active = false;
						m_TutorialStep = TutorialUICustom.eTutorialStep.StanceEnd;
					}
					else if( iNum == 3 )
					{
						if( bReward )
							m_Tutorial_Reward.SetActive(true);
						m_TutorialStep = TutorialUICustom.eTutorialStep.ArtifactEnd;
					}
					else if( iNum == 4 )
					{
						PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Artifact, false);
						PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Brawler, false);
						PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Mystique, false);
						PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Suvival, false);
						PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.TheOne, false);
						PlayerInfo.Instance.SendCheck_Tutorial();
					}
					else if( iNum == 5 )
					{
						PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Angel, true);
					}
					
					// Runs after every successful grant, whatever iNum is.
					PlayerInfo.SyncPlayerInfo(false);
				}
			});
		}
	}

	/// <summary>
	/// Shows or hides the pointing marker. When showing, iNum picks a preset local position, for
	/// example 4 gives (-500, 315) and 12 gives (-386, -220). Any index outside 0 to 19 places it
	/// at (0, 0), and hiding keeps the last position.
	/// </summary>
	public void SetEffectClickHere(bool bActive, int iNum = 0)
	{
		m_Effect_ClickHere.SetActive(bActive);

		if (bActive == true)
		{
			float xPos = 0f;
			float yPos = 0f;
			switch (iNum)
			{
			case 0:
				xPos = 360f;
				yPos = -275f;
				break;
			case 1:
				xPos = 490f;
				yPos = -270f;
				break;
			case 2:
				xPos = -415f;
				yPos = -115f;
				break;
			case 3:
				xPos = 250f;
				yPos = -273f;
				break;
			case 4:
				xPos = -500f;
				yPos = 315f;
				break;
			case 5:
				xPos = -460f;
				yPos = 240f;
				break;
			case 6:
				xPos = 440f;
				yPos = 320f;
				break;
			case 7:
				xPos = -580f;
				yPos = -250f;
				break;
			case 8:
				xPos = -345f;
				yPos = -61f;
				break;
			case 9:
				xPos = 185f;
				yPos = -165f;
				break;
			case 10:
				xPos = 120f;
				yPos = -100f;
				break;
			case 11:
				xPos = 567f;
				yPos = 220f;
				break;
			case 12:
				xPos = -386f;
				yPos = -220f;
				break;
			case 13:
				xPos = 250f;
				yPos = 200f;
				break;
			case 14:
				xPos = -150f;
				yPos = -230f;
				break;
			case 15:
				xPos = 250f;
				yPos = -270f;
				break;
			case 16:
				xPos = -430f;
				yPos = -220f;
				break;
			case 17:
				xPos = -495f;
				yPos = 55f;
				break;
			case 18:
				xPos = 44f;
				yPos = -160f;
				break;
			case 19:
				xPos = 195f;
				yPos = -248f;
				break;
			}
			// Position is set after activation, and only in the showing branch.
			m_Effect_ClickHere.transform.localPosition = new Vector2(xPos, yPos);
		}
	}
	
	/// <summary>
	/// Popup used by SkipPopup. It reads through Instance, so it needs Start to have run.
	/// </summary>
	public static UI_Popup PopupDialog
	{
		get { return Instance.m_Popup; }
	}
	
	/// <summary>
	/// Asks for confirmation first. Only OK runs SkipInGameStage; cancelling leaves the tutorial
	/// where it was.
	/// </summary>
	public void SkipPopup()
	{
		PopupDialog.OpenTwoBtnPopup(Locale.Get("~TutorialSkip"), delegate(bool isOk) {
			if( isOk == true )
			{
				SkipInGameStage();
			}
		});
	}

    /// <summary>
    /// Cancels the running chain. Flags are tested in a fixed order (in-game, stance, mystique,
    /// artifact, brawler, survival, TheOne, smash, angel), and only the first one set is handled.
    /// Its branch clears the flag, moves the step position past its cases, hides that chain's
    /// highlights and records completion through InGameReward or Check_Tutorial, without the reward
    /// panel. The shared cleanup below then runs in every case.
    /// </summary>
    public void SkipInGameStage()
    {
		if( m_TextAniScript != null )
		{
			if( m_TextAniScript.IsLabelAni )
			{
				m_TextAniScript.SkipText();
			}
		}

		// Holds a step to run after the shared cleanup. Stance Intro1 shows the character and
		// background that the cleanup hides, so running it earlier would leave it invisible. It is
		// set only when the in-game chain is skipped while m_IsGameStart is false.
		Func<bool> action = null;
		if( m_bInGame == true )
		{
			// Pointing m_StepType at InGameReward1 makes a later NextStep show the reward text
			// instead of replaying the stage.
			m_StepType = TutorialUICustom.eStep.InGameReward1;
			m_InGameActive = false;
			m_bInGameStage = false;
			m_bInGame = false;
			
			SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, false, 0f, 0f);
			SetEffect(TutorialUICustom.eStepEffect.InGame_LeftClick, false, 0f, 0f);
		    SetActive_EscBtnObj(false);
			// Grants stage 1 without the panel. The reply arrives later, so m_TutorialStep becomes
			// InGameEnd asynchronously.
			InGameReward(1, false);
			
			// Spawned tutorial enemies are cleared only if a spawn step ran.
			if( enemy != null )
				GameManager.Instance.Enemy_Clear();
			
			if( GameManager.Instance.m_IsGameStart == false )
			{
				action = delegate()
				{
					StanceNextStep();
					return true;
				};
			}
		}
		else if( m_bStance == true )
		{
			m_bStance = false;
			// End is past every case, so later StanceNextStep calls do nothing. InGameReward(2,
			// false) then records the stance stage.
			m_StanceStepType = TutorialUICustom.eStanceStep.End;
            		
			SetEffect(TutorialUICustom.eStepEffect.Fist_Hide_Btn, false, 0f, 0f);
            		SetEffect(TutorialUICustom.eStepEffect.Fist_Hide_Btn2, false, 0f, 0f);
		    SetActive_EscBtnObj(false);
			InGameReward(2, false);
		}
		else if( m_bMystique == true )
		{
			m_bMystique = false;
			m_MystiqueStepType = TutorialUICustom.eMystiqueStep.End;
            		
			if( m_Tutorial_EffectBtn != null )
			{
				m_Tutorial_EffectBtn.SetActive(false);
			}
			
			SetEffect(TutorialUICustom.eStepEffect.Mystique_Hide_Btn, false, 0f, 0f);
			SetActive_EscBtnObj(false);
			m_TutorialStep = TutorialUICustom.eTutorialStep.MystiqueEnd;
			PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Mystique, true);
		}
		else if( m_bArtifact == true )
		{
			m_bArtifact = false;
			m_ArtifactStepType = TutorialUICustom.eArtifactStep.End;
            		
			if( m_Tutorial_EffectBtn != null )
			{
				m_Tutorial_EffectBtn.SetActive(false);
			}
			
			SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn0, false, 0f, 0f);
			SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn1, false, 0f, 0f);
			SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn2, false, 0f, 0f);
			SetActive_EscBtnObj(false);
			m_TutorialStep = TutorialUICustom.eTutorialStep.ArtifactEnd;
			InGameReward(3, false);
			PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Artifact, true);
		}
		else if( m_bBrawler == true )
		{
			GameManager.Instance.SetStreamStop(false);
			m_bBrawler = false;
			m_InGameActive = false;
			m_BrawlerStepType = TutorialUICustom.eBrawlerStep.End;
			
			if( m_Tutorial_EffectBtn != null )
			{
				m_Tutorial_EffectBtn.SetActive(false);
			}
			
			SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, false, 0f, 0f);
			SetEffect(TutorialUICustom.eStepEffect.InGame_LeftClick, false, 0f, 0f);
			SetActive_EscBtnObj(false);
			m_TutorialStep = TutorialUICustom.eTutorialStep.BrawlerEnd;
			PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Brawler, true);

			if( enemy != null )
			{
				if( BrawlController.IsBrawling )
					BrawlController.Instance.EndBrawl();
				GameManager.Instance.Enemy_Clear();
			}
		}
		else if( m_bSuvival == true)
		{
			GameManager.Instance.SetStreamStop(false);
			m_bSuvival = false;
			m_InGameActive = false;
			m_SuvivalStepType = TutorialUICustom.eSuvivalStep.End;
			
			if( m_Tutorial_EffectBtn != null )
			{
				m_Tutorial_EffectBtn.SetActive(false);
			}
			
			SetEffect(TutorialUICustom.eStepEffect.Rank_Hide_Btn, false, 0f, 0f);
			SetEffect(TutorialUICustom.eStepEffect.Rank_ShowItem, false, 0f, 0f);
			
			SetActive_EscBtnObj(false);
			// Survival's skip sets TutorialEnd rather than SuvivalEnd, so ClickText stops routing
			// clicks to SuvivalNextStep.
			m_TutorialStep = TutorialUICustom.eTutorialStep.TutorialEnd;
			PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Suvival, true);
		}
		else if( m_bTheOne == true )
		{
			GameManager.Instance.SetStreamStop(false);
			m_bTheOne = false;
			m_InGameActive = false;
			m_TheOneStepType = TutorialUICustom.eTutorialTheOneStep.EndStep;
            		
			if( m_Tutorial_EffectBtn != null )
			{
				m_Tutorial_EffectBtn.SetActive(false);
			}
			
			SetEffect(TutorialUICustom.eStepEffect.TheOne, false, 0f, 0f);
            		
			SetActive_EscBtnObj(false);
			// A full gauge and SetTheOne leave TheOne in the state the tutorial's Start step would
			// have produced.
			UIUnitController.Instance.m_AniTheOneGage.fillAmount = 1f;
			UIUnitController.Instance.SetTheOne();
			m_TutorialStep = TutorialUICustom.eTutorialStep.TheOndEnd;
			PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.TheOne, true);
		}
		else if( m_bSmashRound == true )
		{
			GameManager.Instance.SetStreamStop(false);
			m_bSmashRound = false;
			m_InGameActive = false;
			m_SmashStepType = TutorialUICustom.eTutorialSmashRoundStep.EndStep;
			
			if( m_Tutorial_EffectBtn != null )
			{
				m_Tutorial_EffectBtn.SetActive(false);
			}
			
			SetActive_EscBtnObj(false);
			m_TutorialStep = TutorialUICustom.eTutorialStep.SmashEnd;
			PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.SmashRound, true);
		}
		else if( m_bAngel == true )
		{
			GameManager.Instance.SetStreamStop(false);
			m_bAngel = false;
			m_InGameActive = false;
			m_AngelStepType = TutorialUICustom.eAngelStep.End;
			
			if( m_Tutorial_EffectBtn != null )
			{
				m_Tutorial_EffectBtn.SetActive(false);
			}
			SetActive_EscBtnObj(false);
			m_TutorialStep = TutorialUICustom.eTutorialStep.AngelEnd;
			PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Angel, true);
			
			if( enemy != null )
				GameManager.Instance.Enemy_Clear();
		}
        		
		// Shared cleanup for every skip, including calls where no flag was set: resets objects and
		// hides the skip button, pointing marker, character, background, in-game overlay and
		// reward panel.
		ReSetObj();
		SkipBtnActive(false);
		SetEffectClickHere(false);
		SetActiveTutorial_Char(false, false);
		SetActiveTutorial_BG(false);
		SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
		
		m_Tutorial_Reward.SetActive(false);
		
		// Runs last, so anything it turns on stays visible.
		if( action != null )
			action();
    }

    public void SkipBtnActive(bool bSet)
    {
        m_SkipBtn.SetActive(bSet);
    }

    /// <summary>
    /// Runs the content of the current m_StepType, then increments it, so each call shows one step.
    /// Steps that hide the character to let the player act (spawning an enemy, click hints) stay
    /// until the next NextStep call. After InGameReward2 no case matches, and the counter keeps
    /// rising harmlessly.
    /// </summary>
    public void NextStep()
    {
        switch (m_StepType)
        {
            // Raising m_bInGame and m_bInGameStage makes IsDone report unfinished and points
            // SkipInGameStage at this chain.
            case TutorialUICustom.eStep.Intro1:
                SetActive_EscBtnObj(true);
                SkipBtnActive(true);
                m_bInGame = true;
                m_bInGameStage = true;
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "1"));
                break;
                
            case TutorialUICustom.eStep.InGame_Intro1:
                SetActiveTutorial_BG(false);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
                
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "2"));
                break;
                
            case TutorialUICustom.eStep.InGame_Intro2:
                SetEffectClickHere(true, 4);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "3"));
                break;
                
            case TutorialUICustom.eStep.InGame_Intro3:
                SetEffectClickHere(false);
                SetEffectClickHere(true, 5);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "4"));
                break;
                
            case TutorialUICustom.eStep.InGame_Intro4:
                SetEffectClickHere(false);
                SetEffectClickHere(true, 6);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "5"));
                break;
                
            case TutorialUICustom.eStep.InGame_Intro5:
                SetEffectClickHere(false);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "6"));
                break;
                
            case TutorialUICustom.eStep.EnemyNomal1:
                SetActiveTutorial_Char(false);
                SetActiveTutorial_BG(false);
                
                // Spawns tutorial enemy 0 and keeps it in enemy, which EnemyNomal3 and the skip
                // cleanup rely on.
                enemy = StreamManager.Instance.SetTutorialEnemy(0);
                break;
                
            case TutorialUICustom.eStep.EnemyNomal2:
                SetActiveTutorial_Char(true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
                
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "7"));
                break;
                
            case TutorialUICustom.eStep.EnemyNomal3:
                SetActiveTutorial_Char(false);
                // Uses the enemy spawned at EnemyNomal1, two steps earlier; reaching this step
                // without it would fail.
                enemy.m_bRibbonHold = false;
                break;
        		
            case TutorialUICustom.eStep.EnemyNomal4:
                SetActiveTutorial_Char(true);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "8"));
                break;
                
            case TutorialUICustom.eStep.EnemyNomal5:
                SetActiveTutorial_Char(false);
                // The overlay is shifted to x = -720 alongside the right-click hint. EnemyColour8
                // uses x = 720 with the left-click hint, and passing 0 brings it back.
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, -720f, 0f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, true);
                break;
                
            case TutorialUICustom.eStep.EnemyNomal6:
                SetActiveTutorial_Char(true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, false);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "9"));
                break;
                
            case TutorialUICustom.eStep.EnemyColour1:
                SetActiveTutorial_Char(false);
                
                enemy = StreamManager.Instance.SetTutorialEnemy(1);
                break;
                
            case TutorialUICustom.eStep.EnemyColour2:
                SetActiveTutorial_Char(true);
                
                
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "10"));
                break;
                
            case TutorialUICustom.eStep.EnemyColour3:
                SetActiveTutorial_Char(false);
                enemy.m_bRibbonHold = false;
                break;
                
            case TutorialUICustom.eStep.EnemyColour4:
                SetActiveTutorial_Char(true);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "11"));
                break;
                
            case TutorialUICustom.eStep.EnemyColour5:
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "12"));
                break;
                
            case TutorialUICustom.eStep.EnemyColour6:
                SetActiveTutorial_Char(false);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, -720f, 0f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, true);
                break;
                
            case TutorialUICustom.eStep.EnemyColour7:
                SetActiveTutorial_Char(true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, false);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "13"));
                break;
                
            case TutorialUICustom.eStep.EnemyColour8:
                SetActiveTutorial_Char(false);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 720f, 0f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_LeftClick, true);
                break;
                
            case TutorialUICustom.eStep.EnemyColour9:
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
                
                
                SetEffect(TutorialUICustom.eStepEffect.InGame_LeftClick, false);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "14"));
                break;
                
            // Closes the overlays and the skip button and clears m_InGameActive. The next call
            // shows the reward text at InGameReward1.
            case TutorialUICustom.eStep.InGameEnd:
                SetActiveTutorial_Char(false);
                SetActiveTutorial_BG(false);
                
                m_InGameActive = false;
                SkipBtnActive(false);
                break;

            // The skip button returns for the reward text, which can therefore still be skipped.
            case TutorialUICustom.eStep.InGameReward1:
                SkipBtnActive(true);
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "15"));
                break;
                
            // Clears the in-game flags before granting stage 1 with the reward panel, so IsDone no
            // longer counts this chain.
            case TutorialUICustom.eStep.InGameReward2:
                SetActive_EscBtnObj(false);
                m_bInGame = false;
                m_bInGameStage = false;
                SetActiveTutorial_Char(false);
                InGameReward(1, true);
                SkipBtnActive(false);
                break;
        }
        
        m_StepType++;
    }
    
    /// <summary>
    /// Runs the current stance step and then increments the position. It is reached from CheckTut
    /// (state 1), from ClickText, or as the deferred action of a skip.
    /// </summary>
    public void StanceNextStep()
    {
		// Shortcut for a fresh start: when the chain is at Intro1, m_TutorialStep is not StanceEnd
		// and stance item "1" is already level 2, it jumps to Stance_Reward1 and raises m_bStance.
		// For example, level 2 shows the reward text straight away instead of the intro.
		if( m_TutorialStep != TutorialUICustom.eTutorialStep.StanceEnd && m_StanceStepType == TutorialUICustom.eStanceStep.Intro1 )
		{
			Item item = ItemManager.m_Stances["1"];
        	if( item.m_UserInfo.level == 2 )
			{
				m_StanceStepType = TutorialUICustom.eStanceStep.Stance_Reward1;
				m_bStance = true;
			}
		}
		
        switch (m_StanceStepType)
        {
            case TutorialUICustom.eStanceStep.Intro1:
                SetActive_EscBtnObj(true);
                SkipBtnActive(true);
                m_bStance = true;
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "16"));
                break;
                
            case TutorialUICustom.eStanceStep.Intro2:
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "17"));
                break;
                
            case TutorialUICustom.eStanceStep.StanceBtn_Click:
                SetActiveTutorial_Char(false);
                SetEffectClickHere(true, 7);
                SetButton(m_Tutorial_Stance_Obj[ 0], true);
                break;
                
            case TutorialUICustom.eStanceStep.Intro3:
                SetActiveTutorial_Char(true);
                ReSetObj();
                SetEffectClickHere(false);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "18"));
                break;
                
            case TutorialUICustom.eStanceStep.StanceInfoBtn_Set1:
                SetActiveTutorial_Char(false);
                SetActiveTutorial_BG(false);
                SetEffectClickHere(true, 8);
                
                // The temporary button is lifted with SetBtnDepth and given a click component
                // here; the next step undoes both with ReSetBtnDepth and RemoveAll. Keep these
                // pairs together if steps are reordered.
                SetBtnDepth(m_Tutorial_TempBtn);
                m_Tutorial_TempBtn.AddComponent<TutorialButtonClick>();
                SetEffect(TutorialUICustom.eStepEffect.Fist_Hide_Btn);
                break;
                
            case TutorialUICustom.eStanceStep.StanceInfoBtn_Set2:
                SetEffectClickHere(false);
                SetEffectClickHere(true, 9);
                SetEffect(TutorialUICustom.eStepEffect.Fist_Hide_Btn, false, 0f, 0f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 450f);
                
                // Undoes the depth change and the click component added in StanceInfoBtn_Set1.
                ReSetBtnDepth(m_Tutorial_TempBtn);
                RemoveAll(m_Tutorial_TempBtn);
                
                SetButton(m_Tutorial_UIItemInfo_Btn, true);
                break;
                
            case TutorialUICustom.eStanceStep.StanceInfoBtn_Set3:
                SetEffectClickHere(false);
                SetEffectClickHere(true, 10);
                SetActiveTutorial_BG(true);
                RemoveAll(m_Tutorial_UIItemInfo_Btn);
                ReSetObj();
                SetButton(m_Tutorial_EntOK_Btn, true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
                break;
                
            case TutorialUICustom.eStanceStep.StanceInfoBtn_Set4:
                
                RemoveAll(m_Tutorial_EntOK_Btn);
                ReSetObj();
                SetEffectClickHere(false);
                SetActiveTutorial_BG(false);
                m_Tutorial_Confirm_Btn.AddComponent<TutorialButtonClick>();
                break;
                
            case TutorialUICustom.eStanceStep.Stance_CloseUI:
                RemoveAll(m_Tutorial_Confirm_Btn);
                ReSetObj();
                SetActiveTutorial_BG(false);
                
				// Leaves the stance UI and makes the store's exit button advance the tutorial.
				// Stance_Reward1 removes that component again.
				UIManager.Instance.Tutorial_UIStance_Out();
				
				UI_FistStore.Instance.ExitBtn.AddComponent<TutorialButtonClick>();
				SetEffectClickHere(true, 11);
				SetEffect(TutorialUICustom.eStepEffect.Fist_Hide_Btn2, true, 0f, 0f);
                break;
                
            // Target of the level-2 shortcut as well as the normal next step after Stance_CloseUI,
            // so it checks that the store instance exists before touching its exit button.
            case TutorialUICustom.eStanceStep.Stance_Reward1:
            	SkipBtnActive(true);
				SetEffectClickHere(false);
				SetEffect(TutorialUICustom.eStepEffect.Fist_Hide_Btn2, false, 0f, 0f);

				// The shortcut path can arrive here without the store open, hence the null check.
				if( UI_FistStore.Instance != null )
            		RemoveAll(UI_FistStore.Instance.ExitBtn);
				SetActiveTutorial_Char(true);
				SetActiveTutorial_BG(true);
				
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "19"));
				
				UI_OPMainLobby_Character.Instance.SetStanceEffect();
				break;
				
            case TutorialUICustom.eStanceStep.Stance_Reward2:
				SetActiveTutorial_Char(false);
				SetActiveTutorial_BG(true);

				// Grants stage 2 with the panel; its callback later clears m_Active and sets
				// StanceEnd. RebuildUI runs straight after the request and expects the store
				// instance to exist.
				InGameReward(2, true);
            	UI_FistStore.Instance.RebuildUI();
				break;
				
            // ClickStage and ClickMap highlight m_Tutorial_InGame_Obj[1] and then [2]; each is
            // stripped with RemoveAll in the following step.
            case TutorialUICustom.eStanceStep.ClickStage:
            	
				SetEffectClickHere(true, 1);
				SetButton(m_Tutorial_InGame_Obj[ 1], true);
				
				break;
				
            case TutorialUICustom.eStanceStep.ClickMap:
				SetEffectClickHere(false);
				SetEffectClickHere(true, 2);
            	
				RemoveAll(m_Tutorial_InGame_Obj[ 1]);
				ReSetObj();
				SetButton(m_Tutorial_InGame_Obj[ 2], true);
				
				
				break;
				
            case TutorialUICustom.eStanceStep.Shop_Intro:
				SetActiveTutorial_Char(true);
				
				RemoveAll(m_Tutorial_InGame_Obj[ 2]);
				ReSetObj();
				SetEffectClickHere(false);
				
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "33"));
				break;
				
            case TutorialUICustom.eStanceStep.Shop_ShowItem:
				SetActiveTutorial_Char(false);
				
				SetButton(m_Tutorial_InGame_Obj[ 3], false);
				
				SetEffect(TutorialUICustom.eStepEffect.Shop_ShowItem, true, 0f, 0f);
				break;
				
            case TutorialUICustom.eStanceStep.Shop_ShowItem_Intro:
				SetActiveTutorial_Char(true);
				RemoveAll(m_Tutorial_InGame_Obj[ 3]);
				ReSetObj();
            	
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "34"));
				break;
				
            case TutorialUICustom.eStanceStep.Shop_ItemBuy:
				SetActiveTutorial_Char(false);
            	
				SetEffectClickHere(true, 3);
				SetButton(m_Tutorial_InGame_Obj[ 4], true);
				break;
				
            // Last stance step: clears the flag and sets StanceEnd. ClickText keeps routing to
            // StanceNextStep, which now runs only the increment, because End matches no case.
            case TutorialUICustom.eStanceStep.Shop_ItemBuy_Message:
                SetActive_EscBtnObj(false);
                m_bStance = false;
				
				RemoveAll(m_Tutorial_InGame_Obj[ 4]);
				ReSetObj();
				
				SetActiveTutorial_Char(false);
				SetActiveTutorial_BG(false);
				SetEffectClickHere(false);
				m_TutorialStep = TutorialUICustom.eTutorialStep.StanceEnd;
				SkipBtnActive(false);
				break;
        }
        
        m_StanceStepType++;
    }

    /// <summary>
    /// Runs the current mystique step and increments. Intro1 sets MystiqueEnd so clicks route here,
    /// Intro7 records completion, and Intro9 ends the chain; past that, calls do nothing.
    /// </summary>
    public void MystiqueNextStep()
    {
        switch (m_MystiqueStepType)
        {
            case TutorialUICustom.eMystiqueStep.Intro1:
                SetActive_EscBtnObj(true);
                SkipBtnActive(true);
                m_bMystique = true;
                m_Tutorial.SetActive(true);
                SetActiveTutorial_Char(true);
                
                m_TutorialStep = TutorialUICustom.eTutorialStep.MystiqueEnd;
                
                SetActiveTutorial_BG(true);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "22"));
                break;
                
            case TutorialUICustom.eMystiqueStep.Intro2:
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "23"));
                break;
                
            case TutorialUICustom.eMystiqueStep.Intro3:
                SetActiveTutorial_Char(false);
                SetActiveTutorial_BG(false);
                SetEffectClickHere(true, 12);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn);
                // Uses UI_SkillStore.Instance, so the skill store must be open at this step;
                // Intro4 removes the component again.
                SetButton(UI_SkillStore.Instance.m_Tutorial_MystiqueBtn, true);
                break;
                
            case TutorialUICustom.eMystiqueStep.Intro4:
                RemoveAll(UI_SkillStore.Instance.m_Tutorial_MystiqueBtn);
                ReSetObj();
                SetEffectClickHere(false);
                // Fist_ShowItem arms the 2-second countdown, so Intro5 follows without a click.
                SetEffect(TutorialUICustom.eStepEffect.Fist_ShowItem);
                break;
                
            case TutorialUICustom.eMystiqueStep.Intro5:
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "24"));
                break;
                
            case TutorialUICustom.eMystiqueStep.Intro6:
                SetActiveTutorial_Char(false);
                SetActiveTutorial_BG(false);
                SetEffectClickHere(true, 16);
                SetEffect(TutorialUICustom.eStepEffect.Mystique_Hide_Btn);
                m_Tutorial_TempBtn.AddComponent<TutorialButtonClick>();
                break;
                
            case TutorialUICustom.eMystiqueStep.Intro7:
                // Completion is recorded before the final messages, so leaving after this point
                // does not repeat the tutorial.
                PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Mystique, true);
                RemoveAll(m_Tutorial_TempBtn);
                SetEffectClickHere(false);
                SetEffect(TutorialUICustom.eStepEffect.Mystique_Hide_Btn, false);
                m_Tutorial_Confirm_Btn.AddComponent<TutorialButtonClick>();
                break;
                
            case TutorialUICustom.eMystiqueStep.Intro8:
                RemoveAll(m_Tutorial_Confirm_Btn);
        		
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
        		
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "25"));
        		
                break;
                
            case TutorialUICustom.eMystiqueStep.Intro9:
                SetActive_EscBtnObj(false);
                SkipBtnActive(false);
                m_bMystique = false;
				SetActiveTutorial_Char(false);
				SetActiveTutorial_BG(false);
                break;
        }
        
        m_MystiqueStepType++;
    }

    /// <summary>
    /// Runs the current artifact step and increments. The enum goes from Intro2 straight to Intro7.
    /// Intro2 records completion and grants stage 3 with the panel; Intro7 to Intro13 follow on
    /// later calls, and Intro13 ends the chain.
    /// </summary>
    public void ArtifactNextStep()
    {
        switch (m_ArtifactStepType)
        {
            case TutorialUICustom.eArtifactStep.Intro1:
                SetActive_EscBtnObj(true);
                SkipBtnActive(true);
                m_bArtifact = true;
                m_Tutorial.SetActive(true);
                m_TutorialStep = TutorialUICustom.eTutorialStep.ArtifactEnd;
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "26"));
                break;
                
            case TutorialUICustom.eArtifactStep.Intro2:
                SetActiveTutorial_Char(false);
                PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Artifact, true);
                // The grant request is ignored when the server state is already 3 or higher.
                InGameReward(3, true);
                break;
                
            case TutorialUICustom.eArtifactStep.Intro7:
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "27"));
                break;
                
            case TutorialUICustom.eArtifactStep.Intro8:
                SetActiveTutorial_Char(false);
                SetActiveTutorial_BG(false);
                SetButton(UI_SkillStore.Instance.m_Tutorial_MystiqueBtn, true);
                SetEffectClickHere(true, 12);
                SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn1);
                break;
                
            case TutorialUICustom.eArtifactStep.Intro9:
                ReSetObj();
                SetEffectClickHere(false);
                SetEffectClickHere(true, 17);
                SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn1, false);
                SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn2);
                // GetTut_Obj is called here and again in Intro10, so both calls must return the
                // same object for RemoveAll to strip the component.
                m_InventoryArtifact.GetTut_Obj().AddComponent<TutorialButtonClick>();
                break;
                
            case TutorialUICustom.eArtifactStep.Intro10:
                SetEffectClickHere(false);
                SetEffectClickHere(true, 18);
                RemoveAll(m_InventoryArtifact.GetTut_Obj());
                SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn2, false);
                SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn0, true, 0f, 280f);
                m_Tutorial_BtnEquip.AddComponent<TutorialButtonClick>();
                break;
                
            case TutorialUICustom.eArtifactStep.Intro11:
                SetEffectClickHere(false);
                RemoveAll(m_Tutorial_BtnEquip);
                SetEffect(TutorialUICustom.eStepEffect.Artifact_Hide_Btn0, false);
                m_Tutorial_Confirm_Btn.AddComponent<TutorialButtonClick>();
                break;
                
            case TutorialUICustom.eArtifactStep.Intro12:
                RemoveAll(m_Tutorial_Confirm_Btn);
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "28"));
                break;
                
            case TutorialUICustom.eArtifactStep.Intro13:
                SetActive_EscBtnObj(false);
                m_bArtifact = false;
                SetActiveTutorial_Char(false);
                SetActiveTutorial_BG(false);
                SkipBtnActive(false);
                break;
        }
        
        m_ArtifactStepType++;
    }
    
    /// <summary>
    /// Spawns tutorial enemy 2 for the brawler lesson and marks in-game interaction active.
    /// </summary>
    public void TutorialBrawler()
    {
        m_InGameActive = true;
		
		enemy = StreamManager.Instance.SetTutorialEnemy(2);
    }

    /// <summary>
    /// Intro1 raises m_bBrawler, sets BrawlerEnd and records completion at once, then shows a click
    /// hint. Intro2 and Intro3 show text, and Intro4 ends the chain. Intro5 to Intro8 have no case,
    /// so further calls only increment.
    /// </summary>
    public void BrawlerNextStep(bool bSet = true)
    {
        switch (m_BrawlerStepType)
        {
            case TutorialUICustom.eBrawlerStep.Intro1:
                SetActive_EscBtnObj(true);
                SkipBtnActive(true);
                m_bBrawler = true;
                m_Tutorial.SetActive(true);
                
                m_TutorialStep = TutorialUICustom.eTutorialStep.BrawlerEnd;
                PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Brawler, true);
        		
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 720f, 0f);
                
                // bSet true shows the right-click hint with the overlay moved to -720 (replacing
                // the 720 set just above); false keeps 720 and shows the left-click hint.
                if( bSet == true )
                {
                    SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, -720f, 0f);
                    SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, true);
                }
                else
                {
            	
                    SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 720f, 0f);
                    SetEffect(TutorialUICustom.eStepEffect.InGame_LeftClick, true);
                }
                break;
                
            case TutorialUICustom.eBrawlerStep.Intro2:
                SetActiveTutorial_Char(true);
        		
                SetActiveTutorial_BG(true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, false, 0f, 0f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_LeftClick, false, 0f, 0f);

                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "20"));
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
                break;
                
            case TutorialUICustom.eBrawlerStep.Intro3:
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "21"));
                break;
                
            case TutorialUICustom.eBrawlerStep.Intro4:
                SetActive_EscBtnObj(false);
                m_bBrawler = false;
                SetActiveTutorial_Char(false);
                SetActiveTutorial_BG(false);
                m_InGameActive = false;
                SkipBtnActive(false);
                break;
        }
        
        m_BrawlerStepType++;
    }
    
    /// <summary>
    /// Runs the current survival step and increments. Intro1 and InGame3 both use Rank_ShowItem,
    /// whose 2-second countdown advances to Intro2 and InGame4 by itself. Intro6 hands over to play
    /// with m_InGameActive, and InGame1 records completion.
    /// </summary>
    public void SuvivalNextStep()
    {
        switch (m_SuvivalStepType)
        {
            // Starts with the character and background hidden, so only the timed highlight is
            // visible until the auto-advance.
            case TutorialUICustom.eSuvivalStep.Intro1:
                SetActive_EscBtnObj(true);
                SkipBtnActive(true);
                m_bSuvival = true;
                m_Tutorial.SetActive(true);
                m_TutorialStep = TutorialUICustom.eTutorialStep.SuvivalEnd;
                SetActiveTutorial_Char(false);
                
                SetActiveTutorial_BG(false);
                SetEffect(TutorialUICustom.eStepEffect.Rank_ShowItem, true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn);
                break;
                
            case TutorialUICustom.eSuvivalStep.Intro2:
                SetActiveTutorial_Char(true);
                SetActiveTutorial_BG(true);
                
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "29"));
                break;
                
            case TutorialUICustom.eSuvivalStep.Intro3:
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "30"));
                break;
                
            case TutorialUICustom.eSuvivalStep.Intro4:
                SetActiveTutorial_Char(false);
                SetEffectClickHere(true, 15);
                SetButton(m_Tutorial_InGame_Obj[4], true);
                break;
                
            case TutorialUICustom.eSuvivalStep.Intro5:
                RemoveAll(m_Tutorial_InGame_Obj[4]);
                ReSetObj();
                SetEffectClickHere(false);
                SetEffectClickHere(true, 19);
                
                SetActiveTutorial_BG(false);
                SetEffect(TutorialUICustom.eStepEffect.Rank_Hide_Btn);
				m_Tutorial_SuvivalFriendStart_Btn.AddComponent<TutorialButtonClick>();
                break;
                
            // Gameplay follows this step, and the chain resumes at InGame1 on the next call.
            case TutorialUICustom.eSuvivalStep.Intro6:
				SetEffectClickHere(false);
				RemoveAll(m_Tutorial_SuvivalFriendStart_Btn);
				m_InGameActive = true;
                SkipBtnActive(false);
                break;
                
            case TutorialUICustom.eSuvivalStep.InGame1:
				m_Tutorial.SetActive(true);
				SetActiveTutorial_Char(true);
				
				SetActiveTutorial_BG(true);
				SetEffect(TutorialUICustom.eStepEffect.Rank_Hide_Btn, false, 0f, 0f);
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "31"));
				PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Suvival, true);
				break;
				
            case TutorialUICustom.eSuvivalStep.InGame2:
				SetActiveTutorial_Char(false);
				SetActiveTutorial_BG(false);
				m_InGameActive = false;
				break;
				
            // Rank_ShowItem arms the countdown again, so InGame4 follows automatically.
            case TutorialUICustom.eSuvivalStep.InGame3:
				m_Tutorial.SetActive(true);
				SetActiveTutorial_BG(false);
				SetEffect(TutorialUICustom.eStepEffect.Rank_ShowItem, true, 0f, 0f);
				SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
				break;
				
            case TutorialUICustom.eSuvivalStep.InGame4:
				UIManager.Instance.m_UIStartBtn.SetActive( false );
				SetActiveTutorial_Char(true);
				
				SetActiveTutorial_BG(true);
				m_Tutorial_SuvivalBackUI.SetActive( false );
				SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "32"));
				break;
				
            case TutorialUICustom.eSuvivalStep.InGame5:
                SetActive_EscBtnObj(false);
                m_bSuvival = false;
				SetActiveTutorial_Char(false);
				SetActiveTutorial_BG(false);
				m_Tutorial_SuvivalBackUI.SetActive( true );
				// TutorialEnd stops ClickText from routing more clicks here.
				m_TutorialStep = TutorialUICustom.eTutorialStep.TutorialEnd;
				break;
        }
        
        m_SuvivalStepType++;
    }
	
	/// <summary>
	/// Start pauses the stream, fills the TheOne gauge and shows a 3-second highlight, after which
	/// Update calls this method for End. End shows the closing text. EndStep and anything after it
	/// do nothing.
	/// </summary>
	public void TheOneStep()
	{
		switch(m_TheOneStepType)
		{
			case TutorialUICustom.eTutorialTheOneStep.Start:
				SkipBtnActive(true);
				SetActive_EscBtnObj(true);
				m_bTheOne =true;
				m_TutorialStep = TutorialUICustom.eTutorialStep.TheOndEnd;
				GameManager.Instance.SetStreamStop(true);
				m_Tutorial.SetActive(true);
				PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.TheOne, true);
				SetEffect(TutorialUICustom.eStepEffect.TheOne, true, 0f, -210f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
				UIUnitController.Instance.m_AniTheOneGage.fillAmount = 1f;
				UIUnitController.Instance.SetTheOne();
				break;
				
			case TutorialUICustom.eTutorialTheOneStep.End:
				SetActive_EscBtnObj(false);
				SetActiveTutorial_Char(true, true);
				SetActiveTutorial_BG(false);
				// The text is assigned directly, without the typing animation, and shown with the
				// etc OK button.
				m_TutorialLabel.text = Locale.Get(m_Desc + "39");
				UIUnitController.Instance.m_TheOneGageEffect.SetActive(false);
				break;
			
			case TutorialUICustom.eTutorialTheOneStep.EndStep:
				break;
		}
		
		m_TheOneStepType++;
	}
	
	/// <summary>
	/// Start pauses the stream and shows the smash tip with the normal OK button; the next call
	/// runs End, which resumes the stream and clears the tip. Later calls do nothing.
	/// </summary>
	public void SmashRoundStep()
	{
		switch(m_SmashStepType)
		{
			case TutorialUICustom.eTutorialSmashRoundStep.Start:
				SkipBtnActive(true);
				SetActive_EscBtnObj(true);
				m_InGameActive = true;
				m_TutorialStep = TutorialUICustom.eTutorialStep.SmashEnd;
				m_bSmashRound =true;
				PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.SmashRound, true);
				GameManager.Instance.SetStreamStop(true);
				m_Tutorial.SetActive(true);
				SetEffectClickHere(true, 5);
				SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
				SetActiveTutorial_Char(true);
				m_TutorialLabel.text = Locale.Get(m_Desc + "42");
				SetActiveTutorial_BG(false);
				break;
				
			case TutorialUICustom.eTutorialSmashRoundStep.End:
                SkipBtnActive(false);
                SetActive_EscBtnObj(false);
				m_bSmashRound = false;
				m_InGameActive = false;
				SetActiveTutorial_Char(false);
				SetActiveTutorial_BG(false);
				SetEffectClickHere(false);
				SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
				// Resuming here balances the SetStreamStop(true) in Start.
				GameManager.Instance.SetStreamStop(false);
				break;
				
			case TutorialUICustom.eTutorialSmashRoundStep.EndStep:
				break;
		}
		
		m_SmashStepType++;
	}
	
	/// <summary>
	/// Only the first two values have visible effects; EndStep is where SkipInGameStage parks the
	/// smash position.
	/// </summary>
	public enum eTutorialSmashRoundStep
	{
		Start,
		End,
		EndStep,
	}
	
	public enum eTutorialTheOneStep
	{
		Start,
		End,
		EndStep,
	}
	
	public enum eTutorialEtcStep
	{
		Miss,
		Hit,
	}
	
	/// <summary>
	/// Names InGame1 so callers can jump m_SuvivalStepType straight to the in-game half of the
	/// survival chain.
	/// </summary>
	public static class eSuvivalStepType { public const eSuvivalStep StartSuvival = eSuvivalStep.InGame1; }
	public enum eSuvivalStep
	{
		Intro1,
		Intro2,
		Intro3,
		Intro4,
		Intro5,
		Intro6,
		InGame1,
		InGame2,
		InGame3,
		InGame4,
		InGame5,
		End,
	}
	
	/// <summary>
	/// Order matters: NextStep advances with ++, so inserting or moving a value shifts every
	/// following step.
	/// </summary>
	private enum eStep
	{
		Intro1,
		InGame_Intro1,
		InGame_Intro2,
		InGame_Intro3,
		InGame_Intro4,
		InGame_Intro5,
		EnemyNomal1,
		EnemyNomal2,
		EnemyNomal3,
		EnemyNomal4,
		EnemyNomal5,
		EnemyNomal6,
		EnemyColour1,
		EnemyColour2,
		EnemyColour3,
		EnemyColour4,
		EnemyColour5,
		EnemyColour6,
		EnemyColour7,
		EnemyColour8,
		EnemyColour9,
		InGameEnd,
		InGameReward1,
		InGameReward2,
	}
	
	/// <summary>
	/// Order matters as in eStep; StanceNextStep's shortcut jumps to Stance_Reward1 and then
	/// continues with ++ from there.
	/// </summary>
	private enum eStanceStep
	{
		Intro1,
		Intro2,
		StanceBtn_Click,
		Intro3,
		StanceInfoBtn_Set1,
		StanceInfoBtn_Set2,
		StanceInfoBtn_Set3,
		StanceInfoBtn_Set4,
		Stance_CloseUI,
		Stance_Reward1,
		Stance_Reward2,
		ClickStage,
		ClickMap,
		Shop_Intro,
		Shop_ShowItem,
		Shop_ShowItem_Intro,
		Shop_ItemBuy,
		Shop_ItemBuy_Message,
		End,
	}
	
	private enum eMystiqueStep
	{
		Intro1,
		Intro2,
		Intro3,
		Intro4,
		Intro5,
		Intro6,
		Intro7,
		Intro8,
		Intro9,
		End,
	}
	
	/// <summary>
	/// The gap in names has no effect on behaviour; only declaration order counts.
	/// </summary>
	private enum eArtifactStep
	{
		Intro1,
		Intro2,
		Intro7,
		Intro8,
		Intro9,
		Intro10,
		Intro11,
		Intro12,
		Intro13,
		End,
	}
	
	/// <summary>
	/// Intro5 to Intro8 have no case in BrawlerNextStep.
	/// </summary>
	private enum eBrawlerStep
	{
		Intro1,
		Intro2,
		Intro3,
		Intro4,
		Intro5,
		Intro6,
		Intro7,
		Intro8,
		End,
	}
	
	/// <summary>
	/// Shows a tip after a mistake: it raises m_bEtc, pauses the stream and shows the text directly
	/// with the etc OK button. A Hit also arms m_bMaxHP so the hero is healed when the tip closes.
	/// </summary>
	public void EtcStep(TutorialUICustom.eTutorialEtcStep type)
	{	
		m_bEtc = true;
		SetActive_EscBtnObj(true);
		
		GameManager.Instance.SetStreamStop(true);
		m_Tutorial.SetActive(true);
		  
		string sText = string.Empty;
		
		switch( type )
		{
			case TutorialUICustom.eTutorialEtcStep.Miss:
				sText = Locale.Get(m_Desc + "40");
				break;
			
			case TutorialUICustom.eTutorialEtcStep.Hit:
				sText = Locale.Get(m_Desc + "41");
				// Miss leaves m_bMaxHP alone, so closing a miss tip does not heal.
				m_bMaxHP = true;
				break;
		}
		
		SetActiveTutorial_Char(true, true);
		SetActiveTutorial_BG(false);
		SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
		m_TutorialLabel.text = sText;
	}
	
	/// <summary>
	/// Closes a tip: it clears m_bEtc, resumes the stream and hides the character and overlay. If
	/// m_bMaxHP was armed it heals the hero to fLifeMax first.
	/// </summary>
	public void EtcStepClear()
	{
		m_bEtc = false;
        SetActive_EscBtnObj(false);
		
		GameManager.Instance.SetStreamStop(false);
		
		SetActiveTutorial_Char(false);
		
		SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
		
		if( m_bMaxHP == true )
		{
			m_bMaxHP = false;
			GameManager.Instance.m_Hero.Heal(GameManager.Instance.m_Hero.fLifeMax, true);
			// Brawl cancellation and enemy runaway are skipped only when the current stage index
			// is 3 and a brawl is in progress.
			if (Config.m_CurInfo.index != 3 || !BrawlController.IsBrawling)
			{
				BrawlController.Instance.CancelBrawl();
				GameManager.Instance.StartEnemyRunawaySetup();
			}
		}

		// Also clears a TheOne flag that is still set and hides the skip button, so a TheOne
		// tutorial closes through this method too.
		if (m_bTheOne == true)
		{
			m_bTheOne = false;
			SkipBtnActive(false);
		}
	}
	
	public void ReSetInGameCount()
	{
		m_Tutorial_Miss = 0;
		m_Tutorial_Hit = 0;
	}
	
	/// <summary>
	/// Counts mistakes only outside survival mode, on stage index 5 or lower, and while fewer than
	/// 5 normal stages are cleared. For example, the third miss on stage 2 with 1 stage cleared
	/// shows the Miss tip and resets the miss counter to 0.
	/// </summary>
	public void Check_TutorialEtcStep(TutorialUICustom.eTutorialEtcStep type)
	{
		// Outside these limits the counters stay unchanged.
		if( GameMode.IsSuvival == false && Config.m_CurInfo.index <= 5 )
		{
			if( PlayerInfo.Instance.m_ClearedStages_Nomal.Count < 5 )
			{
				switch( type )
				{
					case TutorialUICustom.eTutorialEtcStep.Miss:
						m_Tutorial_Miss++;
						break;
					
					case TutorialUICustom.eTutorialEtcStep.Hit:
						m_Tutorial_Hit++;
						break;
				}
				
				if( m_Tutorial_Miss >= 3 )
				{
					m_Tutorial_Miss = 0;
					EtcStep(TutorialUICustom.eTutorialEtcStep.Miss);
				}
				
				if( m_Tutorial_Hit >= 1 )
				{
					// Life is raised to 1 when it has dropped to 0 or below, so it stays positive
					// while the tip is open; EtcStepClear then heals to full.
					if( GameManager.Instance.m_Hero.Life <= 0f )
						GameManager.Instance.m_Hero.Life = 1f;
					
					m_Tutorial_Hit = 0;
					EtcStep(TutorialUICustom.eTutorialEtcStep.Hit);
				}
			}
			
		}
	}

    public void SetActive_EscBtnObj(bool bSet)
    {
        m_Tutorial_EscBtn_Obj.SetActive(bSet);
    }
	
	public enum eAngelStep
	{
		Intro1,
		Intro2,
		Intro3,
		Intro4,
		Intro5,
		Intro6,
		Intro7,
		Intro8,
		Intro9,
		Intro10,
		Intro11,
		Intro12,
		End,
	}

	/// <summary>
	/// Intro1 raises m_bAngel and shows text. Intro2 and Intro8 each spawn tutorial enemy 3, and
	/// m_bInGameStage is toggled around those fights. Intro12 records completion and ends the
	/// chain. This method never sets m_TutorialStep, so ClickText reaches it only while that field
	/// holds AngelEnd.
	/// </summary>
	public void AngelStep()
	{
		switch( m_AngelStepType )
		{
			case TutorialUICustom.eAngelStep.Intro1:
				SetActive_EscBtnObj(true);
				m_bAngel = true;
				SkipBtnActive(true);
				SetActiveTutorial_Char(true);
				SetActiveTutorial_BG(true);
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "43"));
				break;
				
			case TutorialUICustom.eAngelStep.Intro2:
				m_bInGameStage = false;
				SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
				SetActiveTutorial_Char(false);
				SetActiveTutorial_BG(false);
				// m_bInGameStage is cleared for the fight and raised again at Intro3.
				enemy = StreamManager.Instance.SetTutorialEnemy(3);
				break;

			case TutorialUICustom.eAngelStep.Intro3:
				m_bInGameStage = true;
				SetActiveTutorial_Char(true);
				
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "44"));
				
				// Uses the enemy spawned at Intro2.
				enemy.m_bRibbonHold = true;
				
				break;
				
			case TutorialUICustom.eAngelStep.Intro4:
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "45"));
				break;
				
			case TutorialUICustom.eAngelStep.Intro5:
				SetActiveTutorial_Char(false);
				SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, -720f, 0f);
				SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, true);
				break;
				
            case TutorialUICustom.eAngelStep.Intro6:
                SetActiveTutorial_Char(true);
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
                SetEffect(TutorialUICustom.eStepEffect.InGame_RightClick, false);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "46"));
                break;
				
            case TutorialUICustom.eAngelStep.Intro7:
                SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, true, 0f, 0f);
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "47"));
                break;
				
			case TutorialUICustom.eAngelStep.Intro8:
				m_bInGameStage = false;
				SetActiveTutorial_Char(false);
				enemy = StreamManager.Instance.SetTutorialEnemy(3);
				break;
				
			case TutorialUICustom.eAngelStep.Intro9:
				m_bInGameStage = true;
				break;
				
			case TutorialUICustom.eAngelStep.Intro10:
				SetActiveTutorial_Char(true);
				SetEffect(TutorialUICustom.eStepEffect.InGame_Hide_Btn, false, 0f, 0f);
				m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "48"));
				break;
				
            case TutorialUICustom.eAngelStep.Intro11:
                m_TextAniScript.ShowText(m_TutorialLabel, Locale.Get(m_Desc + "49"));
                break;
                
            // Clears m_bInGameStage and m_InGameActive along with m_bAngel, so IsDone no longer
            // counts this chain.
            case TutorialUICustom.eAngelStep.Intro12:
				SetActive_EscBtnObj(false);
				m_bInGameStage = false;
                m_InGameActive = false;
				SetActiveTutorial_Char(false);
		        PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Angel, true);
				m_bAngel = false;
                SkipBtnActive(false);
				break;
		}
		
		m_AngelStepType++;
	}
}

/*
 * Runs one play session as a Unity singleton. GameInit resets everything and waits for
 * PlayerInfo.EnterGame to succeed. It then configures the round through SetGameMode, and the intro
 * coroutines end by setting m_IsGameStart. While that flag is set, Update rescans the enemy stream
 * each frame into left and right target lists, which the targeting, count and tutorial helpers
 * read. Update also drives the runaway, iron fist, glory and brawl pushes, which all go through
 * EnemyMoveAway and share its m_fAddedMoveAway accumulator. Kills go through AddKillCount, which
 * can start WinRoutine, and WinRoutine finishes with GameEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start, not Awake, so it stays null until this component's Start has run.
	/// </summary>
	public static GameManager Instance;

	public StreamManager	m_StreamManager;
	public Hero				m_Hero;
	
	/// <summary>
	/// Nearest unit outside the guide zone on each side, rebuilt by CheckEnemyInZone. Units with a
	/// negative HeroDistance count as red, all others as blue. IsFastApproach reads these.
	/// </summary>
	private Unit			m_ClosestBlue;
	private Unit			m_ClosestRed;
	/// <summary>
	/// True when the matching closest list got at least one unit in the last scan. GetTagetEnemy
	/// refuses a side whose flag is false.
	/// </summary>
	private bool			m_BlueOn = false;
	private bool			m_RedOn = false;

	/// <summary>
	/// KillCount is zeroed on every wave in SetNextWave, while TotalKillCount runs for the whole
	/// session and is reset only in GameClear.
	/// </summary>
	public int		KillCount { get; set; }
	public int		TotalKillCount { get; set; }


	public bool 	m_IsGameStart = false;

	public int		m_iComboCount = 0;
	public int		m_iMaxComboCount = 0;
	public bool     isVideoReborn = false;

	public GameObject	m_WeaponObject;
	public GameObject	m_HatObject;

	/// <summary>
	/// Filled through AddInAirWeapon and RemoveInAirWeapon. WeaponClear destroys every entry and
	/// empties the list.
	/// </summary>
	private List<Unit>	m_InAirWeaponList		= new List<Unit>();

	/// <summary>
	/// Units in range of the guide zone or already selected whose HeroDistance is not negative,
	/// plus the ball when it lies left of the hero and within range.
	/// </summary>
	private List<Unit>		m_ClosestBlueList	= new List<Unit>();
	private List<Unit>		m_ClosestRedList	= new List<Unit>();
	/// <summary>
	/// Scratch buffer returned by GetClosestList. Each call clears and refills this same instance,
	/// so a caller holding the list sees it change.
	/// </summary>
	private List<Unit>		m_ClosestList		= new List<Unit>();
	
	public int				m_DeathSortPosition	= 5;

	/// <summary>
	/// Half width of the targeting zone. CheckInGuide adds a 0.32 margin, so with 2.48 a unit
	/// counts when it is within 2.80 of the hero on x.
	/// </summary>
	public float			m_GuideSize			= 2.48f;

	private List<Item>		m_FriendItemList	= new List<Item>();

	/// <summary>
	/// Remaining push distance set by SetupBrawl. While it is above zero, IsSetupBrawl is true and
	/// BrawlMove keeps pushing.
	/// </summary>
	private float			m_fBrawlMove		= 0;
	/// <summary>
	/// Hero x at the previous frame of a brawl, so BrawlMove can move the other units by the hero's
	/// per-frame change.
	/// </summary>
	private float			m_fBrawlHeroPosX	= 0;
	/// <summary>
	/// Distance pushed so far by the EnemyMoveAway run in progress. It goes back to zero on the
	/// frame the full length is reached.
	/// </summary>
	private float			m_fAddedMoveAway	= 0;

	public bool				m_bGlory			= false;
	/// <summary>
	/// Push distance for the glory sequence. StartGlory sets it to 2.0, and Update zeroes it once
	/// the push completes.
	/// </summary>
	private float			m_fGloryMove		= 0;
	/// <summary>
	/// Sword spawned above the hero by StartGlory. Update lowers it each frame until it is handed
	/// to the hero.
	/// </summary>
	private Weapon			m_GloryWeapon		= null;

	/// <summary>
	/// Set by StartEnemyRunawaySetup. Update then pushes units away by 12 before clearing it.
	/// </summary>
	private bool			m_bEnemyRunawaySetup = false;

	/// <summary>
	/// Set from outside this class. Update pushes with the brawl filter (skipping the brawler and
	/// dead units) and then resets it to zero.
	/// </summary>
	private float			m_fIronFistMove		= 0;

	private bool			m_bWin				= false;
	/// <summary>
	/// Passes the kill total as text through PlayerInfo's serializer, and is recomputed on every
	/// read.
	/// </summary>
	public string			GetDealCode { get { return PlayerInfo.Instance.SerializeWithPlayCodeRC4 (TotalKillCount.ToString()); } }
	
	/// <summary>
	/// True while either a runaway push or an iron fist push is still pending.
	/// </summary>
	public bool IsEnemyRunaway		{ get { return m_bEnemyRunawaySetup || IronFistMove > 0; } }
	public bool IsEnemyRunawaySetup	{ get { return m_bEnemyRunawaySetup; } set { m_bEnemyRunawaySetup = value; } }
	public bool IsBlueOn			{ get { return m_BlueOn; } }
	public bool IsRedOn				{ get { return m_RedOn; } }
	public bool IsSetupBrawl		{ get { return m_fBrawlMove > 0; } }
	public float IronFistMove		{ get { return m_fIronFistMove; } set { m_fIronFistMove = value; } }

	public bool GameWin
	{
		get { return m_bWin; }
		set { m_bWin = value; }
	}
	
	private bool			m_bGameQuit			= false;
	public bool GameQuit
	{
		get { return m_bGameQuit; }
		set { m_bGameQuit = value; }
	}

	/// <summary>
	/// True after a win and also whenever the game is not running, which covers both before the
	/// intro finishes and after GameEnd.
	/// </summary>
	public bool GameFinished
	{
		get { return GameWin || !m_IsGameStart; }
	}
	private bool			m_bNextWave			= false;
	public bool				m_IsIntro		= false;

	
	void Awake ()
	{
		// Forces fullscreen 16:9 while keeping the current width. Integer division runs first, so
		// a width of 1280 gives 80*9 = 720, and 1366 gives 85*9 = 765.
		UnityEngine.Screen.SetResolution (UnityEngine.Screen.width, UnityEngine.Screen.width / 16 * 9, true);
	}

	// Use this for initialization
	void Start ()
	{
		Instance = this;
	}

	
	// Update is called once per frame
	void Update ()
	{
		// Stamina keeps updating every frame, even before the game starts. Everything below only
		// runs while a game is in progress.
		PlayerInfo.Instance.UpdateStamina ();
		if( !m_IsGameStart )
			return;

		// Wave changes are deferred: IsNextWave only sets the flag, and the switch happens at the
		// start of the next running frame.
		if(m_bNextWave)
		{
			m_bNextWave = false;
			SetNextWave();
		}
		
		// Runaway comes first, then iron fist, then glory. CheckEnemyInZone only runs when none of
		// them is active, so the target lists keep their previous contents during these pushes.
		if(m_bEnemyRunawaySetup)
		{
			if(EnemyMoveAway(12.0f))
				m_bEnemyRunawaySetup = false;
		}
		else if(IronFistMove > 0)
		{
			if(EnemyMoveAway(IronFistMove, true))
				IronFistMove = 0;
		}
		else if(m_bGlory)
		{
			if(m_fGloryMove > 0)
			{
				if(EnemyMoveAway(m_fGloryMove))
					m_fGloryMove = 0;
			}
			
			// The sword drops 0.015 per 60 fps frame, scaled by deltaTime. At 30 fps, where
			// deltaTime is about 0.0333, each step is about 0.03.
			m_GloryWeapon.AddPosY(-0.015f * Time.deltaTime / 0.016666668f);
			// Once the sword is low enough, the hero drops every other weapon and takes it with
			// life 1,000,000. The stream resumes and the brawl object is shown again if a brawl is
			// running.
			if(m_GloryWeapon.Position.y <= 1.7f)
			{
				m_Hero.DropAllWeapon();
				m_Hero.AddNormalWeapon(m_GloryWeapon);
				m_GloryWeapon.Life = 100 * 10000;
				m_GloryWeapon = null;
				SetStreamStop(false);

				if(BrawlController.IsBrawling)
					BrawlController.Instance.gameObject.SetActive(true);
				
				m_bGlory = false;
			}
		}
		else
			CheckEnemyInZone();

		// Runs every frame whichever branch above was taken, so a brawl push can overlap the moves
		// above.
		BrawlMove();

		if(!GameWin)
		{
			// Loss checks depend on the mode. In SpeedRound the clock only ticks while the stream
			// runs and no fever is set up or active. A negative remainTime kills the hero and
			// shows the time-over effect.
			if(GameMode.m_Mode == GameMode.eMode.SpeedRound)
			{
				if(Instance.m_IsGameStart && !StreamManager.Instance.m_bStreamStop && !FeverManager.IsSetup && !FeverManager.IsActive)
					remainTime -= Time.deltaTime;
				if(remainTime < 0)
				{
					m_Hero.ProcessDeath();
					UIEffect.Instance.ShowTimeover();
				}
			}
			else if(GameMode.m_Style == GameMode.Style.NONE)
			{
				// With no style, the clock ticks only outside bonus time, while the stream runs,
				// and when the game is neither a network server nor a network client.
				if(!BonusManager.IsSetup && !BonusManager.IsActive && Instance.m_IsGameStart && !StreamManager.Instance.m_bStreamStop && !Network.isServer && !Network.isClient)
				{
					remainTime -= Time.deltaTime;
					if(remainTime < 0)
					{
						m_Hero.ProcessDeath();
					}
				}
			}
			else if(GameMode.m_Style == GameMode.Style.HPCONSUME_DEATH_SURVIVAL || GameMode.m_Style == GameMode.Style.HPCONSUME_SURVIVAL)
			{
				if(!BonusManager.IsSetup && !BonusManager.IsActive && Instance.m_IsGameStart && !StreamManager.Instance.m_bStreamStop && !FeverManager.IsSetup && !FeverManager.IsActive && !TutorialUICustom.Instance.m_InGameActive)
				{
					// Under HPCONSUME_SURVIVAL, life is held at 0.1 or more, so the negative-life
					// check below can only fire under HPCONSUME_DEATH_SURVIVAL.
					if(GameMode.m_Style != GameMode.Style.HPCONSUME_DEATH_SURVIVAL )
						m_Hero.Life = Mathf.Max(.1f, m_Hero.Life);

					if(m_Hero.Life < 0)
					{
						m_Hero.ProcessDeath();
					}
				}
			}
		}
	}

	/// <summary>
	/// Left reads the blue list and Right reads the red list, and only when that side's flag is on.
	/// It returns the living unit nearest the hero on x and skips weapons when bUseWeapon is false.
	/// Because the comparison is strict, ties keep the earlier entry, and it returns null when
	/// nothing qualifies.
	/// </summary>
	public Unit GetTagetEnemy(Unit.eDirection dir, bool bUseWeapon = true)
	{
		Unit	taget			= null;
		if(((dir == Unit.eDirection.Left && m_BlueOn) || (dir == Unit.eDirection.Right && m_RedOn)))
		{
			float			dist		= 100000.0f;
			float			heroDist	= 0.0f;

			List<Unit>		closestList	= dir == Unit.eDirection.Left ? m_ClosestBlueList : m_ClosestRedList;

			foreach(Unit elem in closestList)
			{
				if(elem.IsDeath || (elem.IsWeapon && !bUseWeapon))
				{
					continue;
				}

				heroDist = Util.Abs(m_Hero.Position.x - elem.Position.x);
				if(heroDist < dist)
				{
					dist	= heroDist;
					taget	= elem;
				}
			}
		}
		return taget;
	}

	/// <summary>
	/// Copies the red entries and then the blue ones into the shared buffer. The ball can appear
	/// here when the last scan added it.
	/// </summary>
	public List<Unit> GetClosestList()
	{
		m_ClosestList.Clear ();
		foreach(Unit closestUnit in m_ClosestRedList)
		{
			m_ClosestList.Add(closestUnit);
		}
		foreach(Unit closestUnit in m_ClosestBlueList)
		{
			m_ClosestList.Add(closestUnit);
		}

		return m_ClosestList;
	}

	public bool CheckInGuide(Unit unit)
	{
		// Example: hero at x 0 and a unit at 2.7 gives 2.7 <= 2.80, so the unit is in the guide. A
		// unit at 2.9 is not.
		return Util.Abs(m_Hero.Position.x - unit.Position.x) <= 0.32f + m_GuideSize;
	}

	/// <summary>
	/// Rebuilds both side lists and flags from scratch. Units inside the guide, or already
	/// selected, go into a list; the rest only compete for nearest-outside. It also tracks the
	/// nearest eligible distance on each side to pull distant units closer, then updates the side
	/// indicators.
	/// </summary>
	public void CheckEnemyInZone()
	{
		m_BlueOn = m_RedOn = false;
		bool IsCheckTaget = (m_ClosestBlueList.Count == 0 && m_ClosestRedList.Count == 0);
		m_ClosestBlueList.Clear();
		m_ClosestRedList.Clear();

		m_ClosestBlue = null;
		m_ClosestRed = null;

		float fMinPosX = 10000;		// 최소 우위치
		float fMaxPosX = -10000;	// 최소 좌위치

		float distance = 0;
		float heroDist = 0;
		
		Unit	closestLeft	= null;
		Unit	closestRight= null;
		
		foreach (Unit enemy in m_StreamManager.GetEnemyList())
		{
			Enemy		_enemy		= enemy as Enemy;
			// Despite its name, HasThrown is true for units that may be targeted. A weapon
			// qualifies when no brawl is running and it is not attacking an enemy. Any other unit
			// qualifies unless it is an Enemy that has thrown.
			bool		HasThrown	= false;
			if(enemy.IsWeapon)
				HasThrown = !BrawlController.IsBrawling && !(enemy as Weapon).IsAttackEnemy;
			else
				HasThrown = _enemy == null || !_enemy.HasThrown;

			if(enemy != null && !enemy.IsDeath && HasThrown)
			{
				heroDist = enemy.HeroDistance;
				bool _IsLeft = heroDist < 0;

				// Already selected units stay in the lists even after leaving guide range, until
				// something resets AleadySelected.
				if (CheckInGuide (enemy) || enemy.AleadySelected) {
					if (_IsLeft) {
						m_RedOn = true;
						m_ClosestRedList.Add (enemy);
						if(enemy.HeroDistance > 0)
							Util.DebugLog("Is't wrong taget");
					}	else {
						m_BlueOn = true;
						m_ClosestBlueList.Add (enemy);
						if(enemy.HeroDistance < 0)
							Util.DebugLog("Is't wrong taget");
					}

					// The idle animation switch and the selection flag happen only the first time
					// a unit is picked up. The bonus check suppresses the animation during bonus
					// time.
					if(!enemy.AleadySelected) {
						if(!BonusManager.IsActive && _enemy != null)
							_enemy.m_AniController.SetStyleIdleAnimation(_enemy.AttackStyle, true);
						
						enemy.AleadySelected = true;
					}

					// First-wave ribbon tutorial step. m_bRibbonHold on the enemy makes it fire
					// once per enemy.
					if(TutorialUICustom.Instance.m_InGameActive && PlayerInfo.Instance.m_TutorialState < 2 && Config.Instance.wave == 0 && _enemy != null && !_enemy.IsBrawler && !_enemy.m_bRibbonHold && !GameMode.IsHard)
					{
						TutorialUICustom.Instance.NextStep();
						_enemy.m_bRibbonHold = true;
					}
					
					// Brawler tutorial on wave 2. It is recorded through Check_Tutorial, and the
					// stream stops while it shows.
					if(!PlayerInfo.Instance.m_Tutorial_Brawler && !GameMode.IsSuvival && Config.Instance.wave == 2 && _enemy != null && _enemy.IsBrawler && !GameMode.IsHard)
					{
						PlayerInfo.Instance.Check_Tutorial(PlayerInfo.eTutorialStep.Brawler,true);
						TutorialUICustom.Instance.m_InGameActive = true;
						TutorialUICustom.Instance.BrawlerNextStep(_IsLeft);
						SetStreamStop(true);
					}
					
					if(!PlayerInfo.Instance.m_Tutorial_TheOne && !GameMode.IsSuvival && Config.Instance.wave == 6 && _enemy != null && !GameMode.IsHard)
					{
						TutorialUICustom.Instance.TheOneStep();
					}

					if(!PlayerInfo.Instance.m_Tutorial_Angel && !TutorialUICustom.Instance.m_bInGameStage && !GameMode.IsSuvival && Config.Instance.wave == 0 && _enemy != null && GameMode.IsHard)
					{
						TutorialUICustom.Instance.AngelStep();
					}
				}	else {
					// Outside the zone, the nearest unit per side is kept by comparing absolute
					// HeroDistance.
					if (_IsLeft) {
						if(m_ClosestRed == null || Mathf.Abs(m_ClosestRed.HeroDistance) > Mathf.Abs(heroDist))
							m_ClosestRed = enemy;
					} else {
						if(m_ClosestBlue == null || Mathf.Abs(m_ClosestBlue.HeroDistance) > Mathf.Abs(heroDist))
							m_ClosestBlue = enemy;
					}
				}
				// fMinPosX collects the smallest positive distance and fMaxPosX the negative
				// distance closest to zero. Only units that are not weapons, or weapons attacking
				// the hero, count. The sentinels ±10000 remain when a side has none.
				Weapon _weapon = enemy as Weapon;
				if (_weapon == null || _weapon.IsAttackHero) {
					if (heroDist > 0) {
						// right
						if (heroDist < fMinPosX) {
							fMinPosX = heroDist;
						}
					} else {
						// left
						if(heroDist > fMaxPosX) {
							fMaxPosX = heroDist;
						}
					}
				}
			}
		}
		// The ball bypasses CheckInGuide. It is tested on raw x with the same 0.32 margin, and its
		// side is chosen by its x relative to the hero.
		if (m_StreamManager.GetBall != null && m_StreamManager.GetBall.IsActive) {
			if (m_StreamManager.GetBall.Position.x < m_Hero.Position.x
			    && m_StreamManager.GetBall.Position.x + 0.32f >= m_Hero.Position.x - m_GuideSize) {
				m_BlueOn = true;
				m_ClosestBlueList.Add(m_StreamManager.GetBall);
			}
			else if (m_StreamManager.GetBall.Position.x > m_Hero.Position.x
			         && m_StreamManager.GetBall.Position.x - 0.32f <= m_Hero.Position.x + m_GuideSize) {
				m_RedOn = true;
				m_ClosestRedList.Add(m_StreamManager.GetBall);
			}
		}
		
		// Called once per side with that side's nearest distance. See ShiftEnemy for the pull
		// rule.
		ShiftEnemy(fMinPosX);
		ShiftEnemy(fMaxPosX);

		// The left indicator follows the blue list and the right indicator follows the red list.
		UIGuide.Instance.SetLeftOn(m_ClosestBlueList.Count > 0);
		UIGuide.Instance.SetRightOn(m_ClosestRedList.Count > 0);
	}

	/// <summary>
	/// Returns false when any living Enemy facing the same direction is nearer the hero than the
	/// given enemy. The enemy itself has equal distance, so it never blocks itself.
	/// </summary>
	public bool CheckLineClear(Enemy enemy)
	{
		bool	ret	= true;
		
		foreach (Unit element in m_StreamManager.GetEnemyList())
		{
			Enemy	enenmyScript = (element as Enemy);
			
			if(enenmyScript != null && !enenmyScript.IsDeath)
			{
				if(enenmyScript.IsDirectionLeft == enemy.IsDirectionLeft)
				{
					if((Util.Abs(m_Hero.Position.x - enenmyScript.Position.x) < Util.Abs(m_Hero.Position.x - enemy.Position.x)))
					{
						ret = false;
					}
				}
			}
		}
		
		return ret;
	}

	public void CheckRibbonActive(Enemy enemy)
	{
		bool	ret				= false;

		// A clear line gives the enemy a 1-second ribbon wait and a dash effect 0.7 above it.
		// Otherwise the enemy drops its hat.
		if(enemy != null && CheckLineClear(enemy))
		{
			ret	= true;
		}

		if(ret)
		{
			enemy.m_fRibbonWait	= 1.0f;
			enemy.m_bRibbonHold	= true;

			EffectManager.Instance.SetEffectEnemydash(new Vector2(enemy.Position.x, enemy.Position.y + 0.7f));
		}	else {
			enemy.DropHat();
		}
	}

	public int GetEnemyCountInZone()
	{
		// Counts list entries as they stand, including selected units out of range, the ball and
		// dead units.
		int ret = m_ClosestRedList.Count;
		ret += m_ClosestBlueList.Count;
		return ret;
	}

	/// <summary>
	/// Unlike GetEnemyCountInZone, this only counts living entries that are inside the guide right
	/// now.
	/// </summary>
	public int GetEnemyCountClosedHero()
	{
		int	ret	= 0;

		foreach(Unit elem in m_ClosestRedList)
		{
			if(!elem.IsDeath && CheckInGuide(elem))
				++ ret;
		}

		foreach(Unit elem in m_ClosestBlueList)
		{
			if(!elem.IsDeath && CheckInGuide(elem))
				++ ret;
		}

		return ret;
	}
	
	public int GetEnemyCountAlive()
	{
		return m_StreamManager.GetActiveEnemyCount;
	}
	
	/// <summary>
	/// When the given side's nearest distance exceeds 7.04, each living, non-thrown unit on that
	/// side, picked by IsDirectionLeft and farther than 7.04, is moved by the excess. A nearest of
	/// 9.0 moves them by 1.96, and -9.0 moves them by -1.96.
	/// </summary>
	private void ShiftEnemy(float fDistance)
	{
		int iSign = fDistance > 0 ? 1 : -1;
		float fEnemyShift = 7.04f;

		if(fDistance * iSign > fEnemyShift)
		{
			foreach(Unit enemy in m_StreamManager.GetEnemyList())
			{
				if(enemy != null)
				{
					bool	bNotThrow = true;

					if(enemy.IsWeapon)
					{
						Weapon	weapon = enemy as Weapon;

						bNotThrow = weapon.IsAttackHero;
					}	else {
						Enemy	_enemy = enemy as Enemy;

						bNotThrow = _enemy == null || !_enemy.HasThrown;
					}

					float	_fDistanceHero = Util.Abs(m_Hero.Position.x - enemy.Position.x);
					if(!enemy.IsDeath && _fDistanceHero > fEnemyShift && ((fDistance < 0) == enemy.IsDirectionLeft) && bNotThrow)
					{
						enemy.AddPosX(fDistance - fEnemyShift * iSign);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Moves units by SlideValue * 0.01 on x. Units not facing left move when SlideValue is
	/// negative, and units facing left move when it is positive; zero moves nothing. Weapons not
	/// attacking the hero are left alone.
	/// </summary>
	public void SlideEnemy()
	{
		foreach(Unit enemy in m_StreamManager.GetEnemyList())
		{
			bool	bNotThrow = true;
			
			if(enemy.IsWeapon)
			{
				Weapon	weapon = enemy as Weapon;
				
				bNotThrow = weapon.IsAttackHero;
			}
			
			if(!enemy.IsDeath && bNotThrow)
			{
				if(m_Hero.SlideValue < 0 && !enemy.IsDirectionLeft ||
				   m_Hero.SlideValue > 0 && enemy.IsDirectionLeft)
				{
					enemy.AddPosX(m_Hero.SlideValue * 0.01f);
				}
			}
		}
	}

	/// <summary>
	/// Finds the nearest living non-brawler, ignoring weapons that are not attacking. If that unit
	/// is within 5, it schedules a push of the gap to 5: a nearest of 3.2 gives 1.8. Otherwise
	/// m_fBrawlMove keeps whatever value it had. The hero x is always recorded as the baseline.
	/// </summary>
	public void SetupBrawl()
	{
		float	fMinDistance	= 10000.0f;
		float	fDistance		= 0;

		foreach (Unit unit in m_StreamManager.GetEnemyList())
		{
			bool	thrown	= true;

			if(unit.IsWeapon)
				thrown	= !(unit as Weapon).IsAttackNone;

			if(BrawlController.Instance.Brawler != unit && !unit.IsDeath && thrown)
			{
				fDistance = Util.Abs(m_Hero.Position.x - unit.Position.x);
				if(fDistance < fMinDistance)
				{
					fMinDistance = fDistance;
				}
			}
		}
		
		if(fMinDistance < 5.0)
		{
			m_fBrawlMove = 5.0f - fMinDistance;
		}

		m_fBrawlHeroPosX = m_Hero.Position.x;
	}

	/// <summary>
	/// The setup push takes priority. After it finishes, and while a brawl runs, non-brawler units
	/// follow the hero's x change each frame: if the hero moves 0.4, they move 0.4.
	/// </summary>
	void BrawlMove()
	{
		if(IsSetupBrawl)
		{
			// 셋업 무브 작업
			if(EnemyMoveAway(m_fBrawlMove, true))
			{
				m_fBrawlMove = 0;
			}
		}
		else if(BrawlController.IsBrawling)
		{
			NotBrawlerForceMove(m_Hero.Position.x - m_fBrawlHeroPosX);
			m_fBrawlHeroPosX = m_Hero.Position.x;
		}
	}
	
	/// <summary>
	/// Each frame moves units by fLength * deltaTime * 3, so a push takes about a third of a
	/// second. With fLength 12 and deltaTime 0.02, steps are 0.72. After 16 frames the total is
	/// 11.52, so the 17th step is trimmed to 0.48 and the call returns true.
	/// </summary>
	private bool EnemyMoveAway(float fLength, bool bIsBrawl = false)
	{
		bool	bReturn = false;
		float	fShift	= fLength * Time.deltaTime * 3;
		m_fAddedMoveAway += fShift;
		if(m_fAddedMoveAway >= fLength)
		{
			fShift			-= (m_fAddedMoveAway - fLength);
			m_fAddedMoveAway	= 0;
			bReturn			 = true;
		}
		int		iSign			= 0;
		bool	bIsCheckBrawler	= false;
		bool	bNotThrow		= true;

		foreach(Unit unit in m_StreamManager.GetEnemyList())
		{
			if(unit != null)
			{
				if(unit.IsWeapon)
					bNotThrow = !(unit as Weapon).IsAttackNone;
				else
					bNotThrow = true;

				// In brawl mode the brawler and dead units stay put; otherwise every non-null unit
				// qualifies, dead ones included.
				bIsCheckBrawler = bIsBrawl? unit != BrawlController.Instance.Brawler && !unit.IsDeath: true;
				if(bIsCheckBrawler && bNotThrow)
				{
					// Direction is away from the hero's x. A unit exactly at the hero's x moves to
					// the negative side.
					iSign = (unit.Position.x > m_Hero.Position.x)? 1: -1;
					unit.AddPosX(iSign * fShift);
				}
			}
		}
		return bReturn;
	}
	
	/// <summary>
	/// Adds the same x offset to every living unit except the brawler, skipping weapons that are
	/// not attacking.
	/// </summary>
	public void NotBrawlerForceMove(float fAddX)
	{
		bool	bNotThrow = true;

		foreach(Unit unit in m_StreamManager.GetEnemyList())
		{
			if(unit.IsWeapon)
				bNotThrow = !(unit as Weapon).IsAttackNone;
			else
				bNotThrow = true;

			if(unit != BrawlController.Instance.Brawler && !unit.IsDeath && bNotThrow)
			{
				unit.AddPosX(fAddX);
			}
		}
	}

	/// <summary>
	/// Hides the skill slots and shows The One button as opposite states, according to
	/// GameMode.IsHideSkill.
	/// </summary>
	public void GameModeUISet()
	{
		UIInGame_SlotManager.Instance.SetSlotActive(GameMode.IsHideSkill);
		UIUnitController.Instance.SetTheOneButtonActive(!GameMode.IsHideSkill);
	}

	/// <summary>
	/// Clears the previous session and sets the wave and stage info before the network call.
	/// Everything else waits for the EnterGame callback; on failure the callback does nothing more.
	/// </summary>
	public void GameInit(bool bIsSuvival, int iMapIndex)
	{
		GameWin = false;
		GameQuit = false;
		GameClear();

		remainTime = 0;

		GameMode.IsSuvival = bIsSuvival;
		StreamManager.Instance.IsCreateEnemy = true;
		Config.Instance.wave = iMapIndex;
		Config.Instance.SetStageInfo();
		
		StoreItemManager.Instance.CheckStartItem ();
		
		PlayerInfo.Instance.EnterGame(delegate(HttpNetwork.Packet p, bool success) {
			if( success ) {
				if( !PlayerInfo.Instance.isStaminaFree )
				{
					Debug.Log (Locale.Get("Noodle") +"_"+1 +"_"+2);
					AnalyticsManager.instace.Use (Locale.Get("Noodle"),1,2);
				}
				
				PlayerInfo.Instance.CalculateCharacterStat();
				
				// Stats are calculated before the hero is initialized with their life value, and
				// before SetGameMode configures the round.
				m_Hero.Init(PlayerInfo.Instance.m_Stat.m_fLife, true);
				
				SetGameMode();
				
				GameModeUISet();
				
				BackgroundManager.Instance.Set_mapchange(GameMode.IsSuvival, true);

				if(GameMode.m_Mode == GameMode.eMode.LightSwordRound || GameMode.m_Mode == GameMode.eMode.NunchakuRound)
				{
					Instance.m_Hero.CurColor = Color.black;
				}
				
				UIManager.Instance.SetGameStartUI();
				
				// 인터페이스 관련 연출 처리.
				UIInGame_SlotManager.Instance.SetIntroSlot();

				// The skill-showing path waits 2 seconds before the same start path, so play
				// begins about 4 seconds after the callback instead of about 2.
				if(!GameMode.IsHideSkill)
				{
					StartCoroutine(IEGameStart_ShowSkill(2.0f));
				}		
				else
				{	
					GameStart_SkipSkill();
				}
				
				// Recording starts only outside survival, when it is available and the player has
				// it enabled.
				bool	isRecord = IABManager.Instance.RecordAvailable() && PlayerInfo.Instance.isRecordGameOn && !GameMode.IsSuvival;
				if(isRecord)
				{
					IABManager.Instance.StartRecordGame ();
				}
			}
		});

	}

	IEnumerator IEGameStart_ShowSkill(float fStartDelay)
	{
		yield return new WaitForSeconds(fStartDelay);

		GameStart_SkipSkill();
	}

	public void GameStart_SkipSkill()
	{
		StartIntroAni ();
		float fInGameTime = 2.0f;
		m_IsIntro = true;

		UIEffect.Instance.PlayThrillAni(true);
		UIEffect.Instance.PlayStartRoundSound();

		StartCoroutine(GameStart(fInGameTime));
	}

	void StartIntroAni()
	{
		m_Hero.m_AniController.SetIntroAnimation(0);
	}

	/// <summary>
	/// Clears pooled effects and enables skills by default before the per-mode overrides. The mode
	/// name from the stage info goes through Enum.Parse, which throws on a name the enum lacks.
	/// </summary>
	public void SetGameMode()
	{
		Pool.ClearAll(Pool.PoolType.Effect);
		SkillManager.Instance.SetSkillUse(true);

		GameMode.m_Mode = (GameMode.eMode)System.Enum.Parse(typeof(GameMode.eMode), Config.m_CurInfo.gameMode);
		if(GameMode.m_Mode == GameMode.eMode.WeaponBossRound)
		{
			// Random.Range with int bounds excludes the maximum, so 0, 1 and 2 each pick one of
			// the three rounds with equal chance.
			int	iModeChoose = UnityEngine.Random.Range(0, 3);
			switch(iModeChoose)
			{
				case 0:
				{
					GameMode.m_Mode = GameMode.eMode.DefenderRound;
					break;
				}
				case 1:
				{
					GameMode.m_Mode = GameMode.eMode.DaggerRound;
					break;
				}
				case 2:
				{
					GameMode.m_Mode = GameMode.eMode.BombRound;
					break;
				}
			}
		}
		
		// Stream enemies are set before the switch. SmashRound then feeds the same list to the
		// drop-object stream as well.
		StreamManager.Instance.SetStreamEnemy(Config.m_CurInfo.GetStreamEnemy());
		switch(GameMode.m_Mode)
		{
			case GameMode.eMode.SpeedRound:
			{
				SkillManager.Instance.SetSkillUse(false);
				// SpeedRound's clock starts from the stage's time limit. Update counts it down and
				// SetNextWave adds to it.
				remainTime = Config.m_CurInfo.timeLimit;
				break;
			}
			case GameMode.eMode.TrapRound:
			{
				break;
			}
			case GameMode.eMode.MobRound:
			{
				break;
			}
			case GameMode.eMode.BossRound:
			{
				BossManager.Instance.Setup();
				SkillManager.Instance.SetSkillUse(false);
				break;
			}
			case GameMode.eMode.BossRound_Raid:
			{
				BossManager.Instance.Setup();
				SkillManager.Instance.SetSkillUse(false);
				break;
			}
			case GameMode.eMode.DefenderRound:
			{
				SkillManager.Instance.SetSkillUse(false);
				break;
			}
			case GameMode.eMode.DaggerRound:
			{
				SkillManager.Instance.SetSkillUse(false);
				break;
			}
			case GameMode.eMode.BombRound:
			{
				SkillManager.Instance.SetSkillUse(false);
				break;
			}
			case GameMode.eMode.RetroFilmRound:
			{
				EffectManager.Instance.SetRetroMode(true);
				break;
			}
			case GameMode.eMode.ThunderStormRound:
			{
				EffectManager.Instance.SetStormMode(true);
				break;
			}
			case GameMode.eMode.LightSwordRound:
			{
				BonusManager.Instance.m_BonusType = Weapon.eWeaponType.LightSword;
				BonusManager.Instance.StartBonus ();
				SkillManager.Instance.SetSkillUse(false);
				break;
			}
			case GameMode.eMode.NunchakuRound:
			{
				BonusManager.Instance.m_BonusType = Weapon.eWeaponType.Nunchaku;
				BonusManager.Instance.StartBonus();
				SkillManager.Instance.SetSkillUse(false);
				break;
			}
			case GameMode.eMode.SmashRound:
			{
				StreamManager.Instance.SetStreamDropObj(Config.m_CurInfo.GetStreamEnemy());
				break;
			}
			case GameMode.eMode.PVP:
			{
				PVPManager.Instance.Enter();
				BossManager.Instance.Setup();
				break;
			}
		}
	}
	
	/// <summary>
	/// Starts the in-game music at once and waits the delay before taking effect. While a bonus
	/// round is active, the player's style is not applied, so the bonus setup stays in place. The
	/// mode weapon is given just before play starts.
	/// </summary>
	IEnumerator GameStart (float fStartDelay)
	{
		BGMManager.Instance.SetInGameBGM ();

		yield return new WaitForSeconds(fStartDelay);
		
		if(!BonusManager.IsActive)
		{
			Instance.m_Hero.InitStyle (PlayerInfo.Instance.CurStyle);
		}

		Instance.SetModeWeapon();

		EffectManager.Instance.SetEffectBackRay(Color.green);
		
		m_IsGameStart = true;

		if(PlayerInfo.Instance.m_TutorialState < 4 && !GameMode.IsHard)
		{
			if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.End && !GameMode.IsSuvival)
			{
				TutorialUICustom.Instance.NextStep();
			}

			if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.SuvivalEnd && GameMode.IsSuvival)
			{
				TutorialUICustom.Instance.SuvivalNextStep();
			}	
			
			if(!PlayerInfo.Instance.m_Tutorial_Brawler && !GameMode.IsSuvival && Config.Instance.wave == 2)
			{
				TutorialUICustom.Instance.TutorialBrawler();
			}	
		} 

		if(!PlayerInfo.Instance.m_Tutorial_Angel && PlayerInfo.Instance.m_TutorialState < 5 && Config.Instance.wave == 0 && !GameMode.IsSuvival && GameMode.IsHard)
		{
			TutorialUICustom.Instance.m_TutorialStep = TutorialUICustom.eTutorialStep.AngelEnd;
			TutorialUICustom.Instance.m_InGameActive = true;
			TutorialUICustom.Instance.AngelStep();
		}

		if(!PlayerInfo.Instance.m_Tutorial_SmashRound && GameMode.m_Mode == GameMode.eMode.SmashRound)
		{
			TutorialUICustom.Instance.SmashRoundStep();
		}

		if(GameMode.m_Mode == GameMode.eMode.BossRound_Raid)
		{
			// The raid boss is spawned 6.5 units right of the hero and registered with the stream.
			Vector3 _vPos = new Vector3(Instance.m_Hero.Position.x + 6.5f,0,0);
			GameObject _Obj = Pool.Instantiate(StreamManager.Instance.m_Boss_RaidPrefab);
			_Obj.transform.position = _vPos;
			StreamManager.Instance.m_Boss_Raid = _Obj.GetComponent<InGameBoss>();
		}
	}
	
	/// <summary>
	/// Enemies and weapons are destroyed before m_StreamManager.Init, while the stream's lists
	/// still hold them. The hero is then reset to the local origin and all session counters are
	/// zeroed.
	/// </summary>
	void GameClear()
	{
		GameResource_Clear();

		UIFlyIn.Instance.ClearFlyIn();
		UIEffect.Instance.Clear();

		UIUnitController.Instance.InitStartAniTheOneGage();

		UIGuide.Instance.WeaponGuide(false);

		TutorialUICustom.Instance.ReSetInGameCount();

		RewardManager.Instance.Clear();
		BonusManager.Instance.Reset();
		FeverManager.Instance.Reset();
		SkillManager.Instance.Reset();

		m_StreamManager.Init();
		m_Hero.Destroy_Rigidbody();
		m_Hero.ThisTransform.localPosition = new Vector2(0, 0);
		m_Hero.MissCount = 0;

		KillCount		= 0;
		TotalKillCount	= 0;
		m_iComboCount = 0;
		isVideoReborn = false;
		m_iMaxComboCount = 0;
		
		AchieveManager.GameAchieveCountClear();

		TimeScaleManager.Instance.ReSetCamera();

	}

	public void GameResource_Clear()
	{
		BackgroundManager.Instance.Set_Background_Clear();

		Enemy_Clear ();

		WeaponClear();
		
		GameMode.ThrowModeWeapon = null;
	}

	/// <summary>
	/// Weapons are destroyed through DestroyWeapon and other units go back to CharacterPool.
	/// Counter units are cast straight to Weapon. Both lists are emptied after the loops.
	/// </summary>
	public void Enemy_Clear()
	{
		Util.DebugLog("Tavi - Enemy Clear");
		foreach(Unit unit in m_StreamManager.GetEnemyList())
		{
			if(unit != null)
			{
				if(unit.IsWeapon)
				{
					(unit as Weapon).DestroyWeapon(0.0f, false);
				}
				else
				{
					CharacterPool.Destroy(unit.ThisObject, 0);
				}
			}
			
		}
		
		foreach(Unit unit in m_StreamManager.GetCounterUnitList())
		{
			if(unit != null)
			{
				(unit as Weapon).DestroyWeapon(0.0f);
			}
		}
		
		m_StreamManager.GetEnemyList().Clear();
		m_StreamManager.GetCounterUnitList().Clear();
	}

	/// <summary>
	/// Destroys in-air weapons, the ball and any glory sword. Removing the glory sword also ends
	/// the glory state, so Update stops lowering it.
	/// </summary>
	public void WeaponClear()
	{
		foreach(Weapon weapon in m_InAirWeaponList)
		{
			if(weapon != null)
			{
				weapon.DestroyWeapon(0, true);
			}
		}
		
		m_InAirWeaponList.Clear();
		
		if(m_StreamManager.GetBall != null)
		{
			EffectPool.Destroy(m_StreamManager.GetBall.ThisObject, 0);
		}
		
		if(m_GloryWeapon != null)
		{
			m_GloryWeapon.DestroyWeapon(0, true);
			m_GloryWeapon = null;
			m_bGlory = false;
		}
	}

	/// <summary>
	/// GameWin is set first so Update's loss checks stop at once. The sequence then waits about 5
	/// seconds of scaled time: victory pose, sound, banner, then GameEnd.
	/// </summary>
	public IEnumerator WinRoutine()
	{
		GameWin = true;

		if (GameMode.m_Mode == GameMode.eMode.SmashRound)
		{
			m_IsGameStart = false;
		}
		else if (GameMode.m_Mode == GameMode.eMode.BossRound || GameMode.m_Mode == GameMode.eMode.BossRound_Raid)
		{
			UIHUD.Instance.ClearBossLifeBar();
		}
		
		TimeScaleManager.Instance.TimeSlow(1.0f);

		yield return new WaitForSeconds(1.0f);
		
		string	ResultText	= "胜利";
		string	ResultSound	= "victory";
		// The perfect text and sound replace the normal result when every hit was perfect.
		if(RewardManager.Instance.IsAllPerfect)
		{
			ResultText	= "完美";
			ResultSound	= "perfect";
		}
		
		m_Hero.Victory();
		
		yield return new WaitForSeconds(1.0f);
		
		SoundManager.Instance.SoundPlay(ResultSound, -1);
		
		yield return new WaitForSeconds(1.0f);
		
		UIEffect.Instance.ShowVictory(true, ResultText);
		
		yield return new WaitForSeconds(2.0f);
		
		GameEnd(true);

		SoundManager.Instance.SoundPlay("Stage_Success",-1);
		MissionManager.Instance.CheckOutGameMission (MissionManager.eMissionType2.Clear, null);
	}
	
	/// <summary>
	/// Stops every coroutine on this component, which cancels the intro, berserk, hat and friend
	/// routines. It then resets the flags, ends the brawl and boss, clears drops and resources, and
	/// stops all sound. Guest players are sent back to the splash scene.
	/// </summary>
	public void GameEnd(bool bWin)
	{
		GameWin		= bWin;
		StopAllCoroutines();

		m_IsGameStart = false;
		m_IsIntro = false;

		if(TimeScaleManager.Instance.IsGamePause)
			TimeScaleManager.Instance.IsGamePause = false;

		BrawlController.Instance.EndBrawl(null);
		UIManager.Instance.GameEnd();

		BossManager.Instance.End();

		DropObjManager.Instance.Clear_DropObj();
		Instance.GameResource_Clear();

		SkillManager.Instance.Reset();


		if(StreamManager.Instance.m_Boss_Raid != null)
			StreamManager.Instance.m_Boss_Raid.SetActive(false);

		SoundManager.Instance.AllStop();

		if(PlayerInfo.Instance.IsGuest == true )
		{
			Application.LoadLevel("SplashScene01");
		}

		// 죽는 연습도 중단해야함
		m_Hero.HitActiveClear();
		m_Hero.StopCoroutineDie();
	}
	
	/// <summary>
	/// Seconds left on the round clock. GameInit sets it to 0, SpeedRound loads it from the stage,
	/// revival in SpeedRound adds 10 and each wave adds the stage's time attack value.
	/// </summary>
	public float remainTime { get; set; }

	public void SetStreamStop(bool bStop)
	{
		// Speed is zeroed on both stop and resume, so the stream starts again from a standstill.
		m_StreamManager.m_bStreamStop = bStop;
		m_StreamManager.Speed = 0;
	}

	/// <summary>
	/// Returns false as soon as any living unit is within 3.6 of the hero on x.
	/// </summary>
	public bool CheckSlowOK()
	{	// check distance between hero and enemy
		bool	_ret = true;

		foreach(Unit enemy in m_StreamManager.GetEnemyList())
		{
			if(enemy.IsDeath)
				continue;

			if(Util.Abs(m_Hero.Position.x - enemy.Position.x) < 3.6f)
			{
				_ret	= false;
				break;
			}
		}

		return _ret;
	}
	
	public void AddInAirWeapon(Unit weapon)
	{
		m_InAirWeaponList.Add(weapon);
	}
	
	public void RemoveInAirWeapon(Unit weapon)
	{
		m_InAirWeaponList.Remove(weapon);
	}

	/// <summary>
	/// Sets up the glory sequence: a 2.0 push, a stopped stream, and a sword spawned 4 above the
	/// hero. The sword is parented to the hero so it follows the hero while Update lowers it. The
	/// brawl object is hidden until Update hands over the sword.
	/// </summary>
	public void StartGlory()
	{
		m_bGlory		= true;
		m_fGloryMove	= 2.0f;

		SetStreamStop(true);

		// weapon setup
		Vector3	vWeaponPos	= m_Hero.Position;
		vWeaponPos.y		+= 4.0f;

		GameObject	objWeapon	= EffectPool.Instantiate(m_WeaponObject, vWeaponPos, Quaternion.identity);
		m_GloryWeapon			= objWeapon.GetComponent<Weapon>();

		m_GloryWeapon.SetWeapon(Weapon.eWeaponType.Sword, 4);

		// make parent
		m_GloryWeapon.ThisTransform.parent	= m_Hero.ThisTransform;
		m_GloryWeapon.ThisTransform.localScale = new Vector3(1, 1, 1);

		EffectManager.Instance.SetEffectLastHit(m_Hero.Position);

		if(BrawlController.IsBrawling)
			BrawlController.Instance.gameObject.SetActive(false);
	}

	public void StartRevival(float fLifeRate, bool bIsFriend = false)
	{
		m_IsGameStart = true;
		
		SkillManager.Instance.SkillCancel(null);
		BrawlController.Instance.CancelBrawl();

		
		// In SpeedRound with a living hero, revival just adds 10 seconds. Any other case runs the
		// hero's revival at the given life rate.
		if(GameMode.m_Mode == GameMode.eMode.SpeedRound && !m_Hero.IsDeath)
		{
			remainTime += 10.0f;
		}
		else 
		{
			m_Hero.RevivalStart(fLifeRate, bIsFriend);
		}
		
		// A friend revival skips the runaway push. Only a normal revival clears space around the
		// hero.
		if(!bIsFriend)
			StartEnemyRunawaySetup();
		
		SetModeWeapon();
		
		// During a bonus round, the revived hero gets the bonus weapon again, hidden and with life
		// 100000, and the hero colour goes back to white.
		if(BonusManager.IsActive)
		{
			GameObject	objWeapon	= EffectPool.Instantiate(Instance.m_WeaponObject);
			Weapon		weapon		= objWeapon.GetComponent<Weapon>();
			weapon.SetWeapon(BonusManager.Instance.m_BonusType,0);
			
			m_Hero.AddNormalWeapon(weapon);
			
			weapon.Life		= 100000;
			weapon.ThisObject.SetActive(false);

			m_Hero.CurColor = Color.white;
		}

		UIGuide.Instance.ShowHealSprite();
		
		UIFlyIn.Instance.Fly_In_Streak("Tips_FlyIn_Revival", 3);

	}

	/// <summary>
	/// Only Defender, Bomb and Dagger rounds give a weapon, spawned 4 above the hero. Defender gets
	/// a held sword with life 1,000,000; Bomb and Dagger get a throw weapon.
	/// </summary>
	public void SetModeWeapon()
	{
		if(GameMode.m_Mode == GameMode.eMode.DefenderRound || GameMode.m_Mode == GameMode.eMode.BombRound || GameMode.m_Mode == GameMode.eMode.DaggerRound)
		{

			Vector3	vWeaponPos	= m_Hero.Position;
			vWeaponPos.y		+= 4.0f;
		
			GameObject	objWeapon	= EffectPool.Instantiate(m_WeaponObject, vWeaponPos, Quaternion.identity);
			Weapon		weapon		= objWeapon.GetComponent<Weapon>();
		
			if(GameMode.m_Mode == GameMode.eMode.DefenderRound)
			{
				weapon.SetWeapon(Weapon.eWeaponType.Sword, 4);

				m_Hero.AddNormalWeapon(weapon);
				weapon.Life = 100000 * 10;
			}
			else if(GameMode.m_Mode == GameMode.eMode.BombRound || GameMode.m_Mode == GameMode.eMode.DaggerRound)
			{
				weapon.SetWeapon(GameMode.m_Mode == GameMode.eMode.BombRound? Weapon.eWeaponType.Bomb : Weapon.eWeaponType.Dagger, 0);

				m_Hero.AddThrowWeapon(weapon);
				m_Hero.SetThrowWeapon();
			}
		}
	}

	public void StartEnemyRunawaySetup()
	{
		m_bEnemyRunawaySetup = true;
	}
	
	/// <summary>
	/// Weapons are cleared only when activating with bWeaponClear. Every Enemy then gets SetWeaken
	/// with the same flags.
	/// </summary>
	public void SetSpecialMode(bool bActive, bool bWeaponClear = true, bool bIsBonus = false)
	{
		if(bActive && bWeaponClear)
			WeaponClear();
		
		foreach(Unit unit in m_StreamManager.GetEnemyList())
		{
			Enemy	enemy = unit as Enemy;
			if(enemy != null)
				enemy.SetWeaken(bActive, bWeaponClear, bIsBonus);
		}
	}



	/// <summary>
	/// Setting true keeps every current unit in the side lists on the next scan, whatever its
	/// distance.
	/// </summary>
	public void SetEnemyAllSelect(bool bSet)
	{
		foreach(Unit enemy in m_StreamManager.GetEnemyList())
		{
			enemy.AleadySelected	= bSet;
		}
	}
	
	/// <summary>
	/// The wave number goes up before the stage info reloads, so SetGameMode reads the new wave's
	/// mode. The kill count resets because AddKillCount compares it against the wave's enemy
	/// maximum.
	/// </summary>
	void SetNextWave()
	{
		BossManager.Instance.End();
		
		KillCount = 0;
		m_Hero.DropAllWeapon();
		
		Config.Instance.wave++;
		Config.Instance.SetStageInfo();
		
		SetGameMode();
		
		SetModeWeapon();
		
		BGMManager.Instance.SetInGameBGM();
		
		// 웨이브 클리어시 시간추가.
		remainTime += Config.Instance.timeattack;
	}
	
	/// <summary>
	/// The start flag is ignored. Every call forces a garbage collection and clears all enemies.
	/// </summary>
	public void OnBonusMode(bool start)
	{
		GC.Collect();
		Enemy_Clear();
	}
	
	/// <summary>
	/// True only when The One is active, the target is more than 5 away on x, and at least one unit
	/// is in the side lists.
	/// </summary>
	public bool HeroRun(Unit taget)
	{
		bool	ret = false;
		if(taget != null && GetEnemyCountInZone() > 0)
		{
			if(Util.Abs(m_Hero.Position.x - taget.Position.x) > 5 && SpecialAttackManager.Instance.IsTheOneActive)
			{
				ret = true;
			}
		}
		
		return ret;
	}

	public void AddKillCount()
	{
		// No kill is counted during an in-game tutorial or during survival berserk.
		if(!TutorialUICustom.Instance.m_InGameActive)
		{
			if (GameMode.IsSuvival && m_Hero.m_CapoeiraBerserk) {
				return;
			}
			Instance.KillCount++;
			Instance.TotalKillCount++;
			Instance.m_iComboCount ++;

			UIEffect.Instance.SetComboEffect(Instance.m_iComboCount.ToString());

			if(m_iMaxComboCount <= Instance.m_iComboCount)
				m_iMaxComboCount = Instance.m_iComboCount;
			UIFlyIn.Instance.ComboFlyIn(m_iComboCount);
			UIFlyIn.Instance.KillStreakFlyIn(TotalKillCount);

			// A win comes when the wave's kills reach the maximum. With EnemyMax 20, the 20th kill
			// triggers it. In survival every kill from then on adds a bonus point instead.
			if(GameMode.m_Mode == GameMode.eMode.SmashRound && Instance.KillCount >= StreamManager.Instance.DropObjMax)
			{
				StartCoroutine(WinRoutine());
			}
			else if(GameMode.m_Mode != GameMode.eMode.SmashRound && Instance.KillCount >= StreamManager.Instance.EnemyMax)
			{
				if(GameMode.IsSuvival)
				{
					BonusManager.Instance.AddActivePoint();
				}
				else
				{
					StartCoroutine(WinRoutine());
				}
			}
		}
	}
	
	/// <summary>
	/// An enemy facing left is checked on the red side. The result is true when no unit is in that
	/// side's zone and this enemy is the nearest one outside it.
	/// </summary>
	public bool IsFastApproach(Enemy e)
	{	// 거리상 가장 빠르게 접근하는지 확인
		if(e.IsDirectionLeft == true)
		{
			return m_ClosestRedList.Count == 0 && e == m_ClosestRed;
		}
		else
		{
			return m_ClosestBlueList.Count == 0 && e == m_ClosestBlue;
		}
	}
	
	public void IsNextWave( bool bSet )
	{
		m_bNextWave = bSet;
	}
	
	/// <summary>
	/// True returns the red count and false the blue count.
	/// </summary>
	public int IsEnemyApproach(bool bSet)
	{
		if(bSet)
		{
			return m_ClosestRedList.Count;
		}
		else
		{
			return m_ClosestBlueList.Count;
		}
	}

	/// <summary>
	/// Replaces the hero with the friend's build. The stance item's classType picks the style, and
	/// the mystique and artifact items fill the slots. Own stats are backed up first for
	/// RestoreFriendCharacter. Skills are rebuilt from every item, hats applied, then a friend
	/// revival at half life.
	/// </summary>
	IEnumerator ChangeFriendCharcter (float fTime)
	{
		yield return new WaitForSeconds (fTime);

		m_Hero.DropHat ();
		m_FriendItemList.Clear ();
		
		List<Item> mystiqueList = new List<Item>();
		List<Item> artifactsList = new List<Item>();
		
		PlayerInfo.UserSimpleInfo friendInfo = PlayerInfo.Instance.m_PlayFriend;
		
		Item stanceItem = new Item(friendInfo.m_StanceInfo);
		Character.eStyle style = (Character.eStyle)System.Enum.Parse(typeof(Character.eStyle), stanceItem.m_Info.classType);
		m_FriendItemList.Add(stanceItem);
		
		foreach(PlayerInfo.ItemUserInfo itemUserInfo in friendInfo.m_MystiqueInfos)
		{
			Item item = new Item(itemUserInfo);
			m_FriendItemList.Add(item);
			mystiqueList.Add(item);
		}
		foreach(PlayerInfo.ItemUserInfo itemUserInfo in friendInfo.m_ArtifactInfos)
		{
			Item item = new Item(itemUserInfo);
			m_FriendItemList.Add(item);
			artifactsList.Add(item);
		}
		PlayerInfo.Instance.m_BackupStat = PlayerInfo.Instance.m_Stat;
		
		SkillManager.Instance.Clear();
		foreach(Item item in m_FriendItemList)
		{
			if(item.IsHat)
			{
				SetHeroHat(item.m_Info.classType);
			}

			foreach(Skill skill in item.m_AbilityList)
			{
				SkillManager.Instance.EquipSkill(skill);
			}
		}
		PlayerInfo.Instance.m_Stat = SkillManager.Instance.CalculatePassiveStat();
		m_Hero.Init(PlayerInfo.Instance.m_Stat.m_fLife, false);
		m_Hero.InitStyle (style);
		StartRevival (0.5f, true);
		
		UIInGame_SlotManager.Instance.Set(mystiqueList, artifactsList);
		
		// The HUD stays hidden in boss rounds and is shown otherwise.
		UIHUD.Instance.SetActive (!(GameMode.m_Mode == GameMode.eMode.BossRound || GameMode.m_Mode == GameMode.eMode.BossRound_Raid));
	}

	public void ChangeFriendCharcter ()
	{
		UIEffect.Instance.ShowFriendEffect ();
		StartCoroutine (ChangeFriendCharcter (1.5f));
	}

	/// <summary>
	/// Reverses ChangeFriendCharcter by re-equipping the player's items and using the backed-up
	/// stats. It relies on m_BackupStat having been saved there.
	/// </summary>
	public void RestoreFriendCharacter ()
	{
		m_Hero.DropHat ();
		SkillManager.Instance.Clear ();
		ItemManager.InitEquipItems ();
		SkillManager.Instance.SkipRevival ();
		UIInGame_SlotManager.Instance.SetUIInSlot (true);

		PlayerInfo.Instance.m_Stat = PlayerInfo.Instance.m_BackupStat;
		m_Hero.Init (PlayerInfo.Instance.m_Stat.m_fLife, false);
		m_Hero.InitStyle (PlayerInfo.Instance.CurStyle);
	}

	public void SetHeroHat (string name)
	{
		StartCoroutine (WaitForHat (name));
	}
	
	IEnumerator WaitForHat(string name)
	{
		// The hat is added only after the scene reports it has loaded, polling once per fixed
		// update.
		while (!UIManager.Instance.m_SceneLoad) {
			yield return new WaitForFixedUpdate();
		}
		StreamManager.Instance.AddHat (m_Hero, name);
	}

	public void ClearHeroHat ()
	{
		if (m_Hero != null && m_Hero.CurHat != null)
			m_Hero.CurHat.Destroy ();
	}

	/// <summary>
	/// Restarts play and cancels any skill and brawl, then pushes units away. The skill slots and
	/// The One button are set as GameModeUISet sets them when skills are hidden. It then slows time
	/// and starts the countdown that ends berserk.
	/// </summary>
	public void StartBerserk (float timer, GameObject skillEffect)
	{
		m_IsGameStart = true;
		SkillManager.Instance.SkillCancel (null);
		BrawlController.Instance.CancelBrawl ();
		StartEnemyRunawaySetup ();
		m_Hero.BerserkStart ();
		SkillManager.Instance.SetSkillUse (false);
		UIInGame_SlotManager.Instance.SetSlotActive (true);
		UIUnitController.Instance.SetTheOneButtonActive (false);
		m_Hero.m_AniController.PlayAnimation ("Windmill");

		TimeScaleManager.Instance.SetZoomEffect (true, 1.2f, 2.4f);
		TimeScaleManager.Instance.TimeSlow (10.0f, 1.0f, 0.0f);
		UIEffect.Instance.PlayBerserkUIAni ();
		StartCoroutine (BerserkTimer (timer, skillEffect));
	}
	
	/// <summary>
	/// After the timer, undoes the berserk setup and clears the berserk flag that AddKillCount
	/// checks in survival. GameEnd's StopAllCoroutines cancels this timer.
	/// </summary>
	IEnumerator BerserkTimer (float timer, GameObject skillEffect)
	{
		yield return new WaitForSeconds (timer);
		AutoPlayer.Instance.m_bAutoPlayMode = false;
		SkillManager.Instance.SetSkillUse (true);
		UIInGame_SlotManager.Instance.SetSlotActive (false);
		UIUnitController.Instance.SetTheOneButtonActive (true);
		UIEffect.Instance.ResetBerserkUI ();
		m_Hero.m_CapoeiraBerserk = false;
		EffectManager.Instance.DestroyEffect (skillEffect, 0.0f);
		skillEffect = null;

		if (Instance.GameWin == false) { // not game win -> take a damage
			m_Hero.ProcessDeath ();
		}
	}

	/// <summary>
	/// Stops the stream for 1 second with shock effects on living enemies, then resumes and clears
	/// the effects. Each pass only touches enemies alive at that moment.
	/// </summary>
	IEnumerator AngelReward()
	{
		Instance.SetStreamStop(true);

		foreach (Unit unit in m_StreamManager.GetEnemyList()) 
		{
			Enemy e = unit as Enemy;
			if(e != null && !e.IsDeath)
			{
				e.CreateShockEffect();
			}
		} 

		yield return new WaitForSeconds (1.0f);

		Instance.SetStreamStop(false);
		foreach (Unit unit in m_StreamManager.GetEnemyList()) 
		{
			Enemy e = unit as Enemy;
			if(e != null && !e.IsDeath)
			{
				e.ClearShockEffect();
			}
		} 
	}

	public void SetAngelReward()
	{
		StartCoroutine( AngelReward() );
	}

	/// <summary>
	/// Living angels are returned to the pool inside the loop. Their removal from the stream is
	/// deferred to a second loop, so the enemy list stays unchanged while the first foreach
	/// enumerates it.
	/// </summary>
	public void ClearAngels()
	{
		List<Unit> _delist = new List<Unit>();
		foreach (Unit unit in m_StreamManager.GetEnemyList()) 
		{
			Enemy e = unit as Enemy;
			if(e != null && !e.IsDeath && e.IsAngel)
			{
				_delist.Add(e);
				CharacterPool.Destroy(e.ThisObject, 0);
			}
		}
		foreach(Unit e in _delist)
		{
			StreamManager.Instance.RemoveUnit (e);
		}
		_delist.Clear ();
	}
}

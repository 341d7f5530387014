/*
 * Runs the enemy stream of a round. Each frame Update advances a spawn timer, but only while the
 * game has started, no attack delay is pending and the kill and active counts leave room under
 * m_iEnemyMax. When the timer passes a delay scaled by speed, it spawns through SetCreateEnemy and
 * CreateEnemy, which take the next type from a rotating queue, apply mode overrides, place the
 * enemy past the farthest unit on its side, and give it weapons, hats and slow dodge. m_EnemyList
 * is kept in ascending x order as far as these insertions allow, and NudgeEnemy depends on that
 * order to keep neighbouring units apart. Init must run after player data loads and before
 * spawning, because it builds the type queue that DequeueEnemey reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Start assigns the static Instance, and other code reaches the enemy list, the ball and the speed
/// values through it.
/// </summary>
public class StreamManager : MonoBehaviour
{
    // 게임전체의  흐름을 관리한다.
    #region Member Variable
    List<Unit> m_EnemyList = new List<Unit>();  // 살아있는 몬스터들
	/// <summary>
	/// Filled only through AddCounterUnit and emptied through RemoveCounterUnit;
	/// GetActiveEnemyCount counts it only in BossRound_Raid.
	/// </summary>
	List<Unit> m_CounterUnitList = new List<Unit>();
    /// <summary>
    /// At most one ball exists at a time: SetWeaponToEnemy creates one only while this is null, and
    /// SetBallAsNull clears it. While the ball is active, UpdateSpeed holds the stream at half its
    /// top speed.
    /// </summary>
    Ball m_Ball = null;
    public static StreamManager Instance = null;
    public GameObject m_EnemyPrefab = null;
    public GameObject m_Boss_RaidPrefab = null;
    /// <summary>
    /// Read only in BossRound_Raid, for spawn direction, the colour enemy's position and the spawn
    /// counts.
    /// </summary>
    public InGameBoss m_Boss_Raid = null;
    public GameObject m_BallObject = null;
	
	int m_iPickCounter = 0;			// 몇마리의 적이 어느정도 소환되었는지 확인용

    // 소환관련 변수
    float m_Speed = 0f;				// 현재 스피드 ( 0 ~ 15 )
    /// <summary>
    /// The target speed. Init resets it to 0, so on the first UpdateSpeed m_Speed is not below it,
    /// and the last branch sets both values from the kill ratio.
    /// </summary>
    float m_fSpeedTop = 0f;			// 최고 스피드
    /// <summary>
    /// While true, UpdateSpeed leaves m_Speed and m_fSpeedTop unchanged.
    /// </summary>
    public bool m_bStreamStop = false;
    static int m_Slow = 0;
    /// <summary>
    /// Static, so its value persists across instances and rounds. It starts at 0, so the first
    /// spawn happens on the first gated frame in which m_Delay becomes positive.
    /// </summary>
    static float m_Delay_Max;	    // 소환간격 랜덤 시간
    /// <summary>
    /// Grows only while spawning is allowed, and is reset to 0 right after each spawn.
    /// </summary>
    static float m_Delay;				// 다음 몬스터 소환시간
	/// <summary>
	/// Paused during brawls and reset whenever a non-thrower receives a melee weapon.
	/// </summary>
	float m_WeaponDelay = 0f;		// 무기 소환 간격
	float m_HatDelay = 0f;			// 모자 생성 간격
	/// <summary>
	/// The countdown is reloaded from this value each time it drops below zero, so a drop is
	/// requested about every 4 seconds of spawn-gated time.
	/// </summary>
	float m_DropDelayTimeDefault = 4; // 아이템 드랍 딜레이 시간
    float m_DropDelayTimeDefault_SmashMode = 1; // 스매쉬 모드일 때 아이템 드랍 딜레이 시간
	float m_DropDelayTime = 0f;
	
	// 반사신경
	public float			m_fReactionFactor = 0.0f;				// 몬스터의 반사신경  ( 0 ~ 1 )
	/// <summary>
	/// Init starts it at Config's slowDodgeDelay. SetSlowDodge acts only once it exceeds that delay
	/// and sets it back to 0 when it grants a dodge.
	/// </summary>
	float					m_fSlowDodgeDelay = 0f;					// SlowDodge 검색 딜레이 (EnemyMinDistance~EnemyMaxDistance 사이에서 한번만)
	/// <summary>
	/// Decremented for each eligible colour enemy; when it reaches 0, that enemy gets SlowDodge and
	/// the counter is reloaded from Config.
	/// </summary>
	int						m_iSlowDodgeCounter = 0;				// SlowDodge 출력 기준
	/// <summary>
	/// Set by SetStreamEnemy. Spawning stops once kills plus active units reach it, and UpdateSpeed
	/// uses it as the denominator of the kill ratio.
	/// </summary>
	int						m_iEnemyMax = 0;						// 마지막 몬스터  개수
	int						m_iDropObjMax = 0;						// 목숨 주는 아이템이 나올 마지막 몬스터
	/// <summary>
	/// Counts down in unscaled time, so it still expires when Time.timeScale is reduced or zero.
	/// While it is positive, Update skips speed, reaction, spawning and nudging.
	/// </summary>
	public float			fAttackDelay = 0.0f;					// 몬스터 공격 지연시간
    
    /// <summary>
    /// Master switch for spawning. When false, the spawn, drop, weapon and hat timers stop
    /// advancing.
    /// </summary>
    bool m_bCreateEnemy = true;

    /// <summary>
    /// When true, each enemy spawned outside raid mode starts with the Run idle animation.
    /// </summary>
    public bool m_IsSkillRunIdle = false;

    /// <summary>
    /// Built in Init and rotated by DequeueEnemey, so types repeat in a fixed cycle. If it is null
    /// or empty, indexing it throws.
    /// </summary>
    List<StageInfo.EnemyDesc> m_enemyTypeQueue;
    /// <summary>
    /// Only incremented, so enemy names keep counting up across rounds.
    /// </summary>
    static int iNum;
    #endregion

    #region Property
    // 살아있는 몹들의 수
    public int					iRemainEnemy		{	get {	return ( m_iEnemyMax-(GameManager.Instance.KillCount + this.GetEnemyCountAlive()) ); }}
    public float Speed { get { return m_Speed; } set { m_Speed = value; } }
    public float TopSpeed { get { return m_fSpeedTop; } set { m_fSpeedTop = value; } }
    public Ball GetBall { get { return m_Ball;} }

    public int EnemyMax { get { return m_iEnemyMax; } }
	public int DropObjMax	{ get { return m_iDropObjMax; } }

    /// <summary>
    /// Lets SetWeaponToEnemy create a new ball for a later enemy.
    /// </summary>
    public void SetBallAsNull()
    {
        m_Ball = null;
    }

    /// <summary>
    /// Returns the list field itself, so callers that change it also change the ordering NudgeEnemy
    /// relies on.
    /// </summary>
    public List<Unit> GetEnemyList()
    {
        return m_EnemyList;
    }
	
	public List<Unit> GetCounterUnitList()
    {
        return m_CounterUnitList;
    }
	
    public bool IsCreateEnemy
    {
        get { return m_bCreateEnemy; }
        set { m_bCreateEnemy = value; }
    }
    #endregion

    #region Event Function

    /// <summary>
    /// Start only registers the instance and primes the drop timer; stream values are set later by
    /// Init.
    /// </summary>
    void Start()
    {
        StreamManager.Instance = this;
        if( GameManager.Instance != null )
            GameManager.Instance.m_StreamManager = this;
        m_DropDelayTime = m_DropDelayTimeDefault;
    }

    /// <summary>
    /// Starts 7.04 units from the hero in direction iDir, moves out to the farthest enemy on that
    /// side, then adds a random gap. Example: hero x 0, iDir 1, enemies at 5 and 10 gives x 10 plus
    /// the gap. With iDir 0 nothing moves and the gap is multiplied by 0, so the hero's own
    /// position is returned.
    /// </summary>
    public Vector3 CreateEnemyPosition(Vector3 vHeroPos, int iDir = 0)
    {
        Vector3 vPos = vHeroPos;
        vPos.x += 7.04f * (float)iDir;

        for ( int index=0; index<m_EnemyList.Count; ++index )
        {
            if ( m_EnemyList[index] != null )
            {
                float fX = m_EnemyList[index].Position.x;
                // 좌측
                if ( (fX > vPos.x && iDir > 0) || (fX < vPos.x && iDir < 0) )
                {
                    vPos.x = fX;
                }
            }
        }

        // Dividing by m_EnemyGenFactor means a larger factor packs new enemies closer together.
        vPos.x += Random.Range(Config.Instance.EnemyMinDistance, Config.Instance.EnemyMaxDistance) * iDir / SkillManager.Instance.m_EnemyGenFactor;

        return vPos;
    }

    /// <summary>
    /// Takes the head of the queue and appends it to the tail. Example: [A, B, C] returns A and
    /// leaves [B, C, A].
    /// </summary>
    Enemy.eEnemyType DequeueEnemey()
    {
        // get the next desc.
        StageInfo.EnemyDesc nextEnemyDesc = m_enemyTypeQueue[0];
        // rotate list
        m_enemyTypeQueue.RemoveAt(0);
        m_enemyTypeQueue.Add(nextEnemyDesc);

        return nextEnemyDesc.type;
    }

    Enemy.eEnemyType GetCurrentEnemyType()
    {
        return DequeueEnemey();
    }

    // 몬스터 생성 시키기
    public void CreateEnemy(int count, int iDir = 0)
    {
        // 몬스터 생성
        for ( int index=0; index<count; ++index )
        {
            // Raid 보스가 나와있을 때 Direction에 따라 방향을 설정해줌.
            if( GameMode.m_Mode == GameMode.eMode.BossRound_Raid )
                iDir = (int)m_Boss_Raid.m_Direction;
            else
            {
                // 몬스터가 생성될 진행방향
                if (iDir == 0)
                    iDir = (Random.Range(0, 2) == 0) ? (1) : (-1);
            }

            // iDir is overwritten on the first pass, so a random direction chosen when the caller
            // passes 0 is reused for every later enemy in the same call.
            Vector3 vPos = CreateEnemyPosition(GameManager.Instance.m_Hero.Position, iDir);
            // The queued type is then overridden in order: GreyOut turns Colour and Brawler into
            // Normal, Healer becomes Normal when heal spawns are off, and the mode checks below
            // are applied last, so they win.
            Enemy.eEnemyType type = GetCurrentEnemyType();
            
            if( SkillManager.Instance.CheckOccupied("GreyOut") )
            {
                if( type == Enemy.eEnemyType.Colour || type == Enemy.eEnemyType.Brawler)
                    type = Enemy.eEnemyType.Normal;
            }

            if ( !GameMode.CheckHealSpawn && type == Enemy.eEnemyType.Healer )
                type = Enemy.eEnemyType.Normal;

            if (GameMode.m_Mode == GameMode.eMode.BossRound)
                type = Enemy.eEnemyType.Colour;
            else if (GameMode.m_Mode == GameMode.eMode.DefenderRound)
                type = Enemy.eEnemyType.Normal;
			else if( BonusManager.IsActive && GameMode.IsSuvival )
				type = Enemy.eEnemyType.Normal;

            // 일반몬스터를 생성 할 경우만 원접벽을 생성할 수 있음
            bool bThrower = (type == Enemy.eEnemyType.Normal && Config.Instance.CheckThrowerRate() && !BonusManager.IsActive && !BossManager.IsActive ) || GameMode.m_Mode == GameMode.eMode.DefenderRound;


            // In raid mode, a non-colour type, or any type while a colour enemy is already active,
            // spawns a hero-bound cannon ball thrown at Speed + 1 instead of an enemy.
            // IsActiveColour limits raid colour enemies to one at a time.
            if( GameMode.m_Mode == GameMode.eMode.BossRound_Raid )
            {
                
                if( type != Enemy.eEnemyType.Colour || m_Boss_Raid.IsActiveColour == true )
                {
                    Weapon rweapon = EffectPool.Instantiate(GameManager.Instance.m_WeaponObject).GetComponent<Weapon>();
                    rweapon.SetWeapon(Weapon.eWeaponType.Cannon_ball, 0 );
                    if (rweapon != null)
                    {
                        Unit.eDirection dir = (iDir == 1) ? Unit.eDirection.Right : Unit.eDirection.Left;
                        rweapon.Throw(dir, Instance.Speed+ 1);
                        rweapon.SetThrowAttack(Weapon.eAttackType.AttackHero);
                        Instance.InsertUnit(rweapon);
                    }
                    m_Boss_Raid.AddCreateEnemyCount(true, InGameBoss.eCreateEnemyType.Nomal);

                }
                else
                {
                    // 컬러색 적 생성
                    vPos = m_Boss_Raid.CreatePosition( InGameBoss.eCreateEnemyType.Colour );
                    // Passing bInsert true places this enemy by its x position. Its body renderer
                    // is then hidden and its cannon weapon shown, facing iDir.
                    Enemy cEnemy = CreateEnemy(vPos, type, bThrower, iDir, true);
                    cEnemy.GetRenderer.enabled = false;
                    cEnemy.m_Boss_Cannon_Weapon.gameObject.SetActive(true);
                    cEnemy.m_Boss_Cannon_Weapon.SetDir(iDir);
                    
                    m_Boss_Raid.IsActiveColour = true;
                    m_Boss_Raid.AddCreateEnemyCount(true, InGameBoss.eCreateEnemyType.Colour);                   
                }
            }
            else
            {
                // Outside raid mode every spawn is a real enemy, placed at the front or back of
                // the list by direction.
                Enemy enemy = CreateEnemy(vPos, type, bThrower, iDir);

                // Bonus 스테이지일 경우
                if (BonusManager.IsActive)
                {
                    // Bonus enemies run and are painted black, except Healers.
                    enemy.m_AniController.SetIdleAnimation(Character.eIdleType.Run);

                    if (type != Enemy.eEnemyType.Healer)
                        enemy.CurColor = Color.black;
                }
                // BOSS Round일 경우
                else if (BossManager.IsActive)
                {
                    // Boss-round enemies carry one less than the boss manager's current life.
                    enemy.BossLife = BossManager.Instance.Life - 1;
                }
                else
                {
					// Angels get no weapon, hat, slow dodge or specter roll.
					if (!enemy.IsAngel)
					{
					    SetWeaponToEnemy(enemy);

                        SetHatToEnemy(type, enemy);

					    // Slow Dodge
					    SetSlowDodge(enemy);

                        enemy.IsSpecter = Config.Instance.CheckSpecterRate();
					}
                }

                // Applied after the bonus branch, so the Run idle also applies outside bonus
                // stages.
                if (m_IsSkillRunIdle)
                    enemy.m_AniController.SetIdleAnimation(Character.eIdleType.Run);
            }
        }
    }

    /// <summary>
    /// Life depends on type. Colour enemies get the configured maximum in boss rounds and otherwise
    /// Random.Range(2, max + 1); with a max of 5 that is 2 to 5, because the integer upper bound is
    /// exclusive. Brawlers get 4 while PlayerInfo's m_Tutorial_Brawler is false, the maximum in
    /// bonus stages and otherwise 4 to max, always capped at 25.
    /// </summary>
    public Enemy CreateEnemy(Vector3 vPos, Enemy.eEnemyType type, bool isThrower, int iDir, bool bInsert = false)
    {
        int iLife;
        if (type == Enemy.eEnemyType.Colour)
        {
            if (BossManager.IsActive)
                iLife = Config.m_CurInfo.colourMaxLifeCount;
            else
                iLife = Random.Range( 2, Config.m_CurInfo.colourMaxLifeCount + 1 );
        }
        else if (type == Enemy.eEnemyType.Brawler)
        {
            // 브롤러몬스터리액션을 해야할때 배리어가 벗겨지는 현상때문에 스폰이 멈춤
            if( !PlayerInfo.Instance.m_Tutorial_Brawler )
                iLife = 4;
            else if( BonusManager.IsActive )
                iLife = Config.m_CurInfo.brawlerMaxLifeCount;
            else
                iLife = Random.Range( 4, Config.m_CurInfo.brawlerMaxLifeCount + 1 );
			
			// 브롤러 몬스터는 별도의 체력 관련 로직이 들어있어서 굳이 여기서 배율처리해서 전달하지 않음.
			iLife = Mathf.Min(iLife, 25);	// 애니 재생 시간에 한계가 발생함
        }
        else
        {
            // Every other type dies in one hit.
            iLife = 1;
        }

        // The object comes from CharacterPool, so Init must fully reset its state from the given
        // values.
        GameObject enemyObject = CharacterPool.Instantiate(m_EnemyPrefab);
        Enemy enemy = enemyObject.GetComponent<Enemy>();
        enemy.Init(vPos, type, iLife, m_fReactionFactor, isThrower);
        enemy.name = "Enemy"+iNum++;
        // Left spawns go to the front of the list and right spawns to the back, which matches
        // their x order because CreateEnemyPosition places them beyond the current extremes.
        if (!m_EnemyList.Contains(enemy))
        {
            if( bInsert )
                InsertUnit( enemy );
            else
            {
                if ( iDir < 0 )
                    m_EnemyList.Insert(0, enemy);
                else
                    m_EnemyList.Add(enemy);
            }
        }

        return enemy;
    }

    /// <summary>
    /// Linear sorted insert: the unit goes before the first entry with a greater x, so equal x
    /// values land after existing ones. Example: [1, 4, 9] with 5 becomes [1, 4, 5, 9].
    /// CheckEnemyInZone runs even when the unit was already present.
    /// </summary>
    public void InsertUnit( Unit unit )
    {
        if( !m_EnemyList.Contains(unit) )
        {
            bool bPut = false;
            for( int i = 0; i < m_EnemyList.Count; i++ )
            {
                if( unit.Position.x < m_EnemyList[i].Position.x )
                {
                    m_EnemyList.Insert(i, unit);
                    bPut = true;
                    break;
                }
            }

            if( bPut == false )
                m_EnemyList.Add(unit);
        }

        GameManager.Instance.CheckEnemyInZone();
    }

    /// <summary>
    /// Does nothing if the unit is absent, so repeated removals are harmless.
    /// </summary>
    public void RemoveUnit( Unit unit )
    {
        if( m_EnemyList.Contains(unit) )
        {
            m_EnemyList.Remove(unit);
        }
    }
	
	/// <summary>
	/// Ignores duplicates, so a unit is counted once in raid mode.
	/// </summary>
	public void AddCounterUnit( Unit unit )
    {
        if( !m_CounterUnitList.Contains(unit) )
        {
            m_CounterUnitList.Add(unit);
        }
    }
	
	public void RemoveCounterUnit( Unit unit )
    {
        if( m_CounterUnitList.Contains(unit) )
        {
            m_CounterUnitList.Remove(unit);
        }
    }

    #endregion

    #region Update Function
    /// <summary>
    /// Spawning in Update is blocked while Unity's legacy networking runs as client or server.
    /// </summary>
    bool IsNetwork
    {
        get { return (Network.isClient || Network.isServer); }
    }
    /// <summary>
    /// In TrapRound, outside setup, brawls and the tutorial, a fire pillar appears each time
    /// trapTimer passes firePillarTimer, 1 to 5 units left or right of the hero with even odds.
    /// trapTimer is reset to 0, so any time past the threshold is dropped.
    /// </summary>
    void UpdateTrapSystem()
    {
        if( GameMode.m_Mode == GameMode.eMode.TrapRound && 
            GameManager.Instance.GameFinished == false &&
            !BonusManager.IsSetup &&
            !BrawlController.IsBrawling && !TutorialUICustom.Instance.m_InGameActive)
        {
            trapTimer += Time.deltaTime;

            if( trapTimer > Config.m_CurInfo.firePillarTimer )
            {
                trapTimer = 0;
                Vector3 vPos = Vector3.right * UnityEngine.Random.Range(1f, 5f);
                GameObject trap = EffectManager.Instance.CreateEffect("FirePillar", GameManager.Instance.m_Hero.Position + ((Util.CheckProbability(50)) ? vPos : -vPos));
                trap.animation.Play();
            }
        }
    }
    private float trapTimer = 0;

    /// <summary>
    /// Reserves one slot when the hero's fatality is Assault and exactly one kill remains, so the
    /// spawn check in Update stops one spawn earlier.
    /// </summary>
    int GetAssaultEnemyCount
    {
        get
        {
            // Assault Fatality
            if (GameManager.Instance.m_Hero.m_FatalityType == Character.eFatalityType.Assault && (m_iEnemyMax - GameManager.Instance.KillCount) == 1)
                return (1);

            return (0);
        }
    }

    /// <summary>
    /// What counts as active depends on mode. BossRound counts every list entry, dead or not and
    /// including weapons. DefenderRound adds live weapons. Raid adds live weapons and counter
    /// units. Other modes count only live enemies.
    /// </summary>
    public int GetActiveEnemyCount
    {
        get
        {
            switch ( GameMode.m_Mode )
            {
                case GameMode.eMode.BossRound:
                {
                    return GetEnemyList().Count;
                }

                case GameMode.eMode.DefenderRound:
                {
                    return (this.GetEnemyCountAlive() + GetWeaponCountAlive());
                }

                case GameMode.eMode.BossRound_Raid:
                {
                    return (this.GetEnemyCountAlive() + GetWeaponCountAlive() + m_CounterUnitList.Count);
                }
            }

            return this.GetEnemyCountAlive();
        }
    }

	
    /// <summary>
    /// Traps update every frame. Spawning, speed and nudging need the game to be started, with no
    /// The One special, no delayed strike and no pending attack delay.
    /// </summary>
    void Update()
    {
        UpdateTrapSystem();
        if ( GameManager.Instance != null && GameManager.Instance.m_IsGameStart )
        {
            if ( !SpecialAttackManager.Instance.IsTheOneActive && !GameManager.Instance.m_Hero.m_IsDelayedStrikeActive && !GetStreamAttackDelay() )
            {
                UpdateSpeed();
                UpdateReactionFactor();

                // 튜토리얼에서 몬스터가 생성되는 것을 방지 하기 위한 체크
                if( !TutorialUICustom.Instance.m_InGameActive )
                {
                    // 마지막 몬스터가 아니면서 실행중(생존, 연출, 이펙트)인 캐릭터 수 체크 ( 생존한 케릭터만 수로 체크 하지 말것 )
                    if ( (GameMode.m_Mode == GameMode.eMode.SmashRound) || (m_iEnemyMax > GameManager.Instance.KillCount + GetActiveEnemyCount + GetAssaultEnemyCount) || (BonusManager.IsActive && GameMode.IsSuvival) )
                    {
                        // The spawn, slow-dodge, drop, weapon and hat timers advance only while
                        // spawning is switched on.
                        if( m_bCreateEnemy )
                        {
                            m_Delay += Time.deltaTime;

                            // 아이템 소환 체크
                            m_fSlowDodgeDelay += Time.deltaTime;
                            // Item drops are paused in DefenderRound and during bonus setup or
                            // play.
                            if( GameMode.m_Mode != GameMode.eMode.DefenderRound && !BonusManager.IsSetup && !BonusManager.IsActive )
                            {
                                m_DropDelayTime -= Time.deltaTime;
                                if ( m_DropDelayTime < 0 )
                                {
                                    m_DropDelayTime = m_DropDelayTimeDefault;
                                    DropObjManager.Instance.SetObjectArraylist(false);
                                    DropObjManager.Instance.Add(20, false);
                                }
                            }

                            // Weapon and hat timers freeze during brawls, which delays timer-based
                            // hats.
                            if( !BrawlController.IsBrawling )
                            {
                                m_WeaponDelay += Time.deltaTime;
                                m_HatDelay += Time.deltaTime;
                            }
                            
							// Example: with m_Delay_Max 2 and a gen factor of 2, an enemy spawns
							// after 1 second, provided the list is below enemyMaxCount.
							if ( !IsNetwork && m_EnemyList.Count < Config.Instance.enemyMaxCount && m_Delay > m_Delay_Max / SkillManager.Instance.m_EnemyGenFactor )
							{
                                // In a non-survival bonus stage with one enemy left and the list
                                // non-empty, spawning stops. The return also skips nudging and the
                                // attack-delay countdown for this frame.
                                if ( !GameMode.IsSuvival && BonusManager.IsActive && iRemainEnemy == 1 && m_EnemyList.Count > 0 )
								         return;
                                
								SetCreateEnemy();

								// The next delay is chosen only after a spawn. SlowAssault forces
								// the maximum delay.
								if( SkillManager.Instance.CheckOccupied("SlowAssault") )
									m_Delay_Max = Config.Instance.SpawnMaxDelay;
								else
								{
									// fSlow is SpeedMin over speed clamped into range, so it stays
									// between SpeedMin/SpeedMax and 1. Example: SpeedMin 3 and
									// Speed 6 give 0.5, halving the random delay as the stream
									// speeds up.
									float fSlow = Config.Instance.SpeedMin / Mathf.Clamp( Speed, Config.Instance.SpeedMin, Config.Instance.SpeedMax );
                                    m_Delay_Max = Config.Instance.GetSpawnDelay() * fSlow;	// 몬스터 소환시간 랜덤
								}

								m_Delay = 0;
							}
                        }
                    }
                }

                // Runs on every gated frame, whether or not an enemy spawned.
                NudgeEnemy(m_EnemyList);
            }
        }

        // Counts down whether or not the game has started, so a delay set before start still
        // expires.
        if ( fAttackDelay > 0.0f )
        {
            fAttackDelay -= Time.unscaledDeltaTime;
            if ( fAttackDelay <= 0.0f )
            {
                fAttackDelay = 0.0f;
            }
        }
    }

    /// <summary>
    /// Maps 0 to 3 onto Normal, Colour, Brawler and Angel, with any other value giving Normal. The
    /// enemy always spawns to the right and never as a thrower, and only the first two steps get
    /// the ribbon.
    /// </summary>
    public Enemy SetTutorialEnemy(int iNum)
    {
        Enemy.eEnemyType eType = Enemy.eEnemyType.Normal;

        switch(iNum)
        {
            case 0:
                eType = Enemy.eEnemyType.Normal;
                break;
            case 1:
                eType = Enemy.eEnemyType.Colour;
                break;
            case 2:
                eType = Enemy.eEnemyType.Brawler;
                break;
            case 3:
                eType = Enemy.eEnemyType.Angel;
                break;
        }

        Vector3 vPos = CreateEnemyPosition(GameManager.Instance.m_Hero.Position, 1);
        Enemy enemy = CreateEnemy(vPos, eType, false, 1);

        if ( iNum < 2 )
            enemy.m_bRibbonActive = true;

        return enemy;
    }

    /// <summary>
    /// The direction is chosen here, so CreateEnemy never draws its own random direction on this
    /// path.
    /// </summary>
    public void SetCreateEnemy()
    {
        int iDir = (Random.Range(0, 2) == 0) ? (1) : (-1);
        CreateEnemy(1, iDir);
    }

    /// <summary>
    /// The first matching branch wins: survival bonus, then active ball, then catching up to top
    /// speed, then recomputing top speed from progress.
    /// </summary>
    void UpdateSpeed()
    {
        if( !m_bStreamStop)
        {
		    // 2013.07.03 - 프로토타입 수정본 기준
            // 보너스 스테이지 일경우
            if( BonusManager.IsActive && GameMode.IsSuvival )
            {
                // Speed never drops below the top speed here and keeps rising with no cap while
                // this branch applies.
                if( m_Speed < m_fSpeedTop )
                    m_Speed = m_fSpeedTop;
				
                m_Speed += Config.Instance.bonusSpeedFactor * Util.SafeRealTime();
            }
            // stopwatch 적이 살아있어서 속도감소 중일 경우
            else if( m_Ball != null && m_Ball.IsActive )
            {
                m_Speed = m_fSpeedTop / 2.0f;
            }
            // 목표속도가 현재속도보다 높으면, 스피드 올려줌
            else if( m_Speed < m_fSpeedTop )
            {
                // Rises by 3 × Util.SafeRealTime() per frame and never passes m_fSpeedTop.
                m_Speed += 3f * Util.SafeRealTime();
                m_Speed = Mathf.Min( m_Speed, m_fSpeedTop );
            }
            else
            {
                // Example: SpeedMin 3, SpeedMax 15, 5 of 10 kills gives 9 before the slow factor.
                // Top speed is set equal to speed, so this branch runs again each frame until
                // another one applies.
                m_Speed = Mathf.Lerp(Config.Instance.SpeedMin, Config.Instance.SpeedMax, (float)GameManager.Instance.KillCount / (float)m_iEnemyMax );

                // 적 스피드 감소 패시브 스킬을 찍었다면 최고속도 조정
                m_Speed *= SkillManager.Instance.EnemySlowFactor;
                m_fSpeedTop = m_Speed;
            }
        }
    }

    /// <summary>
    /// A faster stream gives a smaller factor. At half of SpeedMax, Lerp(0.5, 0.16, 0.5) gives
    /// 0.33, and the clamp keeps the result within 0.16 to 0.5. SlowReaction and bonus stages
    /// replace the curve with fixed values.
    /// </summary>
    public void UpdateReactionFactor()
    {
		// 느린 리액션 시간이 돼면
        if( SkillManager.Instance.CheckOccupied("SlowReaction") )
        {
            m_fReactionFactor = 1.0f;
        }
        else if( BonusManager.IsActive ) //보너스 스테이지 반응속도 조정
        {
            m_fReactionFactor = 0.33f;
        }
        else
        {
            m_fReactionFactor = Mathf.Clamp(Mathf.Lerp(0.5f, 0.16f, m_Speed / Config.Instance.SpeedMax), 0.16f, 0.5f);
        }
    }
    #endregion

    /// <summary>
    /// Does nothing until player data is loaded. The reaction factor is computed from m_Speed as it
    /// stands before the reset to SpeedMin below.
    /// </summary>
    public void Init()
    {
		if( PlayerInfo.Instance.IsDataLoaded() )
		{
	        m_fReactionFactor = Mathf.Clamp(Mathf.Lerp(0.5f, 0.16f, m_Speed / Config.Instance.SpeedMax), 0.16f, 0.5f);
	        m_fSlowDodgeDelay = Config.Instance.slowDodgeDelay;
            m_iSlowDodgeCounter = Config.Instance.GetSlowDodgeCount();
	        m_Speed = Config.Instance.SpeedMin;
	        m_fSpeedTop = 0f;

            // Rebuilding the queue restarts the type rotation from its first entry.
            m_enemyTypeQueue = Config.m_CurInfo.BuildEnemyTypeQueue();
		}
    }

    /// <summary>
    /// A unit can be pushed if it is a hero-bound weapon or an enemy that has not thrown. For each
    /// live pushable unit, the next live pushable one is found, and if both face the same way
    /// within 0.96 units, the rear one is moved back. Example: at 4 and 4.5 facing right, the first
    /// moves to 3.54; facing left, the second moves to 4.96.
    /// </summary>
    public void NudgeEnemy(List<Unit> list)
    {
        Enemy enemyTmp = null;
        bool bCheck = false;
        for( int i = 0; i < list.Count - 1; i++ )
        {
            enemyTmp = list[i] as Enemy;

            if( list[i].IsWeapon ) bCheck = ((list[i] as Weapon).IsAttackHero);
            else if( enemyTmp != null && enemyTmp.HasThrown == false ) bCheck = true;
            else bCheck = false;

            if( ( list[i].IsDeath == false ) && (bCheck == true) )
            {
                Unit next = null;
                Enemy enemyTmp2 = null;
                for( int j = i + 1; j < m_EnemyList.Count; j++ )
                {
                    next = null;
                    enemyTmp2 = list[j] as Enemy;

                    if( list[j].IsWeapon ) bCheck = ((list[j] as Weapon).IsAttackHero);
                    else if( enemyTmp2 != null && enemyTmp2.HasThrown == false ) bCheck = true;
                    else bCheck = false;

                    if( (list[j].IsDeath == false) && (bCheck == true) )
                    {
                        next = m_EnemyList[j];
                        break;
                    }
                }

                if( next != null )
                {
                    float fDis = Util.Abs(next.Position.x - list[i].Position.x);
                    if( fDis < 0.96f )
                    {
                        if( !next.IsDirectionLeft && !list[i].IsDirectionLeft )
                            PushBackBehindEnemy(next, list[i]);
                        else if( next.IsDirectionLeft && list[i].IsDirectionLeft )
                            PushBackBehindEnemy(list[i], next);
                    }
                }
            }
        }
    }
	
    /// <summary>
    /// Puts behind exactly 0.96 from target on behind's own side. If both x values are equal, the
    /// difference is 0 and behind goes to the right.
    /// </summary>
    void PushBackBehindEnemy(Unit target, Unit behind)
    {
        Vector3 vPos = behind.Position;
		
        vPos.x = target.Position.x + 0.96f * ((target.Position.x - behind.Position.x) > 0 ? -1 : 1);

        behind.Position = vPos;
    }

    /// <summary>
    /// A Club with index 3 only sets ManClub and creates no weapon object. Types with enum value
    /// below 5, or any type in defender and raid modes, become the held weapon; the rest are added
    /// as throw weapons.
    /// </summary>
    void AddWeapon(Enemy enemy, Weapon.eWeaponType eType, int iIndex = 0)
    {
	    if( eType == Weapon.eWeaponType.Club && iIndex == 3 )
	        enemy.ManClub = true;
	    else
	    {
            Weapon weapon = EffectPool.Instantiate(GameManager.Instance.m_WeaponObject).GetComponent<Weapon>();
            weapon.SetWeapon(eType, iIndex);
	
            if( (int)eType < 5 || GameMode.m_Mode == GameMode.eMode.DefenderRound || GameMode.m_Mode == GameMode.eMode.BossRound_Raid)
                enemy.SetCurWeapon(weapon);
            else
                enemy.AddThrowWeapon(weapon);
        }
    }

    /// <summary>
    /// Defender enemies always hold a Dagger. Otherwise a melee roll succeeds by normalWeaponRate
    /// and always for throwers, and a separate roll may add a ball or one of five throw-weapon
    /// sets.
    /// </summary>
    void SetWeaponToEnemy( Enemy enemy )
    {
        // Defender Stage Weapon
        if (GameMode.m_Mode == GameMode.eMode.DefenderRound)
        {
            AddWeapon(enemy, Weapon.eWeaponType.Dagger, 0);
        }
        else
        {
            if( Util.CheckProbability( Config.m_CurInfo.normalWeaponRate ) || enemy.IsThrower )
            {
                // Integer Random.Range excludes its upper bound, so both values are 0, 1 or 2,
                // covering the first three weapon types.
                int eWeapon = Random.Range(0, 3);
                int iIndex = Random.Range(0, 3);
                if ( !enemy.IsThrower )
                {
                    m_WeaponDelay = 0;

                    // 낫과 소를 든 적 확률
                    if( Config.Instance.CheckSpecialWeaponRate() )
                    {
                        // The special index 3 is skipped only when a Colour or Brawler enemy
                        // rolled a Machete.
                        if( !(enemy.IsColour || enemy.IsBrawler) || eWeapon != (int)Weapon.eWeaponType.Machete )
                        {
                            iIndex = 3;
                        }
                    }
                }

                AddWeapon(enemy, (Weapon.eWeaponType)eWeapon, iIndex);
            }
			
            if( Config.Instance.CheckThrowWeaponRate() )
		    {
                // 집중모드, 스팟라이트 이펙트 중에는 원거리 몬스터의 무기추가 하지 않음.
		        if( !BonusManager.IsActive && !BonusManager.IsSetup && Config.Instance.CheckBallRate() )
		        {
					// 공 하나만 만든다
					if ( m_Ball == null )
					{
						// The single ball belongs to this enemy until SetBallAsNull clears the
						// field.
						m_Ball = EffectPool.Instantiate(m_BallObject).GetComponent<Ball>();
						enemy.BallWeapon = m_Ball;
					}
		        }
		        else
		        {
                    // Each of the five sets has a 1 in 5 chance: Bow, Dagger, Bomb, Bow with
                    // Dagger, or Bow with Bomb.
                    int iBowIndex = Random.Range(0, 5);

		            if( iBowIndex == 0 )
		            {
		                AddWeapon(enemy, Weapon.eWeaponType.Bow, 0);
		            }
		            if( iBowIndex == 1 )
		            {
		                AddWeapon(enemy, Weapon.eWeaponType.Dagger, 0);
		            }
		            if( iBowIndex == 2 )
		            {
		                AddWeapon(enemy, Weapon.eWeaponType.Bomb, 0);
		            }
                    if (iBowIndex == 3)
                    {
                        AddWeapon(enemy, Weapon.eWeaponType.Bow, 0);
                        AddWeapon(enemy, Weapon.eWeaponType.Dagger, 0);
                    }
                    if (iBowIndex == 4)
                    {
                        AddWeapon(enemy, Weapon.eWeaponType.Bow, 0);
                        AddWeapon(enemy, Weapon.eWeaponType.Bomb, 0);
                    }
		        }
		    }
        }
    }

    /// <summary>
    /// The pooled hat is activated and linked in both directions: the hat to its wearer and the
    /// wearer to the hat.
    /// </summary>
    public void AddHat(Character c, string type)
    {
        Hat hat = ItemPool.Instantiate(GameManager.Instance.m_HatObject).GetComponent<Hat>();
        hat.gameObject.SetActive(true);
        hat.SetHat(c, type);
        c.SetHat(hat);
    }

    /// <summary>
    /// The hat timer resets even when the enemy is a thrower or the tutorial state is 0, so that
    /// spawn gets no hat and the next one must wait a full delay again. Brawlers skip the timer and
    /// always get the crown.
    /// </summary>
    void SetHatToEnemy(Enemy.eEnemyType type, Enemy enemy)
    {
        // 어리둥절 모자 체크
        if (m_HatDelay > Config.Instance.normalHatDelay && type != Enemy.eEnemyType.Brawler)
        {
            m_HatDelay = 0;
            if (!enemy.IsThrower)
            {
                if (PlayerInfo.Instance.m_TutorialState > 0)
                {
                    enemy.m_bRibbonActive = true;
                    AddHat(enemy, "hat");
                }
            }
        }

        //브롤러는 동일한 모양의 스몰 크라운을 쓰고 등장
        if (type == Enemy.eEnemyType.Brawler)
        {
            AddHat(enemy, "crown_fall");
        }
    }

    /// <summary>
    /// Only Colour enemies whose command contains 'D' count. Example: with a count of 3, the third
    /// such enemy after the delay gets SlowDodge.
    /// </summary>
    void SetSlowDodge(Enemy enemy)
    {
        if (m_fSlowDodgeDelay > Config.Instance.slowDodgeDelay)
        {
            if( enemy.IsColour == true && enemy.CheckContainCommand('D') )
            {
                m_iSlowDodgeCounter--;
                if (m_iSlowDodgeCounter <= 0)
                {
                    m_iSlowDodgeCounter = Config.Instance.GetSlowDodgeCount();
                    m_fSlowDodgeDelay = 0.0f;
                    enemy.SlowDodge = true;
                }
            }
        }
    }
    /// <summary>
    /// Sets the round's enemy total used by the spawn check, iRemainEnemy and the speed curve.
    /// </summary>
    public void SetStreamEnemy(int iNum)
    {
        m_iEnemyMax = iNum;
    }
    public void SetStreamDropObj(int iNum)
    {
        m_iDropObjMax = iNum;
    }

    public void SetStreamAttackDelay(float fDelay)
    {
        fAttackDelay = fDelay;
    }
    /// <summary>
    /// True while fAttackDelay is positive, which pauses stream updates in Update.
    /// </summary>
    public bool GetStreamAttackDelay()
    {
        bool bDelay = false;
        if( fAttackDelay > 0 )
            bDelay = true;
        return bDelay;
    }
    /// <summary>
    /// Skips dead units and non-Enemy entries such as weapons.
    /// </summary>
    public void SetStreamEnemyIdle(Character.eIdleType _Type)
    {
        foreach ( Unit enemy in GetEnemyList() )
        {
            if (!enemy.IsDeath)
            {
                Enemy e = enemy as Enemy;
                if (e != null)
                    e.m_AniController.SetIdleAnimation(_Type);
            }
        }
    }

     /// <summary>
     /// Weapons are collected first so the enemy list is not enumerated while they are destroyed.
     /// </summary>
     public void ClearMovingWeapon()
    {
        List<Weapon> weaponListTemp = new List<Weapon>();

        foreach ( Unit enemy in GetEnemyList() )
        {
            if ( !enemy.IsDeath && enemy.IsWeapon )
            {
                Weapon weapon = enemy as Weapon;

                if (weapon != null)
                {
                    weaponListTemp.Add(weapon);
                }
            }
        }

        for ( int index=0; index<weaponListTemp.Count; ++index )
        {
            weaponListTemp[index].DestroyWeapon(0.0f, true);
        }
    }

    /// <summary>
    /// Counts only Enemy instances, so weapons and other units in the list are ignored.
    /// </summary>
    public int GetEnemyCountAlive()
    {
        int iCount = 0;

        foreach (Unit enemy in m_EnemyList)
        {
            Enemy e = enemy as Enemy; 

            if ( e != null && !e.IsDeath )
            {
                ++iCount;
            }
        }

        return iCount;
    }
	
    /// <summary>
    /// Counts live list entries that are Weapon instances.
    /// </summary>
    public int GetWeaponCountAlive()
    {
        int iCount = 0;

        foreach (Unit enemy in GetEnemyList() )
        {
            if ( !enemy.IsDeath && enemy.IsWeapon )
            {
                Weapon weapon = enemy as Weapon;

                if (weapon != null)
                {
                    ++iCount;
                }
            }
        }

        return iCount;
    }
}

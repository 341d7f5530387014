/*
 * Drives one pooled enemy. Init sets its type, life and per-hit reaction script; Update and the
 * move overrides steer it toward the hero each frame; GetHit turns each hit into a reaction or a
 * death; Death picks one of many death routines, most of which end in the Die coroutine. The
 * reaction script m_Command holds one char per remaining hit ('B' block, 'H' hit, 'A'
 * counterattack, anything else dodge) and is indexed by remaining life, so m_Life and m_Command
 * must stay in step. Reactions share m_vForceMove, m_fForceTime and m_fHitTimer: ProcessCommand or
 * Dodge fills them, HitMove first spends the push and then the timer, and IsHit blocks walking
 * until the timer reaches zero. Deaths hand the body to a Rigidbody2D ragdoll, then set m_IsDie so
 * Update sinks it below ground and returns it to CharacterPool; OnSpawned resets this state for
 * the next reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Enemy.cs
/// Tags: #brawler #weapons #backflip
/// </summary>
public class Enemy : Character
{
	/// <summary>
	/// Chosen in Init. Its ToString() name is also the key for the score, coin and exp lookups in
	/// GameInfo, so renaming a value changes which entry those lookups read.
	/// </summary>
	public enum eEnemyType
	{
		Normal,
		Healer,
		Colour,
		Brawler,
		Ribbon,
		Angel,
	}
	/// <summary>
	/// Chosen in BossRise: Spit when the remaining knockdown count is below a third of
	/// BossManager's life, Kip otherwise. Each plays its own get-up animation, sound and timing.
	/// </summary>
	private enum eBossRiseType
	{
		None,
		Spit,	// Spitting
		Kip,	// Kipping up off the ground
	}
	/// <summary>
	/// Goes from None to IsThrower in Init, from IsThrower to HasThrown in MoveEnd right after the
	/// throw, and back to None when SetWeaken activates. HasThrown together with m_bThrownMove
	/// makes Update run the enemy off.
	/// </summary>
	public enum eThrowerState
	{
		None,					// not the thrower		
		IsThrower,		// is the thrower
		HasThrown,		// already thrown
	}
	
	//////////////////////////////////////////////////////////////////////
	// private property
	//////////////////////////////////////////////////////////////////////
	private static string[][] m_EnemySetTable = new string[][]
	{
		new string[] { "B" },
		new string[] { "D" },

		new string[] { "B", "B" },
		new string[] { "D", "B" },
		new string[] { "B", "D" },
		new string[] { "D", "D" },
		new string[] { "B", "B", "B" },
		new string[] { "D", "B", "B" },
		new string[] { "B", "D", "B" },
		new string[] { "D", "D", "B" },
		new string[] { "B", "B", "D" },
		new string[] { "D", "B", "D" },
		new string[] { "B", "D", "D" },
		new string[] { "D", "D", "D" },
	};

	/// <summary>
	/// Parallel to m_EnemySetTable: SetCommendColor takes the color at the same index as the first
	/// matching command pattern, so both arrays must keep the same order and length (fourteen
	/// each). The four-argument entries also set alpha.
	/// </summary>
	private static Color[] m_EnemyColorSet = new Color[]
	{
		new Color( 0f,		0f,		0.75f ),
		new Color( 0.75f, 0f,		0f ),

		new Color( 0.25f, 0.25f, 0.75f ),
		new Color( 0.75f, 0.50f, 0f ),
		new Color( 0f,		0f,		0.50f,	0.75f ),
		new Color( 0.75f, 0.25f, 0.25f ),

		new Color( 0.25f, 0.25f, 1.00f ),
		new Color( 1.00f, 0.50f, 0f ),
		new Color( 0f,		0f,		0.50f,	1f ),
		new Color( 1.00f, 0.25f, 0.25f ),

		new Color( 0.50f, 0.50f, 1.00f ),
		new Color( 1.00f, 1.00f, 0f ),
		new Color( 0f,		0f,		1.00f,	1f ),
		new Color( 1.00f, 0.50f, 0.50f ),
	};

	protected eEnemyType	m_EnemyType;
	/// <summary>
	/// Reaction script, one char per remaining hit. GetHit indexes it by life, so Colour enemies
	/// hold lifeCount - 1 entries and Brawlers hold lifeCount.
	/// </summary>
	protected char[]			m_Command;

	/// <summary>
	/// Seconds left in the current reaction; IsHit is true while this is positive. It is set from
	/// m_fHitTimerMax, doubled on failed blocks and blocked counters, and HitMove only counts it
	/// down once the push in m_vForceMove is spent.
	/// </summary>
	private float				m_fHitTimer;
	/// <summary>
	/// Init replaces this with the stream's reaction factor, and OnSpawned restores 0.4.
	/// </summary>
	public float				m_fHitTimerMax = 0.4f;
	/// <summary>
	/// m_vForceMove.x is the push a reaction still has to apply, and m_fForceTime is the span it is
	/// spread over. HitMove eats the push frame by frame, and a nonzero x pauses the hit timer.
	/// </summary>
	private float				m_fForceTime;
	private Vector3			m_vForceMove = Vector3.zero;
	private float				m_fAddForcePosition = 1f;

	//movefoject
	private float				m_fMoveForeverTime;

	/// <summary>
	/// Holds the direction of the killing blow, -1 or 1 from the hero's facing. It aims ragdoll
	/// pushes and body rotation. SplatDeathAction reuses it for the splat effect's argument.
	/// </summary>
	private int					iDeathSign;
	private CircleCollider2D	m_CircleCollider;
	private Rigidbody2D			m_EnemyRigidbody;
	public float				m_fmaxAngularVelocity = 20f;
	/// <summary>
	/// Death animation index. SetDeathNum sets it from the attack table (three variants per entry),
	/// or to 0 through 5 with no attacker, and to 6 for Fly deaths.
	/// </summary>
	private int					m_iDeathNum;
	/// <summary>
	/// Built by SetAttackForce and applied to the rigidbody. SetDownsmoke and SetRigidbodyDrag read
	/// it afterward to decide on dust and drag.
	/// </summary>
	private Vector3				m_AttackForce = Vector3.zero;
	private Vector3				m_AttackPositionVector = Vector3.zero;
	public float				m_fAddTorque;
	/// <summary>
	/// Set by AssaultRigidbody_effect. It keeps Die out of its plain wait branch and sends it to
	/// the assault lay-down branch.
	/// </summary>
	public bool					m_IsEnemyAssaultDeath;

	//Rigidbody
	private float				m_RigidbodyDelayTime;
	/// <summary>
	/// Becomes true 0.2 s after Rigidbody_effect, through m_RigidbodyDelayTime in Update. Until
	/// then OnCollisionEnter2D ignores ground contact, so a Fly death does not end at the moment of
	/// launch.
	/// </summary>
	private bool				IsRigidbodyStart;
	private bool				IsRigidbodyDir;

	// affix : #brawler
	private bool				m_bDrawGhost;
	/// <summary>
	/// Set through BrawlMasterEffect. While true, Update spawns a dark red afterimage every 0.1 s
	/// instead of the slow-motion one.
	/// </summary>
	private bool				m_bBrawlGhost;
	/// <summary>
	/// Man-club enemies spawn a fresh club in DropWeapon and leave the pool at once instead of
	/// playing a death.
	/// </summary>
	private bool				m_bManClub;
	private eThrowerState		m_ThrowerState;						// Thrower State

	// deathType : impale
	private float				fDeathImpalePositionChangeTime;	// affix
	/// <summary>
	/// Counts frames, not seconds. SetAttackForce sets it to 5 under TheOne, and Update decrements
	/// it once per frame.
	/// </summary>
	private float				fThePositionChangeTime;

	/// <summary>
	/// Per-frame offsets shared by the TheOne tumble and the impale lift in Update; SetAttackForce
	/// and Fatality_Effect write them.
	/// </summary>
	private float				fAddPositionY;
	private float				fAddPositionX;
	private float				fAddRotationZ;

	// weapons
	private Ball				m_Ball;

	// deathType : Frozen
	private bool				m_bWeaken;
	/// <summary>
	/// Fade timer for frozen bodies. FreezDeath sets it to 1, and Update lowers it by unscaled time
	/// and copies it into the renderer alpha until it drops to 0.3.
	/// </summary>
	private float				fDeathAlpha;
	/// <summary>
	/// One-shot flag: the next special (non-Normal) dodge by a non-brawler triggers the slow dodge
	/// and clears it.
	/// </summary>
	private bool				m_bSlowDodge;
	
	// Boss
	private readonly float		m_healAmount = 100f;
	private float				m_fBossTimer;
	/// <summary>
	/// While positive, each non-skill kill in BossRound uses up one knockdown instead of killing.
	/// If knockdowns remain afterward, the boss re-inits on the spot; at zero it falls and gets up
	/// through BossRise. Once this is zero, the next kill takes the normal death path.
	/// </summary>
	private int					m_iBossLife;
	/// <summary>
	/// Set by ThrowAndRun 0.3 s after the throw. Together with HasThrown, it makes Update send the
	/// enemy away from the hero.
	/// </summary>
	private bool				m_bThrownMove;

	// Ribbons
	public float				m_fRibbonWait;
	public bool					m_bRibbonMove;		// RIBBON Man - When less than 8
	public bool					m_bRibbonHold;		// RIBBON Man - When Greater than 4
	
	// Omega state / new deaths
	private bool				m_bFatality_DieMove;
	/// <summary>
	/// Remaining unscaled seconds of the small fatality drift in Update. It is reset to 1 when the
	/// drift ends.
	/// </summary>
	private float				m_fFatality_DieMoveTime = 1f;
	/// <summary>
	/// Set when the final brawler dies under an Assault fatality; that path only drops the hat and
	/// returns from Death.
	/// </summary>
	public bool					m_bLastAssault;
	
	// new Boss : Raid
	public InGameBoss_Hand		m_Boss_Cannon_Weapon;

	// new Boss : Boss Rise
	private int					m_fullLife;							// enemy of full living

	// Specters
	private float				m_fGhostTime;
	/// <summary>
	/// Specter cycle. The visible phase lasts m_fSpecterDelayMax seconds while alpha climbs back.
	/// The hide phase then lasts m_fSpecterHideMax seconds and fades toward m_SpecterAlphaMin.
	/// </summary>
	private float				m_fSpecterDelayTime;
	private float				m_fSpecterDelayMax = 0.8f;
	private float				m_fSpecterHideTime;
	private float				m_fSpecterHideMax = 0.6f;
	private bool				m_bHideSpecter;
	/// <summary>
	/// Lowest alpha a specter fades to during its hide phase.
	/// </summary>
	private float				m_SpecterAlphaMin = 0.3f;

	private bool				m_bAssaultDeath;
	
	// Fly Boss Rise
	private bool				m_bFlyRise;
	private eBossRiseType		m_eBossRiseType;

	//////////////////////////////////////////////////////////////////////
	// property
	//////////////////////////////////////////////////////////////////////
	public eEnemyType EnemyType
	{
		get { return m_EnemyType; }
		set { m_EnemyType = value; }
	}
	public bool IsHit
	{
		// While true, ProcessMove calls HitMove instead of normal walking, and Update stops
		// steering the enemy toward the hero.
		get { return m_fHitTimer > 0f; }
	}

	public char[] Command
	{
		get { return m_Command; }
	}
	public override bool IsEnemy
	{
		get { return true; }
	}
	
	public bool IsBrawler
	{
		get { return m_EnemyType == eEnemyType.Brawler; }
	}
	public bool IsHealer
	{
		get { return m_EnemyType == eEnemyType.Healer; }
	}
	public bool IsNormal
	{
		get { return m_EnemyType == eEnemyType.Normal; }
	}
	public bool IsColour
	{
		get { return m_EnemyType == eEnemyType.Colour; }
	}
	public bool IsAngel
	{
		get { return m_EnemyType == eEnemyType.Angel; }
	}

	public bool ManClub
	{
		set { m_bManClub = value; }
		get { return m_bManClub; }
	}

	public bool IsThrower
	{
		get { return m_ThrowerState == eThrowerState.IsThrower; }
	}
	public bool HasThrown
	{
		get { return m_ThrowerState == eThrowerState.HasThrown; }
	}
	public Ball BallWeapon
	{
		get { return m_Ball; }
		// Parents the ball to the weapon holder at its local origin so it travels with the enemy;
		// DropWeapon releases it again.
		set
		{
			m_Ball = value;
			m_Ball.ThisTransform.parent = m_KeepWeaponPosition;
			m_Ball.ThisTransform.localPosition = Vector3.zero;
		}
	}

	public bool BrawlMasterEffect
	{
		set { m_bBrawlGhost = value; }
	}

	public bool IsWeaken
	{
		get { return m_bWeaken; }
	}
	public bool SlowDodge
	{
		set { m_bSlowDodge = value; }
		get { return m_bSlowDodge; }
	}

	public int BossLife
	{
		set { m_iBossLife = value; }
		get { return m_iBossLife; }
	}
	public bool Dashable
	{
		// Enemies are never dashable.
		get { return false; }
	}

	public bool IsSpecter
	{
		get;
		set;
	}

	//////////////////////////////////////////////////////////////////////
	// public
	//////////////////////////////////////////////////////////////////////
	public void Init( Vector3 vPos, eEnemyType type, int lifeCount, float fReactionFactor, bool bIsThrower )
	{
		// Kept so Death and BossRise can re-run Init with the same starting life.
		m_fullLife = lifeCount;

		// Enemies always start on the ground line (y = 0), facing the hero.
		vPos = new Vector3( vPos.x, 0f, vPos.z );
		SetPosition( vPos, m_Hero.Position.x > vPos.x ? eDirection.Right : eDirection.Left );
		// Integer Random.Range excludes its max, so one of styles 0 through 5 is picked.
		InitStyle( (eStyle)( Random.Range( 0, 6 ) ) );

		m_fHitTimerMax = fReactionFactor;
		EnemyType = type;

		// A false flag leaves the current thrower state unchanged.
		if( bIsThrower )
		{
			m_ThrowerState = eThrowerState.IsThrower;
		}

		if( IsBrawler )
		{
			m_Life = lifeCount;
			// One command per point of life, because each brawl hit reads the entry at the
			// remaining life.
			m_Command = new char[(int)m_Life];
			// randomSet counts down 2 or 3 steps while the list is filled from its last entry
			// backward. Each time it reaches zero, that entry may become 'D' on a coin flip and a
			// new count starts. Example: length 5 and randomSet 2 give 'B' at index 4, then index
			// 3 may become 'D'.
			int randomSet = Random.Range( 2, 4 );
			for( int i = 0; i < m_Command.Length; i++ )
			{
				randomSet--;

				m_Command[m_Command.Length - 1 - i] = 'B';
				if( randomSet == 0 )
				{
					randomSet = Random.Range( 2, 4 );
					if( Random.Range( 0, 2 ) == 0 )
					{
						m_Command[m_Command.Length - 1 - i] = 'D';
					}
				}
			}

			// The tutorial step overwrites the first three commands, so a brawler created in that
			// step needs a life of at least three.
			if( TutorialUICustom.Instance.StepCheck() )
			{
				m_Command[0] = 'D';
				m_Command[1] = 'D';
				m_Command[2] = 'B';
			}

			// Each 'B' now becomes B, H or A at random; 'D' entries stay.
			ConvertCommandBHA();

			// default color
			BaseColor = new Color( Random.Range( 0f, 1f ), Random.Range( 0f, 1f ), Random.Range( 0f, 1f ) );
		}
		else if( IsColour )
		{
			// Colour enemies get one command per hit after the first. GetHit reads index m_Life -
			// 1 after subtracting the hit, so a lifeCount of 3 reads index 1, then index 0, and
			// the third hit kills.
			m_Command = new char[lifeCount - 1];
			for( int i = 0; i < lifeCount - 1; i++ )
			{
				// Each entry is a block or a dodge, decided by a probability check.
				m_Command[i] = Util.CheckProbability( 50 ) ? 'B' : 'D';
			}

			if( TutorialUICustom.Instance.StepCheck() )
			{
				m_Command[0] = 'D';
			}

			// Conversion runs before SetCommendColor, which is why a 'B' in the color table has to
			// match any non-'D' command.
			ConvertCommandBHA();

			m_Life = lifeCount;

			// Picks BaseColor from the command pattern, then tints every child sprite with it.
			SetCommendColor();

			SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
			foreach( SpriteRenderer sr in sprites )
			{				
				sr.color = BaseColor;
			}
		}
		else if( IsHealer || IsAngel )
		{
			// Healers, angels and plain enemies die to one hit and get no new command list.
			m_Life = 1;
			BaseColor = Color.white;
		}
		else
		{
			m_Life = 1;
			BaseColor = Color.gray;
		}

		m_AniController.SetIdleAnimation( eIdleType.Walk );

		// Every Init asks the UI manager for an enemy panel, including the re-inits from Death and
		// BossRise.
		UIManager.Instance.CreateEnemyPanel( this );
	}

	// pick the base color matching the command set
	private void SetCommendColor()
	{
		// Finds the first pattern with the same length as m_Command and compares entry by entry: a
		// 'D' must match exactly, while a 'B' accepts 'B', 'H' or 'A'. Example: commands H,D fail
		// {B,B} and {D,B} and match {B,D} at index 4, giving m_EnemyColorSet[4]. With no match,
		// such as a length of zero or above three, BaseColor keeps its old value.
		for( int i = 0; i < m_EnemySetTable.Length; i++ )
		{
			string[] tableItem = m_EnemySetTable[i];
			if( tableItem.Length == m_Command.Length )
			{
				bool bOK = true;
				for( int j = 0; j < tableItem.Length; j++ )
				{
					if( tableItem[j][0] != m_Command[j] )
					{
						if( !(tableItem[j] == "B" && m_Command[j] != 'D') )
						{
							bOK = false;
							break;
						}
					}
				}

				if( bOK )
				{
					BaseColor = m_EnemyColorSet[i];
					return;
				}
			}
		}
	}

	//----------------------------------------------

	protected override void Awake()
	{
		base.Awake();

		// Cached once, because ResetPhysical and the death code change this collider and rigidbody
		// on every reuse.
		m_CircleCollider = ThisObject.GetComponent<CircleCollider2D>();
		m_EnemyRigidbody = GetComponent<Rigidbody2D>();
	}
	/// <summary>
	/// Pool reuse resets everything a previous life may have changed: type, reaction timers, death
	/// and ragdoll flags, weapons, ribbon and fatality state, transform and renderer.
	/// </summary>
	protected override void OnSpawned()
	{
		base.OnSpawned();

		if( animation != null )
			animation.Stop();

		EnemyType = eEnemyType.Normal;
		m_bWeaken = false;
		fDeathAlpha = 0;

		// Layer 9 and the Character sorting layer undo FreezDeath, which moves frozen bodies to
		// layer 11 and the Background sorting layer.
		ThisObject.layer = 9;
		GetRenderer.sortingLayerName = "Character";
		GetRenderer.sortingOrder = 1;

		m_fHitTimer = 0;
		m_fHitTimerMax = 0.4f;
		m_fForceTime = 0f;
		m_vForceMove = Vector3.zero;

		m_fMoveForeverTime = 0f;

		iDeathSign = 0;
		m_iDeathNum = 0;
		m_fAddForcePosition = 1f;
		m_fmaxAngularVelocity = 20f;
		m_IsEnemyAssaultDeath = false;

		//Rigidbody
		m_RigidbodyDelayTime = 0f;
		IsRigidbodyStart = false;
		IsRigidbodyDir = false;

		m_AttackForce = Vector3.zero;
		m_AttackPositionVector = Vector3.zero;

		m_bDrawGhost = false;
		m_bBrawlGhost = false;
		m_bManClub = false;
		m_ThrowerState = eThrowerState.None;
		m_bSlowDodge = false;

		// ----------------- Physical
		ResetPhysical();
		// -----------------

		SetDeathType( eDeathType.Normal );

		// init
		ThisTransform.localPosition = Vector3.zero;
		GetRenderer.transform.localScale = Vector3.one;
		GetRenderer.transform.localPosition = Vector3.zero;
		GetRenderer.transform.localRotation = Quaternion.identity;

		// m_CurWeapon weapon-free
		if( m_CurWeapon != null )
		{
			m_CurWeapon = null;
		}

		if( m_KeepWeapon != null )
		{
			m_KeepWeapon = null;
		}
		
		// Throw weapons stuck in the previous body are forgotten, so the list starts empty.
		m_ThrowWeapons.Clear();
		
		m_bThrownMove = false;

		// hit position
		m_HitPosition.localPosition = new Vector3( ThisTransform.localPosition.x, 1.1f, ThisTransform.localPosition.z );

		// m_Ball
		m_Ball = null;

		m_AniController.SetActiveAnimation( true );

		// init Ribbons
		m_fRibbonWait = 0f;
		m_bRibbonMove = false;
		m_bRibbonHold = false;
		m_bRibbonActive = false;

		// FindChild returns null when no child named "Character" exists, so that child must be
		// present.
		ThisTransform.FindChild( "Character" ).localRotation = Quaternion.identity;

		//Fatality_Die Bind
		m_bFatality_DieMove = false;
		m_fFatality_DieMoveTime = 1f;

		m_bLastAssault = false;

		// turn off cannon weapon / new Boss : Raid
		m_Boss_Cannon_Weapon.gameObject.SetActive( false );
		
		// reset status
		GetRenderer.enabled = true;
		IsSpecter = false;
	}

	//

	void ResetPhysical()
	{
		// Restores the standing collider and a kinematic, rotation-locked rigidbody, undoing the
		// resized or offset colliders, trigger mode and free physics that deaths set. BossRise
		// calls this before the boss gets up.
		m_CircleCollider.radius = 0.5f;
		m_CircleCollider.center = new Vector2( 0, 0.5f );
		m_CircleCollider.isTrigger = false;
		m_CircleCollider.enabled = true;

		m_EnemyRigidbody.fixedAngle = true;
		m_EnemyRigidbody.isKinematic = true;
		m_EnemyRigidbody.interpolation = RigidbodyInterpolation2D.None;
		ThisTransform.localScale = Vector3.one;
		ThisTransform.localRotation = Quaternion.identity;
	}

	//
	
	protected override void Update()
	{
		// hero attack : warp here
		if( m_Hero != null &&
				m_Life > 0 &&
				IsHit == false )
		{
			// Enemies advance only when no brawl is running, or when this enemy is the active
			// brawler outside the miss delay. In every other case, and during the super skill,
			// they get a zero-speed move.
			if( !BrawlController.IsBrawling ||
					( BrawlController.Instance.Brawler == this && !BrawlController.Instance.IsMissDelay ) )
			{
				if( !SkillManager.Instance.IsSuper )
				{
					// thrower & hit move
					if( m_ThrowerState == eThrowerState.HasThrown && m_bThrownMove )
					{
						// After throwing, the enemy heads for a point 1000 units past the hero on
						// its own side at stream speed + 15. It leaves the stream and the pool
						// once it is more than 6.4 units from the hero.
						int forward = Position.x > m_Hero.Position.x ? 1 : -1;
					
						Vector3 target = m_Hero.Position;
						target.x += 1000 * forward;
					
						SetMove( target, StreamManager.Instance.Speed + 15f, false );
						
						if( Util.Abs( HeroDistance ) > 6.4f )
						{
							StreamManager.Instance.RemoveUnit( this );
							CharacterPool.Destroy( ThisObject, 0 );
							return;
						}
					}
					// Move if Defender or Speed Round.
					else if( GameMode.m_Mode == GameMode.eMode.DefenderRound )
					{
						if( this.CurWeapon != null )
						{
							// In Defender rounds only armed enemies advance, 2 faster than the
							// stream.
							SetMove( m_Hero.Position, StreamManager.Instance.Speed + 2f, false );
						}
					}
					else if( GameMode.m_Mode == GameMode.eMode.SpeedRound )
					{
						GameManager gm = GameManager.Instance;
						// Triples the speed only when no bonus is being set up or running, the
						// enemy is more than 2.8 units away, and the game manager allows a fast
						// approach for it.
						bool bFast = !BonusManager.IsActive && !BonusManager.IsSetup && Mathf.Abs( HeroDistance ) > 2.8f &&
							gm.IsFastApproach( this );
						SetMove( m_Hero.Position, bFast ? StreamManager.Instance.Speed * 3f : StreamManager.Instance.Speed, false );
					}
					// Ribbon Move Checks
					else if( m_bRibbonMove )
					{
						// Ribbon runners move at twice the stream speed with the run animation.
						SetMove( m_Hero.Position, StreamManager.Instance.Speed * 2f, false );
						m_AniController.PlayAnimation( "Run" );
					}
					else
					{
						// A held ribbon enemy gets a zero-speed move, so it stays where it is.
						if( !m_bRibbonHold )
							SetMove( m_Hero.Position, StreamManager.Instance.Speed, false );
						else
							SetMove( m_Hero.Position, 0f, false );
					}
				}
				else
				{
					// stop
					SetMove( m_Hero.Position, 0, false );
				}
			}
			else
			{
				// stop
				SetMove( m_Hero.Position, 0, false );
			}

			// Accumulates time and spawns at most one afterimage per 0.1 s, subtracting rather
			// than resetting so the rate does not drift. Raid rounds get none.
			m_fGhostTime += Time.deltaTime;
			if( m_fGhostTime > 0.1f )
			{
				m_fGhostTime -= 0.1f;

				if( GameMode.m_Mode != GameMode.eMode.BossRound_Raid )
				{
					if( m_bBrawlGhost )
					{
						EffectManager.Instance.CreateGhost( GetRenderer, new Color( 0.5f, 0f, 0f ), 0f, false );
					}
					else if( SkillManager.Instance.EnemySlowFactor < 1 && Util.Abs( HeroDistance ) < 6.4f )
					{
						// Slow-motion afterimages appear only while the skill slow factor is below
						// 1 and the enemy is within 6.4 units.
						EffectManager.Instance.CreateGhost( GetRenderer, new Color( 0f, 0f, 0.2f ), 1.5f, false );
					}
				}
			}
			// Visible phase: alpha is 0.3 + time / 0.2, reaching 1 after about 0.14 s, and a ghost
			// effect spawns when the phase passes 0.8 s. Hide phase: alpha is 1 - Lerp(0, 0.7, t /
			// 0.2), reaching 0.3 after 0.2 s because Lerp clamps t. It holds there until 0.6 s,
			// when the cycle restarts.
			if( IsSpecter )
			{
				if( !m_bHideSpecter )
				{
					m_fSpecterDelayTime += Time.deltaTime;
					if( m_fSpecterDelayTime > m_fSpecterDelayMax )
					{
						m_fSpecterDelayTime = 0f;
						m_bHideSpecter = true;

						// active ghost
						GameObject efGhost = EffectManager.Instance.CreateEffect( "Effect_Ghost", Position );
						efGhost.transform.parent = ThisTransform;
					}

					if( CurColor.a < 1 )
					{
						Color cColor = CurColor;
						cColor.a = m_SpecterAlphaMin + ( m_fSpecterDelayTime / ( m_fSpecterHideMax / 3 ) );
						CurColor = cColor;
					}
				}
				else
				{
					m_fSpecterHideTime += Time.deltaTime;

					// hide
					Color cColor = CurColor;
					cColor.a = 1f - Mathf.Lerp( 0, ( 1f - m_SpecterAlphaMin ), ( m_fSpecterHideTime / ( m_fSpecterHideMax / 3 ) ) );
					CurColor = cColor;

					if( m_fSpecterHideTime > m_fSpecterHideMax )
					{
						m_fSpecterHideTime = 0;
						m_bHideSpecter = false;
					}
				}
			}
		}

		// Dying
		if( m_IsDie )
		{
			// fall off
			Vector3 position = this.Position;
			// Bodies flagged m_IsDie sink at 5 units per second. Below y = -1, weapons stuck in
			// the hit point are destroyed and the enemy leaves the stream and the pool.
			position.y -= Time.deltaTime * 5;
			this.Position = position;

			// removing effect
			if( position.y < -1 )
			{
				// clear shock effect
				Weapon[] weapons = m_HitPosition.GetComponentsInChildren<Weapon>();
				foreach( Weapon weapon in weapons )
				{
					weapon.DestroyWeapon( 0, true );
				}

				ClearShockEffect();

				StreamManager.Instance.RemoveUnit( this );
				CharacterPool.Destroy( ThisObject, 0 );
			}
		}

		// Ragdoll
		if( m_RigidbodyDelayTime > 0 )
		{
			// The 0.2 s delay from Rigidbody_effect must run out before ground collisions count in
			// OnCollisionEnter2D.
			m_RigidbodyDelayTime -= Time.deltaTime;
			if( m_RigidbodyDelayTime <= 0 )
				IsRigidbodyStart = true;
		}

		// TheOne tumble: the counter starts at 5, so the offset and rotation step runs on the four
		// frames where it reads 4 down to 1.
		if( fThePositionChangeTime > 0 )
		{
			if( fThePositionChangeTime <= 4 )
			{
				ThisTransform.position = new Vector2( ThisTransform.position.x + fAddPositionX, ThisTransform.position.y + fAddPositionY );
				ThisTransform.Rotate( new Vector3( ThisTransform.rotation.x, ThisTransform.rotation.y, ThisTransform.rotation.z + fAddRotationZ ) );
			}

			fThePositionChangeTime--;
		}

		// Impale
		if( fDeathImpalePositionChangeTime > 0 )
		{
			// Runs on unscaled time from 3. Until 2 the body rises by fAddPositionY each frame;
			// from 2 to 1.5 it hangs. Below 1.5 it drops, held 2.6 units from the hero on the
			// iDeathSign side, until y falls below 1. Then the impale sounds, bounce animation and
			// blood play once and the timer ends.
			if( fDeathImpalePositionChangeTime >= 2 )
			{
				ThisTransform.position = new Vector2( ThisTransform.position.x + fAddPositionX, ThisTransform.position.y + fAddPositionY );
			}
			else if( fDeathImpalePositionChangeTime < 1.5 )
			{
				if( ThisTransform.position.y >= 1.0f )
				{
					ThisTransform.position = new Vector2( m_Hero.ThisTransform.position.x + ( 2.60f * iDeathSign ), ThisTransform.position.y - fAddPositionY );
				}
				else
				{
					//FlyIn Text
					UIFlyIn.Instance.Fly_In_Streak( "Tips_FlyIn_IMPALED", 3f );

					SoundManager.Instance.SoundPlay( "impale", -1 );
					SoundManager.Instance.SoundPlay( "VoiceHit", -1 );
					SoundManager.Instance.SoundPlay( "Guts", -1 );

					fDeathImpalePositionChangeTime = 0;
					m_AniController.SetFatalityAnimation( eFatalityType.Impale_Bounce );

					iDeathSign = m_Hero.IsDirectionLeft ? -1 : 1;
					EffectManager.Instance.SetEffectBlood_Fatality( m_HitPosition, m_Hero.m_FatalityType, iDeathSign );
				}
			}

			fDeathImpalePositionChangeTime -= Time.unscaledDeltaTime;
		}

		// Fade on Frozen
		if( fDeathAlpha > 0 )
		{
			// Alpha follows the timer down to 0.3. The timer is then zeroed and the alpha stays
			// near 0.3.
			fDeathAlpha -= Time.unscaledDeltaTime;
			if( fDeathAlpha > 0.3f )
			{
				GetRenderer.color = new Color( GetRenderer.color.r, GetRenderer.color.g, GetRenderer.color.b, fDeathAlpha );
			}
			else
			{
				fDeathAlpha = 0;
			}
		}

		// Frozen bodies still present once the game is no longer started are shattered here.
		if( m_DeathType == eDeathType.Frozen && !GameManager.Instance.m_IsGameStart )
		{
			Frozen_destroy();
		}

		// push the dead boss away from the hero
		if( BossManager.IsActive && IsDeath && m_Hero.m_FatalityType != eFatalityType.Assault )
		{
			// Moves the dead boss at 3 units per second while it is within the guide size plus
			// one. This is skipped under the Assault fatality.
			int iSign = HeroDistance > 0 ? -1 : 1;
			if( Util.Abs( HeroDistance ) < GameManager.Instance.m_GuideSize + 1 )
				AddPosX( Time.deltaTime * 3f * iSign );
		}


		// validate Y
		if( ThisTransform.localPosition.y > 0f && !IsDeath )
		{
			// Living enemies are never left above the ground line; dead bodies are left to the
			// ragdoll.
			ThisTransform.localPosition = new Vector3( ThisTransform.localPosition.x, 0, ThisTransform.localPosition.z );
		}

		// Ribbon Move
		if( m_fRibbonWait > 0 )
		{
			m_fRibbonWait -= Time.unscaledDeltaTime;
			if( m_fRibbonWait <= 0 )
			{
				m_bRibbonMove = true;
			}
		}
		// Within 5 units of the hero, an active ribbon enemy is handed to the game manager once.
		// During the tutorial (state 0 or below), it instead holds and advances the tutorial.
		if( m_bRibbonActive )
		{
			// close to the hero
			if( Util.Abs( GameManager.Instance.m_Hero.Position.x - this.ThisTransform.position.x ) < 5f )
			{
				m_bRibbonActive = false;

				if( PlayerInfo.Instance.m_TutorialState > 0 )
				GameManager.Instance.CheckRibbonActive( this );
				else
				{
					m_bRibbonHold = true;
					TutorialUICustom.Instance.NextStep( );
				}
			}			
		}

		// fatality_osmega : DieMove
		if( m_bFatality_DieMove )
		{
			// For one unscaled second the body slides 0.0001 units per frame away from the hero.
			// Then the flag clears and the time resets to 1 for the next fatality.
			m_fFatality_DieMoveTime -= Time.unscaledDeltaTime;

			int iSign = this.Position.x > m_Hero.Position.x ? 1 : -1;
			float fSign = 0.0001f * iSign;

			// adjust Move & forward
			this.ThisTransform.localPosition = new Vector3( this.ThisTransform.localPosition.x + fSign, this.ThisTransform.localPosition.y, this.ThisTransform.localPosition.z );

			if( m_fFatality_DieMoveTime <= 0f )
			{
				m_bFatality_DieMove = false;
				m_fFatality_DieMoveTime = 1f;
			}
		}

		// The base update runs last, after this frame's move target and death motion are set.
		base.Update();
	}

	//

	void OnCollisionEnter2D( Collision2D col )
	{
		// A flying body that hits the ground after the ragdoll delay lies down through Fly_Die;
		// m_Life must be exactly 0.
		if( IsRigidbodyStart && m_Life == 0 && col.collider.tag == "ground" && m_DeathType == eDeathType.Fly )
		{
			StartCoroutine( Fly_Die() );
		}
	}

	void OnTriggerEnter2D( Collider2D col )
	{
		if( col != null )
		{
			// A frozen body is a trigger, so anything with a rigidbody moving at speed 5 or more
			// shatters it, except while a bonus is set up or running or TheOne is active.
			if( m_DeathType == eDeathType.Frozen )
			{
				if( col.rigidbody2D != null )
				{
					if( col.rigidbody2D.velocity.magnitude >= 5 && !BonusManager.IsSetup && !BonusManager.IsActive &&
							!SpecialAttackManager.Instance.IsTheOneActive )
						Frozen_destroy();
				}
			}
		}
	}
		

	//////////////////////////////////////////////////////////////////////
	// protected
	//////////////////////////////////////////////////////////////////////
	protected override void ProcessMove()
	{
		// hit move
		if( IsHit )
		{
			// While a reaction runs, HitMove's push replaces normal walking.
			HitMove();
		}
		else
		{
			base.ProcessMove();
		}
	}	

	//

	void HitMove()
	{
		// Dodges leave an afterimage on every move frame until the backflip window ends.
		if( m_bDrawGhost )
		{
			EffectManager.Instance.CreateGhost( GetRenderer );
		}

		if( !IsDeath )
		{
			// hit delay
			if( m_vForceMove.x == 0f )
			{
				// The timer only runs once the push is spent, so a hit first plays its push and
				// then holds for m_fHitTimerMax.
				m_fHitTimer -= Time.deltaTime;

				// When the timer expires, the reaction ends: slow dodge stops, the dodge type
				// resets and the style idle resumes.
				if( m_fHitTimer < 0 )
				{
					// stop slow dodge
					if( TimeScaleManager.Instance.IsSlowDodge )
						TimeScaleManager.Instance.StopSlowDodge();

					m_fHitTimer = 0;
					m_DodgeType = eDodgeType.Normal;
					m_AniController.SetStyleIdleAnimation( AttackStyle, true );
				}

				// A backflip moves 1 unit per 0.1 s against the facing direction during the first
				// 0.1 s of the timer, about 1 unit in total.
				if( m_DodgeType == eDodgeType.Backflip && m_fHitTimer > m_fHitTimerMax - 0.1f )
				{
					int iSign = IsDirectionLeft ? 1 : -1;
					float fMove = ( 1f * Time.deltaTime / 0.1f );

					Vector3 positionRuler = Position;
					positionRuler.x += fMove * iSign;
					Position = positionRuler;
				}
				else if( m_bDrawGhost )
				{
					m_bDrawGhost = false;
				}
			}
			// force move
			else
			{
				// set forceMove direction( use sign )
				int iSign = m_vForceMove.x >= 0 ? 1 : -1;

				// compute force
				float fForceFactor = Time.deltaTime / m_fForceTime;
				// Each frame removes fForceFactor (dt / m_fForceTime) of the remaining push and
				// moves by a scaled step. Example: a push of 0.15 over 0.25 s at dt 0.02 gives a
				// factor of 0.08, a step of (0.15 - 0.006) * 8.5 * 0.08 ≈ 0.098, and 0.138 of push
				// left.
				float fForce = ( m_vForceMove.x - ( m_vForceMove.x * fForceFactor * 0.5f ) ) * ( ( m_vForceMove.x / 0.02f ) + 1 ) * fForceFactor;

				Vector3 tempForce = Position;
				// Once the remaining push is 0.1 or less in size, or smaller than one step, it is
				// applied whole and cleared, which lets the hit timer start. In the example above
				// this happens on the sixth frame, at about 0.099.
				if( ( m_vForceMove.x * iSign ) <= 0.1f || ( m_vForceMove.x * iSign ) < ( m_vForceMove.x * fForceFactor * iSign ) )
				{
					tempForce.x += m_vForceMove.x;

					// init force
					m_vForceMove.x = 0f;
				}
				else
				{
					tempForce.x += fForce * iSign;
					m_vForceMove.x -= m_vForceMove.x * fForceFactor;
				}

				Position = tempForce;
			}
		}
	}

	//

	protected override float Move()
	{		
		float fMove = 0f;
		// Nothing moves while the hero is taking a hit or has no life left.
		if( m_Hero.m_Action != eAction.Get_Hit && m_Hero.Life > 0 )
		{
			bool bForeverMove = m_fMoveForeverTime > 0f ? true : false;
			// Forever-move and the active brawler close in directly instead of using the base
			// move. Forever-move also ends early when the hero attacks.
			if( bForeverMove || ( BrawlController.IsBrawling && BrawlController.Instance.Brawler == this ) )
			{
				if( bForeverMove )
				{
					m_fMoveForeverTime -= Time.unscaledDeltaTime;

					// check hero attack
					if( m_Hero.m_Action == eAction.Attack )
					{
						m_fMoveForeverTime = 0;
					}
				}

				int direction = IsDirectionLeft ? -1 : 1;
				// The step is the smaller of speed * dt and five times the gap beyond 0.64 per
				// second, so the enemy eases into a 0.64 gap. Example: a gap of 2.64 at dt 0.02
				// allows 0.2, capped to 0.06 by a speed of 3; a gap of 0.74 allows only 0.01.
				fMove = Time.deltaTime * m_fSpeed;
				float xDistance = HeroDistance * direction;
				xDistance = ( xDistance - 0.64f ) * Time.deltaTime * 5;
				fMove = xDistance < fMove ? xDistance : fMove;
				fMove *= direction;
				AddPosX( fMove );
			}
			else
			{
				fMove = base.Move();
			}
		}

		return fMove;
	}

	//

	protected override bool MoveEnd()
	{
		// Runs only while a move target is set. m_vTagetPos equal to Vector3.one means "no target"
		// and is set below once the enemy arrives.
		if( !IsDeath && m_fSpeed > 0 && m_vTagetPos != Vector3.one && !GameManager.Instance.IsEnemyRunaway )
		{
			// fValid distance
			float fValid = m_ThrowerState == eThrowerState.IsThrower ? 5f : 0.64f;

			// valid
			float fRange = ( m_Hero.Position.x - Position.x );
			// On arrival the enemy is snapped to exactly fValid from the hero on its own side: 5
			// units for throwers, so they throw from range, and 0.64 otherwise.
			int iSign = fRange > 0 ? -1 : 1;
			if( Util.Abs( fRange ) < fValid )
			{
				// hero effect
				Vector3 destination = m_Hero.Position;
				destination.x += fValid * iSign;
				SetPosition( destination, m_Direction );

				m_fSpeed = 0;
				m_vTagetPos = Vector3.one;

				// Throw the weapon at the hero
				if( m_ThrowerState == eThrowerState.IsThrower )
				{
					// Starts the throw. ThrowAndRun lets the enemy run after the animation, and
					// HasThrown stops any further attack.
					m_AniController.SetThrowAnimation( m_CurWeapon.WeaponType );
					StartCoroutine( ThrowAndRun() );

					m_CurWeapon.SetThrowAttack( Weapon.eAttackType.AttackHero );
					ThrowingWeapon();

					m_ThrowerState = eThrowerState.HasThrown;

				}
				// FireAngel
				else if( IsAngel )
				{
					// An angel that reaches the hero explodes. Reward, kill count and skill charge
					// are granted, and it leaves the pool without going through Death.
					Vector3 position = Position;
					position.y = 0.6f;
					EffectManager.Instance.CreateEffect( "Effect_BuffExplosion", position );

					// hit
					GameManager.Instance.SetAngelReward();
					m_Life = 0;

					StreamManager.Instance.RemoveUnit( this );
					CharacterPool.Destroy( ThisObject, 0 );

					GameManager.Instance.AddKillCount();

					SkillManager.Instance.AddActiveCount();
					if( TutorialUICustom.Instance.m_InGameActive && Config.Instance.wave == 0 && GameMode.IsHard )
						TutorialUICustom.Instance.AngelStep( );
				}
				else if( m_Hero.m_Action == eAction.Attack )
				{
					// During a hero attack from the opposite facing, this enemy becomes the hero's
					// target instead of attacking.
					if( m_Hero.Direction != this.Direction )
					{
						m_Hero.CurTarget = this;
					}
				}
				else if( !HasThrown )
				{
					// Otherwise the enemy attacks, unless it has already thrown.
					SetAttack( m_Hero );
					Attack();
				}

				return true;
			}
		}

		return false;
	}

	//

	IEnumerator ThrowAndRun()
	{
		// Wait for throw animation
		yield return new WaitForSeconds( 0.3f );

		// can move
		m_bThrownMove = true;

		// Switches to the run animation only if the enemy is still alive after the 0.3 s wait.
		if( !IsDeath )
		{
			m_AniController.SetIdleAnimation( eIdleType.Run );
		}
	}

	//

	public override bool GetHit( Unit c )
	{
		// angel logic
		if( IsAngel && c != m_Hero )
		{
			// Angels take damage only from the hero; any other hit leaves them at one life and
			// reports no hit.
			m_Life = 1;
			return false;
		}

		// clear dodge
		ClearDodge();

		if( m_Life > 0 )
		{
			// hero combo slow.
			m_Hero.ComboSlow();

			Character pcCharacter = c as Character;

			// healer logic
			if( IsHealer )
			{
				// A healer heals the hero once and then turns Normal, so later hits do not heal
				// again.
				m_Hero.Heal( m_healAmount * PlayerInfo.Instance.m_Stat.m_fHealFactor + PlayerInfo.Instance.m_Stat.m_fMystiqueHeal, true );

				// disabled
				EnemyType = eEnemyType.Normal;
			}

			// fWeakend
			if( IsWeaken )
			{
				// A weakened enemy dies to any hit.
				m_Life = 0;
			}
			else
			{
				if( IsBrawler && !BrawlController.IsBrawling && !c.IsWeapon )
				{
					// The first unarmed hit on a brawler starts the brawl and plays a hit reaction
					// without costing life.
					BrawlController.Instance.StartBrawl( this );
					ProcessCommand( 'H', pcCharacter );
				}
				else
				{
					float fDamage = 1;
					// Weapon hits kill outright; any other hit costs one life.
					if( c.IsWeapon )
					{
						// one hit kill
						m_Life = 0;
					}
					else
					{
						m_Life -= fDamage;
					}

					if( BrawlController.Instance.IsValidBrawler( this ) )
					{
						BrawlController.Instance.Hit( c );
					}

					if( m_Life > 0 )
					{
						// using brawl count
						int iCommand = (int)( BrawlController.IsBrawling ? m_Life : m_Life - fDamage );
						// Index for the life left. Outside a brawl it is m_Life - 1, because a
						// Colour enemy's list is one shorter than its life. In a brawl it is
						// m_Life, so a brawler with 4 lives reads index 3 after its first damaging
						// hit.
						ProcessCommand( m_Command[iCommand], pcCharacter );

						if( TutorialUICustom.Instance.m_InGameActive && !IsBrawler )
							TutorialUICustom.Instance.NextStep();

						if( GameMode.m_Mode == GameMode.eMode.BossRound_Raid )
						{
							SoundManager.Instance.SoundPlay( "knife_finish", -1 );
						}
					}
				}
			}
		}

		// The base class finishes the hit after the reaction has been chosen.
		return base.GetHit( c );
	}

	//

	protected override void Death( Unit c )
	{
		// Interpolation is turned on for the ragdoll used by the physics-driven deaths.
		m_EnemyRigidbody.interpolation = RigidbodyInterpolation2D.Interpolate;

		Character pcCharacter = c as Character;
		SkillUnit pcSkill = c as SkillUnit;
		Weapon pcWeapon = c as Weapon;

		// Stops walking and any leftover reaction push.
		m_fSpeed = 0f;

		m_vForceMove = Vector3.zero;

		// save
		MissionManager.Instance.CheckInGameMission( MissionManager.eMissionType2.Enemy, this );
		if( pcCharacter != null && pcCharacter.HasWeapon )
			MissionManager.Instance.CheckInGameMission( MissionManager.eMissionType2.Weapon_Kill, pcCharacter.CurWeapon );

		// free brawl
		if( BrawlController.Instance.IsValidBrawler( this ) )
		{
			// Ends the brawl if this enemy was the brawler.
			BrawlController.Instance.EndBrawl( c );
		}

		// new Boss : Boss Rise
		if( pcSkill == null &&
				BossManager.IsActive &&
				m_iBossLife > 0 &&
				GameMode.m_Mode == GameMode.eMode.BossRound )
		{
			m_iBossLife--;

			// death
			if( m_iBossLife == 0 || Random.Range( 0, 6 ) == 6 )
			{
				// Last knockdown: the death animation and ragdoll play, then the boss gets up
				// through BossRise. For a Fly death it gets up through Fly_Die after landing.
				SetDeathNum( pcCharacter );

				m_AniController.SetDeathAnimation( m_iDeathNum );
				Rigidbody_effect( pcCharacter, m_iDeathNum );

				if( m_DeathType != eDeathType.Fly )
					StartCoroutine( BossRise() );
				else
				{
					m_bFlyRise = true;
				}
			}
			else
			{
				// With knockdowns left, the boss re-inits at once with full life and reacts with a
				// random block, hit or attack.
				Init( Position, EnemyType, m_fullLife, StreamManager.Instance.m_fReactionFactor, false );

				int iRandom = Random.Range( 0, 3 );
				char c_Process = '0';
				if( iRandom == 0 )
				{
					c_Process = 'B';
				}
				else if( iRandom == 1 )
				{
					c_Process = 'H';
				}
				else if( iRandom == 2 )
				{
					c_Process = 'A';
				}
				ProcessCommand( c_Process, pcCharacter );
			}
		}
		// new details
		else if( IsAngel )
		{
			// Killing an angel shocks the hero for one second.
			m_Hero.SetShockTime( 1f );

			Vector3 position = Position;
			position.y = 0.6f;
			EffectManager.Instance.CreateEffect( "Effect_DeBuffExplosion", position );

			m_AniController.PlayAnimation( "DeathNpc" );

			// ok
			StartCoroutine(Die( 1f ));
		}
		// deathType others
		else
		{
			// Rewards are granted before the branches below. The Assault and last-brawler branches
			// return early and skip the kill count.
			AddRewardScore( c );
			AddRewardMoney();
			AddRewardExp();

			if( GameMode.m_Mode == GameMode.eMode.BossRound_Raid && this.EnemyType == eEnemyType.Colour )
			{
				StreamManager.Instance.m_Boss_Raid.IsActiveColour = false;
			}

			// Assault Events
			// Assault detection
			if( BossManager.IsActive && RewardManager.Instance.NoHit && GameMode.m_Mode != GameMode.eMode.BossRound_Raid )
			{
				// A boss round kill without the hero being hit starts the hero's assault and a
				// fatality on this enemy.
				GameManager.Instance.m_Hero.StartAssault( this );
				Death_Fatality( pcCharacter );

				return;
			}
			else if( (EnemyType == eEnemyType.Brawler) &&
					m_Hero.m_FatalityType == eFatalityType.Assault &&
					StreamManager.Instance.EnemyMax - GameManager.Instance.KillCount == 1 )
			{
				// The last brawler killed during an Assault fatality only drops its hat here,
				// marked by m_bLastAssault.
				m_bLastAssault = true;
				DropHat( pcCharacter );

				return;
			}
			// done
			else if( GameMode.m_Mode != GameMode.eMode.SmashRound )
			{
				// Smash rounds do not add to the kill count here.
				GameManager.Instance.AddKillCount();
			}

			// score boss raid
			if( GameMode.m_Mode == GameMode.eMode.BossRound_Raid )
			{
				m_Boss_Cannon_Weapon.m_Chain.SetActive( false );

				StreamManager.Instance.m_Boss_Raid.GetHit( );
			}

			AchieveManager.AddKillCount( this );

			// rework
			if( !BonusManager.IsSetup && !BonusManager.IsActive && !SpecialAttackManager.Instance.IsTheOneActive && !SpecialAttackManager.Instance.IsSmashActive && pcSkill == null && ( !this.IsSkillDeath ) )
			{
				// Skill charge is added only for ordinary kills: no bonus, TheOne or smash special
				// running, not killed by a skill unit, and not a skill death.
				SkillManager.Instance.AddActiveCount();
			}

			// add update
			if( pcSkill != null )
			{
				// Skill kills pick their own death: freeze for Freezing, a split with a blood
				// burst for Guillotine, and a fly death for any other skill.
				if( pcSkill.m_Type == SkillUnit.eSuperType.Freezing )
				{
					FreezDeath();
				}
				else if( pcSkill.m_Type == SkillUnit.eSuperType.Guillotine )
				{
					Death_Fly_SwordDeath( m_Hero );

					Vector3 thePosition = this.Position;
					thePosition.y += 1;
					EffectManager.Instance.CreateEffect( "Effect_BloodExplosion", thePosition, Quaternion.Euler( 0f, Random.Range( 0f, 180f ), 0f ) );
				}
				else
				{
					DeepImpactDeath();
				}

				// extra
				if( pcSkill.m_Type == SkillUnit.eSuperType.Avatar )
				{
					// Avatar also moves the fire explosion from the skill object to this enemy's
					// position.
					EffectManager.Instance.ClearEffectFireExplosion( c.gameObject );
					EffectManager.Instance.SetEffectFireExplosion( Position );
				}
			}
			// regular
			else
			{
				// add effect for enemy type of each
				if( m_DeathType != eDeathType.Fatality )
				{
					// hit effect
					if( m_DeathType != eDeathType.Frozen )
						if( GameMode.m_Mode != GameMode.eMode.BossRound_Raid )
						EffectManager.Instance.HitEffect( m_HitPosition, "Enemy", m_HandPosition, pcWeapon, m_Hero.IsDirectionLeft, EnemyType, BaseColor );

					if( m_DeathType == eDeathType.DelayStrike )
						EffectManager.Instance.SetEffectDelayStrikeWave( m_HitPosition );
				}

				// clear shock effect
				ClearShockEffect();

				// Weapons and the hat drop before the death branch is chosen.
				DropWeapon( pcCharacter );

				// hat
				DropHat( pcCharacter );

				// affix : manclub
				if( ManClub )
				{
					// Man-club enemies skip the death animation and leave the stream and pool at
					// once.
					StreamManager.Instance.RemoveUnit( this );
					CharacterPool.Destroy( ThisObject, 0 );
				}
				else
				{
					// Melee kills choose fatality, XY, bonus split or the standard death, in that
					// priority; weapon kills use the ranged death routine.
					if( pcWeapon == null )
					{
						if( m_Hero.m_IsFatalityActive )
						{
							Death_Fatality( pcCharacter );
						}
						else if( m_Hero.m_IsXYActive )
						{
							Death_XY();
						}
						else if( BonusManager.IsActive )
						{
							Death_BonusMode( pcCharacter );
						}
						else
						{
							SetDeathAction( pcCharacter );
						}
					}
					else
					{
						SetDeathRangeAction( pcWeapon, pcCharacter );
					}

					// sound
					SetDeathSound( pcCharacter );

					// active : power hit
					CheckHeroPowerHitActive();
				}

				// active : tha one
				if( SpecialAttackManager.Instance.IsTheOneActive )
				{
					// Under TheOne, each kill lets the special attack check whether it has
					// finished.
					SpecialAttackManager.Instance.CheckTheOneEnd();
				}
			}
		}

		// tutorial
		if( TutorialUICustom.Instance.m_InGameActive && !GameMode.IsSuvival && Config.Instance.wave == 0 )
		{
			// In the first wave outside survival, each death advances the tutorial (the angel step
			// in hard mode) and clears the ribbon hold.
			if( !GameMode.IsHard )
				TutorialUICustom.Instance.NextStep();
			else
				TutorialUICustom.Instance.AngelStep( );
			m_bRibbonHold = false;
		}
	}

	//

	public void SetDeathSound( Character Attacker )
	{
		// Brawlers get the finish sound and a scream. Raid rounds use the chain hit sound; other
		// enemies use the attacker's hit sound.
		if( IsBrawler )
		{
			PlayFinishSound( Attacker );
			SoundManager.Instance.SoundPlay( "VoiceScream", -1 );
		}
		else
		{
			if( GameMode.m_Mode == GameMode.eMode.BossRound_Raid )
			{
				SoundManager.Instance.SoundPlay( "Boss_Tank_Chain_Hit", -1 );
			}
			else
				PlayHitSound( Attacker );
		}
	}

	//

	public void CheckHeroPowerHitActive()
	{
		// Shake Camera
		float fTime = 0;
		float fPower = 0;
		if( m_Hero.m_IsPowerHitActive )
		{
			// Power hits shake the camera for 0.17 s with a strength of 0.05 on both axes.
			fTime = 0.17f;
			fPower = 0.05f;
			TimeScaleManager.Instance.SetShake( fTime, new Vector2( fPower, fPower ) );
		}
	}

	public override void ThrowingWeapon()
	{
		base.ThrowingWeapon();

		if( m_CurWeapon != null )
		{
			// The weapon flies the way the enemy faces at stream speed + 1. The enemy is then
			// unarmed and returns to its original style.
			m_CurWeapon.Throw( Direction, StreamManager.Instance.Speed + 1f );
			m_CurWeapon = null;
			m_Style = m_OrignStyle;
		}
	}

	//

	public void SetDeathRangeSound( eDeathType DeathType )
	{
		// Only the listed death types play sounds; any other type plays nothing here.
		switch( DeathType )
		{
			case eDeathType.ArrowDeath:
				SoundManager.Instance.SoundPlay( "arrow", -1 );
				SoundManager.Instance.SoundPlay( "VoiceHit", -1 );
				SoundManager.Instance.SoundPlay( "Guts", -1 );
				break;
			case eDeathType.BombDeath:
				SoundManager.Instance.SoundPlay( "bomb", -1 );
				SoundManager.Instance.SoundPlay( "Finish", -1 );
				break;
			case eDeathType.DaggerDeath:
				SoundManager.Instance.SoundPlay( "knife_finish", -1 );
				SoundManager.Instance.SoundPlay( "Finish", -1 );
				SoundManager.Instance.SoundPlay( "Guts", -1 );
				break;
			case eDeathType.Pin:
				SoundManager.Instance.SoundPlay( "Guts", -1 );
				break;
			case eDeathType.Headless:
				SoundManager.Instance.SoundPlay( "Guts", -1 );
				break;
		}
	}

	//

	public void SetDeathRangeAction( Weapon weapon, Character Attacker )
	{
		// Animation name prefix; ranged kills append a weapon suffix below.
		string ani = "Death_Range_";
		if( weapon.IsBall )
		{
			// Ball kills play one of four standard death animations and raise the ball streak
			// shown in the fly-in.
			m_iDeathNum = Random.Range( 0, 4 );
			m_AniController.SetDeathAnimation( m_iDeathNum );
			SoundManager.Instance.SoundPlay( "ball", -1 );
			SoundManager.Instance.SoundPlay( "Finish", -1 );
			EffectManager.Instance.CreateEffect( "Effect_Ball_Hit", weapon.Position );

			UIFlyIn.Instance.m_iBall_Count++;
			UIFlyIn.Instance.Fly_In_Streak( "Tips_FlyIn_BALL_OF_DEATH", 3f, UIFlyIn.Instance.m_iBall_Count.ToString() );
		}
		else if( weapon.m_bNormalThrowing )
		{
			// Normal throws default to Bounce; a club replaces that with Headless and the head-pop
			// animation.
			SetDeathType( eDeathType.Bounce );

			if( weapon.WeaponType == Weapon.eWeaponType.Club )
			{
				SetDeathType( eDeathType.Headless );
				ani = "Death_HeadPopOff";

				m_AniController.PlayAnimation( ani );
				SoundManager.Instance.SoundPlay( "break", -1 );
				SoundManager.Instance.SoundPlay( "Guts", -1 );
			}
			else if( weapon.WeaponType == Weapon.eWeaponType.Axe )
			{
				// An axe plays its sound according to whether the weapon itself is dead. When it
				// is, time slows if allowed, the camera shakes, and the axe stays in the body at
				// 90 degrees.
				weapon.PlayNormalSound( weapon.IsDeath );
				if( weapon.IsDeath )
				{
					SoundManager.Instance.SoundPlay( "Guts", -1 );
					if( GameManager.Instance.CheckSlowOK( ) )
					{
						TimeScaleManager.Instance.TimeSlow( 0.5f );
					}

					TimeScaleManager.Instance.SetShake( 0.17f, new Vector2( 0.005f, 0 ) );

					AddThrowDeathWeapon( weapon, 90 );
				}
				else
				{
					SoundManager.Instance.SoundPlay( "Finish", -1 );
				}

				m_iDeathNum = Random.Range( 0, 4 );
				m_AniController.SetDeathAnimation( m_iDeathNum );
			}
			else if( weapon.WeaponType == Weapon.eWeaponType.Sword )
			{
				weapon.PlayNormalSound( true );
				// A thrown sword splits an unarmed enemy; an armed one plays a standard death
				// animation.
				if( !HasWeapon )
				{
					Death_Fly_SwordDeath( Attacker );
				}
				else
				{
					m_iDeathNum = Random.Range( 0, 4 );
					m_AniController.SetDeathAnimation( m_iDeathNum );
				}
			}
			else
			{
				weapon.PlayNormalSound( true );
				m_iDeathNum = Random.Range( 0, 4 );
				m_AniController.SetDeathAnimation( m_iDeathNum );
			}
		}
		else
		{
			// range streak
			UIFlyIn.Instance.m_iRange_Streak++;
			// Bomb, bow and dagger kills raise the range streak shown in the fly-in.
			UIFlyIn.Instance.Fly_In_Streak( "Tips_FlyIn_RANGE_STREAK", 3f, UIFlyIn.Instance.m_iRange_Streak.ToString() );

			float fDeathAngle = 0f;
			if( weapon.WeaponType == Weapon.eWeaponType.Bomb )
			{
				SetDeathType( eDeathType.BombDeath );
				CurColor = Color.black;
				ani += "Bomb";
			}
			else if( weapon.WeaponType == Weapon.eWeaponType.Bow )
			{
				SetDeathType( eDeathType.ArrowDeath );
				ani += "Arrow";
				fDeathAngle = 90f;
			}
			else if( weapon.WeaponType == Weapon.eWeaponType.Dagger )
			{
				SetDeathType( eDeathType.DaggerDeath );
				// The dagger appends one of four numbered suffixes (Range 1 to 4).
				ani += "Dager" + Random.Range( 1, 5 ).ToString();
				fDeathAngle = 0f;
			}

			// change ani
			m_AniController.PlayAnimation( ani );
			// The weapon stays on the body at fDeathAngle and is drawn behind it at sorting order
			// -2.
			AddThrowDeathWeapon( weapon, fDeathAngle );
			// A Pin death nudges the stuck weapon 0.1 units toward the facing side.
			if( m_DeathType == eDeathType.Pin )
			{
				float fWidth = IsDirectionLeft ? -0.1f : 0.1f;
				weapon.ThisTransform.position = new Vector3( weapon.ThisTransform.position.x + fWidth, weapon.ThisTransform.position.y, weapon.ThisTransform.position.z );
			}
			weapon.GetRenderer.sortingOrder = -2;
		}

		//throw
		if( m_DeathType != eDeathType.Split )
		{
			// Pin deaths start no Die here; DeathPin starts it later. Split deaths already started
			// theirs in Death_Fly_SwordDeath.
			if( m_DeathType != eDeathType.Pin )
			{
				StartCoroutine( Die( 3f ) );
			}

			//deathanimation + die effect
			if( m_DeathType != eDeathType.Pin && !weapon.m_bNormalThrowing )
			{
				// Ranged kills that are not normal throws push the body with a force of 200 in the
				// direction the hero faces.
				m_EnemyRigidbody.isKinematic = false;
				iDeathSign = m_Hero.IsDirectionLeft ? -1 : 1;
				m_AttackForce = new Vector3( 200 * iDeathSign, 0, 0 );
				m_EnemyRigidbody.AddForce( m_AttackForce );
			}
		}

		//sounds
		SetDeathRangeSound( m_DeathType );

		//#guard : when kill half guided enemy
		if( GameManager.Instance.CheckInGuide( this ) && GameManager.Instance.GetEnemyCountClosedHero() == 0 )
		{
			// Killing an enemy inside the guide when none are left close to the hero slows time to
			// 0.5.
			TimeScaleManager.Instance.TimeSlow( 0.5f );
		}
	}

	//

	public void DeathPin()
	{
		// Completes a Pin death with the pinned animation and a 2 s Die.
		m_AniController.PlayAnimation( "Death_Range_PinDie" );
		StartCoroutine( Die( 2f ) );
	}

	public void DeathBounce()
	{
		// Makes the body kinematic so the bounce animation plays in place.
		m_EnemyRigidbody.isKinematic = true;
		m_AniController.PlayAnimation( "Death_Bounce" );
	}

	//

	public void SetDeathAction( Character Attacker )
	{
		SetDeathNum( Attacker );
		DeathTypeCheck( Attacker );
	}

	//

	public void DeathTypeCheck( Character Attacker )
	{
		// NPC Death
		if(Attacker == null)
		{
			// Without an attacker, the body is simply left to Die after 3 s.
			StartCoroutine(Die(3f));
			return;
		}

		// The direction of the attacker's attack transform decides the death; a downward direction
		// allows a faceplant.
		m_AttackForce = Attacker.m_AttackPosition.right;

		// faceplant
		if(m_DeathType == eDeathType.Normal && m_AttackForce.y < 0 &&
				Util.CheckProbability(Config.Instance.probabilityDeathFaceplant))
		{
			SetDeathType(eDeathType.Faceplant);
			m_AniController.PlayAnimation("Death_Faceplant");
			StartCoroutine(Die(3f));
		}
		// flip
		else if(m_DeathType == eDeathType.Normal && m_Hero.IsStanceStyle &&
				!IsWeapon && !IsBrawler &&
				Util.CheckProbability(Config.Instance.probabilityDeathFlip))
		{
			SetDeathType(eDeathType.Flip);
			// A rightward (or zero) attack direction mirrors the body before the flip.
			if( m_AttackForce.x >= 0)
			{
				ThisTransform.localScale = new Vector3( -1f, 1f, 1f );
				ThisTransform.rotation = Quaternion.Euler( ThisTransform.rotation.x, 0f, ThisTransform.rotation.x );
			}
			m_AniController.PlayAnimation( "Death_Flip" + Random.Range( 0, 3 ).ToString() );
			StartCoroutine(Die(3f));

			// Flip frees the body's rotation so the force SetAttackForce applies at a height can
			// spin it.
			m_EnemyRigidbody.isKinematic = false;
			m_EnemyRigidbody.fixedAngle = false;

			SetAttackForce( Attacker, 0);
		}
		// splat
		else if(m_DeathType == eDeathType.Normal &&
				UIEffect.Instance.IsSplatPlaying() &&
				GameMode.m_Mode != GameMode.eMode.RetroFilmRound &&
				GameMode.m_Mode != GameMode.eMode.ThunderStormRound &&
				Util.CheckProbability(Config.Instance.probabilityDeathSplat) &&
				!BossManager.IsActive)
		{
			SplatDeathAction();
		}
		else
		{
			NormalDeathAction( Attacker );
		}
	}

	//

	public void NormalDeathAction(Character c)
	{
		// TheOne plays a random flip animation; otherwise the index from SetDeathNum is used.
		if(SpecialAttackManager.Instance.IsTheOneActive)
		{
			m_AniController.PlayAnimation( "Death_Flip" + Random.Range( 0, 3 ).ToString() );
		}
		else
		{
			m_AniController.SetDeathAnimation( m_iDeathNum );
		}
		// Starts the ragdoll, then Die with a 1 s wait.
		Rigidbody_effect(c, m_iDeathNum);

		StartCoroutine( Die( 1f ) );
	}

	//

	public void SplatDeathAction()
	{
		SetDeathType(eDeathType.Splat);
		SoundManager.Instance.SoundPlay("duck", -1);
		// Here iDeathSign holds the value handed to the splat effect (0 or 500 by the hero's
		// facing), not a sign. The enemy then leaves at once with no body.
		iDeathSign = m_Hero.IsDirectionLeft ? 0 : 500;
		UIEffect.Instance.Effect_Splat(iDeathSign, BaseColor);

		StreamManager.Instance.RemoveUnit(this);
		CharacterPool.Destroy(ThisObject, 0);
	}

	public void DropHat(Character c)
	{
		// The character argument is not read; only whether a hat is worn matters.
		if( IsHat )
		{
			DropHat();
		}
	}

	/// <summary>
	/// <para>Drop Weapon.</para>
	/// </summary>
	/// <param name="c">Character.</param>
	public override void DropWeapon( Character c )
	{
		// Bonus and TheOne kills drop nothing: no held weapon, no throw weapons and no ball.
		if( BonusManager.IsActive || SpecialAttackManager.Instance.IsTheOneActive )
			return;

		if( ManClub )
		{
			// A man-club enemy drops a new club created at its position, not the weapon it held.
			GameObject wpnObj = EffectPool.Instantiate( GameManager.Instance.m_WeaponObject, this.Position, Quaternion.identity );
			m_CurWeapon = wpnObj.GetComponent<Weapon>();
			m_CurWeapon.SetWeapon( Weapon.eWeaponType.Club, 3 );
		}

		// drop
		if( m_CurWeapon != null )
		{
			// unarmed check
			if( SkillManager.Instance.CheckOccupied( "Unarmed" ) )
			{
				// With the Unarmed skill the weapon is destroyed instead of being tossed up with a
				// random sideways force.
				m_CurWeapon.DestroyDrop();
			}
			else
			{
				m_CurWeapon.Drop( new Vector2( Random.Range( -200, 200 ), 300f ) );
			}
		}

		base.DropWeapon( c );

		// drop throw weapons
		if( c != null && !GameMode.IsThrowMode && SkillManager.Instance.m_bHavePickWeapon )
		{
			// When the killer can pick weapons, every stuck throw weapon passes to it. Each one
			// counts for achievements and missions, and the pick-up earns a score bonus. Otherwise
			// the weapons drop.
			if( m_ThrowWeapons.Count > 0 )
			{
				foreach( Weapon thw in m_ThrowWeapons )
				{
					//#sound
					thw.PlayThrowPickSound();

					// add
					c.AddThrowWeapon( thw );

					AchieveManager.AddPickWeaponCount( 1 );
					if( thw != null )
						MissionManager.Instance.CheckInGameMission( MissionManager.eMissionType2.Weapon_Equip, thw );
				}

				// clear
				m_ThrowWeapons.Clear();

				// #reward : score
				RewardManager.Instance.AddOriginScore( SkillManager.Instance.m_iPickWeaponPoint );
			}
		}
		else
		{
			DropThrowWeapon();
		}
				
		// find weapon - ball
		if( m_Ball != null )
		{
			// The ball drops on the facing side and the reference is released.
			m_Ball.Drop( IsDirectionLeft );
			m_Ball = null;
		}
	}

	public override void DropAllWeapon()
	{
		// The held weapon is destroyed rather than dropped.
		if( m_CurWeapon != null )
		{
			m_CurWeapon.DestroyDrop();
		}

		base.DropAllWeapon();
	}

	public void AssaultRigidbody_effect()
	{
		// Sets both assault flags so Die takes its assault branch. Then it shrinks and raises the
		// collider and kicks the body with (400, 200), sideways in the hero's facing direction, at
		// point (0, 1).
		m_bAssaultDeath = true;
		m_IsEnemyAssaultDeath = true;
		m_AniController.PlayAnimation("Fatality_Assault_Hit");
		StartCoroutine(Die(1f));

		m_CircleCollider.radius = 0.2f;
		m_CircleCollider.center = new Vector2( 0f, 0.9f );
		m_EnemyRigidbody.isKinematic = false;
		iDeathSign = GameManager.Instance.m_Hero.IsDirectionLeft ? -1 : 1;
		m_EnemyRigidbody.AddForceAtPosition( new Vector3( 400 * iDeathSign, 200f ), new Vector2( 0f, 1f ) );
	}

	public void SetAttackForce( Character Attacker, int iDeathSign)
	{
		// Builds the death push from the attacker's attack direction, or with no attacker a random
		// 150 to 300 toward the enemy's back plus 150 to 300 upward. The death type then scales
		// it, and the result is applied to the rigidbody.
		m_AttackForce = Vector3.zero;
		m_AttackPositionVector = Vector3.zero;

		float fForceMultiplier = 1.2f;

		if( Attacker != null )
		{
			m_AttackForce = Attacker.m_AttackPosition.right;
		}
		else
		{
			int iSign = IsDirectionLeft ? 1 : -1;
			m_AttackForce = new Vector3( Random.Range( 150f, 300f ) * iSign, Random.Range( 150f, 300f ), 0 );
		}

		//death : fly
		if( m_DeathType == eDeathType.Fly )
		{
			// Fly deaths free rotation and raise the collider center so the body can tumble.
			m_EnemyRigidbody.fixedAngle = false;
			m_CircleCollider.center = new Vector2( 0f, 0.8f );
		}

		//force + angle
		if( Attacker != null && m_DeathType == eDeathType.Fly && !SpecialAttackManager.Instance.IsTheOneActive )
		{
			if( GameMode.m_Mode == GameMode.eMode.BossRound || GameMode.m_Mode == GameMode.eMode.BossRound_Raid )
			{
				// Boss rounds scale x by 300 and normal rounds by 500; power hits use 700 along
				// the attack direction. A result with no upward part then gets a random 300 to 700
				// lift.
				m_AttackForce = new Vector3( m_AttackForce.x * 300, Random.Range( 200f, 400f ), 0 );
			}
			else
			{
				if( m_Hero.m_IsPowerHitActive )
				{
					m_AttackForce = Attacker.m_AttackPosition.right * 700;
				}
				else
				{
					m_AttackForce = new Vector3( m_AttackForce.x * 500, Random.Range( 300f, 700f ), 0 );

				}
			}

			//force fail
			if( m_AttackForce.y <= 0 )
			{
				m_AttackForce = new Vector3( m_AttackForce.x, Random.Range( 300f, 700f ), 0 );
			}
		}
		else if( m_DeathType == eDeathType.Faceplant )
		{
			// Faceplant uses only the iDeathSign argument: a push of 50 sideways with no lift.
			m_AttackForce = new Vector3( 50 * iDeathSign, 0, 0 );
		}
		else if( m_DeathType == eDeathType.Flip )
		{
			m_AttackForce = new Vector3( m_AttackForce.x * 300, 0, 0 );
		}
		else if( m_DeathType == eDeathType.Split )
		{
			m_AttackForce = new Vector3( m_AttackForce.x * 100, 0, 0 );
		}
		else if( SpecialAttackManager.Instance.IsTheOneActive )
		{
			// Under TheOne the push gains lift once the enemy count is at or below zero. Each kill
			// also queues the five-frame tumble in Update.
			if( SpecialAttackManager.Instance.m_iTheOneEnemies <= 0 )
				m_AttackForce = new Vector3( m_AttackForce.x * 300, 300, 0 );
			else
				m_AttackForce = new Vector3( m_AttackForce.x * 100, 0, 0 );

			fAddPositionX = 0.5f * iDeathSign;
			fAddPositionY = Random.Range( 0.5f, 0.7f );
			fAddRotationZ = Random.Range( 10f, 30f );
			fThePositionChangeTime = 5;
		}
		else if( Attacker != null )
		{
			// Default push: 150 to 300 times the attack direction, then doubled on x and
			// flattened.
			m_AttackForce = Attacker.m_AttackPosition.right * Random.Range( 150f, 300f );
			m_AttackForce = new Vector3( m_AttackForce.x * 2, 0, 0 );
		}
	
		// Weapon-style attackers with an AttackStyle value below 11 push 20% harder.
		if( Attacker != null && Attacker.IsWeaponStyle && (int)Attacker.AttackStyle < 11 )
		{
			m_AttackForce = m_AttackForce * fForceMultiplier;
		}

		// rigibody
		if( m_DeathType == eDeathType.Fly || m_DeathType == eDeathType.Flip || m_DeathType == eDeathType.Split )
		{
			if( m_DeathType == eDeathType.Fly )
			{
				float fHeight = 0.9f;	// person's height

				// Fly, Flip and Split apply the force at heights 0.9, 2 and 5 so it spins the
				// body. Other deaths push the body's center and set drag 1.
				m_AttackPositionVector = new Vector3( ThisTransform.position.x, fHeight, 0 );
			}
			else if( m_DeathType == eDeathType.Flip )
			{
				m_CircleCollider.radius = 0.8f;

				//force to split
				m_AttackPositionVector = new Vector3( ThisTransform.position.x, 2f, 0 );
			}
			else if( m_DeathType == eDeathType.Split )
			{
				// #bug : face goes backward.
				if(m_AttackForce.x >= 0)
				{
					ThisTransform.localScale = new Vector3(-1f, 1f, 1f);
					ThisTransform.rotation = Quaternion.Euler(ThisTransform.rotation.x, 0f, ThisTransform.rotation.x);
				}

				m_AttackPositionVector = new Vector3( ThisTransform.position.x, 5, 0 );
			}

			m_EnemyRigidbody.AddForceAtPosition( m_AttackForce, m_AttackPositionVector );
		}
		// other death Rigidbody
		else
		{
			m_AttackPositionVector = new Vector3(0, 0, 0);
			m_EnemyRigidbody.AddForce( m_AttackForce );
			SetRigidbodyDrag( false, 1 );
		}
	}

	//

	private void Rigidbody_effect(Character Attacker, int DeathNum)
	{
		// Starts the ragdoll: physics on, push sign from the hero's facing, force applied, a 0.2 s
		// wait before ground collisions count, then dust for a flat push.
		m_EnemyRigidbody.isKinematic = false;
		iDeathSign = m_Hero.IsDirectionLeft ? -1 : 1;
		SetAttackForce(Attacker, iDeathSign);
		m_RigidbodyDelayTime = 0.2f;
		SetDownsmoke();
	}

	public void SetDownsmoke()
	{
		// Dust appears only for a flat push (y exactly 0) of at least 150 to the right or 100 to
		// the left.
		if(m_AttackForce.x >= 150 || m_AttackForce.x <= -100)
		{
			if(m_AttackForce.y == 0)
			{
				EffectManager.Instance.SetEffect_Downsmoke(ThisTransform);
			}
		}
	}

	public void SetRigidbodyDrag(bool SetAction, int iDrag)
	{
		// With SetAction true, drag is set only under the same flat-push test as SetDownsmoke;
		// with false, it is always set.
		if(SetAction)
		{
			if(m_AttackForce.x >= 150 || m_AttackForce.x <= -100)
			{
				if(m_AttackForce.y == 0)
				{
					m_EnemyRigidbody.drag = iDrag;
				}
			}
		}
		else
		{
			if(!SetAction)
			{
				m_EnemyRigidbody.drag = iDrag;
			}
		}
	}

	//

	private void Dodge(Character c)
	{
		// back dodge
		m_vForceMove.x = IsDirectionLeft ? -0.26f : 0.26f;
		// Back dodge: a push of 0.26 over 0.15 s, signed by the facing before the turn. The enemy
		// then turns around and is placed 0.01 from the attacker, on the side given by its new
		// facing.
		m_fForceTime = 0.15f;

		Flip( IsDirectionLeft ? eDirection.Right : eDirection.Left, true );

		// position
		Vector3 position = c.Position;
		position.x += IsDirectionLeft ? -0.01f : 0.01f;
		Position = position;

		// The reaction timer holds the dodge for the full reaction time once the push is spent.
		m_fHitTimer = m_fHitTimerMax;

		// m_bDrawGhost
		if( GameMode.m_Mode != GameMode.eMode.BossRound_Raid )
		{
			m_bDrawGhost = true;
		}

		// dodge animation
		m_DodgeType = eDodgeType.Normal;
		// A roll of 0 (25%) gives a cartwheel or a backflip. A roll of 2 with a stance style gives
		// a flying kick or a sweep. Anything else stays Normal.
		int iDodgeTypeProbability = Random.Range( 0, 4 );
		if( iDodgeTypeProbability == 0 )
		{
			if( Random.Range( 0, 2 ) == 0 )
				m_DodgeType = eDodgeType.CartWheel;
			else
				m_DodgeType = eDodgeType.Backflip;
		}
		else if( iDodgeTypeProbability == 2 && IsStanceStyle )
		{
			if( Random.Range( 0, 2 ) == 0 )
				m_DodgeType = eDodgeType.FlyingKick;
			else
				m_DodgeType = eDodgeType.Sweep;
		}

		// fix vor affix raidboss
		if( GameMode.m_Mode == GameMode.eMode.BossRound_Raid )
		{
			m_DodgeType = eDodgeType.Normal;
		}

		// dodge
		if( m_DodgeType == eDodgeType.Normal )
		{
			// Normal dodges show a block animation with the dodge sound. Special dodges play their
			// own animation with the duck sound; a flying kick or sweep also sets the attacker's
			// block animation to 0 or 1.
			m_AniController.SetBlockAnimation( Character.m_AttackTable[c.AttackTotalIndex], Random.Range( 0, 6 ) );
			SoundManager.Instance.SoundPlay( "dodge", -1 );
		}
		else
		{
			m_AniController.SetDodgeAnimation( m_DodgeType );
			SoundManager.Instance.SoundPlay( "duck", -1 );

			if( m_DodgeType == eDodgeType.FlyingKick )
			{
				c.m_AniController.SetBlockAnimation( 0, Random.Range( 6, 8 ) );
			}
			else if( m_DodgeType == eDodgeType.Sweep )
			{
				c.m_AniController.SetBlockAnimation( 1, Random.Range( 6, 8 ) );
			}

		}

		// affix : power dodge
		if( !IsBrawler )
		{
			// dodge is slow.
			if( SlowDodge )
			{
				// Only the four special dodges use up SlowDodge.
				if( m_DodgeType == eDodgeType.CartWheel || m_DodgeType == eDodgeType.Backflip || m_DodgeType == eDodgeType.FlyingKick || m_DodgeType == eDodgeType.Sweep )
				{
					TimeScaleManager.Instance.SetSlowDodge();
					EffectManager.Instance.SetEffectDelayStrikeWave( m_Hero.ThisTransform );

					SoundManager.Instance.SoundPlay( "slow_dodge", -1 );
					SlowDodge = false;

					UIFlyIn.Instance.Fly_In_Streak( "Tips_FlyIn_POWER_DODGE", 3f );
				}
			}
		}
	}

	public void ClearDodge()
	{
		// Cancels any running reaction so a new hit starts from zero.
		m_fHitTimer = 0;
		m_vForceMove.x = 0f;
		m_fForceTime = 0f;
		m_bDrawGhost = false;
		m_DodgeType = eDodgeType.Normal;
	}

	//

	public IEnumerator Fly_Die()
	{
		// Lays the body on its side, rotated 90 or 270 by facing, at ground level and stops the
		// physics. After one second the collider turns off, and either a boss flagged for a fly
		// rise gets up or m_IsDie lets Update sink the body.
		float fSignZ = IsDirectionLeft ? 270 : 90;
		this.ThisTransform.rotation = Quaternion.Euler( 0f, 0f, fSignZ );
		this.ThisTransform.localPosition = new Vector2( this.ThisTransform.localPosition.x, 0f );

		m_AniController.SetDeathSubAnimation( 2 );

		// stop
		m_EnemyRigidbody.isKinematic = true;

		yield return new WaitForSeconds( 1f );

		// no collider
		m_CircleCollider.enabled = false;

		if( BossManager.IsActive && m_bFlyRise )
		{
			m_bFlyRise = false;

			StartCoroutine( BossRise() );
		}
		// dead
		else
			m_IsDie = true;
	}

	//

	public IEnumerator Die( float fDieWait)
	{
		// Frozen bodies never finish here; Frozen_destroy removes them.
		if( m_DeathType != eDeathType.Frozen )
		{
			if( m_DeathType != eDeathType.Fly &&
					m_DeathType != eDeathType.Flip &&
					m_DeathType != eDeathType.Split &&
					!m_IsEnemyAssaultDeath )
			{
				// Plain deaths wait fDieWait, then stop the physics.
				yield return new WaitForSeconds( fDieWait );
				m_EnemyRigidbody.isKinematic = true;
			}
			else if( m_DeathType == eDeathType.Flip )
			{
				// Flip: larger collider and drag, a second of tumbling, and the assault hit
				// animation. After another second the body is laid on its side at ground level and
				// stopped.
				m_CircleCollider.radius = 0.8f;
				SetRigidbodyDrag( true, 2 );
				yield return new WaitForSeconds( 1f );

				m_AniController.PlayAnimation( "Fatality_Assault_Hit" );

				yield return new WaitForSeconds( 1f );

				float fSign = iDeathSign == -1 ? 180 : 0;
				ThisTransform.localScale = new Vector3( 1f, 1f, 1f );
				ThisTransform.rotation = Quaternion.Euler( 0f, fSign, 90f );
				this.ThisTransform.localPosition = new Vector2( this.ThisTransform.localPosition.x, 0f );

				m_AniController.SetDeathSubAnimation( 2 );
				m_EnemyRigidbody.isKinematic = true;

				yield return new WaitForSeconds( 1f );
			}
			else if( m_DeathType == eDeathType.Fly )
			{
				// Fly waits half a second and plays the flying animation while the body is still
				// simulated. It never sets m_IsDie here; Fly_Die does that on landing.
				m_CircleCollider.radius = 0.3f;
				SetRigidbodyDrag( true, 2 );
				yield return new WaitForSeconds( 0.5f );

				// check fix
				if( !m_EnemyRigidbody.isKinematic )
				{
					m_AniController.PlayAnimation( "Fatality_Assault_Fly" );
				}
			}
			else if( m_bAssaultDeath && m_IsEnemyAssaultDeath )
			{
				// Assault death: after fDieWait the body is moved to the ground, rotated flat and
				// held for 2 s.
				yield return new WaitForSeconds( fDieWait );

				m_CircleCollider.center = new Vector2( 0.2f, 0.9f );
				ThisTransform.position = new Vector2( ThisTransform.position.x, 0 );
				float fSign = iDeathSign == -1 ? 0 : 180;
				ThisTransform.rotation = Quaternion.Euler( 0f, fSign, 90f );

				m_AniController.SetDeathSubAnimation( 2 );

				yield return new WaitForSeconds( 2f );

			}
			else if( m_DeathType == eDeathType.Split )
			{
				yield return new WaitForSeconds( 0.5f );
				m_EnemyRigidbody.isKinematic = true;
				ThisTransform.position = new Vector2( ThisTransform.position.x, 0 );
				float fSign = iDeathSign == -1 ? 0 : 180;
				ThisTransform.rotation = Quaternion.Euler( 0f, fSign, 0f );

				m_AniController.SetSplitAnimation( 4 );

				yield return new WaitForSeconds( 1f );
			}
			else
			{
				yield return new WaitForSeconds( 2f );
				m_EnemyRigidbody.isKinematic = true;
			}

			// Every type except Fly ends by disabling the collider and setting m_IsDie, which
			// starts the sink in Update.
			if( m_DeathType != eDeathType.Fly )
			{
				m_CircleCollider.enabled = false;
				m_IsDie = true;
			}
		}
	}

	public IEnumerator BossRise()
	{
		// Compares the remaining knockdown count with BossManager's life: below a third, the boss
		// spits, otherwise it kips up. The waits are given in 60ths of a second.
		m_eBossRiseType = m_iBossLife < BossManager.Instance.Life / 3 ? eBossRiseType.Spit : eBossRiseType.Kip;
		yield return new WaitForSeconds( 10f / 60f );

		ResetPhysical();

		if( m_eBossRiseType == eBossRiseType.Spit )
		{
			m_AniController.PlayAnimation( "Boss_Injured" );

			yield return new WaitForSeconds( 20f / 60f );

			SoundManager.Instance.SoundPlay( "spit", -1 );

			yield return new WaitForSeconds( 70f / 60f );
		}
		else if( m_eBossRiseType == eBossRiseType.Kip )
		{
			m_AniController.PlayAnimation( "Boss_Get_Up" );

			yield return new WaitForSeconds( 20f / 60f );

			SoundManager.Instance.SoundPlay( "Move", -1 );

			yield return new WaitForSeconds( 10f / 60f );
		}

		// init
		Init( Position, EnemyType, m_fullLife, StreamManager.Instance.m_fReactionFactor, false );

		// reinsert
		StreamManager.Instance.RemoveUnit( this );
		// Removing the boss and inserting it again puts the risen boss back into the stream's unit
		// list.
		StreamManager.Instance.InsertUnit( this );
	}

	//

	public bool CheckContainCommand( char command )
	{
		// Linear scan of the reaction list.
		for( int i = 0; i < m_Command.Length; i++ )
		{
			if( m_Command[i] == command )
				return true;
		}

		return false;
	}

	//

	private void ConvertCommandBHA()
	{
		for( int i = 0; i < m_Command.Length; i++ )
		{
			if( m_Command[i] == 'B' )
			{
				// Each 'B' becomes block, hit or attack with equal odds; 'D' entries stay dodges.
				int setting = Random.Range( 0, 3 );
				if( setting == 0 )
				{
					m_Command[i] = 'B';
				}
				else if( setting == 1 )
				{
					m_Command[i] = 'H';
				}
				else if( setting == 2 )
				{
					m_Command[i] = 'A';
				}
			}
		}
	}

	//

	private void ProcessCommand( char command, Character c )
	{
		// slow reaction
		if( IsColour && SkillManager.Instance.CheckOccupied( "SlowReaction" ) )
		{
			// With the SlowReaction skill, Colour enemies show a shock effect on every reaction.
			CreateShockEffect();
		}

		// hit
		if( command == 'H' )
		{
			// Hit: a push of 0.15 (0.2 while a boss is active) over 0.25 s toward the enemy's
			// back, then the full reaction timer.
			m_AniController.SetHitAnimation( Character.m_AttackTable[c.AttackTotalIndex], Random.Range( 0, 4 ) );

			float fForceValue = ( BossManager.IsActive ) ? 0.2f : 0.15f;
			m_vForceMove.x = IsDirectionLeft ? fForceValue : -fForceValue;		
			m_fForceTime = 0.25f;
			m_fHitTimer = m_fHitTimerMax;

			PlayHitSound( c );
		}
		// block
		else if( command == 'B' )
		{
			// Block rolls 0 to 7. Below 6 (75%), it succeeds with a push and a thud; otherwise it
			// fails with no push and a doubled timer.
			int iBlock = Random.Range( 0, 8 );

			m_AniController.SetBlockAnimation( Character.m_AttackTable[c.AttackTotalIndex], iBlock);

			// enemy guard success
			if( iBlock < 6 )
			{
				float fForceValue = ( BossManager.IsActive ) ? 0.2f : 0.15f;
				m_vForceMove.x = IsDirectionLeft ? fForceValue : -fForceValue;		
				m_fForceTime = 0.25f;
				m_fHitTimer = m_fHitTimerMax;

				PlayThudSound( c );
			}
			// guard failed
			else
			{
				m_fHitTimer = m_fHitTimerMax * 2;

				SoundManager.Instance.SoundPlay( "duck", -1 );
			}
		}
		// attack
		else if( command == 'A' )
		{
			// Counterattack: the enemy swings and the hero blocks. A hero block value below 6
			// gives a thud; otherwise the enemy's timer doubles.
			m_iAttack = Random.Range( 0, ATTACK_COUNT );
			m_AniController.SetAttackAnimation( m_Style, m_iAttack );
			m_Hero.SetBlock( this, false );

			float fForceValue = ( BossManager.IsActive ) ? 0.2f : 0.1f;
			m_vForceMove.x = IsDirectionLeft ? fForceValue : -fForceValue;		
			m_fForceTime = 0.25f;
			m_fHitTimer = m_fHitTimerMax;

			// fr
			if( m_Hero.GetBlock < 6 )
			{
				// effect
				PlayThudSound( c );
			}
			else
			{
				m_fHitTimer*= 2;
				SoundManager.Instance.SoundPlay( "duck", -1 );
			}

			EffectManager.Instance.SetEffectAttack( ThisObject.tag, m_AttackPosition, IsDirectionLeft );
		}
		// dodge
		else
		{
			// Any other command, 'D' included, dodges when there is an attacker.
			if( c != null )
			{
				Dodge( c );
			}
		}
	}

	//

	public void Death_BonusMode( Character Attacker)
	{
		// Bonus-mode kills always use the split death.
		Death_Fly_SwordDeath( Attacker );
	}

	//

	public void Death_Fly_SwordDeath( Character Attacker)
	{
		// Split: one of four variants is picked and used for both the effect and the animation.
		// Physics is freed, SetAttackForce pushes the body, and Die runs with a 1 s wait.
		SetDeathType( eDeathType.Split );

		int iSplit = Random.Range( 0, 4 );

		EffectManager.Instance.SetEffect_Split( Attacker, ThisTransform, iSplit, iDeathSign, BaseColor);

		m_AniController.SetSplitAnimation( iSplit );

		m_EnemyRigidbody.fixedAngle = false;
		m_EnemyRigidbody.isKinematic = false;

		SetAttackForce( Attacker, iDeathSign);
		StartCoroutine( Die( 1f ) );
	}

	//

	public void Death_XY()
	{
		// wait sound
		SoundManager.Instance.SoundPlay( "break" , -1);
		SoundManager.Instance.SoundPlay( "VoiceScream", -1 );
		
		if( m_DeathType == eDeathType.XY4 )
		{
			ThisTransform.position = new Vector3( ThisTransform.position.x + 0.1f, ThisTransform.position.y, ThisTransform.position.z );
		}

		EffectManager.Instance.SetEffectXY();

		GetRenderer.sortingOrder = 0;

		// set dead
		switch( m_Hero.m_XYType )
		{
			// Maps the hero's XY type to the matching death type; the animation index is that
			// type's offset from XY0.
			case Character.eXYType.XY0:
				this.SetDeathType( eDeathType.XY0 );
				break;
			case Character.eXYType.XY1:
				this.SetDeathType( eDeathType.XY1 );
				break;
			case Character.eXYType.XY2:
				this.SetDeathType( eDeathType.XY2 );
				break;
			case Character.eXYType.XY3:
				this.SetDeathType( eDeathType.XY3 );
				break;
			case Character.eXYType.XY4:
				this.SetDeathType( eDeathType.XY4 );
				break;
		}

		m_AniController.SetXYAnimation( (int)m_DeathType - (int)eDeathType.XY0, false );
		StartCoroutine( Die( 2f ) );
	}

	//

	public void Fatality_Sound( Character Attacker)
	{
		SoundManager.Instance.SoundPlay( "xray", -1 );

		// wait sound
		if( m_Hero.m_FatalityType == eFatalityType.Skull_Smash || m_Hero.m_FatalityType == eFatalityType.Rib_Crush)
		{
			PlayFinishSound( Attacker );
		}
		else if( m_Hero.m_FatalityType == eFatalityType.Eyeball || m_Hero.m_FatalityType == eFatalityType.Heart)
		{
			SoundManager.Instance.SoundPlay( "Guts", -1 );
			PlayFinishSound( Attacker );
		}
		else if( m_Hero.m_FatalityType == eFatalityType.FaceSlice )
		{
			SoundManager.Instance.SoundPlay( "jian_finish", -1 );
			SoundManager.Instance.SoundPlay( "Guts", -1 );
		}
		else if( m_Hero.m_FatalityType == eFatalityType.StaffImpale )
		{
			SoundManager.Instance.SoundPlay( "kon_finish", -1 );
			SoundManager.Instance.SoundPlay( "Guts", -1 );
		}
		else if( m_Hero.m_FatalityType == eFatalityType.ClubCrush )
		{
			SoundManager.Instance.SoundPlay( "chui_finish", -1 );
			SoundManager.Instance.SoundPlay( "Guts", -1 );
		}
	}

	public void Fatality_Layer()
	{
		// Some fatalities draw the body behind other sprites (-1) or in front (2). Skull and rib
		// crushes also reset the tint to white.
		switch( m_Hero.m_FatalityType )
		{
			case eFatalityType.Skull_Smash:
				GetRenderer.sortingOrder = -1;
				CurColor = Color.white;
				break;
			case eFatalityType.Rib_Crush:
				GetRenderer.sortingOrder = -1;
				CurColor = Color.white;
				break;
			case eFatalityType.ClubCrush:
				GetRenderer.sortingOrder = -1;
				break;
			case eFatalityType.Impale:
				GetRenderer.sortingOrder = 2;
				break;
		}
	}

	public void Fatality_DieMove()
	{
		// Only these four fatalities start the small drift handled in Update.
		switch( m_Hero.m_FatalityType )
		{
			case eFatalityType.Skull_Smash:
				m_bFatality_DieMove = true;
				break;
			case eFatalityType.Rib_Crush:
				m_bFatality_DieMove = true;
				break;
			case eFatalityType.Eyeball:
				m_bFatality_DieMove = true;
				break;
			case eFatalityType.Heart:
				m_bFatality_DieMove = true;
				break;
		}
	}

	public void Fatality_Animation()
	{
		// Sets Fatality first; some cases then replace it with their own death type, which
		// Fatality_Effect and Die read afterward.
		SetDeathType( eDeathType.Fatality );
		bool fatalityAnimation = true;

		switch( m_Hero.m_FatalityType )
		{
			case eFatalityType.Skull_Smash:
				SetDeathType( eDeathType.Fatality );
				EffectManager.Instance.SetEffectSkullSmash( ThisTransform );
				break;
			case eFatalityType.Rib_Crush:
				SetDeathType( eDeathType.Fatality );
				EffectManager.Instance.SetEffectRibCrush( ThisTransform );
				break;
			case eFatalityType.Eyeball:
				SetDeathType( eDeathType.Fatality );
				EffectManager.Instance.SetEffectEye( ThisTransform );
				break;
			case eFatalityType.Heart:
				GetRenderer.sortingOrder = 2;
				SetDeathType( eDeathType.Fatality );
				EffectManager.Instance.SetEffectHeart();
				AchieveManager.AddAchievementStep( AchieveManager.eType.Heart, 1, false );
				break;
			case eFatalityType.Assault:
				// Assault shows its UI and animation only when the enemy is already at zero life.
				if( m_Life == 0 )
				{
					UIFatality.Instance.SetAssaultUI( true );
				}
				else
				{
					fatalityAnimation = false;
				}
				break;
			case eFatalityType.FaceSlice:
				SetDeathType( eDeathType.FaceSlice );
				EffectManager.Instance.SetEffectFaceSlice( ThisTransform, BaseColor );
				break;
			case eFatalityType.StaffImpale:
				SetDeathType( eDeathType.StaffImpale );
				break;
			case eFatalityType.ClubCrush:
				SetDeathType( eDeathType.ClubCrush );
				break;
			case eFatalityType.Impale:
				SetDeathType( eDeathType.Impale );
				break;
			case eFatalityType.SpecialAttackSmash:
				fatalityAnimation = false;
				break;
		}

		// done
		if( fatalityAnimation )
		{
			m_AniController.SetFatalityAnimation( m_Hero.m_FatalityType );
		}
	}

	public void Fatality_Die()
	{
		// Die waits 2 s for most fatalities, 0 for ClubCrush and 5 s for Impale, so the lift and
		// drop in Update can finish. Assault and SpecialAttackSmash start no Die here.
		if( m_Hero.m_FatalityType != eFatalityType.Assault && m_Hero.m_FatalityType != eFatalityType.Impale &&
				m_Hero.m_FatalityType != eFatalityType.ClubCrush && m_Hero.m_FatalityType != eFatalityType.SpecialAttackSmash )
		{
			StartCoroutine( Die( 2f ) );
		}
		else if( m_Hero.m_FatalityType == eFatalityType.ClubCrush )
		{
			StartCoroutine( Die( 0f ) );
		}
		else if( m_Hero.m_FatalityType == eFatalityType.Impale )
		{
			StartCoroutine( Die( 5f ) );
		}
	}

	public void Fatality_Effect()
	{
		if( m_DeathType == eDeathType.Impale )
		{
			// Starts the impale lift in Update: 3 unscaled seconds, 0.2 up and 0.01 toward the
			// hero's facing per frame.
			iDeathSign = m_Hero.IsDirectionLeft ? -1 : 1;
			fDeathImpalePositionChangeTime = 3;
			fAddPositionX = 0.01f * iDeathSign;
			fAddPositionY = 0.2f;
		}
	}

	public void Death_Fatality( Character Attacker)
	{
		// The call order matters: Fatality_Animation must set the death type before
		// Fatality_Effect checks it for Impale.
		SetDeathType( eDeathType.Fatality );

		// process
		Fatality_Sound( Attacker );
		Fatality_Layer();
		Fatality_Animation();
		Fatality_Effect();
		Fatality_Die();
		Fatality_DieMove();
	}

	public void SetForeverMove( float fTime )
	{
		// Starts the timed approach used in Move. An enemy already closer than 0.96 along its
		// facing is pushed back to 0.96; for example, a gap of 0.5 gives fDistance -0.46 and a
		// move of 0.46 back.
		m_fMoveForeverTime = fTime;

		int iSign = IsDirectionLeft ? -1 : 1;
		float fDistance = ( HeroDistance * iSign ) - 0.96f;
		if( fDistance < 0 )
			AddPosX( fDistance * iSign );
	}

	public void SetDeathNum(Character Attacker)
	{
		bool bSpecialDeath = false;
		Character.eStyle iStyle = Character.eStyle.Tiger;
		int attackIndex = 0;

		if( Attacker != null )
		{
			iStyle = Attacker.AttackStyle;
			attackIndex = Attacker.AttackIndex;
			// Three animation variants per attack table entry: an entry of 1 gives 3, 4 or 5.
			m_iDeathNum = Character.m_AttackTable[attackIndex] * 3 + Random.Range( 0, 3 );
		}
		else
		{
			m_iDeathNum = Random.Range( 0, 6 );
		}

		// The listed style and attack-index pairs always lead to a Fly death.
		if( ( iStyle == Character.eStyle.Tiger && ( attackIndex == 4 || attackIndex == 8 ) ) ||
				( iStyle == Character.eStyle.Mantis && ( attackIndex == 1 || attackIndex == 8 || attackIndex == 11 ) ) ||
				( iStyle == Character.eStyle.Drunken && ( attackIndex == 4 || attackIndex == 6 || attackIndex == 9 ) ) ||
				( iStyle == Character.eStyle.Crane && ( attackIndex == 3 || attackIndex == 5 || attackIndex == 6 || attackIndex == 11 ) ) ||
				( iStyle == Character.eStyle.Eagle && ( attackIndex == 8 || attackIndex == 10 ) ) ||
				( iStyle == Character.eStyle.Staff && ( attackIndex == 2 || attackIndex == 3 ) ) ||
				( iStyle == Character.eStyle.Sword && ( attackIndex == 7 || attackIndex == 11 ) ) ||
				( iStyle == Character.eStyle.Club && ( attackIndex == 3 || attackIndex == 5 ) ) )
		{
			bSpecialDeath = true;
		}

		if( bSpecialDeath || SpecialAttackManager.Instance.IsTheOneActive || m_Hero.m_IsPowerHitActive ||
				m_DeathType == eDeathType.DelayStrike || Util.CheckProbability( Config.Instance.probabilityDeathFly ) )
		{
			// A Fly death also follows from TheOne, a power hit, DelayStrike or a configured
			// chance, and it always uses animation 6.
			SetDeathType( eDeathType.Fly );
			m_iDeathNum = 6;
		}
	}

	//

	public void SetWeaken( bool bActive, bool bWeaponClear = true, bool bIsBonus = false )
	{
		// Weakening an angel turns it into a Normal walker.
		if( IsAngel )
		{
			if( bActive )
			{
				EnemyType = eEnemyType.Normal;
				m_AniController.SetIdleAnimation( eIdleType.Walk );
			}
		}

		m_bWeaken = bActive;

		Color weaknessColour =  bIsBonus ? Color.black : Color.gray;
		// Healers keep their base color; others turn gray, or black in bonus.
		CurColor = bActive && !IsHealer ? weaknessColour : BaseColor;
		if( m_Hat != null )
		{
			m_Hat.CurColor = bActive && !IsHealer ? weaknessColour : m_Hat.BaseColor;
		}

		if( !IsDeath )
		{
			// clear weapon
			if( bWeaponClear )
			{
				if( m_CurWeapon != null )
				{
					// Weapons are hidden, not dropped, while the enemy is weakened, and are shown
					// again on release.
					m_CurWeapon.ThisObject.SetActive( !bActive );
				}

				foreach( Weapon weapon in m_ThrowWeapons )
				{
					weapon.ThisObject.SetActive( !bActive );
				}

				// reset style
				if( bActive )
				{
					SetStyle( m_OrignStyle );
					eIdleType idleAni = bIsBonus ? eIdleType.Stop : eIdleType.Walk;
					m_AniController.SetIdleAnimation( idleAni );
					// A weakened enemy loses its thrower role.
					m_ThrowerState = eThrowerState.None;			// not thrower
				}
				else if( m_CurWeapon != null )
				{
					// The armed style is Staff offset by the weapon type's enum value.
					SetStyle( (eStyle)( (int)eStyle.Staff + (int)m_CurWeapon.WeaponType ) );
					m_AniController.SetIdleAnimation( eIdleType.Walk );
				}
			}
		}
	}

	//

	public void SetDeathType( eDeathType DeathType )
	{
		m_DeathType = DeathType;
	}

	//

	public void FreezDeath()
	{
		// Stops animation, tints the body, starts the fade, and moves it to the Background sorting
		// layer and physics layer 11 as a trigger so OnTriggerEnter2D can shatter it. It leaves
		// the stream but stays in the scene until Frozen_destroy.
		m_AniController.SetActiveAnimation( false );
		m_DeathType = eDeathType.Frozen;
		GetRenderer.color = new Color( 0, 204 / 255f, 216 / 255f );
		fDeathAlpha = 1f;
		GetRenderer.sortingLayerName = "Background";
		GetRenderer.sortingOrder = 100;
		ThisObject.layer = 11;

		m_CircleCollider.isTrigger = true;

		DropAllWeapon();
		if( m_Hat != null )
			DropHat();

		SoundManager.Instance.SoundPlay( "ice_freeze", -1 );

		DropObjManager.Instance.SetFreezDeathList( this );
		StreamManager.Instance.RemoveUnit( this );
	}

	//

	public void DeepImpactDeath()
	{
		// Grants the impact gold skill's money, drops the hat and weapons, and forces a Fly death
		// with a random push because there is no attacker.
		if( SkillManager.Instance.m_iImpactGold > 0 )
		{
			RewardManager.Instance.AddRewardMoney( SkillManager.Instance.m_iImpactGold );
		}

		if( m_Hat != null )
			DropHat();

		DropAllWeapon();
		SetDeathNum( null );
		m_DeathType = eDeathType.Fly;
		NormalDeathAction( null );
		SetDeathSound( null );
	}

	//

	private void AddRewardScore( Unit c )
	{
		// origin score
		int iInitScore = GameInfo.GetScore( EnemyType.ToString(), GameMode.IsSuvival );

		// boss : init score
		if( BossManager.IsActive )
		{
			// Any enemy killed while a boss is active uses the Boss entry.
			iInitScore = GameInfo.GetScore( "Boss", GameMode.IsSuvival );
		}

		// #fix : the one
		if( SpecialAttackManager.Instance.IsTheOneActive )
		{
			// TheOne reports the base score to its own reward first.
			SpecialAttackManager.Instance.SpecialAttackReward( SpecialAttackManager.eType.TheOne, iInitScore );
		}
		
		// score
		RewardManager.Instance.AddOriginScore( iInitScore );
		UIHUD_RankScore.Instance.SetScore();
		
		// add
		SkillManager.Instance.CheckAndActive( Skill.eActiveType.BonusScore, null, Unit.eDirection.None );

		// add score factor
		Weapon pcWeapon = c as Weapon;
		Hero pcMan = c as Hero;
		if( pcWeapon != null )
		{
			// Bonus factors stack by killer. Ball kills add the ball factor; thrown weapons add
			// the weapon factor plus their throw factor. Hero kills add the armed factor (plus the
			// last-hit factor when IsGlory) or the fist factor, then power-hit, fatality and XY
			// extras.
			if( pcWeapon.IsBall )
			{
				RewardManager.Instance.AddBonusFactor( PlayerInfo.Instance.m_Stat.m_fBallUsePoint );
			}
			else
			{
				RewardManager.Instance.AddBonusFactor( PlayerInfo.Instance.m_Stat.m_fWeaponUsePoint );
				RewardManager.Instance.AddBonusFactor( pcWeapon.m_fNormalThrowPointFactor );
			}
		}
		else if( pcMan != null )
		{
			if( pcMan.CurWeapon != null )
			{
				float fPoint = PlayerInfo.Instance.m_Stat.m_fWeaponUsePoint;
				if( pcMan.IsGlory )
				{
					fPoint += SkillManager.Instance.m_fLastHitPointFactor;
				}

				RewardManager.Instance.AddBonusFactor( fPoint );
			}
			else
			{
				RewardManager.Instance.AddBonusFactor( PlayerInfo.Instance.m_Stat.m_fFistPoint );
			}

			// power hit score
			if( pcMan.m_IsPowerHitActive || this.m_DeathType == eDeathType.DelayStrike )
			{
				RewardManager.Instance.AddBonusFactor( SkillManager.Instance.m_fSmashPointFactor );

				if( pcMan.m_IsPowerHitActive )
				{
					UIFlyIn.Instance.Fly_In_Streak( "Tips_FlyIn_POWER_SMASH", 3f );
					RewardManager.Instance.AddBonusFactor( 0.30f );
				}
			}

			// Fatality
			if( pcMan.m_IsFatalityActive || pcMan.m_IsXYActive )
			{
				RewardManager.Instance.AddBonusFactor( SkillManager.Instance.m_fFatalityPointFactor );

				if( pcMan.m_IsXYActive )
				{
					UIFlyIn.Instance.Fly_In_Streak( "Tips_FlyIn_SNAP", 3f );
					RewardManager.Instance.AddBonusFactor( 0.25f );
				}
			}
		}

		if( IsNormal || IsWeaken )
		{
			// Normal or weakened kills add the grey factor. Brawler and thrower kills each add
			// 0.25 and show a fly-in.
			RewardManager.Instance.AddBonusFactor( PlayerInfo.Instance.m_Stat.m_fGreyPointFactor );
		}
		else if( IsBrawler )
		{
			RewardManager.Instance.AddBonusFactor( 0.25f );

			UIFlyIn.Instance.Fly_In_Streak( "Tips_FlyIn_BRAWLER_KILLED", 3f );
		}

		if( IsThrower )
		{
			RewardManager.Instance.AddBonusFactor( 0.25f );

			UIFlyIn.Instance.Fly_In_Streak( "Tips_FlyIn_THROWER_KILLED", 3f );
		}
	}

	private void AddRewardMoney()
	{
		// origin coin
		int iInitCoin = GameInfo.GetCoin( EnemyType.ToString(), GameMode.IsSuvival );

		// boss : init coin
		if( BossManager.IsActive )
		{
			iInitCoin = GameInfo.GetCoin( "Boss", GameMode.IsSuvival );
		}

		// money factor : closest
		if( SkillManager.Instance.m_fClosestMoneyLength > 0 )
		{
			// Kills within the guide size times the skill length have their coins scaled by the
			// closest factor, truncated to int.
			if( HeroDistance <= GameManager.Instance.m_GuideSize * SkillManager.Instance.m_fClosestMoneyLength )
			{
				iInitCoin = (int)( iInitCoin * SkillManager.Instance.m_fClosestMoneyFactor );
			}
		}

		// add money factor
		if( IsNormal || IsWeaken )
		{
			// The grey factor adds a fraction: 10 coins at 0.5 become 15. Brawlers add the flat
			// brawl gold instead.
			iInitCoin += (int)( iInitCoin * PlayerInfo.Instance.m_Stat.m_fGreyMoneyFactor );
		}
		else if( IsBrawler )
		{
			iInitCoin += SkillManager.Instance.m_iBrawlGold;
		}

		RewardManager.Instance.AddRewardMoney( iInitCoin );
	}

	private void AddRewardExp()
	{
		// origin exp
		int iInitExp = GameInfo.GetExp( EnemyType.ToString(), GameMode.IsSuvival );

		// boss : init exp
		if( BossManager.IsActive )
		{
			iInitExp = GameInfo.GetExp( "Boss", GameMode.IsSuvival );
		}

		RewardManager.Instance.AddRewardExp( iInitExp );
	}

	public void Frozen_destroy()
	{
		// Shatters a frozen body: sound and effect, then removal from the stream and return to the
		// pool.
		SoundManager.Instance.SoundPlay( "ice_break", -1 );
		EffectManager.Instance.SetEffectFrozenDestroy( this.ThisTransform );
		StreamManager.Instance.RemoveUnit( this );
		CharacterPool.Destroy( ThisObject, 0 );
	}
}

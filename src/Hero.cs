/*
 * Drives the player character during a round. Each Update counts down its timers, drains life in
 * the HP consume styles, refills a throw round's weapon, and turns a tap into Strike. Strike picks
 * a target and then misses, throws at a distant enemy, or runs up and strikes; a killing blow may
 * start a fatality or x-ray and wears down the held weapon. GetHit takes damage, and at zero life
 * ProcessDeath starts the Die coroutine, which tries death skills, then a one-time friend swap,
 * then a paid revival popup. Weapons move between the hand (m_CurWeapon), a queue of carried throw
 * weapons and one kept melee weapon.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Hero.cs : the player's character. A tap on the left or right half of the screen strikes the nearest enemy
/// on that side inside the guide; a tap with nothing there is a miss.
/// </summary>
public class Hero : Character
{
	/// <summary>
	/// With fLifeMax 100 and DefenseRate 1, a blow takes 20 and a damage-area tick takes 2.
	/// </summary>
	public float m_fHitDamageRate = 0.2f;		// share of the max life one blow takes
	public float m_fDotDamageRate = 0.02f;		// share taken by each tick of a damage area
	/// <summary>
	/// Scaled by Time.deltaTime, so with 100 life it drains 2 per second, and a full bar lasts 50
	/// seconds when nothing pauses the drain.
	/// </summary>
	public float m_fHPConsumeRate = 0.02f;		// share drained each second in the HP consume styles
	public float m_fAttackTime = 0.2f;
	public float m_fHitStunTime = 0.5f;
	/// <summary>
	/// For example, 0.5 minus a MissDelay of 0.3 gives 0.2, and a MissDelay of 0.45 hits the 0.1
	/// floor set in Miss.
	/// </summary>
	public float m_fMissTime = 0.5f;			// miss delay before PlayerInfo.MissDelay reduces it
	public float m_fHeroSpeed = 30f;
	public float m_fThrowSpeed = 20f;
	public int m_iFatalityRate = 5;			// % of finishing blows turned into a fatality
	public int m_iXYRate = 5;

	/// <summary>
	/// Set by Init. It caps Heal and IsLifeFull, divides the life bar, and is the base for damage,
	/// drain and revival life.
	/// </summary>
	public float fLifeMax;

	public eAction m_Action = eAction.Idle;
	public eFatalityType m_FatalityType = eFatalityType.None;
	public eXYType m_XYType = eXYType.XY0;
	public bool m_IsFatalityActive;
	public bool m_IsFatalityNo_Slow;
	public bool m_IsXYActive;
	public bool m_IsPowerHitActive;
	public bool m_IsStyleHitActive;
	public bool m_IsDelayedStrikeActive;
	public bool m_CapoeiraBerserk;
	public float m_fFatalityTime;

	/// <summary>
	/// Counts down in scaled time, unlike the other timers.
	/// </summary>
	private float m_fActionTime;
	private float m_fMissDelay;
	private float m_fShockTime;
	private float m_fXYTime;
	private int m_iBlock;
	private bool m_bUnarmed;
	private bool m_bGlory;
	private bool m_bDeathProcess;
	private bool m_bFriendCharacter;
	private bool m_bFriendUsed;
	/// <summary>
	/// HitActiveClear nulls this field, so EndAssault copies it first.
	/// </summary>
	private Enemy m_AssaultTarget;
	private int m_iAssaultHit;
	/// <summary>
	/// Kept so StopCoroutineDie can stop a pending death sequence.
	/// </summary>
	private IEnumerator m_DieRoutine;

	public int MissCount { get; set; }
	public Unit CurTarget { get; set; }
	public float SlideValue { get; private set; }
	public override bool IsHero { get { return true; } }
	public float HeroSpeed { get { return m_fHeroSpeed; } }
	public bool IsGlory { get { return m_bGlory && m_CurWeapon != null; } }
	public bool IsLifeFull { get { return Life >= fLifeMax; } }
	/// <summary>
	/// For example, Life 30 of 120 gives 0.25, and a zero max gives 0.
	/// </summary>
	public float fHeroLifeBarValue { get { return fLifeMax > 0f ? Mathf.Clamp01(Life / fLifeMax) : 0f; } }
	public bool IsMissDelay { get { return m_fMissDelay > 0f; } }
	public int GetBlock { get { return m_iBlock; } }

	//////////////////////////////////////////////////////////////////////
	// life
	//////////////////////////////////////////////////////////////////////
	public void Init(float fLife, bool bNewGame)
	{
		fLifeMax = fLife;
		// Life is refilled on every call; only a new game also clears the action, death and weapon
		// state below.
		Life = fLife;
		if (bNewGame)
		{
			// A Die coroutine still pending from the last round would otherwise keep running into
			// the new game.
			StopCoroutineDie();
			m_bDeathProcess = false;
			m_bFriendUsed = false;
			m_IsDie = false;
			m_Action = eAction.Idle;
			m_fActionTime = m_fMissDelay = m_fShockTime = 0f;
			MissCount = 0;
			CurTarget = null;
			m_CapoeiraBerserk = false;
			HitActiveClear();
			DropAllWeapon();
		}
	}

	public void Heal(float fAmount, bool bEffect)
	{
		if (IsDeath || fAmount <= 0f)
			return;
		// For example, Life 90 healed by 20 with a max of 100 ends at 100.
		Life = Mathf.Min(Life + fAmount, fLifeMax);
		if (bEffect && UIGuide.Instance != null)
			UIGuide.Instance.ShowHealSprite();
	}

	public override bool GetHit(Unit c = null)
	{
		GameManager gm = GameManager.Instance;
		// Returns true if the hero is already dead, and false if alive after the game has
		// finished.
		if (IsDeath || m_bDeathProcess || gm.GameFinished)
			return IsDeath;
		// While berserk, in a fatality or during The One, the hit is ignored and the hero takes no
		// damage.
		if (m_CapoeiraBerserk || m_IsFatalityActive || SpecialAttackManager.Instance.IsTheOneActive)
			return false;
		// deflect, thorns ...
		if (SkillManager.Instance.CheckAndActive(Skill.eActiveType.Hit, c))
			return false;

		// With a max of 200, the blow rate 0.2 and DefenseRate 0.5, the blow takes 20; a dodge
		// cuts that to 4.
		float fDamage = fLifeMax * (c is DamageArea ? m_fDotDamageRate : m_fHitDamageRate) * PlayerInfo.Instance.DefenseRate;
		if (Random.value < PlayerInfo.Instance.m_Stat.m_fDodge)
			fDamage *= 0.2f;
		Life -= fDamage;

		RewardManager.Instance.NoHit = false;
		gm.m_iComboCount = 0;
		UIUnitController.Instance.ClearTheOneGage();

		// SlideValue is 1 for an attacker on the left, -1 for one on the right, and 0 with no
		// attacker.
		bool bFromLeft = c != null && c.Position.x < Position.x;
		SlideValue = c == null ? 0f : (bFromLeft ? 1f : -1f);
		m_Action = eAction.Get_Hit;
		m_fActionTime = m_fHitStunTime;

		Character cc = c as Character;
		// The hit animation uses the attacker's attack table entry, or 0 when the attacker is not
		// a Character.
		m_AniController.SetHitAnimation(cc != null ? m_AttackTable[cc.AttackTotalIndex] : 0, Random.Range(0, 4));
		EffectManager.Instance.HitEffect(m_HitPosition, "Hero", m_HandPosition, c as Weapon, IsDirectionLeft, Enemy.eEnemyType.Normal, BaseColor);
		PlayHitSound(cc);
		TimeScaleManager.Instance.SetShake(0.17f, new Vector2(0.05f, 0.05f));

		// In HPCONSUME_SURVIVAL a lethal hit leaves 0.1 life; every other style dies here.
		if (Life <= 0f)
		{
			if (GameMode.m_Style == GameMode.Style.HPCONSUME_SURVIVAL)
				Life = 0.1f;
			else
				ProcessDeath();
		}
		return IsDeath;
	}

	public void ProcessDeath()
	{
		// Runs once per death. m_bDeathProcess is cleared only by Init on a new game, RevivalStart
		// and BerserkStart.
		if (m_bDeathProcess)
			return;
		m_bDeathProcess = true;
		if (Life > 0f)
			Life = 0f;

		HitActiveClear();
		m_Action = eAction.Death;
		m_IsDie = true;
		BrawlController.Instance.CancelBrawl();
		m_AniController.PlayAnimation("Death");
		SoundManager.Instance.SoundPlay("VoiceScream", -1);

		// Update's game logic stops from here on.
		GameManager.Instance.m_IsGameStart = false;

		m_DieRoutine = Die();
		StartCoroutine(m_DieRoutine);
	}

	// death skills first (revival, berserk), then the friend, then the game is over
	IEnumerator Die()
	{
		// WaitForSeconds uses scaled time, so a slowed time scale lengthens this pause.
		yield return new WaitForSeconds(1f);

		// If a death skill fires, the coroutine ends here, with no friend swap and no popup.
		if (SkillManager.Instance.CheckAndActive(Skill.eActiveType.Death))
			yield break;

		// The friend can be used only once per game, since m_bFriendUsed is reset only by Init on
		// a new game.
		if (PlayerInfo.Instance.m_PlayFriend != null && !m_bFriendUsed)
		{
			m_bFriendUsed = true;
			m_bFriendCharacter = true;
			GameManager.Instance.ChangeFriendCharcter();
			yield break;
		}

		yield return new WaitForSeconds(1f);
		// Cleared before the popup, so a later StopCoroutineDie has nothing to stop.
		m_DieRoutine = null;
		// When offline, the game ends without offering a revival.
		if (!PlayerInfo.Instance.IsOnLine)	// a paid revival goes through the server
		{
			GameManager.Instance.GameEnd(false);
			yield break;
		}
		UIManager.PopupRevival.OpenGoldBtnPopup(string.Empty, Config.Instance.revivalPrice, Revival);
		UIManager.PopupRevival.GetComponent<UIRevival_Time>().Continue();	// "Revive? 10", counting down to Cancel
	}

	// the revival popup's answer: OK pays the price and revives, too little cash opens the cash shop, Cancel or the timeout ends the game
	void Revival(bool isOk)
	{
		// The countdown is stopped for every answer, including the timeout's Cancel.
		UIManager.PopupRevival.GetComponent<UIRevival_Time>().Stop();
		if (!isOk)
			GameManager.Instance.GameEnd(false);
		else if (PlayerInfo.Instance.m_Cash < Config.Instance.revivalPrice)
		{
			UIManager.PopupRevival.gameObject.SetActive(true);	// waits behind the shop, which restarts its count when it closes
			UIManager.Instance.Open_GoldShop(GameInfo.PriceType.Cash);
		}
		else
			PlayerInfo.Instance.ContinueGame((p, success) =>
			{
				if (success)
					GameManager.Instance.StartRevival(1f);
				else
					GameManager.Instance.GameEnd(false);
			});
	}

	public void StopCoroutineDie()
	{
		if (m_DieRoutine != null)
		{
			StopCoroutine(m_DieRoutine);
			m_DieRoutine = null;
		}
	}

	public void RevivalStart(float fLifeRate, bool bIsFriend)
	{
		StopCoroutineDie();
		m_bDeathProcess = false;
		m_IsDie = false;
		if (bIsFriend)
			m_bFriendCharacter = true;

		// For example, max 100, rate 0.5 and an added rate of 0.2 give 70. With both rates 0, Life
		// is raised to 1.
		Life = Mathf.Clamp(fLifeMax * (fLifeRate + SkillManager.Instance.m_fRevivalAddRate), 1f, fLifeMax);
		m_Action = eAction.Idle;
		m_fActionTime = m_fMissDelay = 0f;
		// Makes the body kinematic again and straightens it after the death animation.
		Destroy_Rigidbody();
		m_AniController.SetStyleIdleAnimation(AttackStyle);
		EffectManager.Instance.SetEffectHeal(ThisTransform);
	}

	public void BerserkStart()
	{
		StopCoroutineDie();
		m_bDeathProcess = false;
		m_IsDie = false;
		m_CapoeiraBerserk = true;
		// m_CapoeiraBerserk makes GetHit ignore hits and stops the life drain; only Init on a new
		// game clears it.
		Life = fLifeMax;
		m_Action = eAction.Idle;
		m_fActionTime = m_fMissDelay = 0f;
	}

	public void RestoreFriendCharacter()
	{
		// Acts only after a friend swap set the flag, in Die or in RevivalStart with bIsFriend.
		if (m_bFriendCharacter)
		{
			m_bFriendCharacter = false;
			GameManager.Instance.RestoreFriendCharacter();
		}
	}

	public void Victory()
	{
		HitActiveClear();
		m_Action = eAction.Idle;
		m_AniController.Victory();
	}

	public void Destroy_Rigidbody()
	{
		if (rigidbody2D != null)
		{
			rigidbody2D.isKinematic = true;
			rigidbody2D.velocity = Vector2.zero;
		}
		ThisTransform.rotation = Quaternion.identity;
		FlipReset();
	}

	/// <summary>
	/// Ends every fatality, x-ray and special-hit state and drops the assault target. It is called
	/// on a new game, at death, at victory and at each fatality end.
	/// </summary>
	public void HitActiveClear()
	{
		m_IsFatalityActive = false;
		m_IsFatalityNo_Slow = false;
		m_IsXYActive = false;
		m_IsPowerHitActive = false;
		m_IsStyleHitActive = false;
		m_IsDelayedStrikeActive = false;
		m_FatalityType = eFatalityType.None;
		m_fFatalityTime = 0f;
		m_fXYTime = 0f;
		m_AssaultTarget = null;
	}

	/// <summary>
	/// The shock effect and the stun share the same length, and both count down in UpdateTimers.
	/// </summary>
	public void SetShockTime(float fTime)
	{
		m_fShockTime = fTime;
		m_Action = eAction.Get_Hit;
		m_fActionTime = fTime;
		CreateShockEffect();
	}

	// a blow that leaves the enemy standing slows the time a moment when enemies close in on both sides
	public void ComboSlow()
	{
		if (GameManager.Instance.IsBlueOn && GameManager.Instance.IsRedOn && !SpecialAttackManager.Instance.IsTheOneActive)
			TimeScaleManager.Instance.TimeSlow(2f, 0.1f);
	}

	// an enemy's counter : the hero blocks (index < 6) or ducks
	public void SetBlock(Character c, bool bHit)
	{
		// Random.Range with ints excludes the upper bound, so the index is 0 to 7.
		m_iBlock = Random.Range(0, 8);
		if (c != null)
		{
			Flip(c.Position.x < Position.x ? eDirection.Left : eDirection.Right, true);
			m_AniController.SetBlockAnimation(m_AttackTable[c.AttackTotalIndex], m_iBlock);
		}
		// The hit goes through GetHit, so hit skills and invulnerable states still apply.
		if (bHit)
			GetHit(c);
	}

	//////////////////////////////////////////////////////////////////////
	// update & input
	//////////////////////////////////////////////////////////////////////
	protected override void Update()
	{
		// The base update runs even when the round has not started or the hero is dying.
		base.Update();

		GameManager gm = GameManager.Instance;
		if (gm == null || !gm.m_IsGameStart || m_bDeathProcess)
			return;

		// The miss, shock, fatality and x-ray timers use unscaled time, so they keep real-time
		// length during slow motion.
		UpdateTimers(Time.unscaledDeltaTime);
		UpdateLifeConsume(gm);
		UpdateThrowMode(gm);

		// A tap exactly on the middle of the screen counts as Right.
		if (Input.GetMouseButtonDown(0) && !TimeScaleManager.Instance.IsGamePause)
			Strike(Input.mousePosition.x < Screen.width / 2f ? eDirection.Left : eDirection.Right);
	}

	void UpdateTimers(float dt)
	{
		if (m_fMissDelay > 0f)
		{
			m_fMissDelay -= dt;
			if (m_fMissDelay <= 0f)
				UIGuide.Instance.SetGuideState(UIGuide.eGuideState.Normal);
		}

		if (m_fShockTime > 0f)
		{
			m_fShockTime -= dt;
			if (m_fShockTime <= 0f)
				ClearShockEffect();
		}

		if (m_fActionTime > 0f)
		{
			// Scaled time is used here, so a slowed time scale stretches the attack and stun in
			// real time.
			m_fActionTime -= Time.deltaTime;
			if (m_fActionTime <= 0f && (m_Action == eAction.Attack || m_Action == eAction.Get_Hit))
			{
				m_Action = eAction.Idle;
				SlideValue = 0f;
				m_AniController.SetStyleIdleAnimation(AttackStyle);

				// the one who stepped in front during the blow takes the next one
				Unit next = CurTarget;
				CurTarget = null;
				// An enemy still within 0.8 of the hero is struck automatically once the blow
				// ends.
				if (next != null && !next.IsDeath && Util.Abs(next.Position.x - Position.x) <= 0.8f)
					StrikeTarget(next, next.Position.x < Position.x ? eDirection.Left : eDirection.Right);
			}
		}

		if (m_IsFatalityActive)
		{
			m_fFatalityTime -= dt;
			if (m_fFatalityTime <= 0f)
			{
				// An assault ends through EndAssault, which counts the boss kill; other fatalities
				// end through EndFatality.
				if (m_FatalityType == eFatalityType.Assault)
					EndAssault();
				else
					EndFatality();
			}
		}

		if (m_IsXYActive)
		{
			m_fXYTime -= dt;
			if (m_fXYTime <= 0f)
				m_IsXYActive = false;
		}
	}

	void UpdateLifeConsume(GameManager gm)
	{
		// The drain applies only in the two HP consume styles, and pauses during a win, berserk,
		// bonus or fever setup and play, a stopped stream, and an in-game tutorial.
		if ((GameMode.m_Style == GameMode.Style.HPCONSUME_DEATH_SURVIVAL || GameMode.m_Style == GameMode.Style.HPCONSUME_SURVIVAL) &&
			!gm.GameWin && !m_CapoeiraBerserk && !BonusManager.IsSetup && !BonusManager.IsActive &&
			!StreamManager.Instance.m_bStreamStop && !FeverManager.IsSetup && !FeverManager.IsActive &&
			!TutorialUICustom.Instance.m_InGameActive)
		{
			Life -= Time.deltaTime * fLifeMax * m_fHPConsumeRate;
		}
	}

	// a throw round gives a new throw weapon each time the last one is gone
	void UpdateThrowMode(GameManager gm)
	{
		// SetThrowWeapon puts the new weapon in hand and records it in GameMode.ThrowModeWeapon,
		// which stops this check on later frames.
		if (GameMode.IsThrowMode && GameMode.ThrowModeWeapon == null && !IsDeath)
		{
			Weapon weapon = EffectPool.Instantiate(gm.m_WeaponObject).GetComponent<Weapon>();
			weapon.SetWeapon(GameMode.m_Mode == GameMode.eMode.BombRound ? Weapon.eWeaponType.Bomb : Weapon.eWeaponType.Dagger, 0);
			AddThrowWeapon(weapon);
			SetThrowWeapon();
		}
	}

	// a tap (or the auto player) on one side
	public bool Strike(eDirection dir)
	{
		GameManager gm = GameManager.Instance;
		// Returns false when the tap is refused outright, before any button effect is shown.
		if (IsDeath || m_bDeathProcess || gm.GameFinished || m_fMissDelay > 0f || m_Action == eAction.Get_Hit ||
			SkillManager.Instance.IsSuper || BonusManager.IsSetup || SpecialAttackManager.Instance.IsSmashActive)
			return false;

		UIUnitController.Instance.SetButtonEffect(dir == eDirection.Left);

		// During a fatality, taps only feed assault hits and never start a normal strike.
		if (m_IsFatalityActive)
		{
			if (m_FatalityType == eFatalityType.Assault)
				AssaultHit(dir);
			return false;
		}

		Unit target;
		if (BrawlController.IsBrawling)
		{
			Enemy brawler = BrawlController.Instance.Brawler;
			// Only the brawler can be hit, and only on the tapped side. With the brawler at x=-2
			// and the hero at 0, Left hits it and Right misses.
			target = (brawler.Position.x < Position.x) == (dir == eDirection.Left) ? brawler : null;
		}
		else
		{
			target = gm.GetTagetEnemy(dir);
			// During The One, an empty side falls back to the nearest enemy within 6.4.
			if (target == null && SpecialAttackManager.Instance.IsTheOneActive)
				target = FindNearest(dir, 6.4f);
		}

		if (target == null)
		{
			Miss(dir);
			return false;
		}

		// A throw is used only against an Enemy more than 1 away; a brawl always uses melee.
		if (HasRangeWeapon && target is Enemy && Util.Abs(target.Position.x - Position.x) > 1f && !BrawlController.IsBrawling)
			ThrowAt(target, dir);
		else
			StrikeTarget(target, dir);
		return true;
	}

	Unit FindNearest(eDirection dir, float fRange)
	{
		Unit nearest = null;
		foreach (Unit unit in StreamManager.Instance.GetEnemyList())
		{
			// Dead units and weapons not aimed at the hero are skipped.
			if (unit == null || unit.IsDeath || (unit.IsWeapon && !(unit as Weapon).IsAttackHero))
				continue;
			float fDist = unit.Position.x - Position.x;
			// fDist below 0 means the unit is on the left, so a unit at the hero's exact x counts
			// as right.
			if ((fDist < 0) != (dir == eDirection.Left) || Util.Abs(fDist) > fRange)
				continue;
			if (nearest == null || Util.Abs(fDist) < Util.Abs(nearest.Position.x - Position.x))
				nearest = unit;
		}
		return nearest;
	}

	void Miss(eDirection dir)
	{
		MissCount++;
		RewardManager.Instance.Perfect = false;
		GameManager.Instance.m_iComboCount = 0;
		// Taps are refused until this delay runs out in UpdateTimers, which then resets the guide.
		m_fMissDelay = Mathf.Max(m_fMissTime - PlayerInfo.Instance.MissDelay, 0.1f);

		Flip(dir, true);
		m_iAttack = Random.Range(0, ATTACK_COUNT);
		m_AniController.SetAttackAnimation(m_Style, m_iAttack);
		SoundManager.Instance.SoundPlay("whoosh", -1);
		UIGuide.Instance.SetGuideState(UIGuide.eGuideState.Miss);

		if (BonusManager.IsActive)
			BonusManager.Instance.Miss();
	}

	void StrikeTarget(Unit target, eDirection dir)
	{
		GameManager gm = GameManager.Instance;
		// For example, with the target at x 5, the hero at 2 and the direction Right, the hero is
		// placed at 4.36.
		float fGap = target.IsWeapon ? 0.32f : 0.64f;
		if (Util.Abs(target.Position.x - Position.x) > fGap)
		{
			// The run animation plays only when GameManager.HeroRun returns true.
			if (gm.HeroRun(target))
				m_AniController.SetRunAnimation();
			Vector3 vPos = Position;
			vPos.x = target.Position.x + (dir == eDirection.Left ? fGap : -fGap);
			Position = vPos;
		}

		SkillManager.Instance.CheckAndActive(Skill.eActiveType.Attack, target, dir);

		Enemy enemy = target as Enemy;
		// In a smash round, a near-dead enemy that is not a brawler starts the smash instead of a
		// normal attack.
		if (enemy != null && GameMode.m_Mode == GameMode.eMode.SmashRound && !enemy.IsBrawler && enemy.Life <= 1f)
		{
			SetAttack(enemy);
			SpecialAttackManager.Instance.StartSmash(enemy);
			return;
		}
		// A finishing blow is rolled for when the enemy has 1 life or less, or is weakened.
		if (enemy != null && !enemy.IsAngel && !enemy.IsBrawler && (enemy.Life <= 1f || enemy.IsWeaken))
			SetFinishBlow();
		// The power-hit flag lasts only for the Attack call below and is cleared right after it.
		m_IsPowerHitActive = enemy != null && TimeScaleManager.Instance.IsSlowDodge;

		SetAttack(target);
		m_Action = eAction.Attack;
		m_fActionTime = m_fAttackTime;
		Attack();
		m_IsPowerHitActive = false;

		if (enemy != null)
		{
			UIUnitController.Instance.SetTheOneGage(1f);
			// Weapon wear counts only blows that kill.
			if (enemy.IsDeath)
				UseWeapon();
		}
	}

	// fatality or x-ray on a finishing blow
	void SetFinishBlow()
	{
		// There are no finishing effects in boss, bonus, The One or raid rounds, nor while an
		// x-ray is still running.
		if (BossManager.IsActive || BonusManager.IsActive || SpecialAttackManager.Instance.IsTheOneActive ||
			GameMode.m_Mode == GameMode.eMode.BossRound_Raid || m_IsXYActive)
			return;

		// The fatality is rolled first; an x-ray is rolled only when that fails and the hero uses
		// a stance style.
		if (Util.CheckProbability(m_iFatalityRate))
		{
			switch (m_Style)
			{
				case eStyle.Staff: m_FatalityType = eFatalityType.StaffImpale; break;
				case eStyle.Sword: m_FatalityType = eFatalityType.FaceSlice; break;
				case eStyle.Club: m_FatalityType = eFatalityType.ClubCrush; break;
				case eStyle.LightSword:
				// These styles get neither a fatality nor an x-ray.
				case eStyle.Nunchaku: return;
				// The upper bound is +1 because the int overload of Random.Range excludes it, so
				// Heart can be chosen.
				default: m_FatalityType = (eFatalityType)Random.Range((int)eFatalityType.Skull_Smash, (int)eFatalityType.Heart + 1); break;
			}
			m_IsFatalityActive = true;
			m_fFatalityTime = 2f;
			m_AniController.SetFatalityAnimation(m_FatalityType, true);
			TimeScaleManager.Instance.SetZoomForFatality(TimeScaleManager.Instance.m_fFatalityDefault_CameraSize);
		}
		else if (IsStanceStyle && Util.CheckProbability(m_iXYRate))
		{
			m_IsXYActive = true;
			// Picks x-ray type 0 to 4.
			m_XYType = (eXYType)Random.Range(0, 5);
			m_fXYTime = 1f;
			m_AniController.SetXYAnimation((int)m_XYType, true);
		}
	}

	void EndFatality()
	{
		HitActiveClear();
		TimeScaleManager.Instance.SetZoomEffect(false);
		BackgroundManager.Instance.SetXrayBackGround(false);
		EffectManager.Instance.SetFatalityEffectClear();
	}

	// a weapon in hand lasts its life in kills, then breaks or flies on (normal throw)
	void UseWeapon()
	{
		if (m_CurWeapon == null || m_CurWeapon.IsThrowWeapon)
			return;
		// Weapon life counts kills; a weapon with Life 3 is used up on its third kill.
		m_CurWeapon.Life -= 1f;
		if (m_CurWeapon.Life > 0f)
			return;

		Weapon weapon = m_CurWeapon;
		m_CurWeapon = null;
		m_bGlory = false;
		SetStyle(m_OrignStyle);
		if (weapon.m_bNormalThrowing)
		{
			weapon.SetNormalThrow();
			weapon.SetThrowAttack(Weapon.eAttackType.AttackEnemy);
			weapon.Throw(Direction, m_fThrowSpeed);
		}
		else
			weapon.DestroyDrop();
	}

	//////////////////////////////////////////////////////////////////////
	// assault (boss fatality) : tap the boss side until the time is up
	//////////////////////////////////////////////////////////////////////
	public void StartAssault(Enemy boss)
	{
		m_AssaultTarget = boss;
		m_iAssaultHit = 0;
		m_FatalityType = eFatalityType.Assault;
		m_IsFatalityActive = true;
		m_IsFatalityNo_Slow = true;
		// Counts down in unscaled time in UpdateTimers; EndAssault runs when it expires.
		m_fFatalityTime = 2f;
		Flip(boss.Position.x < Position.x ? eDirection.Left : eDirection.Right, true);
		m_AniController.SetFatalityAnimation(eFatalityType.Assault, true);
		TimeScaleManager.Instance.SetZoomForAssault(1f);
	}

	void AssaultHit(eDirection dir)
	{
		// Taps toward the side away from the boss are ignored.
		if (m_AssaultTarget == null || (m_AssaultTarget.Position.x < Position.x) != (dir == eDirection.Left))
			return;
		m_iAssaultHit++;
		UIFatality.Instance.PlayAssaultAni(m_iAssaultHit.ToString());
		m_iAttack = Random.Range(0, ATTACK_COUNT);
		m_AniController.SetAttackAnimation(m_Style, m_iAttack);
		EffectManager.Instance.SetEffectAttack(ThisObject.tag, m_AttackPosition, IsDirectionLeft);
		m_AssaultTarget.PlayHitSound(this);
		// Each hit adds 0.1, so 12 hits add 1.2 to the bonus factor.
		RewardManager.Instance.AddBonusFactor(0.1f);
	}

	void EndAssault()
	{
		// Copied before HitActiveClear nulls the target.
		Enemy boss = m_AssaultTarget;
		HitActiveClear();
		UIFatality.Instance.SetAssaultUI(false);
		TimeScaleManager.Instance.SetZoomEffect(false);
		if (boss != null)
		{
			boss.AssaultRigidbody_effect();
			// The kill is counted only if an assault target was set.
			GameManager.Instance.AddKillCount();
		}
	}

	//////////////////////////////////////////////////////////////////////
	// weapons
	//////////////////////////////////////////////////////////////////////
	bool HasRangeWeapon { get { return HasThrowWeapon || (m_CurWeapon != null && m_CurWeapon.IsThrowWeapon); } }

	protected override bool MoveEnd()
	{
		bool bEnd = base.MoveEnd();
		// A move that ends on a live target goes straight into an attack.
		if (bEnd && m_Target != null && !m_Target.IsDeath)
		{
			m_Action = eAction.Attack;
			m_fActionTime = m_fAttackTime;
			Attack();
		}
		return bEnd;
	}

	public void SetUnarmed(bool bSet)
	{
		m_bUnarmed = bSet;
		if (bSet)
		{
			DropAllWeapon();
			EffectManager.Instance.SetEffectUnarmed(ThisTransform);
		}
		else
			EffectManager.Instance.DestoryEffectUnarmed();
	}

	public override void AddNormalWeapon(Weapon weapon)
	{
		// While unarmed, each picked-up weapon is destroyed at once.
		if (m_bUnarmed)
		{
			weapon.DestroyDrop();
			return;
		}
		if (weapon.IsThrowWeapon)
		{
			AddThrowWeapon(weapon);
			return;
		}
		// With a throw weapon in hand, a new melee weapon goes to the keep slot, and any weapon
		// already kept there is dropped.
		if (m_CurWeapon != null && m_CurWeapon.IsThrowWeapon)
		{
			// throw weapon in hand : keep the new one for later
			if (m_KeepWeapon != null)
				m_KeepWeapon.DestroyDrop();
			StreamManager.Instance.RemoveUnit(weapon);
			weapon.Reset();
			m_KeepWeapon = weapon;
			weapon.ThisTransform.parent = m_KeepWeaponPosition;
			weapon.ThisTransform.localPosition = Vector3.zero;
			return;
		}

		// The glory flag is read before the base call and assigned after it, so it ends equal to
		// GameManager's flag.
		bool bGlory = GameManager.Instance.m_bGlory;
		base.AddNormalWeapon(weapon);
		m_bGlory = bGlory;
		// A picked-up weapon lasts at least m_fThrowWeaponRate kills.
		weapon.Life = Mathf.Max(weapon.Life, SkillManager.Instance.m_fThrowWeaponRate);
		SkillManager.Instance.CheckAndActive(Skill.eActiveType.PickWeapon, weapon);
		m_AniController.SetPickupAnimation(weapon.WeaponType);
		EffectManager.Instance.SetEffectPickup(weapon, m_HandPosition);
	}

	public override void AddThrowWeapon(Weapon weapon)
	{
		// A weapon already queued is not added a second time.
		if (weapon == null || m_ThrowWeapons.Contains(weapon))
			return;
		base.AddThrowWeapon(weapon);
		if (StreamManager.Instance != null)
			StreamManager.Instance.RemoveUnit(weapon);
		weapon.PlayThrowPickSound();
		UIGuide.Instance.AddWeaponIcon(weapon);
		UIGuide.Instance.WeaponGuide(true);
	}

	// the next carried throw weapon goes in hand (a melee weapon in hand is kept)
	public void SetThrowWeapon()
	{
		// Returns early when nothing is queued or a throw weapon is already in hand; the queue is
		// first in, first out.
		if (m_ThrowWeapons.Count == 0 || (m_CurWeapon != null && m_CurWeapon.IsThrowWeapon))
			return;
		Weapon weapon = m_ThrowWeapons[0];
		m_ThrowWeapons.RemoveAt(0);
		// A melee weapon in hand moves to the keep slot so it can return after the throw.
		if (m_CurWeapon != null)
		{
			m_KeepWeapon = m_CurWeapon;
			m_KeepWeapon.ThisTransform.parent = m_KeepWeaponPosition;
			m_KeepWeapon.ThisTransform.localPosition = Vector3.zero;
		}
		m_CurWeapon = weapon;
		weapon.ThisTransform.parent = m_HandPosition;
		weapon.ThisTransform.localPosition = Vector3.zero;
		if (GameMode.IsThrowMode)
			GameMode.ThrowModeWeapon = weapon;
		m_AniController.SetStyleIdleAnimation(AttackStyle);
	}

	void ThrowAt(Unit target, eDirection dir)
	{
		// Brings a queued throw weapon into hand; the method returns if there is none.
		SetThrowWeapon();
		if (m_CurWeapon == null || !m_CurWeapon.IsThrowWeapon)
			return;
		Flip(dir, true);
		m_Target = target;
		m_Action = eAction.Attack;
		m_fActionTime = m_fAttackTime;
		m_AniController.SetThrowAnimation(m_CurWeapon.WeaponType);
		// The throw and its end run in the same call rather than waiting for an animation event.
		ThrowingWeapon();
		ThrowingWeaponEnd();
	}

	public override void ThrowingWeapon()
	{
		base.ThrowingWeapon();
		if (m_CurWeapon == null || !m_CurWeapon.IsThrowWeapon)
			return;
		Weapon weapon = m_CurWeapon;
		// The hand is emptied before the throw, so ThrowingWeaponEnd sees it empty and refills it.
		m_CurWeapon = null;
		weapon.SetThrowAttack(Weapon.eAttackType.AttackEnemy);
		weapon.Throw(Direction, m_fThrowSpeed);
		EffectManager.Instance.SetEffectRangeAttack(Position);
	}

	public override void ThrowingWeaponEnd()
	{
		// The hand is refilled from the next queued throw weapon, then from the kept weapon, and
		// otherwise the original style returns.
		if (m_CurWeapon == null)
		{
			if (m_ThrowWeapons.Count > 0)
				SetThrowWeapon();
			else if (m_KeepWeapon != null)
			{
				SetCurWeapon(m_KeepWeapon);
				m_KeepWeapon = null;
			}
			else
				SetStyle(m_OrignStyle);
		}
		// The weapon guide is hidden once no throw weapon is left in hand or queue.
		if (!HasRangeWeapon)
			UIGuide.Instance.WeaponGuide(false);
		base.ThrowingWeaponEnd();
	}

	public override void DropThrowWeapon()
	{
		// Each queued weapon's icon is removed before the base call drops the weapons.
		foreach (Weapon weapon in m_ThrowWeapons)
		{
			if (weapon != null)
				UIGuide.Instance.RemoveWeaponIcon(weapon);
		}
		base.DropThrowWeapon();
	}

	public override void DropAllWeapon()
	{
		if (m_CurWeapon != null)
		{
			// A throw weapon in hand also has a guide icon, which must be removed.
			if (m_CurWeapon.IsThrowWeapon)
				UIGuide.Instance.RemoveWeaponIcon(m_CurWeapon);
			m_CurWeapon.DestroyDrop();
		}
		base.DropAllWeapon();
		m_bGlory = false;
		UIGuide.Instance.WeaponGuide(false);
	}
}

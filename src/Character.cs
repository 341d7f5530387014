/*
 * Base behaviour shared by the hero and enemies: the fighting style, the current attack index into
 * a per-style table of attack heights, a held weapon, throw weapons, a hat and a shock effect.
 * Holding a non-throw weapon switches the style to the weapon style for its type, and dropping it
 * returns to the style given to InitStyle. SetAttack must come before Attack: it stores the target
 * and picks a new attack index, then Attack plays that attack and applies the hit. OnSpawned
 * clears the per-life state so a respawned character starts fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Character.cs : base of Hero and Enemy (style, attack table, weapons, hat, sounds).
/// </summary>
public class Character : Unit
{
	public enum eStyle { Tiger, Mantis, Crane, Drunken, Eagle, Capoeira, Staff, Sword, Club, LightSword, Nunchaku }
	public enum eIdleType { Walk, Run, Fast_Run, Stop, Idle_Bow, Idle_Throw }
	public enum eDodgeType { Normal, CartWheel, Backflip, FlyingKick, Sweep }
	public enum eFatalityType { None, Skull_Smash, Rib_Crush, Eyeball, Heart, Assault, FaceSlice, StaffImpale, ClubCrush, Impale, Impale_Bounce, SpecialAttackSmash }
	public enum eXYType { XY0, XY1, XY2, XY3, XY4 }
	public enum eAction { Idle, Attack, Get_Hit, Death }
	public enum eDeathType { Normal, Type1, Fly, Faceplant, Flip, Splat, Split, XY0, XY1, XY2, XY3, XY4, Fatality, Pin, Bounce, Headless, ArrowDeath, BombDeath, DaggerDeath, Frozen, DelayStrike, FaceSlice, StaffImpale, ClubCrush, Impale }

	/// <summary>
	/// Number of attacks per style; the table holds this many entries for each style, so 11 styles
	/// give 132 entries.
	/// </summary>
	public const int ATTACK_COUNT = 12;

	// height of each attack (0 : upper, 1 : lower), ATTACK_COUNT per style in eStyle order
	public static int[] m_AttackTable = new int[]
	{
		0,1,0,0,1,1,0,1,0,0,1,0,	// Tiger
		1,0,0,1,0,1,0,0,1,1,0,1,	// Mantis
		0,0,1,0,1,0,1,1,0,0,1,0,	// Crane
		1,0,1,0,0,1,0,1,1,0,0,1,	// Drunken
		0,1,1,0,0,1,0,0,1,0,1,0,	// Eagle
		1,1,0,1,0,0,1,0,0,1,0,1,	// Capoeira
		0,1,0,1,0,1,0,1,0,1,0,1,	// Staff
		0,0,1,1,0,0,1,1,0,0,1,1,	// Sword
		1,0,0,1,1,0,0,1,1,0,0,1,	// Club
		0,1,1,0,1,0,0,1,0,1,1,0,	// LightSword
		1,0,1,1,0,1,1,0,1,0,0,1,	// Nunchaku
	};

	public CharAnimationController m_AniController;
	public Transform m_AttackPosition;
	public Transform m_HitPosition;
	public Transform m_HandPosition;
	public Transform m_KeepWeaponPosition;

	public eDeathType m_DeathType = eDeathType.Normal;
	public bool m_bRibbonActive;

	protected eStyle m_Style = eStyle.Tiger;
	protected eStyle m_OrignStyle = eStyle.Tiger;
	protected eDodgeType m_DodgeType = eDodgeType.Normal;
	protected int m_iAttack;
	protected Unit m_Target;
	protected Weapon m_CurWeapon;
	protected Weapon m_KeepWeapon;
	protected List<Weapon> m_ThrowWeapons = new List<Weapon>();
	protected Hat m_Hat;
	protected bool m_IsDie;
	private GameObject m_ShockEffect;

	public virtual bool IsEnemy { get { return false; } }
	public virtual bool IsHero { get { return false; } }
	public override bool IsWeapon { get { return false; } }
	public eStyle AttackStyle { get { return m_Style; } }
	public int AttackIndex { get { return m_iAttack; } }
	/// <summary>
	/// Position of the current attack in m_AttackTable: Crane (2) with attack 5 gives 2*12+5 = 29.
	/// </summary>
	public int AttackTotalIndex { get { return (int)m_Style * ATTACK_COUNT + m_iAttack; } }
	/// <summary>
	/// Styles before Staff are bare-hand stances; weapon styles are reached by adding the weapon
	/// type to Staff.
	/// </summary>
	public bool IsStanceStyle { get { return m_Style < eStyle.Staff; } }
	public bool IsWeaponStyle { get { return m_Style >= eStyle.Staff; } }
	public Weapon CurWeapon { get { return m_CurWeapon; } }
	public bool HasWeapon { get { return m_CurWeapon != null; } }
	public bool HasThrowWeapon { get { return m_ThrowWeapons.Count > 0; } }
	public bool IsHat { get { return m_Hat != null; } }
	public Hat CurHat { get { return m_Hat; } }

	protected override void Awake()
	{
		base.Awake();
		if (m_AniController == null)
			m_AniController = GetComponent<CharAnimationController>();
	}

	protected override void OnSpawned()
	{
		base.OnSpawned();
		m_IsDie = false;
		m_DeathType = eDeathType.Normal;
		m_DodgeType = eDodgeType.Normal;
		m_Target = null;
		m_iAttack = 0;
		m_Hat = null;
		m_ShockEffect = null;
	}

	protected override void Update()
	{
		base.Update();
	}

	// style
	public void InitStyle(eStyle style)
	{
		m_OrignStyle = style;
		// A held non-throw weapon overrides the given style: weapon type 2 gives Staff+2 = Club,
		// while the given style stays in m_OrignStyle for when the weapon is dropped.
		SetStyle(m_CurWeapon != null && !m_CurWeapon.IsThrowWeapon ? (eStyle)((int)eStyle.Staff + (int)m_CurWeapon.WeaponType) : style);
		m_AniController.SetStyleIdleAnimation(m_Style, IsEnemy);
	}

	public void SetStyle(eStyle style)
	{
		m_Style = style;
	}

	// attack
	public virtual void SetAttack(Unit target)
	{
		m_Target = target;
		// The integer Range excludes its maximum, so this draws 0 to 10, one value fewer than
		// there are attacks, leaving room to skip the previous index.
		int iAttack = Random.Range(0, ATTACK_COUNT - 1);
		// With a previous attack of 4, a draw of 3 stays 3, a draw of 4 becomes 5 and a draw of 10
		// becomes 11, so every index but 4 is reachable.
		m_iAttack = iAttack >= m_iAttack ? iAttack + 1 : iAttack;	// never the same attack twice
		// Turns only when the target is on a different x; at equal x the current facing is kept.
		if (target != null && target.Position.x != Position.x)
			Flip(target.Position.x < Position.x ? eDirection.Left : eDirection.Right, true);
	}

	public virtual void Attack()
	{
		// The animation plays even without a target; the effect and the hit need one, and a dead
		// target is not hit again.
		m_AniController.SetAttackAnimation(m_Style, m_iAttack);
		if (m_Target == null)
			return;
		if (EffectManager.Instance != null)
			EffectManager.Instance.SetEffectAttack(ThisObject.tag, m_AttackPosition, IsDirectionLeft);
		if (!m_Target.IsDeath)
			m_Target.GetHit(this);
	}

	// weapons
	public void SetCurWeapon(Weapon weapon)
	{
		m_CurWeapon = weapon;
		// The weapon is parented to the hand with its local transform reset so it sits exactly at
		// the hand position.
		weapon.ThisTransform.parent = m_HandPosition;
		weapon.ThisTransform.localPosition = Vector3.zero;
		weapon.ThisTransform.localRotation = Quaternion.identity;
		weapon.ThisTransform.localScale = Vector3.one;
		// Only types below 5 map to a weapon style, one for each of Staff through Nunchaku; other
		// types keep the current style.
		if ((int)weapon.WeaponType < 5)
			SetStyle((eStyle)((int)eStyle.Staff + (int)weapon.WeaponType));
	}

	public virtual void AddNormalWeapon(Weapon weapon)
	{
		if (weapon.IsThrowWeapon)
		{
			AddThrowWeapon(weapon);
			return;
		}
		// A different held weapon is destroyed on replacement; taking the same weapon again only
		// resets and re-parents it.
		if (m_CurWeapon != null && m_CurWeapon != weapon)
			m_CurWeapon.DestroyDrop();
		if (StreamManager.Instance != null)
			StreamManager.Instance.RemoveUnit(weapon);
		weapon.Reset();
		SetCurWeapon(weapon);
	}

	public virtual void AddThrowWeapon(Weapon weapon)
	{
		// Null weapons and ones already kept are ignored, so the list holds no duplicates.
		if (weapon == null || m_ThrowWeapons.Contains(weapon))
			return;
		weapon.Reset();
		weapon.ThisTransform.parent = m_KeepWeaponPosition;
		weapon.ThisTransform.localPosition = Vector3.zero;
		weapon.ThisTransform.localScale = Vector3.one;
		m_ThrowWeapons.Add(weapon);
	}

	public virtual void ThrowingWeapon()
	{
		if (m_CurWeapon != null)
			m_CurWeapon.PlayThrowSound();
	}

	public virtual void ThrowingWeaponEnd()
	{
		if (!IsDeath)
			m_AniController.SetStyleIdleAnimation(AttackStyle, IsEnemy);
	}

	public void WeaponSpin()
	{
		if (m_CurWeapon != null)
			m_CurWeapon.Spin(true);
	}

	public void WeaponSpinEnd()
	{
		if (m_CurWeapon != null)
			m_CurWeapon.Spin(false);
	}

	// the weapon itself is dropped by the caller (Enemy) : forget it and go back to the stance
	public virtual void DropWeapon(Character c)
	{
		m_CurWeapon = null;
		// Returns to the style given to InitStyle.
		SetStyle(m_OrignStyle);
	}

	public virtual void DropAllWeapon()
	{
		// Unlike DropWeapon, the held weapon is only forgotten, while the kept weapon and every
		// throw weapon are destroyed.
		m_CurWeapon = null;
		if (m_KeepWeapon != null)
		{
			m_KeepWeapon.DestroyDrop();
			m_KeepWeapon = null;
		}
		DropThrowWeapon();
		SetStyle(m_OrignStyle);
	}

	public virtual void DropThrowWeapon()
	{
		foreach (Weapon weapon in m_ThrowWeapons)
		{
			if (weapon != null)
				weapon.DestroyDrop();
		}
		// Cleared after the loop, so null entries are removed along with the destroyed ones.
		m_ThrowWeapons.Clear();
	}

	// a thrown weapon stays stuck in the body
	public void AddThrowDeathWeapon(Weapon weapon, float fAngle)
	{
		weapon.Reset();
		// Life is set to zero and the weapon leaves StreamManager before being fixed at the hit
		// position, turned by fAngle around z.
		weapon.Life = 0;
		StreamManager.Instance.RemoveUnit(weapon);
		weapon.SetDeathWeapon(weapon.WeaponType, weapon.WeaponIndex);
		weapon.ThisTransform.parent = m_HitPosition;
		weapon.ThisTransform.localPosition = Vector3.zero;
		weapon.ThisTransform.localRotation = Quaternion.Euler(0f, 0f, fAngle);
	}

	// hat
	public void SetHat(Hat hat)
	{
		// An old hat is dropped only when a different non-null hat replaces it; passing null
		// forgets the hat without dropping it.
		if (m_Hat != null && hat != null && m_Hat != hat)
			DropHat();
		m_Hat = hat;
	}

	public void DropHat()
	{
		if (m_Hat != null)
		{
			m_Hat.Drop(IsDirectionLeft);
			m_Hat = null;
		}
	}

	// shock
	public void CreateShockEffect()
	{
		// Only one shock effect exists at a time; repeated calls keep the first one.
		if (m_ShockEffect == null)
		{
			m_ShockEffect = EffectManager.Instance.CreateEffect("Effect_Shock", m_HitPosition.position);
			m_ShockEffect.transform.parent = m_HitPosition;
		}
	}

	public void ClearShockEffect()
	{
		if (m_ShockEffect != null)
		{
			EffectManager.Instance.DestroyEffect(m_ShockEffect, 0f);
			m_ShockEffect = null;
		}
	}

	// sounds of the blow received from c
	public void PlayHitSound(Character c)
	{
		// A held non-throw weapon of the attacker gives the weapon's sound; bare hands, a throw
		// weapon or a null attacker give Hit, and the voice plays in every case.
		if (c != null && c.CurWeapon != null && !c.CurWeapon.IsThrowWeapon)
			c.CurWeapon.PlayNormalSound(false);
		else
			SoundManager.Instance.SoundPlay("Hit", -1);
		SoundManager.Instance.SoundPlay("VoiceHit", -1);
	}

	public void PlayThudSound(Character c)
	{
		if (c != null && c.CurWeapon != null && !c.CurWeapon.IsThrowWeapon)
			c.CurWeapon.PlayNormalSound(false);
		else
			SoundManager.Instance.SoundPlay("Thud", -1);
	}

	public void PlayFinishSound(Character c)
	{
		// Same choice as the other blow sounds, but passing true to the weapon sound instead of
		// false.
		if (c != null && c.CurWeapon != null && !c.CurWeapon.IsThrowWeapon)
			c.CurWeapon.PlayNormalSound(true);
		else
			SoundManager.Instance.SoundPlay("Finish", -1);
	}
}

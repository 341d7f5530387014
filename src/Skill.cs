/*
 * Holds one skill's state and runs its effects, built from a GameInfo.SkillInfo row, a level and
 * an owning item ID; the level scales whichever single value the row's enchant type names. AddTurn
 * counts turns until IsActive holds. Update then fires AtOnce skills each frame and otherwise
 * advances a timer that has already started. Use switches on the action string and changes shared
 * singletons such as SkillManager, GameManager and StreamManager, doing one-time setup while
 * m_bFirst is true. CheckActiveTime calls Clear once the duration passes, and ClearEffect undoes
 * that setup and re-arms m_bFirst. Some actions also write fields of the other skills in
 * SkillManager.m_SkillList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A plain class, not a MonoBehaviour, so nothing calls Update here by itself; the owner must call
/// Update, AddTurn, Use and Clear.
/// </summary>
public class Skill
{
    /// <summary>
    /// Data row that every Value getter, the action dispatch and the undo logic read.
    /// </summary>
    GameInfo.SkillInfo m_Info;
    /// <summary>
    /// Parsed once in the constructor from the row's activeType string and never reassigned.
    /// </summary>
    eActiveType m_ActiveType;

    /// <summary>
    /// Turns counted so far toward activation. AddTurn raises it, Awaken sets it straight to Turn,
    /// and Clear resets it to 0, or to Turn when m_bRecall is set.
    /// </summary>
    int m_iActive;
    /// <summary>
    /// Turn threshold taken from ValueTurn in the constructor and in Clear(true); another skill's
    /// TurnDown may lower it, with a floor of 5.
    /// </summary>
    int m_iActiveMax;

    /// <summary>
    /// Seconds accumulated since the skill applied, checked against m_fActiveTimeMax. RegenHP and
    /// StayHeal also use it as their own tick counter.
    /// </summary>
    float m_fActiveTime;
    /// <summary>
    /// Duration limit taken from ValueTime; another skill's IncreaseTime adds to it and later
    /// subtracts the same Value1.
    /// </summary>
    float m_fActiveTimeMax;

    /// <summary>
    /// True until the first successful Use. One-time setup branches run only while it is true, and
    /// ClearEffect undoes that setup only when it is false, then sets it back to true.
    /// </summary>
    bool m_bFirst = true;
    /// <summary>
    /// Set on this skill by another skill's Recall. A later non-init Clear then leaves m_iActive at
    /// Turn, so the skill is active again at once. ClearEffect resets it.
    /// </summary>
    bool m_bRecall = false;
    /// <summary>
    /// When above 0 it replaces m_iActiveMax as the turn threshold. Miracle sets it, and Miracle's
    /// undo resets it to 0.
    /// </summary>
    public int m_MiracleTurn = 0;
    /// <summary>
    /// Effect object spawned by the current action; ClearEffect destroys it if it is still active
    /// and drops the reference.
    /// </summary>
    GameObject m_Effect;

    /// <summary>
    /// Order matters: m_Info and Level must be set before ValueTurn and ValueTime are read, because
    /// both add the level-based enchant bonus. Example: activeCount 10, enchantType "Turn",
    /// enchantValue 1 and level 3 give m_iActiveMax = 10 - 1*(3-1) = 8. Enum.Parse throws if
    /// activeType is not an exact eActiveType name.
    /// </summary>
    public Skill(GameInfo.SkillInfo info, int iLevel, string SetItemID)
    {
        OwnerItemID = SetItemID;
        m_Info = info;
        Level = iLevel;
        m_iActive = 0;
        m_iActiveMax = ValueTurn;
        m_fActiveTimeMax = ValueTime;
        m_ActiveType = (eActiveType)System.Enum.Parse(typeof(eActiveType), m_Info.activeType);
    }

    public float GetRemainTime
    {
        get
        {
            // Before any use this equals the full duration. It goes negative if m_fActiveTime
            // passes the maximum while m_iActiveMax is 0, because CheckActiveTime never clears in
            // that case.
            return m_fActiveTimeMax - m_fActiveTime;
        }
    }

    public string OwnerItemID
    {
        get;
        set;
    }

    public int Level
    {
        get;
        set;
    }

    public bool IsUse
    {
        get;
        set;
    }

    public bool IsActive
    {
        get
        {
            // Example: m_iActive 3 with Turn 5 is inactive, and it becomes active after two more
            // AddTurn calls. A Turn of 0 or less makes the skill active at once.
            return m_iActive >= Turn;
        }
    }

    public bool IsOccupied
    {
        get
        {
            // Passive skills always count as occupied. Other skills count only once their timer
            // has started, which happens on the first CheckActiveTime after a successful Use.
            return m_fActiveTime > 0 || ActiveType == eActiveType.Passive;
        }
    }
    public eActiveType ActiveType
    {
        get
        {
            return m_ActiveType;
        }
    }

    /// <summary>
    /// Member names must match the data's activeType strings exactly, because the constructor
    /// parses them with Enum.Parse. Update fires only AtOnce skills by itself.
    /// </summary>
    public enum eActiveType
    {
        AtOnce = 0,
        PickWeapon = 1,
        Attack = 2,
        Hit = 3,
        Brawl = 4,
        Super = 5,
        Death = 6,
        Passive = 7,
        Have = 8,
        BonusScore = 9,
    }

    public enum eUserState
    {
        None,
        Have,
        Use,
    }

    public string Action
    {
        get
        {
            return m_Info.action;
        }
    }

    public GameInfo.SkillInfo Info
    {
        get
        {
            return m_Info;
        }
    }

    public float Value1
    {
        get
        {
            // The level bonus is added only when the row's enchantType is "Value1". Example:
            // value1 20, enchantValue 5 and Level 3 give 20 + 5*2 = 30.
            return m_Info.value1 + GetEnchantValue(eEnchantType.Value1);
        }
    }

    public float Value2
    {
        get
        {
            return m_Info.value2 + GetEnchantValue(eEnchantType.Value2);
        }
    }

    public float ValueTime
    {
        get
        {
            // Duration in seconds. The constructor and Clear(true) read it, so a level change
            // takes effect at the next init clear.
            return m_Info.time + GetEnchantValue(eEnchantType.Time);
        }
    }

    public int ValueTurn
    {
        get
        {
            // Turn enchant subtracts, so higher levels need fewer turns. The cast truncates:
            // enchantValue 1.5 at level 2 removes 1 turn, not 1.5.
            return m_Info.activeCount - (int)GetEnchantValue(eEnchantType.Turn);
        }
    }

    public int Turn
    {
        get
        {
            // Miracle's override wins over the skill's own threshold whenever it is set, whether
            // it is higher or lower.
            return m_MiracleTurn > 0 ? m_MiracleTurn : m_iActiveMax;
        }
    }

    /// <summary>
    /// Member names are compared to m_Info.enchantType through ToString, so they must match the
    /// data's strings exactly.
    /// </summary>
    public enum eEnchantType
    {
        None,
        Turn,
        Value1,
        Value2,
        Time,
    }

    bool IsMagic
    {
        get
        {
            // Looks up the owning item's row by OwnerItemID. Recall, Miracle and Awaken use this
            // to leave Magic-class skills alone.
            return GameInfo.m_ItemTable[OwnerItemID].classType == "Magic";
        }
    }

    public string GetDesc(bool bNext = false)
    {
        // With bNext the description previews the next level without changing Level.
        int iLevel = bNext ? Level + 1 : Level;

        // Only Value1, Value2 and Time enchants insert a number into the text; Turn and None use
        // the plain description. Example: value2 10, enchantValue 2, Level 4 and bNext give iLevel
        // 5 and 10 + 2*4 = 18.
        if (Info.enchantType != eEnchantType.Turn.ToString() && Info.enchantType != eEnchantType.None.ToString())
        {
            float fEnchantValue = GetValue((eEnchantType)System.Enum.Parse(typeof(eEnchantType), Info.enchantType), iLevel);

            return Locale.Get(Info.desc, fEnchantValue);
        }

        return Locale.Get(Info.desc);
    }

    public Hero m_Hero
    {
        get
        {
            // Shortcut to the single hero held by GameManager, read again on every access.
            return GameManager.Instance.m_Hero;
        }
    }

    /// <summary>
    /// Counts only while inactive and while SkillManager allows skill use, so the counter stops at
    /// the threshold. It can sit above Turn if the threshold later drops, and IsActive stays true
    /// in that case.
    /// </summary>
    public void AddTurn()
    {
        if (IsActive == false && SkillManager.Instance.m_bSkillUse)
        {
            ++m_iActive;
        }
    }

    public int CoolTime
    {
        get
        {
            // Turns left before activation; 0 or negative once active.
            return Turn - m_iActive;
        }
    }
    /// <summary>
    /// Level 1 gets no bonus, and only the enchant type named in the row gets any. Example:
    /// enchantValue 5 at Level 4 gives 15 for the matching type and 0 for every other type.
    /// </summary>
    public float GetEnchantValue(eEnchantType eType)
    {
        if (eType.ToString() == m_Info.enchantType)
        {
            return m_Info.enchantValue * (Level - 1);
        }

        return 0;
    }

    /// <summary>
    /// Same formula with an explicit level, so GetValue can preview levels other than the current
    /// one.
    /// </summary>
    public float GetEnchantValue(eEnchantType eType, int iLevel)
    {
        if (eType.ToString() == m_Info.enchantType)
        {
            return m_Info.enchantValue * (iLevel - 1);
        }

        return 0;
    }

    /// <summary>
    /// Computes a stat at any level without touching Level. A None type keeps the 0 base and gets
    /// no bonus.
    /// </summary>
    public float GetValue(eEnchantType eType, int iLevel)
    {
        float fValue = 0;

        switch(eType)
        {
            case eEnchantType.Value1:
                fValue = m_Info.value1;
                break;

            case eEnchantType.Value2:
                fValue = m_Info.value2;
                break;

            case eEnchantType.Turn:
                fValue = m_Info.activeCount;
                break;

            case eEnchantType.Time:
                fValue = m_Info.time;
                break;
        }

        float fEnchantValue = GetEnchantValue(eType, iLevel);
        // The Turn enchant reduces the turn count, so its bonus is negated. Example: activeCount
        // 10, enchantValue 1 and iLevel 4 give 10 - 3 = 7.
        fEnchantValue = (eType == eEnchantType.Turn ? -fEnchantValue : fEnchantValue);

        return fValue + fEnchantValue;
    }

    /// <summary>
    /// Called per frame by the owner. While the game is finished, or during a fatality, glory or an
    /// active bonus, neither activation nor the timer advances.
    /// </summary>
    public void Update()
    {
        if (GameManager.Instance.GameFinished == true
            || m_Hero.m_IsFatalityActive == true
            || GameManager.Instance.m_bGlory == true
            || BonusManager.IsActive == true)
        {
            return;
        }

        // An active AtOnce skill calls Use every frame, and Use's tail advances the timer only
        // when the call applies. Any other skill whose timer has started keeps ticking here, even
        // though nothing calls Use again.
        if (IsActive == true && m_ActiveType == eActiveType.AtOnce)
        {
            Use(null);
        }
        else if (m_fActiveTime > 0)
        {
            CheckActiveTime();
        }
    }

    // action에 따른 Apply
    // 발동형 스킬은 SkillManager에서 Apply, 사망형 스킬은 Character에서 Apply
    public bool Use(Unit target = null, Unit.eDirection dir = Unit.eDirection.None)
    {
        // Drives the shared tail. Only an applied call does first-use bookkeeping and advances the
        // timer. Cases that never set it (Union, StylePoint, StyleMoney and the Have* actions), or
        // that fail their conditions, return false with the timer untouched.
        bool isApply = false;

        // 스킬 사용
        if (SkillManager.Instance.m_bSkillUse == true)
        {
            // An action string with no matching case leaves isApply false.
            switch (m_Info.action)
            {
                case "WeaponRain":
                    {
                        // The loop compares an int to a float, so a fractional Value1 rounds up:
                        // 2.5 spawns weapons for i = 0, 1 and 2.
                        for (int i = 0; i < Value1; ++i)
                        {
                            Weapon weapon = EffectPool.Instantiate(GameManager.Instance.m_WeaponObject).GetComponent<Weapon>();
                            weapon.WeaponRain();
                        }
                        isApply = true;
                    }
                    break;
                    
                case "WeaponPower":
                    {
                        Weapon weapon = target as Weapon;
                        
                        if (weapon != null)
                        {
                            // Short-circuit: Enum.Parse runs only when target is not "All", and it
                            // throws if target is not an eWeaponType name.
                            if (m_Info.target == "All" || weapon.WeaponType == (Weapon.eWeaponType)System.Enum.Parse(typeof(Weapon.eWeaponType), m_Info.target))
                            {
                                // Skips a weapon whose WeaponIndex is 4 and any weapon already in
                                // a normal throw.
                                if (weapon.WeaponIndex != 4 && weapon.m_bNormalThrowing == false)
                                {
                                    isApply = true;
                                    weapon.Life += (int)Value1;

                                    // Relies on enum order: only weapon types declared up to Throw
                                    // get the tint.
                                    if (weapon.WeaponType <= Weapon.eWeaponType.Throw)
                                    {
                                        weapon.CurColor = new Color(1f, 0.27f, 0);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case "Range":
                    {
                        // These guards keep repeated calls from turning on effects that are
                        // already showing; ClearEffect turns both off.
                        if (BackgroundManager.Instance.IsShowLightUpEffect == false)
                        {
                            BackgroundManager.Instance.SetLightUpEffect(true, Value1);
                        }

                        if (EffectManager.Instance.IsEffectLightUpOn == false)
                        {
                            EffectManager.Instance.SetEffectLightUp(true, m_Hero.ThisTransform);
                        }
                        
                        List<Unit> unitList = StreamManager.Instance.GetEnemyList();

                        foreach (var unit in unitList)
                        {
                            if(unit.IsDeath == false)
                            {
                                // Only horizontal distance counts. With Value1 2, living enemies
                                // closer than 2.64 are marked AleadySelected.
                                float x = Util.Abs(m_Hero.Position.x - unit.Position.x);

                                if(x < Value1 + 0.64f)
                                {
                                    unit.AleadySelected = true;
                                }
                            }
                        }

                        isApply = true;
                    }
                    break;

                case "Unarmed":
                    {
                        m_Hero.SetUnarmed(true);
                        isApply = true;
                    }
                    break;

                case "SlowSpeed":
                    {
                        // The factor changes only on first use, and ClearEffect adds the same
                        // amount back. Example: Value1 30 lowers EnemySlowFactor by 0.3.
                        if (m_bFirst == true)
                        {
                            if (m_Info.target == "Enemy")
                            {
                                SkillManager.Instance.EnemySlowFactor -= Value1 / 100f;
                            }
                            else if(m_Info.target == "Brawl")
                            {
                                SkillManager.Instance.BrawlSlowFactor -= Value1 / 100f;

                                // Brawl speed is scaled by the combined factor at this moment,
                                // which includes reductions from other skills.
                                BrawlController.Instance.Speed *= SkillManager.Instance.BrawlSlowFactor;
                                BrawlController.Instance.Brawler.BrawlMasterEffect = true;
                            }
                        }

                        isApply = true;
                    }
                    break;

                case "Freezing":
                    {
                        // The caller supplies the facing direction for the one-time freeze.
                        if (m_bFirst == true)
                        {
                            FreezingPoint(dir);
                        }
                        
                        isApply = true;
                    }
                    break;

                case "DeepImpact":
                    {
                        if (m_bFirst == true)
                        {
                            DeepImapact();
                        }

                        isApply = true;
                    }
                    break;

                case "Heal":
                    {
                        // Applies only while the hero is missing life. A matching enemy becomes a
                        // 1-life healer, and the call counts as applied even with a null target.
                        if (GameManager.Instance.m_Hero.IsLifeFull == false)
                        {
                            Enemy enemy = target as Enemy;

                            if (enemy != null)
                            {
                                enemy.EnemyType = Enemy.eEnemyType.Healer;
                                enemy.Life = 1;
                            }

                            isApply = true;
                        }
                    }
                    break;

                case "Deflect":
                    {
                        Enemy enemy = target as Enemy;

                        if (enemy != null)
                        {
                            // An empty target matches every enemy type; otherwise the enemy type's
                            // name must equal it.
                            if (string.IsNullOrEmpty(m_Info.target) == true || enemy.EnemyType.ToString() == m_Info.target)
                            {
                                // Random.Range with ints returns 0 to 99, so Value1 25 succeeds on
                                // 25 of 100 outcomes.
                                if (UnityEngine.Random.Range(0, 100) < Value1)
                                {
                                    SoundManager.Instance.SoundPlay("deflect", -1);
                                    isApply = true;
                                }
                            }
                        }
                    }
                    break;
                    
                case "ThrowWeapon":
                    {
                        Weapon weapon = target as Weapon;

                        // Blocked during glory and for a weapon already thrown this way. Value1
                        // 150 stores a point factor of 1.5.
                        if (weapon != null && weapon.WeaponType <= Weapon.eWeaponType.Throw && m_Hero.IsGlory == false && weapon.m_bNormalThrowing == false)
                        {
                            weapon.m_bNormalThrowing = true;
                            weapon.m_fNormalThrowPointFactor = Value1 / 100f;
                            isApply = true;
                        }
                    }
                    break;

                case "Knockback":
                    {
                        Enemy enemy = target as Enemy;

                        // Only a 1-life enemy without a throw weapon qualifies, and not while a
                        // bonus, brawl or The One special attack is active.
                        if (enemy != null && enemy.Life == 1 && enemy.HasThrowWeapon == false
                            && BonusManager.IsActive == false && BrawlController.Instance.IsActive == false && SpecialAttackManager.Instance.IsTheOneActive == false)
                        {
                            m_Hero.SetMove(enemy.Position, m_Hero.HeroSpeed, false);
                            m_Hero.SetAttack(enemy);
                            EffectManager.Instance.SetEffectIronfist(m_Hero.ThisTransform);

                            // Thorns writes the same fixed values to these shared fields.
                            GameManager.Instance.IronFistMove = 3f;
                            SkillManager.Instance.IronFistTime = 1f;
                            isApply = true;
                        }
                    }
                    break;

                case "SlowReaction":
                    {
                        // Living enemies get a fixed hit timer once; ClearEffect restores them
                        // from StreamManager's reaction factor.
                        if (m_bFirst == true)
                        {
                            List<Unit> enemyList = StreamManager.Instance.GetEnemyList();

                            foreach (var enemy in enemyList)
                            {
                                Enemy e = enemy as Enemy;

                                if (e != null && e.IsDeath == false)
                                {
                                    e.m_fHitTimerMax = 0.66f;
                                }
                            }
                        }

                        // A new ghost is created on every call. Its x offset swings by up to 0.06
                        // with the active time, so successive ghosts wobble.
                        GameObject ghost = EffectManager.Instance.CreateGhost(m_Hero.GetRenderer, Color.green, 1.5f, true);
                        Vector3 v3Dir = ghost.transform.position;
                        v3Dir.x += Mathf.Sin(m_fActiveTime * 10) * 0.06f;
                        ghost.transform.position = v3Dir;

                        isApply = true;
                    }
                    break;

                case "GreyOut":
                    {
                        if (m_bFirst == true)
                        {
                            GameManager.Instance.SetSpecialMode(true);
                            EffectManager.Instance.SetGrayMode(true);
                        }

                        isApply = true;
                    }
                    break;

                // No effect of its own here; applying only starts the timer and the first-use
                // announcement.
                case "SlowAssault":
                    {
                        isApply = true;
                    }
                    break;

                case "Revival":
                    {
                        // Only the first call counts as applied, so later calls return false and
                        // do not advance the timer through Use.
                        if (m_bFirst == true)
                        {
                            GameManager.Instance.StartRevival(Value1 / 100f);
                            isApply = true;
                        }
                    }
                    break;

                case "ClosestMoney":
                    {
                        SkillManager.Instance.m_fClosestMoneyLength = Value1;
                        // Example: Value2 50 gives a factor of 1.5. ClearEffect resets the length
                        // to 0 and the factor to 1.
                        SkillManager.Instance.m_fClosestMoneyFactor = 1 + (Value2 / 100f);
                        isApply = true;
                    }
                    break;

                case "Vampire":
                    {
                        Enemy enemy = target as Enemy;

                        // The enemy type's name must equal target exactly; a null target or
                        // another type does nothing.
                        if (enemy != null && enemy.EnemyType.ToString() == m_Info.target)
                        {
                            m_Hero.Heal(Value1, true);
                            isApply = true;
                        }
                    }
                    break;

                case "FreezingTiger":
                    {
                        // The call counts as applied even when the roll fails or the guards block
                        // the freeze, so the timer still runs.
                        if (Util.CheckProbability(Value1) == true)
                        {
                            if (BrawlController.IsBrawling == false
                                && BonusManager.IsSetup == false && BonusManager.IsActive == false
                                && SpecialAttackManager.Instance.IsTheOneActive == false && SpecialAttackManager.Instance.IsSmashActive == false
                                && GameManager.Instance.m_Hero.m_FatalityType != Character.eFatalityType.Assault)
                            {
                                // target 적

                                Enemy enemy = target as Enemy;

                                if (enemy != null)
                                {
                                    // Positive HeroDistance faces the hero right, otherwise left.
                                    Unit.eDirection fdir = enemy.HeroDistance > 0 ? Unit.eDirection.Right : Unit.eDirection.Left;
                                    FreezingPoint(fdir);
                                }
                            }
                        }

                        isApply = true;
                    }
                    break;

                case "Union":
                    {
                        // isApply stays false, so this neither starts the timer nor announces.
                        // UseUnion's bonuses are added again on every call that reaches here.
                        UseUnion();
                    }
                    break;

                case "StatUp":
                    {
                        // Adds to the shared passive stats each time Use reaches here; ClearEffect
                        // has no matching case for this action.
                        UsePassiveStat();
                        isApply = true;
                    }
                    break;

                case "WeaponRate":
                    {
                        // ClearEffect puts the rate back to 1.0.
                        SkillManager.Instance.m_fThrowWeaponRate = Value1;
                        isApply = true;
                    }
                    break;

                case "Recall":
                    {
                        // Flags every non-Magic skill in the list, this one too unless its owner
                        // is Magic. Each flagged skill's next ordinary Clear leaves it active.
                        m_Effect = EffectManager.Instance.CreateEffect("Effect_SkillRecall", m_Hero.Position);
                        m_Effect.transform.parent = m_Hero.ThisTransform;

                        foreach (Skill skill in SkillManager.Instance.m_SkillList)
                        {
                            if (skill.IsMagic == false)
                            {
                                skill.m_bRecall = true;
                            }
                        }

                        isApply = true;
                    }
                    break;

                case "Miracle":
                    {
                        // The effect spawns once, but the override is rewritten on every call.
                        // Example: Value1 3 makes each non-Magic skill active after 3 counted
                        // turns.
                        if (m_bFirst == true)
                        {
                            m_Effect = EffectManager.Instance.CreateEffect("Effect_SlowAssult", m_Hero.Position);
                            m_Effect.transform.parent = m_Hero.ThisTransform;
                        }

                        foreach (Skill skill in SkillManager.Instance.m_SkillList)
                        {
                            if (skill.IsMagic == false)
                            {
                                skill.m_MiracleTurn = (int)Value1;
                            }
                        }


                        isApply = true;
                    }
                    break;

                case "Juggler":
                    {
                        // TopSpeed is saved before Speed is scaled so the undo can restore it.
                        // Value1 2 doubles the current stream speed.
                        if (m_bFirst == true)
                        {
                            m_Effect = EffectManager.Instance.CreateEffect("Effect_Juggler", m_Hero.Position);
                            m_Effect.transform.parent = m_Hero.ThisTransform;

                            SkillManager.Instance.m_EnemyGenFactor = Value1;
                            SkillManager.Instance.m_fSaveTopSpeed = StreamManager.Instance.TopSpeed;
                            StreamManager.Instance.Speed *= SkillManager.Instance.m_EnemyGenFactor;
                        }
                        
                        isApply = true;
                    }
                    break;

                case "EarthQuake":
                    {
                        // UI, the skill bar and the looping sound start only once; ClearEffect
                        // stops them.
                        if (m_bFirst == true)
                        {
                            m_Effect = EffectManager.Instance.CreateEffect("Effect_Earthquake", m_Hero.Position);
                            UIEffect.Instance.SuperSkill_TouchButton(true);
                            UITheOne.Instance.SetSkillBar(this);

                            SoundManager.Instance.PlayLoopSingleSound("Earthquake_002");
                        }

                        m_Hero.m_AniController.SetSuperAnimation(3);

                        // Every call kills each living unit in the closest list that can hit the
                        // hero; the loop matches KillClosestList.
                        bool isAttackHero = true;

                        List<Unit> closestList = GameManager.Instance.GetClosestList();

                        foreach (var unit in closestList)
                        {
                            // Non-weapon units always qualify; weapons qualify only when
                            // IsAttackHero is true.
                            isAttackHero = unit.IsWeapon == true ? (unit as Weapon).IsAttackHero : true;

                            if (unit.IsDeath == false && isAttackHero == true)
                            {
                                unit.Life = 0;
                                unit.IsSkillDeath = true;
                                unit.GetHit();

                                Enemy enemy = unit as Enemy;

                                if (enemy != null)
                                {
                                    enemy.DeepImpactDeath();
                                }
                            }
                        }

                        SoundManager.Instance.SoundPlay("Earthquake_001", -1);
                        TimeScaleManager.Instance.SetShake(0.5f, new Vector2(0.05f, 0.05f));

                        isApply = true;
                    }
                    break;

                case "Awaken":
                    {
                        // Sets each non-Magic skill's counter to its current threshold, so all of
                        // them become active at once.
                        m_Effect = EffectManager.Instance.CreateEffect("Effect_Paradise", m_Hero.Position);
                        m_Effect.transform.parent = m_Hero.ThisTransform;

                        foreach (Skill skill in SkillManager.Instance.m_SkillList)
                        {
                            if (skill.IsMagic == false)
                            {
                                skill.m_iActive = skill.Turn;
                            }
                        }

                        isApply = true;
                    }
                    break;

                case "OutsideKill":
                    {
                        // The effect spawns only on first use, but the kill sweep runs on every
                        // call.
                        if (m_bFirst == true)
                        {
                            m_Effect = EffectManager.Instance.CreateEffect("Effect_SwordHell", m_Hero.Position);
                            m_Effect.transform.parent = m_Hero.ThisTransform;
                        }
                        
                        List<Unit> closestList = GameManager.Instance.GetClosestList();
                        bool isAttackHero = true;
                        List<Unit> enemyList = StreamManager.Instance.GetEnemyList();

                        foreach (var unit in enemyList)
                        {
                            isAttackHero = unit.IsWeapon == true ? (unit as Weapon).IsAttackHero : true;

                            // Only living units whose absolute hero distance is strictly between
                            // 2.8 and 5.4 are killed; nearer and farther units are kept.
                            if (unit.IsDeath == false && isAttackHero == true && Util.Abs(unit.HeroDistance) < 5.4f && Util.Abs(unit.HeroDistance) > 2.8f)
                            {
                                unit.Life = 0;
                                unit.IsSkillDeath = true;
                                unit.GetHit();

                                Enemy enemy = unit as Enemy;

                                if (enemy != null)
                                {
                                    enemy.DeepImpactDeath();
                                }
                            }
                        }

                        isApply = true;
                    }
                    break;

                case "RegenHP":
                    {
                        // Heals only while the hero is missing life, with the show flag set once
                        // per 3 accumulated seconds. Example: Value1 10 with deltaTime 0.02 heals
                        // 0.2 per call.
                        if (m_Hero.IsLifeFull == false)
                        {
                            bool isEffect = false;
                            
                            m_fActiveTime += Time.deltaTime;

                            // Resetting the shared counter means m_fActiveTime wraps to 0 every 3
                            // seconds here.
                            if (m_fActiveTime > 3.0f)
                            {
                                m_fActiveTime = 0;
                                isEffect = true;
                            }

                            m_Hero.Heal(Time.deltaTime * Value1, isEffect);
                        }
                        
                        isApply = true;
                    }
                    break;

                case "ImpactGold":
                    {
                        // Added once and subtracted by ClearEffect, so several skills of this kind
                        // stack while active.
                        if (m_bFirst == true)
                        {
                            SkillManager.Instance.m_iImpactGold += (int)Value1;
                        }

                        isApply = true;
                    }
                    break;

                case "BrawlGold":
                    {
                        if (m_bFirst == true)
                        {
                            SkillManager.Instance.m_iBrawlGold += (int)Value1;
                        }

                        isApply = true;
                    }
                    break;

                case "ComboBonus":
                    {
                        // The combo count must be strictly greater than Value2. The bonus is added
                        // on every call while that holds; Value1 10 adds 0.1.
                        if (GameManager.Instance.m_iComboCount > (int)Value2)
                        {
                            RewardManager.Instance.AddBonusFactor(Value1 / 100f);
                        }

                        isApply = true;
                    }
                    break;

                case "BonusKill":
                    {
                        if (m_bFirst == true)
                        {
                            // Added only on first use.
                            SkillManager.Instance.m_bThrowMoreKillRate += Value1;
                        }

                        isApply = true;
                    }
                    break;

                case "TurnDown":
                    {
                        if (m_bFirst == true)
                        {
                            // For equipped mystiques whose class equals target, each ability's
                            // threshold drops by Value1 with a floor of 5. ValueTurn 12 with
                            // Value1 4 gives 8; ValueTurn 7 gives 5. Clear(true) on those skills
                            // restores ValueTurn.
                            foreach (int equip in PlayerInfo.Instance.m_EquipedMystiques)
                            {
                                if (ItemManager.m_Mystiques[equip].m_Info.classType == Info.target)
                                {
                                    foreach (Skill skill in ItemManager.m_Mystiques[equip].m_AbilityList)
                                    {
                                        skill.m_iActiveMax = Mathf.Max(5, skill.ValueTurn - (int)Value1);
                                    }
                                }
                            }
                        }

                        isApply = true;
                    }
                    break;
                case "StunRecover":
                    {
                        Enemy enemy = target as Enemy;
                        if (enemy != null)
                        {
                            // Heals only for a brawler or colour enemy that is currently hit while
                            // the SlowReaction skill is occupied.
                            if (enemy.IsBrawler == true || enemy.IsColour == true)
                            {
                                if (enemy.IsHit == true && SkillManager.Instance.CheckOccupied("SlowReaction") == true)
                                {
                                    m_Hero.Heal(Value1, true);
                                    isApply = true;
                                }
                            }
                        }
                    }

                    break;
                case "IncreaseTime":
                    {
                        // On first use, extends the duration of every listed skill whose action
                        // equals target. Value1 2 turns a 5 s limit into 7 s, and ClearEffect
                        // subtracts the same amount.
                        if (m_bFirst == true)
                        {
                            foreach (var item in SkillManager.Instance.m_SkillList)
                            {
                                if (item.Action == m_Info.target)
                                {
                                    item.m_fActiveTimeMax += Value1;
                                }
                            }
                        }

                        isApply = true;
                    }
                    break;
                case "StayHeal":
                    {
                        // Heals in whole seconds and keeps the fraction. An accumulated 2.3 heals
                        // 2*Value1 and leaves 0.3. Only calls that heal count as applied.
                        if (m_Hero.IsLifeFull == false)
                        {
                            m_fActiveTime += Time.deltaTime;
                            if (m_fActiveTime > 1.0f)
                            {
                                int iSeconds = (int)m_fActiveTime;
                                m_fActiveTime -= iSeconds;
                                m_Hero.Heal(iSeconds * Value1, true);
                                isApply = true;
                            }
                        }                        
                    }
                    break;
                case "Thorns":
                    {
                        // The probability roll comes first; the bonus, Assault fatality and The
                        // One mode each block the effect.
                        if (Util.CheckProbability(Value1) && BonusManager.IsActive == false && m_Hero.m_FatalityType != Character.eFatalityType.Assault
                            && SpecialAttackManager.Instance.IsTheOneActive == false)
                        {
                            GameManager.Instance.IronFistMove = 3f;
                            SkillManager.Instance.IronFistTime = 1f;                            
                            isApply = true;
                        }
                    }
                    break;
                case "StylePoint":
                    {
                        // Adds to the point factor on every matching call without setting isApply,
                        // so nothing starts or undoes it here.
                        if (m_Hero.AttackStyle.ToString() == m_Info.target)
                        {
                            SkillManager.Instance.m_PassiveStat.m_fPointFactor += Value1 / 100f;
                        }
                    }
                    break;
                case "StyleMoney":
                    {
                        if (m_Hero.AttackStyle.ToString() == m_Info.target)
                        {
                            SkillManager.Instance.m_PassiveStat.m_fMoneyFactor += Value1 / 100f;
                        }
                    }
                    break;
                case "Blizzard":
                    {
                        // One-time setup; ClearEffect stops the loop sound and calls
                        // BlizzardClear.
                        if (m_bFirst == true)
                        {
                            BlizzardActive();
                        }
                        isApply = true;
                    }
                    break;

                case "Avatar":
                    {
                        // Setup happens once, but the avatar effect is refreshed every call with
                        // Value1 truncated to an int count.
                        if (m_bFirst == true)
                        {
                            AvatarPoint();
                        }

                        EffectManager.Instance.SetEffectAvatar(m_Hero.Position, (int)Value1);

                        isApply = true;
                    }
                    break;

                case "HaveSmash":
                    {
                        // Keeps the largest factor among the skills that set it. Value1 30
                        // replaces an existing 0.2 with 0.3 but leaves 0.4 alone.
                        SkillManager.Instance.m_bHaveSmash = true;
                        if (SkillManager.Instance.m_fSmashPointFactor < (Value1 / 100f))
                            SkillManager.Instance.m_fSmashPointFactor = (Value1 / 100f);
                    }
                    break;
                case "HaveFatality":
                    {
                        SkillManager.Instance.m_bHaveFatality = true;
                        if (SkillManager.Instance.m_fFatalityPointFactor < (Value1 / 100f))
                            SkillManager.Instance.m_fFatalityPointFactor = (Value1 / 100f);
                    }
                    break;
                case "HaveLastHit":
                    {
                        SkillManager.Instance.m_bHaveLastHit = true;
                        if (SkillManager.Instance.m_fLastHitPointFactor < (Value1 / 100f))
                            SkillManager.Instance.m_fLastHitPointFactor = (Value1 / 100f);
                    }
                    break;
                case "HavePickWeapon":
                    {
                        SkillManager.Instance.m_bHavePickWeapon = true;
                        // Same largest-wins rule, with Value1 truncated to an int.
                        if(SkillManager.Instance.m_iPickWeaponPoint < (int)Value1)
                            SkillManager.Instance.m_iPickWeaponPoint = (int)Value1;
                    }
                    break;
                case "Berserk":
                    {
                        // Turns on auto play with a fast response and attaches the aura to the
                        // hero once; ClearEffect turns auto play off.
                        if (m_bFirst == true)
                        {
                            AutoPlayer.Instance.m_bAutoPlayMode = true;
                            AutoPlayer.Instance.m_autoPlayResponseTime = 0.1f;
                            m_Effect = EffectManager.Instance.CreateEffect("Effect_Aura_Purpple");
                            m_Effect.transform.parent = m_Hero.ThisTransform;
                            m_Effect.transform.localPosition = new Vector3(0f, 0.7f, 0f);
                            m_Effect.transform.localScale = Vector3.one;
                            SoundManager.Instance.SoundPlay("Berserk", -1);
                        }
                        isApply = true;
                    }
                    break;
                case "Berserk_Death":
                    {
                        // Only the first call applies, and GameManager.StartBerserk receives the
                        // aura effect along with Value1.
                        if (m_bFirst == true)
                        {
                            AutoPlayer.Instance.m_bAutoPlayMode = true;
                            AutoPlayer.Instance.m_autoPlayResponseTime = 0.1f;
                            m_Effect = EffectManager.Instance.CreateEffect("Effect_Aura_Purpple");
                            m_Effect.transform.parent = m_Hero.ThisTransform;
                            m_Effect.transform.localPosition = new Vector3(0f, 0.7f, 0f);
                            m_Effect.transform.localScale = Vector3.one;
                            EffectManager.Instance.CreateEffect("Effect_Wind", m_Hero.ThisTransform.position);
                            SoundManager.Instance.SoundPlay("Capoeira_Reboot", -1);
                            GameManager.Instance.StartBerserk(Value1, m_Effect);
                            isApply = true;
                        }
                    }
                    break;
                case "Guillotine":
                    {
                        // The first call starts the runaway setup, effect, UI and sound. Each
                        // later call rewinds every Animation under the effect to frame 0, replays
                        // it, and plays the sound and super animation again.
                        if (m_bFirst == true)
                        {
                            GameManager.Instance.StartEnemyRunawaySetup();
                            m_Effect = EffectManager.Instance.CreateEffect("Effect_Guilloutine", m_Hero.Position);
                            UIEffect.Instance.SuperSkill_TouchButton(true);
                            UITheOne.Instance.SetSkillBar(this);
                            SoundManager.Instance.SoundPlay("Guillotine_002", -1);
                        }
                        else
                        {
                            if (m_Effect != null)
                            {
                                Animation[] effectAni = m_Effect.GetComponentsInChildren<Animation>();
                                foreach (var one in effectAni)
                                {
                                    one.Stop();
                                    m_Effect.SampleAnimation(one.clip, 0f);
                                    one.Play();
                                }
                            }
                            SoundManager.Instance.SoundPlay("Guillotine_002", -1);
                            m_Hero.m_AniController.SetSuperAnimation(5);
                        }
                        isApply = true;
                    }
                    break;
            }

            // A successful first use announces the skill, except for Passive ones. m_bFirst turns
            // false here, so one-time branches stop repeating and ClearEffect will undo them.
            if (isApply == true)
            {
                if (m_bFirst == true)
                {
                    m_bFirst = false;

                    if (m_ActiveType != eActiveType.Passive)
                    {
                        UIFlyIn.Instance.Fly_In_Skills(Info.name);
                        SoundManager.Instance.SkillSoundPlay(this.Info.sound);
                    }
                }

                // Advances the timer once per applied call, so a frame where Use applies ticks it
                // here rather than in Update's timer branch.
                CheckActiveTime();
            }
        }

        return isApply;
    }

    // 스킬 초기화 시점 체크
    public void CheckActiveTime()
    {
        // A threshold of 0 means the skill never expires by time. Example: with a 5 s limit it
        // clears on the first tick that takes the total past 5.
        m_fActiveTime += Time.deltaTime;

        if (m_fActiveTime > m_fActiveTimeMax && m_iActiveMax != 0)
        {
            Clear();
        }
    }

    /// <summary>
    /// Steps run in order: effect teardown, then the action-specific undo only if first use
    /// happened, then re-arming m_bFirst for the next Use.
    /// </summary>
    void ClearEffect()
    {
        // 초기화시 특수스킬 처리
        m_bRecall = false;

        if (m_Effect != null)
        {
            // The effect is destroyed only when it is still active, but the reference is dropped
            // either way.
            if (m_Effect.activeSelf == true)
            {
                EffectManager.Instance.DestroyEffect(m_Effect);
            }

            m_Effect = null;
        }

        // 초기화시 특수 스킬 처리
        // 초기화 시키지 않았지만 초기화 된 것 처럼
        if (m_bFirst == false)
        {
            // Each case reverses the one-time setup that Use performed for that action.
            switch (m_Info.action)
            {
                case "Range": // 원거리 Cancel
                    {
                        BackgroundManager.Instance.SetLightUpEffect(false, 0);
                        EffectManager.Instance.SetEffectLightUp(false);
                    }
                    break;

                case "Unarmed":
                    {
                        m_Hero.SetUnarmed(false);
                    }
                    break;
                case "SlowSpeed": // 슬로우 스피드 본모습으로
                    {
                        if (m_Info.target == "Enemy")
                        {
                            // Adds back what first use subtracted; Value1 30 restores 0.3.
                            SkillManager.Instance.EnemySlowFactor += Value1 / 100f;
                        }
                        else if(m_Info.target == "Brawl")
                        {
                            SkillManager.Instance.BrawlSlowFactor += Value1 / 100f;
                        }
                    }
                    break;

                case "SlowReaction": // 슬로우 리액션
                    {
                        // Refreshes the stream's reaction factor before copying it to every living
                        // enemy.
                        StreamManager.Instance.UpdateReactionFactor();
                        List<Unit> enemyList = StreamManager.Instance.GetEnemyList();

                        foreach (var enemy in enemyList)
                        {
                            Enemy e = enemy as Enemy;

                            if (e != null && e.IsDeath == false)
                            {
                                e.m_fHitTimerMax = StreamManager.Instance.m_fReactionFactor;
                            }
                        }
                    }
                    break;

                case "GreyOut": // 흑백모드
                    {
                        GameManager.Instance.SetSpecialMode(false, true);
                        EffectManager.Instance.SetGrayMode(false);
                    }
                    break;

                case "ClosestMoney": // 목숨을 건 수집
                    {
                        SkillManager.Instance.m_fClosestMoneyLength = 0;
                        SkillManager.Instance.m_fClosestMoneyFactor = 1;
                    }
                    break;

                case "WeaponRate":
                    {
                        SkillManager.Instance.m_fThrowWeaponRate = 1.0f;
                    }
                    break;

                case "Miracle":
                    {
                      // Clears the override on every listed skill except Miracle actions,
                      // including skills Miracle never set.
                      foreach (Skill skill in SkillManager.Instance.m_SkillList)
                      {
                        if (skill.Action != "Miracle")
                        {
                          skill.m_MiracleTurn = 0;
                        }
                      }
                    }
                    break;

                case "Juggler":
                    {
                        // Speed returns to the saved top speed only during an active bonus;
                        // otherwise it is set to 0.
                        StreamManager.Instance.TopSpeed = SkillManager.Instance.m_fSaveTopSpeed;
                        StreamManager.Instance.Speed = (BonusManager.IsActive == true ? SkillManager.Instance.m_fSaveTopSpeed : 0f);
                        SkillManager.Instance.m_EnemyGenFactor = 1.0f;
                    }
                    break;

                case "EarthQuake":
                    {
                        UITheOne.Instance.SetTheOneProgress_Bar(false);
                        UIEffect.Instance.SuperSkill_TouchButton(false);
                        SoundManager.Instance.SetPlayLoop(false, "Earthquake_002");
                    }
                    break;
                case "ImpactGold":
                    {
                        // Value1 is read again here, so the amount removed equals the amount added
                        // only while Level is unchanged.
                        SkillManager.Instance.m_iImpactGold -= (int)Value1;
                    }
                    break;
                case "BrawlGold":
                    {
                        SkillManager.Instance.m_iBrawlGold -= (int)Value1;
                    }
                    break;
                case "Blizzard":
                {
                    // Stops the loop before restoring the stream and the hero's animation.
                    SoundManager.Instance.SetPlayLoop(false, "Blizzard");
                    BlizzardClear();
                    m_Hero.m_AniController.SetSuperAnimationStop();
                }
                break;
                case "Avatar":
                    {
                        AvatarClear();
                    }
                    break;
                case "Berserk":
                    {
                        // Stops auto play and ends the hero's super animation and progress bar.
                        AutoPlayer.Instance.m_bAutoPlayMode = false;
                        GameManager.Instance.StartEnemyRunawaySetup();

                        m_Hero.m_AniController.SetSuperAnimationStop();
                        UITheOne.Instance.SetTheOneProgress_Bar(false);
                    }
                    break;
                case "Berserk_Death":
                    {
                        AutoPlayer.Instance.m_bAutoPlayMode = false;
                        GameManager.Instance.StartEnemyRunawaySetup();

                        m_Hero.m_AniController.SetSuperAnimationStop();
                        UITheOne.Instance.SetTheOneProgress_Bar(false);
                        UIEffect.Instance.ResetBerserkUI();
                        m_Hero.m_CapoeiraBerserk = false;
                    }
                    break;
                case "Guillotine":
                    {
                        UITheOne.Instance.SetTheOneProgress_Bar(false);
                        UIEffect.Instance.SuperSkill_TouchButton(false);
                        GameManager.Instance.StartEnemyRunawaySetup();
                        StreamManager.Instance.SetStreamAttackDelay(0.5f);
                        m_Hero.m_AniController.SetSuperAnimationStop();
                    }
                    break;
                case "IncreaseTime":
                    {
                        foreach (var item in SkillManager.Instance.m_SkillList)
                        {
                            if (item.Action == m_Info.target)
                            {
                                // Subtracts the extension that first use added to each matching
                                // skill's duration.
                                item.m_fActiveTimeMax -= Value1;
                            }
                        }
                    }
                    break;
            }
        }

        m_bFirst = true;
    }

    /// <summary>
    /// Reverses AvatarPoint: restores the saved top speed, zeroes Speed unless a bonus is active,
    /// resets the generation factor and clears the leaf storm and UI.
    /// </summary>
    public void AvatarClear()
    {
        // 돌아오기
        StreamManager.Instance.TopSpeed = SkillManager.Instance.m_fSaveTopSpeed;
        StreamManager.Instance.Speed = (BonusManager.IsActive == true ? SkillManager.Instance.m_fSaveTopSpeed : 0f);
        SkillManager.Instance.m_EnemyGenFactor = 1.0f;

        EffectManager.Instance.ClearEffectLeafStorm();
        UIEffect.Instance.SuperSkill_TouchButton(false);
        UITheOne.Instance.SetTheOneProgress_Bar(false);
    }

    /// <summary>
    /// Reverses BlizzardActive: ends the bar and effect, resumes the stream, restores the saved top
    /// speed, clears the freeze death list and puts enemies back to walking.
    /// </summary>
    public void BlizzardClear()
    {
        UITheOne.Instance.SetTheOneProgress_Bar(false);
        EffectManager.Instance.ClearEffectBlizzard(m_Hero.Position);
        GameManager.Instance.SetStreamStop(false);
        StreamManager.Instance.m_IsSkillRunIdle = false;
        StreamManager.Instance.TopSpeed = SkillManager.Instance.m_fSaveTopSpeed;
        StreamManager.Instance.Speed = (BonusManager.IsActive == true ? SkillManager.Instance.m_fSaveTopSpeed : 0f);
        DropObjManager.Instance.ClearFreezDeathList();
        StreamManager.Instance.SetStreamEnemyIdle(Character.eIdleType.Walk);
    }

    // 초기화_SkillManager에서 호출함
    public void Clear(bool bInit = false)
    {
        // An init clear recomputes both limits from the current Level, which discards any TurnDown
        // or IncreaseTime changes.
        if (bInit == true)
        {
            m_iActiveMax = ValueTurn;
            m_fActiveTimeMax = ValueTime;
        }

        // With recall the counter stays at Turn, so the skill is active again immediately.
        // Example: Turn 5 leaves m_iActive at 5 instead of 0.
        m_iActive = (bInit == false && m_bRecall == true ? Turn : 0);
        m_fActiveTime = 0;

        // 사망시는 이펙트 초기화 안해줌
        if (bInit == true || (m_Info.activeType != "Passive" && m_Info.activeType != "Death"))
        {
            // Passive and Death skills keep their effects and setup through ordinary clears; only
            // an init clear tears them down.
            ClearEffect();
        }
    }

    /// <summary>
    /// Only active skills are reset; a skill still counting turns keeps its progress.
    /// </summary>
    public void Cancel()
    {
        if (IsActive == true)
        {
            Clear();
        }
    }

    // 스킬을 처음부터 사용하게 하는 Function
    public void SkipFirstUsing()
    {
        // Marks the skill as already used, so one-time setup branches are skipped and ClearEffect
        // will still run the undo branch.
        m_bFirst = false;
    }

    // Passive
    void UsePassiveStat()
    {
        // The target string picks the stat. Most stats take Value1 as a percent divided by 100,
        // while HP, MystiqueHeal and MissDelay add Value1 as is. Example: DEF with Value1 15 adds
        // 0.15. An unknown target changes nothing.
        switch(m_Info.target)
        {
            case "HP":
                SkillManager.Instance.m_PassiveStat.m_fLife += Value1;
                break;

            case "DEF":
                SkillManager.Instance.m_PassiveStat.m_fDef += Value1 / 100f;
                break;

            case "Dodge":
                SkillManager.Instance.m_PassiveStat.m_fDodge += Value1 / 100f;
                break;

            case "Point":
                SkillManager.Instance.m_PassiveStat.m_fPointFactor += Value1 / 100f;
                break;

            case "Money":
                SkillManager.Instance.m_PassiveStat.m_fMoneyFactor += Value1 / 100f;
                break;

            case "Exp":
                SkillManager.Instance.m_PassiveStat.m_fExpFactor += Value1 / 100f;
                break;

            case "Heal":
                SkillManager.Instance.m_PassiveStat.m_fHealFactor += Value1 / 100f;
                break;

            case "Fever":
                SkillManager.Instance.m_PassiveStat.m_fTimeFactor += Value1 / 100f;
                break;

            case "WeaponUsePoint":
                SkillManager.Instance.m_PassiveStat.m_fWeaponUsePoint += Value1 / 100f;
                break;

            case "MystiqueHeal":
                SkillManager.Instance.m_PassiveStat.m_fMystiqueHeal += Value1;
                break;

            case "FreeheatPoint":
                SkillManager.Instance.m_PassiveStat.m_fFreeheatPointFactor += Value1 / 100f;
                break;

            case "BallUsePoint":
                SkillManager.Instance.m_PassiveStat.m_fBallUsePoint += Value1 / 100f;
                break;

            case "TheOneGage":
                SkillManager.Instance.m_PassiveStat.m_fTheOneGageFactor += Value1 / 100f;
                break;

            case "FistPoint":
                SkillManager.Instance.m_PassiveStat.m_fFistPoint += Value1 / 100f;
                break;

            case "GreyPoint":
                SkillManager.Instance.m_PassiveStat.m_fGreyPointFactor += Value1 / 100f;
                break;

            case "GreyMoney":
                SkillManager.Instance.m_PassiveStat.m_fGreyMoneyFactor += Value1 / 100f;
                break;

            case "MissDelay":
                SkillManager.Instance.m_PassiveStat.m_fMissDelay += Value1;
                break;
        }
    }

    /// <summary>
    /// Same kill sweep as EarthQuake: IsSkillDeath is set before GetHit, and enemies also get
    /// DeepImpactDeath.
    /// </summary>
    void KillClosestList()
    {
        bool isAttackHero = true;

        List<Unit> closestList = GameManager.Instance.GetClosestList();
        foreach (var unit in closestList)
        {
            isAttackHero = unit.IsWeapon == true ? (unit as Weapon).IsAttackHero : true;

            if (unit.IsDeath == false && isAttackHero == true)
            {
                unit.Life = 0;
                unit.IsSkillDeath = true;
                unit.GetHit();

                Enemy enemy = unit as Enemy;

                if (enemy != null)
                {
                    enemy.DeepImpactDeath();
                }
            }
        }
    }

    /// <summary>
    /// Saves TopSpeed for AvatarClear and sets the generation factor without changing Speed here.
    /// </summary>
    void AvatarPoint()
    {
        SkillManager.Instance.m_EnemyGenFactor = Value1;
        SkillManager.Instance.m_fSaveTopSpeed = StreamManager.Instance.TopSpeed;

        EffectManager.Instance.SetEffectLeafStormAvatar(m_Hero.Position);
        UIEffect.Instance.SuperSkill_TouchButton(true);
        UITheOne.Instance.SetSkillBar(this);

        m_Hero.m_AniController.SetSuperAnimation(2);
    }

    /// <summary>
    /// TopSpeed is saved before Speed changes. Example: TopSpeed 4 with Value1 0.5 sets Speed to 2.
    /// Enemies switch to running until BlizzardClear.
    /// </summary>
    void BlizzardActive()
    {
        TimeScaleManager.Instance.TimeSlowEnd();
        EffectManager.Instance.SetEffectBlizzard(m_Hero.Position);
        SkillManager.Instance.m_fSaveTopSpeed = StreamManager.Instance.TopSpeed;
        GameManager.Instance.SetStreamStop(true);
        StreamManager.Instance.m_IsSkillRunIdle = true;
        StreamManager.Instance.Speed = StreamManager.Instance.TopSpeed * Value1;
        GameManager.Instance.StartEnemyRunawaySetup();
        UITheOne.Instance.SetSkillBar(this);
        m_Hero.m_AniController.SetSuperAnimation(4);
        StreamManager.Instance.SetStreamEnemyIdle(Character.eIdleType.Run);
        SoundManager.Instance.PlayLoopSingleSound("Blizzard");
    }

    /// <summary>
    /// Flips the hero first, then copies the hero's flip yaw into the effect. Particles take
    /// radians and the sprite takes degrees, so 180 degrees becomes about 3.14.
    /// </summary>
    void FreezingPoint(Unit.eDirection dir)
    {
        m_Hero.Flip(dir, true);
        m_Hero.m_AniController.SetSuperAnimation(0);
        GameObject go = EffectManager.Instance.CreateEffect("Effect_Frozen", m_Hero.Position, m_Hero.FlipTaget.rotation);
        ParticleSystem ps = go.GetComponentInChildren<ParticleSystem>();
        ps.startRotation = m_Hero.FlipTaget.eulerAngles.y * Mathf.Deg2Rad;
        SpriteRenderer sprt = go.GetComponentInChildren<SpriteRenderer>();
        sprt.transform.rotation = Quaternion.Euler(0f, m_Hero.FlipTaget.eulerAngles.y, 0f);
        SoundManager.Instance.SoundPlay("ice_cast", -1); 
        SkillManager.Instance.IsSuper = true;
    }

    /// <summary>
    /// One-time setup for DeepImpact: super animation, particles, zoom and sound, then it flags the
    /// super state.
    /// </summary>
    void DeepImapact()
    {
        m_Hero.m_AniController.SetSuperAnimation(1);
        EffectManager.Instance.CreateEffect("Effect_DeepImpact_Particle", m_Hero.Position);

        TimeScaleManager.Instance.SetZoomEffect(true, 0.0f, 6);
        SoundManager.Instance.SoundPlay("super", -1);
        SkillManager.Instance.IsSuper = true;
    }



    /// <summary>
    /// Mantis and Drunken need Physical, Illusion and Weapon mystiques all equipped. Any other
    /// target needs at least one equipped mystique whose class equals it. Non-Union skills return
    /// false.
    /// </summary>
    public bool CheckUnion()
    {
        if (Action == "Union")
        {
            if (m_Info.target == "Mantis" || m_Info.target == "Drunken")
            {
                bool isPhy = false;
                bool isIllu = false;
                bool isWep = false;

                foreach (int equip in PlayerInfo.Instance.m_EquipedMystiques)
                {
                    Item item = ItemManager.m_Mystiques[equip];

                    if (item.m_Info.classType == eClassType.Physical.ToString())
                    {
                        isPhy = true;
                    }
                    else if (item.m_Info.classType == eClassType.Illusion.ToString())
                    {
                        isIllu = true;
                    }
                    else if (item.m_Info.classType == eClassType.Weapon.ToString())
                    {
                        isWep = true;
                    }
                }

                if (isPhy && isIllu && isWep)
                {
                    return true;
                }
            }
            else
            {
                foreach (int equip in PlayerInfo.Instance.m_EquipedMystiques)
                {
                    Item item = ItemManager.m_Mystiques[equip];

                    if (item.m_Info.classType == m_Info.target)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Drunken sets the revival rate outright, to Value1 or to 0. The other targets add to the
    /// shared stats only when CheckUnion passes, and they add again on every call.
    /// </summary>
    void UseUnion()
    {
        bool bUnion = CheckUnion();

        switch (m_Info.target)
        {
            case "Mantis":
                {
                    if (bUnion == true)
                    {
                        SkillManager.Instance.m_PassiveStat.m_fDodge += Value1 / 100f;
                    }
                }
                break;

            case "Drunken":
                {
                    SkillManager.Instance.m_fRevivalAddRate = bUnion == true ? Value1 : 0;
                }
                break;

            case "Weapon":
                {
                    if (bUnion == true)
                    {
                        SkillManager.Instance.m_PassiveStat.m_fPointFactor += Value1 / 100f;
                    }
                }
                break;

            case "Illusion":
                {
                    if (bUnion == true)
                    {
                        SkillManager.Instance.m_PassiveStat.m_fPointFactor += Value1 / 100f;
                        SkillManager.Instance.m_PassiveStat.m_fDodge += Value2 / 100f;
                    }
                }
                break;

            case "Physical":
                {
                    if (bUnion == true)
                    {
                        SkillManager.Instance.m_PassiveStat.m_fPointFactor += Value1 / 100f;
                        SkillManager.Instance.m_PassiveStat.m_fDef += Value2 / 100f;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Member names are compared to item classType strings through ToString, so they must match the
    /// data exactly.
    /// </summary>
    public enum eClassType
    {
        Weapon,
        Physical,
        Illusion,
    }
}

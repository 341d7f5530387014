/*
 * A pooled weapon unit that can be held, thrown, dropped, or stuck in the ground. SetWeapon picks
 * the sprite and grip. Throw launches the weapon toward a point 1000 units past the hero, and
 * SetThrowAttack decides whether it strikes enemies or the hero. Each frame Update spins the
 * weapon and lands falling melee weapons, and during a throw it tests hits by horizontal distance.
 * GetHit and DestroyWeapon send the weapon back to the pool or into a character's hand, or, in
 * raid boss rounds, into a counter flight that damages the boss.
 */
using UnityEngine;

public class Weapon : Unit {

    public enum eWeaponType
    {
        Staff,
        Sword,
        Club,
        LightSword,
        Nunchaku,
        Axe,
        Machete,
        Spear,
        Throw,
        Dagger,
        Bomb,
        Pistol,
        Bow,
        Cannon_ball
    }

    public enum eAttackType
    {
        None,
        AttackEnemy,
        AttackHero
    }

    public Sprite[] m_Swords;
    public Sprite[] m_Staffs;
    public Sprite[] m_Clubs;
    public Sprite[] m_LightSword;
    public Sprite[] m_Nunchaku;
    public Sprite m_Dagger;
    public Sprite m_Bomb;
    public Sprite m_Cannon_ball;
    public Sprite[] m_Bows;
    

    /// <summary>
    /// Sound names indexed by m_iWeapon for the matching type, with Finish tables used when
    /// PlayNormalSound gets bFinish. Staff and Club have 4 entries and Sword has 5.
    /// </summary>
    private string[] m_StaffSoundNormal = { "jian_normal", "jian_normal", "kon_normal", "kon_normal" };
    private string[] m_StaffSoundFinish = { "jian_finish", "jian_finish", "kon_finish", "kon_finish" };
    private string[] m_SwordSoundNormal = { "jian_normal", "jian_normal", "jian_normal", "chui_normal", "jian_normal" };
    private string[] m_SwordSoundFinish = { "jian_finish", "jian_finish", "jian_finish", "chui_normal", "jian_finish" };
    private string[] m_ClubSoundNormal = { "chui_normal", "jian_normal", "jian_normal", "chui_normal" };
    private string[] m_ClubSoundFinish = { "chui_finish", "jian_finish", "jian_finish", "chui_normal" };

    /// <summary>
    /// Applied only to swords, by SetGripPosition(true), to shift the sprite inside its holder.
    /// </summary>
    private Vector3 m_SwordGripOffset = new Vector3(-0.01f, 0.345f, 0);
    /// <summary>
    /// Offsets used by SetDeathGripPosition, one per death weapon type.
    /// </summary>
    private Vector3 m_DeathBlotGripOffset = new Vector3(0, 0, 0);
    private Vector3 m_DeathDaggerGripOffset = new Vector3(0, 0, 0);
    private Vector3 m_DeathStaffGripOffset = new Vector3(0, 0, 0);
    private Vector3 m_DeathSwordGripOffset = new Vector3(0, 0, 0);

    private eWeaponType             m_WeaponType;
    private eAttackType             m_AttackType;
    private int                     m_iWeapon;
    private bool                    m_bSpin;
    public bool                     m_bNormalThrowing;
    public float                    m_fNormalThrowPointFactor;
    private float                   m_fThrowSpeed;
    /// <summary>
    /// Full turns per second: Update rotates by 360 * m_fSpinSpeed * m_iReverseSpinSign degrees per
    /// second, so the default 3 with sign -1 gives -1080 degrees per second.
    /// </summary>
    private float                   m_fSpinSpeed = 3.0f;
    private int                     m_iReverseSpinSign = -1;
    private float                   m_fForceY;
    private bool                    m_bRed;

    /// <summary>
    /// Landing heights indexed by weapon type. Only Staff, Sword and Club (0 to 2) read it,
    /// matching the m_WeaponType &lt;= Club guard in CheckInGround.
    /// </summary>
    private float[]                 m_InGroundHeight = { 0.72f, 0.54f, 0.5f };
    /// <summary>
    /// Z angle at the last spin sound; PlaySpinSound resets it to 360 when the rotation wraps past
    /// it.
    /// </summary>
    private float                   m_SpinSoundAngle;
    private GameObject              m_DropEffect;
    private bool                    m_bThrowStarted;
    public bool                     m_IsImpale;
   

    public GameObject               m_Effect_Bomb_Sparkle;
    public GameObject               m_Effect_Cannon_ball;

    /// <summary>
    /// Counter-flight arc: the weapon rises toward m_fMaxHigh_Y and then sinks toward m_fMaxLow_Y,
    /// with each step capped by m_fUpHigh_Y. m_fCounterMoveHalf holds half the starting distance to
    /// the boss.
    /// </summary>
    private float m_fMaxHigh_Y = 3.0f;
    private float m_fMaxLow_Y = 1.0f;
    private float m_fUpHigh_Y = 0.01f;
    private float m_fCounterMoveHalf = 0.0f;
    private bool m_bUpMove = true;
    public bool m_IsCounter = false;

    public eWeaponType WeaponType { get { return m_WeaponType; } }
    public int WeaponIndex { get { return m_iWeapon; } }

    /// <summary>
    /// Depends on enum order: Dagger, Bomb, Pistol, Bow and Cannon_ball count as thrown; Staff
    /// through Throw do not.
    /// </summary>
    public bool IsThrowWeapon { get { return m_WeaponType >= eWeaponType.Dagger; } }
    public bool IsAttackHero { get { return m_AttackType == eAttackType.AttackHero; } }
    public bool IsAttackEnemy { get { return m_AttackType == eAttackType.AttackEnemy; } }
    public bool IsAttackNone { get { return m_AttackType == eAttackType.None; } }

    protected override void Awake()
    {
        base.Awake();
        Life = 1;
    }

    /// <summary>
    /// Pooled instances are reused, so every throw, spin, counter and effect flag is put back to
    /// its default here. The body stays kinematic until Drop enables physics.
    /// </summary>
    protected override void OnSpawned()
    {
        base.OnSpawned();
        rigidbody2D.isKinematic = true;
        Life = 1;

        m_WeaponType = eWeaponType.Staff;
        m_AttackType = eAttackType.None;
        m_iWeapon = 0;
        m_bSpin = false;
        m_fSpinSpeed = 3.0f;
        m_iReverseSpinSign = -1;
        m_bNormalThrowing = false;
        m_fNormalThrowPointFactor = 0;
        m_fForceY = 0;
        m_bRed = false;
        m_SpinSoundAngle = 0;
        m_bThrowStarted = false;
        m_DropEffect = null;
        m_IsImpale = false;

        // Undo the grip offset and sorting order that SetGripPosition or SetWeaponImage may have
        // left from the previous use.
        GetRenderer.transform.localPosition = Vector3.zero;
        GetRenderer.sortingOrder = (int)Define.eSort.Unit;
        CurColor = Color.white;

        if (m_Effect_Bomb_Sparkle != null)
            m_Effect_Bomb_Sparkle.SetActive(false);

        if (m_Effect_Cannon_ball != null)
            m_Effect_Cannon_ball.SetActive(false);

        m_IsCounter = false;
        m_fMaxHigh_Y = 3.0f;
        m_fMaxLow_Y = 1.0f;
        m_fUpHigh_Y = 0.01f;
        m_fCounterMoveHalf = 0.0f;
        m_bUpMove = true;
    }

    protected override void Update()
    {
        base.Update();

        if (m_bSpin)
        {
            ThisTransform.Rotate(new Vector3(0, 0, 360 * m_fSpinSpeed * m_iReverseSpinSign * Time.deltaTime));
            PlaySpinSound();
        }

        // Runs every frame, whether or not a throw has started, so dropped melee weapons can land
        // or be caught.
        CheckInGround();

        if (m_bThrowStarted)
        {
            if (m_AttackType == eAttackType.AttackEnemy)
            {
                // Vertical motion freezes while the hero is being hit or is dead, or when this
                // weapon has no speed.
                if (m_Hero.m_Action != Character.eAction.Get_Hit && m_Hero.Life > 0 && m_fSpeed > 0)
                {
                    // After its first hit (see CreateBloodEffect), a club's upward force drains by
                    // 70 per second, bending its path into a falling arc.
                    if (m_bRed && m_WeaponType == eWeaponType.Club)
                        m_fForceY -= 70 * Time.deltaTime;

                    AddPosY(Time.deltaTime * m_fForceY);
                }

                // Other weapons are targets only when they fly at the hero, so two enemy-bound
                // weapons never hit each other. The break limits this to one hit per frame.
                foreach (Unit unit in StreamManager.Instance.GetEnemyList())
                {
                    Weapon w = unit as Weapon;
                    if (w == null || w.IsAttackHero)
                    {
                        if (CheckLength(unit))
                        {
                            Attack(unit);
                            break;
                        }
                    }
                }

                // Each frame the club's speed is recomputed from Util.GetVector(35) * 20, with x
                // scaled by TopSpeed - (SpeedMin - 1). Example: a factor of 2 doubles x, and the
                // throw speed becomes 0.7 of that.
                if (m_WeaponType == eWeaponType.Club)
                {
                    Vector2 vDirection = Util.GetVector(35) * 20f;
                    vDirection.x *= StreamManager.Instance.TopSpeed - (Config.Instance.SpeedMin - 1);
                    m_fThrowSpeed = vDirection.x * 0.7f;

                    // Below ground the club is clamped to y 0 and given vDirection.y as new upward
                    // force, so it bounces.
                    if (Position.y < 0f)
                    {
                        Vector3 pos = Position;
                        pos.y = 0.0f;
                        Position = pos;

                        m_fForceY = vDirection.y;
                    }

                }

                // Melee types keep steering toward m_vTagetPos at their throw speed, or at 0 while
                // the stream is stopped.
                if (m_WeaponType < eWeaponType.Dagger && !IsDeath)
                {
                    SetMove(m_vTagetPos, StreamManager.Instance.Speed != 0 ? m_fThrowSpeed : 0f);
                }

            }

            else if (m_AttackType == eAttackType.AttackHero)
            {
                if (m_DropEffect != null)
                    m_DropEffect.transform.position = Position;

                // In DefenderRound, hero-bound weapons outrun the stream by 2.
                if (GameMode.m_Mode == GameMode.eMode.DefenderRound)
                    m_fSpeed = StreamManager.Instance.Speed + 2;
                else
                    m_fSpeed = StreamManager.Instance.Speed;

                if (CheckLength(GameManager.Instance.m_Hero))
                {
                    // An attacking hero facing the weapon (the directions differ) takes it as
                    // CurTarget so it can be struck. Otherwise the weapon hits the hero, is
                    // disarmed so it cannot hit again, and returns to the pool after 0.3 s.
                    if (m_Hero.m_Action == Character.eAction.Attack)
                    {
                        if (m_Hero.Direction != Direction)
                        {
                            m_Hero.CurTarget = this;
                        }
                    }
                    else
                    {
                        Attack(GameManager.Instance.m_Hero);
                        m_AttackType = eAttackType.None;

                        DestroyWeapon(0.3f);
                    }
                }
            }

        }

        // Free (unparented), non-hero-bound weapons more than 6.4 units from the hero are
        // released. Example: hero at x 10 and weapon at x 3 gives 7.
        float distanceX = GameManager.Instance.m_Hero.Position.x - Position.x;
        if (Mathf.Abs(distanceX) > 6.4f && ThisTransform.parent == null && m_AttackType != eAttackType.AttackHero)
        {
            DestroyWeapon();
        }

        if( GameMode.m_Mode == GameMode.eMode.BossRound_Raid)
        {
            if(m_IsCounter)
            {
                CounterMove();
            }
        }
    }

    /// <summary>
    /// Stops all movement while the hero is being hit or is dead.
    /// </summary>
    protected override float Move()
    {
        if (m_Hero.m_Action != Character.eAction.Get_Hit && m_Hero.Life > 0)
        {
            return base.Move();
        }

        return 0.0f;
    }

    /// <summary>
    /// The base hit is applied without a hitter; the hitter is used only below to decide who takes
    /// the weapon.
    /// </summary>
    public override bool GetHit(Unit c)
    {
        bool ret = base.GetHit(null);

        Character hitter = c as Character;

        // A weapon thrown at the hero is deflected: it is reset, marked as normally thrown, and
        // credited as a clash, a catch (types up to Club), or a reward of score, money and
        // experience.
        if (m_AttackType == eAttackType.AttackHero)
        {
            Reset();

            m_bNormalThrowing = true;

            if (c != null && c.IsWeapon)
                UIFlyIn.Instance.Fly_In_Streak("Tips_FlyIn_WEAPON_CLASH");
            else if (m_WeaponType <= eWeaponType.Club)
                UIFlyIn.Instance.Fly_In_Streak("Tips_FlyIn_CATCH");
            else
            {
                RewardManager.Instance.AddOriginScore(GameInfo.GetScore("Weapon", GameMode.IsSuvival));
                RewardManager.Instance.AddRewardMoney(GameInfo.GetCoin("Weapon", GameMode.IsSuvival));
                RewardManager.Instance.AddRewardExp(GameInfo.GetExp("Weapon", GameMode.IsSuvival));
            }
        }

        // The weapon always leaves the stream, whatever the mode.
        StreamManager.Instance.RemoveUnit(this);

        if( GameMode.m_Mode == GameMode.eMode.DefenderRound)
        {
            SoundManager.Instance.SoundPlay("knife_finish");
            GameManager.Instance.AddKillCount();

        }

        // In raid rounds the first hit starts a counter flight toward the boss, storing half the
        // distance as the arc's turning point. Otherwise a Character hitter outside throw and
        // defender modes takes the weapon in hand, and every other case drops and destroys it.
        if(GameMode.m_Mode == GameMode.eMode.BossRound_Raid)
        {
            if(!m_IsCounter)
            {
                m_IsCounter = true;

                m_fCounterMoveHalf = Mathf.Abs(StreamManager.Instance.m_Boss_Raid.transform.position.x - this.Position.x) * 0.5f;
                SoundManager.Instance.SoundPlay("knife_finish");

                DestroyDropEffect();
                StreamManager.Instance.AddCounterUnit(this);
            }
     
        }
        else if (hitter != null && !GameMode.IsThrowMode && GameMode.m_Mode != GameMode.eMode.DefenderRound && GameMode.m_Mode != GameMode.eMode.BossRound_Raid)
        {
            MissionCheck();

            hitter.AddNormalWeapon(this);
            SetGripPosition(true);
            DestroyDropEffect();
        }
        else
            DestroyDrop();
        

        return ret;
    }

    /// <summary>
    /// A hit needs a living target less than 0.64 units away horizontally.
    /// </summary>
    private bool CheckLength(Unit enemy)
    {
        float fDistance = Util.Abs(enemy.Position.x - Position.x);

        bool bInHeight = true;
        if (WeaponType == eWeaponType.Club)
        {
            // Clubs also need the target above the club's y minus 1.4; a club at y 2.0 reaches
            // only targets above 0.6.
            bInHeight = (Position.y - 1.4f) < enemy.Position.y;
        }

        return bInHeight && !enemy.IsDeath && fDistance < 0.64f;
    }

    /// <summary>
    /// Each hit costs one life and passes this weapon to the target's GetHit.
    /// </summary>
    private void Attack(Unit c)
    {
        m_Life--;
        c.GetHit(this);

        RemoveThrowModeWeapon();

        if (IsThrowWeapon)
        {
            UIGuide.Instance.RemoveWeaponIcon(this);
        }

        // A normally thrown weapon with life left (SetNormalThrow gives 3) flies on toward a point
        // 1000 units right when facing left, else left.
        if (m_bNormalThrowing && m_Life > 0)
        {
            int dir = IsDirectionLeft ? 1 : -1;

            Vector3 targetPos = GameManager.Instance.m_Hero.Position;
            targetPos.x += 1000f * dir;

            if (m_WeaponType == eWeaponType.Staff)
            {
                SetMove(targetPos, m_fThrowSpeed);
                CreateBloodEffect();
            }
            else if (m_WeaponType == eWeaponType.Club)
            {
                // The club relaunches from a 125-degree vector, taking its full x as speed and its
                // y as upward force.
                Vector2 vDirection = Util.GetVector(125) * 20f;
                vDirection.x *= StreamManager.Instance.TopSpeed - (Config.Instance.SpeedMin - 1);
                m_fThrowSpeed = vDirection.x;
                m_fForceY = vDirection.y;
                SetMove(targetPos, m_fThrowSpeed);
                CreateBloodEffect();
            }

            GameObject effect = EffectManager.Instance.CreateEffect("Effect_weapon_throw");
            effect.transform.position = c.Position + new Vector3(0f, 0.8f);

            // The effect is mirrored by negating its x scale when dir is 1.
            Vector3 vScale = effect.transform.localScale;
            vScale.x *= dir * -1;
            effect.transform.localScale = vScale;
        }

        // A bomb is used up by its first hit and returns to the pool at once.
        if(m_WeaponType == eWeaponType.Bomb)
        {
            if(m_Effect_Bomb_Sparkle.activeInHierarchy)
            {
                m_Effect_Bomb_Sparkle.SetActive(false);
            }
            DestroyWeapon(0f);
            return;
            
        }
        
    }
    
    /// <summary>
    /// Spawns a weapon 1.5 to 3 units to either side of the hero, marks the spot with lightning,
    /// and drops it from 4 units above.
    /// </summary>
    public void WeaponRain()
    {
        Vector3 pos = m_Hero.Position;
        pos.x += Random.Range(1.5f, 3.0f) * (Random.Range(0, 2) == 0 ? 1 : -1);

        EffectManager.Instance.SetEffectLightning(pos);
        pos.y += 4f;

        // The integer Random.Range excludes its upper bound, so the type is Staff, Sword or Club
        // and the index is 0 to 2.
        int iType = Random.Range(0, 3);
        int iNumber = Random.Range(0, 3);
        SetWeapon((Weapon.eWeaponType)iType, iNumber);
        Position = pos;
        Drop(new Vector3(Random.Range(-20f, 20f), -30, 0));
    }

    public void SetWeapon(eWeaponType type, int index = 0)
    {
        m_WeaponType = type;
        m_iWeapon = index;
        SetWeaponImage();
        SetGripPosition(true);
    }

    /// <summary>
    /// Shows a weapon for a death scene: it is drawn in the AfterEffect order and uses the death
    /// grip offsets.
    /// </summary>
    public void SetDeathWeapon(eWeaponType type, int index = 0)
    {
        m_WeaponType = type;
        m_iWeapon = index;
        SetWeaponImage(false);
        SetDeathGripPosition();
    }

    /// <summary>
    /// Types without a case (Axe, Machete, Spear, Throw, Pistol) keep their previous sprite. A
    /// cannon ball also turns on its trail effect.
    /// </summary>
    private void SetWeaponImage(bool IsLive = true)
    {
        switch (m_WeaponType)
        {
            case eWeaponType.Staff: 
                GetRenderer.sprite = m_Staffs[m_iWeapon];
                break;
            case eWeaponType.Sword: GetRenderer.sprite = m_Swords[m_iWeapon]; break;
            case eWeaponType.Club: GetRenderer.sprite = m_Clubs[m_iWeapon]; break;
            case eWeaponType.LightSword: GetRenderer.sprite = m_LightSword[m_iWeapon]; break;
            case eWeaponType.Nunchaku: GetRenderer.sprite = m_Nunchaku[m_iWeapon]; break;
            case eWeaponType.Dagger: GetRenderer.sprite = m_Dagger; break;
            case eWeaponType.Bow: GetRenderer.sprite = m_Bows[m_iWeapon]; break;
            case eWeaponType.Bomb: GetRenderer.sprite = m_Bomb; break;
            case eWeaponType.Cannon_ball: GetRenderer.sprite = m_Cannon_ball; m_Effect_Cannon_ball.SetActive(true); break;
        }

        // Live thrown types draw in the ThrowWeapon order, except bow index 1, which uses the Unit
        // order; live melee types keep their order.
        if (IsLive)
        {
            if (m_WeaponType >= eWeaponType.Dagger)
            {
                if (m_WeaponType == eWeaponType.Bow && m_iWeapon == 1)
                {
                    GetRenderer.sortingOrder = (int)Define.eSort.Unit;
                }
                else
                {
                    GetRenderer.sortingOrder = (int)Define.eSort.ThrowWeapon;
                }
            }
        }
        else
        {
            GetRenderer.sortingOrder = (int)Define.eSort.AfterEffect;
        }
    }

    /// <summary>
    /// Disarms and stops the weapon, ends any throw, and clears spin and grip, leaving it ready to
    /// be held.
    /// </summary>
    public void Reset()
    {
        m_AttackType = eAttackType.None;
        m_fSpeed = 0f;
        Spin(false);
        SetGripPosition(false);
        m_bThrowStarted = false;
    }

    /// <summary>
    /// Sets life to 0 and returns the weapon to the pool after fDelay. bRemoveUnit false leaves
    /// stream removal to the caller.
    /// </summary>
    public void DestroyWeapon(float fDelay = 0f, bool bRemoveUnit = true)
    {
        m_Life = 0f;

        // The flag is cleared before RemoveCounterUnit, which calls DestroyWeapon again, so that
        // nested call skips this block and the recursion stops after one level.
        if( m_IsCounter)
        {
            m_IsCounter = false;
            RemoveCounterUnit();
        }

        if (bRemoveUnit)
            StreamManager.Instance.RemoveUnit(this);

        // The glow goes at once, while the weapon itself waits out fDelay.
        if (m_DropEffect != null)
            EffectManager.Instance.DestroyEffect(m_DropEffect, 0f);

        RemoveThrowModeWeapon();

        m_bThrowStarted = false;
        EffectPool.Destroy(ThisObject, fDelay);
    }

    /// <summary>
    /// Stopping the spin resets the rotation. Speeds are 6 for LightSword and Nunchaku, 4 for Sword
    /// and 1 for Club, and other types keep their last value.
    /// </summary>
    public void Spin(bool bSpin)
    {
        m_bSpin = bSpin;

        if (m_bSpin)
        {
        }
        else
        {
            ThisTransform.localRotation = Quaternion.identity;
        }

        // These two show image 1 while spinning and image 0 otherwise, and their object is active
        // only while spinning, so stopping hides them.
        if (m_WeaponType == eWeaponType.LightSword || m_WeaponType == eWeaponType.Nunchaku)
        {
            SetWeapon(m_WeaponType, bSpin ? 1 : 0);
            ThisObject.SetActive(bSpin);

            m_fSpinSpeed = 6f;
        }
        else if (m_WeaponType == eWeaponType.Sword)
        {
            m_fSpinSpeed = 4f;
        }
        else if (m_WeaponType == eWeaponType.Club)
        {
            m_fSpinSpeed = 1f;
        }

        // A normal throw overrides every type with speed 5.
        if (m_bNormalThrowing)
        {
            m_fSpinSpeed = 5f;
        }
    }

    /// <summary>
    /// Turns physics on, pushes the weapon, detaches it from any holder and registers it as in the
    /// air, where CheckInGround can land it or hand it to the hero.
    /// </summary>
    public void Drop(Vector2 vForce)
    {
        rigidbody2D.isKinematic = false;
        rigidbody2D.AddForce(vForce);
        Spin(true);

        ThisTransform.parent = null;
        ThisTransform.localScale = Vector3.one;

        SetGripPosition(false);

        GameManager.Instance.AddInAirWeapon(this);
    }

    /// <summary>
    /// Drops the weapon as a dead object and returns it to the pool after 0.5 s. A bow is first
    /// reset to image 0.
    /// </summary>
    public void DestroyDrop()
    {
        if (WeaponType == eWeaponType.Bow)
        {
            m_iWeapon = 0;
            SetWeaponImage();
        }

        Life = 0f;

        // In DefenderRound it is flung up and outward (x 50 to 299 times dir, y 200 to 499);
        // elsewhere it gets a small downward push.
        if (GameMode.m_Mode == GameMode.eMode.DefenderRound)
        {
            int dir = IsDirectionLeft ? 1 : -1;

            Drop(new Vector3(Random.Range(50, 300) * dir, Random.Range(200, 500), 0));
        }
        else
            Drop(new Vector3(0, -30, 0));


        GameManager.Instance.RemoveInAirWeapon(this);

        DestroyWeapon(0.5f);
    }

    /// <summary>
    /// With three lives, Attack can hit up to three targets; the weapon flies on after the first
    /// two.
    /// </summary>
    public void SetNormalThrow()
    {
        m_bNormalThrowing = true;

        m_Life = 3f;
    }

    /// <summary>
    /// Hero-bound weapons get a glow marker, which Update keeps on the weapon.
    /// </summary>
    public void SetThrowAttack(eAttackType eType)
    {
        if (eType == eAttackType.AttackHero)
        {
            CreateDropEffect();
        }

        m_AttackType = eType;
    }

    /// <summary>
    /// Starts a throw from height 1, or from the boss's spawn point in raid rounds. The speed is
    /// kept in m_fThrowSpeed for Update to reuse, and m_bThrowStarted enables hit tests.
    /// </summary>
    public void Throw(eDirection eDir, float fSpeed)
    {
        ThisTransform.parent = null;
        ThisTransform.localScale = Vector3.one;

        Vector3 v = Position;
        v.y = 1.0f;
        if(GameMode.m_Mode == GameMode.eMode.BossRound_Raid)
        {
            v = StreamManager.Instance.m_Boss_Raid.CreatePosition(InGameBoss.eCreateEnemyType.Nomal);
            Position = v;
        }
        Position = v;
        // Bows fly without spinning, turned to 270 degrees on z.
        if (m_WeaponType != eWeaponType.Bow)
        {
            Spin(true);
        }
        else
        {
            ThisTransform.eulerAngles = new Vector3(ThisTransform.eulerAngles.x, ThisTransform.eulerAngles.y, 270f);
        }

        int dir = eDir == eDirection.Left ? -1 : 1;

        Vector3 targetPos = GameManager.Instance.m_Hero.Position;
        targetPos.x += 1000f * dir;

        m_fThrowSpeed = fSpeed;
        SetMove(targetPos, fSpeed);

        SetGripPosition(false);

        m_bThrowStarted = true;
    }

    /// <summary>
    /// Plays the swing or finishing sound for melee types; any other type passes an empty name.
    /// Nunchaku also rattles.
    /// </summary>
    public void PlayNormalSound(bool bFinish = false)
    {
        string sound = string.Empty;

        switch (m_WeaponType)
        {
            case eWeaponType.Staff: sound = bFinish ? m_StaffSoundFinish[m_iWeapon] : m_StaffSoundNormal[m_iWeapon]; break;
            case eWeaponType.Sword: sound = bFinish ? m_SwordSoundFinish[m_iWeapon] : m_SwordSoundNormal[m_iWeapon]; break;
            case eWeaponType.Club: sound = bFinish ? m_ClubSoundFinish[m_iWeapon] : m_ClubSoundNormal[m_iWeapon]; break;
            case eWeaponType.LightSword: sound = bFinish ? "laser_finish" : "laser_hit"; break;
            case eWeaponType.Nunchaku: sound = bFinish ? "laser_finish" : "laser_hit"; break;
        }

        SoundManager.Instance.SoundPlay(sound);

        if (m_WeaponType == eWeaponType.Nunchaku)
            SoundManager.Instance.SoundPlay("rattle");
    }

    /// <summary>
    /// Only Bow, Dagger and Bomb have pick-up and throw sounds.
    /// </summary>
    public void PlayThrowPickSound()
    {
        switch (WeaponType)
        {
            case eWeaponType.Bow: SoundManager.Instance.SoundPlay("draw"); break;
            case eWeaponType.Dagger: SoundManager.Instance.SoundPlay("knife"); break;
            case eWeaponType.Bomb: SoundManager.Instance.SoundPlay("fuse"); break;
        }
    }

    public void PlayThrowSound()
    {
        switch (WeaponType)
        {
            case eWeaponType.Bow: SoundManager.Instance.SoundPlay("shoot"); break;
            case eWeaponType.Dagger: SoundManager.Instance.SoundPlay("whoosh_high"); break;
            case eWeaponType.Bomb: SoundManager.Instance.SoundPlay("whoosh_high"); break;
        }
    }

    /// <summary>
    /// True when the spin has just passed downward through fAngle: z is now at or below it, while
    /// the last sound angle was above it.
    /// </summary>
    public bool CheckSpinSound(float fAngle)
    {
        return ThisTransform.eulerAngles.z <= fAngle && m_SpinSoundAngle > fAngle;
    }

    /// <summary>
    /// Rotation with a negative sign makes z fall each frame. When z jumps above the stored angle
    /// (a wrap to 360), the stored angle is reset so the crossings can fire again.
    /// </summary>
    public void PlaySpinSound()
    {
        bool bPlay = false;
        string sound = string.Empty;

        if (m_SpinSoundAngle < ThisTransform.eulerAngles.z)
        {
            m_SpinSoundAngle = 360;
        }

        // Staff, LightSword and Nunchaku sound at 240 and 120 degrees, twice per turn; Sword
        // sounds once, at 180. Example: stored 250 and z 238 plays the sound and stores 238.
        if ((m_WeaponType == eWeaponType.LightSword && (CheckSpinSound(240f) || CheckSpinSound(120f))) ||
            (m_WeaponType == eWeaponType.Nunchaku && (CheckSpinSound(240f) || CheckSpinSound(120f))) ||
            (m_WeaponType == eWeaponType.Staff && (CheckSpinSound(240f) || CheckSpinSound(120f))) ||
            (m_WeaponType == eWeaponType.Sword && CheckSpinSound(180f)))
        {
            bPlay = true;
            m_SpinSoundAngle = ThisTransform.eulerAngles.z;
        }

        if (bPlay)
        {
            switch (m_WeaponType)
            {
                case eWeaponType.LightSword: sound = "Laser"; break;
                case eWeaponType.Nunchaku:
                    sound = "Laser";
                    SoundManager.Instance.SoundPlay("rattle");
                    break;
                default: sound = "whoosh"; break;
            }
            SoundManager.Instance.SoundPlay(sound);
        }
    }

    /// <summary>
    /// Only swords have a grip offset; other types keep the renderer where it is.
    /// </summary>
    public void SetGripPosition(bool bSet)
    {
        if (m_WeaponType == eWeaponType.Sword)
        {
            GetRenderer.transform.localPosition = bSet ? m_SwordGripOffset : Vector3.zero;
        }
    }

    public void SetDeathGripPosition()
    {
        if (m_WeaponType == eWeaponType.Bow)
        {
            GetRenderer.transform.localPosition = m_DeathBlotGripOffset;
        }
        else if (m_WeaponType == eWeaponType.Dagger)
        {
            GetRenderer.transform.localPosition = m_DeathDaggerGripOffset;
        }
        else if (m_WeaponType == eWeaponType.Staff)
        {
            GetRenderer.transform.localPosition = m_DeathStaffGripOffset;
        }
        else if (m_WeaponType == eWeaponType.Sword)
        {
            GetRenderer.transform.localPosition = m_DeathSwordGripOffset;
        }
    }

    /// <summary>
    /// Handles falling Staff, Sword and Club weapons that are still alive: they stick into the
    /// ground or are caught by the hero.
    /// </summary>
    private void CheckInGround()
    {
        if (m_WeaponType <= eWeaponType.Club && rigidbody2D != null && !IsDeath)
        {
            if (rigidbody2D.velocity.y < 0)
            {
                // Below the type's landing height the weapon stops, flips 180 degrees plus or
                // minus 10, freezes, and moves from the in-air list into the stream as a glowing
                // pickup.
                if (Position.y < m_InGroundHeight[(int)m_WeaponType])
                {
                    m_IsImpale = false;
                    Spin(false);

                    float fAngle = 180f + Random.Range(-10f, 10f);
                    ThisTransform.Rotate(new Vector3(0, 0, fAngle));

                    rigidbody2D.isKinematic = true;

                    GameManager.Instance.RemoveInAirWeapon(this);
                    StreamManager.Instance.InsertUnit(this);
                    CreateDropEffect();

                    // The Impale fatality forces an exact 180-degree angle.
                    if (GameManager.Instance.m_Hero.m_FatalityType == Character.eFatalityType.Impale)
                        ThisTransform.rotation = Quaternion.Euler(0, 0, 180);
                }
                else if (Position.y < 2f && !m_IsImpale && !GameMode.IsThrowMode)
                {
                    // Lower than 2 but above ground, outside throw mode and not impaling, a weapon
                    // within 0.64 units of the hero is caught in mid-air.
                    float distanceX = Util.Abs(GameManager.Instance.m_Hero.Position.x - Position.x);

                    if (distanceX < 0.64f)
                    {
                        Spin(false);
                        rigidbody2D.isKinematic = true;

                        MissionCheck();
                        GameManager.Instance.m_Hero.AddNormalWeapon(this);
                        GameManager.Instance.RemoveInAirWeapon(this);

                        SetGripPosition(true);
                    }
                }
            }
        }
    }

    private void MissionCheck()
    {
        AchieveManager.AddPickWeaponCount();

        MissionManager.Instance.CheckInGameMission(MissionManager.eMissionType2.Weapon_Equip, this);
    }

    /// <summary>
    /// Creates at most one glow per weapon; DestroyDropEffect clears it.
    /// </summary>
    private void CreateDropEffect()
    {
        if (m_DropEffect == null)
        {
            m_DropEffect = EffectManager.Instance.CreateEffect("Effect_weapon_light", Position);
        }
    }

    public void DestroyDropEffect()
    {
        if (m_DropEffect != null)
        {
            EffectManager.Instance.DestroyEffect(m_DropEffect);
            m_DropEffect = null;
        }
    }

    /// <summary>
    /// Runs once per spawn, since m_bRed is set first. Only staffs and clubs get a blood effect,
    /// parented so it follows the weapon; other types are still marked red.
    /// </summary>
    private void CreateBloodEffect()
    {

        if (m_bRed == false)
        {
            m_bRed = true;

            string effect;

            if (m_WeaponType == eWeaponType.Staff)
            {
                effect = "Effect_Staff_Blood";
            }
            else if (m_WeaponType == eWeaponType.Club)
            {
                effect = "Effect_Mace_Blood";
            }
            else
                return;

            EffectManager.Instance.CreateEffect(effect, Position).transform.parent = ThisTransform;
        }
    }

    /// <summary>
    /// Clears the throw-mode slot if this weapon holds it.
    /// </summary>
    private void RemoveThrowModeWeapon()
    {
        if (GameMode.IsThrowMode)
        {
            if (GameMode.ThrowModeWeapon == this)
                GameMode.ThrowModeWeapon = null;
        }
    }

    /// <summary>
    /// Flies toward the boss at three times the stream speed, opposite to the facing direction.
    /// </summary>
    private void CounterMove()
    {
        int dir = m_Direction == Unit.eDirection.Right ? -1 : 1;
        float moveX = Time.deltaTime * StreamManager.Instance.Speed * (float)dir * 3.0f;
        AddPosX(moveX);

        if( m_bUpMove )
        {
            // The rise step is the smaller of half the gap to m_fMaxHigh_Y and 0.01, times
            // deltaTime * 300, so at most 3 units per second.
            float moveY = Mathf.Min((m_fMaxHigh_Y - Position.y) / 2,m_fUpHigh_Y) * Time.deltaTime * 300;
            AddPosY(moveY);

            float distance = (dir == 1) ? Mathf.Abs(StreamManager.Instance.m_Boss_Raid.transform.position.x - Position.x) : Mathf.Abs(Position.x - StreamManager.Instance.m_Boss_Raid.transform.position.x);

            // Descent starts within the stored half-distance plus 1 of the boss. Example: starting
            // 8 away gives 4, so it turns at 5.
            if ( distance < (m_fCounterMoveHalf + Mathf.Abs(dir)) )
            {
                m_bUpMove = false;
            }
        }
        else
        {
            // The descent moves a fixed step per frame, not scaled by deltaTime, and never below
            // m_fMaxLow_Y.
            float moveY = Mathf.Min((Position.y - m_fMaxLow_Y) / 2, m_fUpHigh_Y) * Mathf.Abs(dir) * -1.0f;

            AddPosY(moveY);
        }

        // Within 1.5 units horizontally the weapon strikes the boss and ends the flight.
        float bossDistance = Vector2.Distance(new Vector2(StreamManager.Instance.m_Boss_Raid.transform.position.x, 0),
                                            new Vector2(Position.x, 0));
        if(bossDistance < 1.5f)
        {
            m_IsCounter = false;
            RemoveCounterUnit();
        }
            
    }

    /// <summary>
    /// Resolves a counter hit: the boss takes the hit, the kill count rises, and the weapon is
    /// destroyed with an impact effect and sound.
    /// </summary>
    private void RemoveCounterUnit()
    {
        StreamManager.Instance.RemoveCounterUnit(this);

        EffectManager.Instance.SetEffect_Cannon_Damage(Position);
        StreamManager.Instance.m_Boss_Raid.GetHit();

        GameManager.Instance.AddKillCount();
        GameManager.Instance.RemoveInAirWeapon(this);
        DestroyWeapon();
        SoundManager.Instance.SoundPlay("Boss_Tank_Shot_Hit");
    }
}

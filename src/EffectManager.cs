/*
 * Spawns, places and removes visual effects around a hero and its targets. Start fills a
 * dictionary of prefabs keyed by name from the inspector array. Every effect is then created
 * through CreateEffect, which calls EffectPool.Instantiate, and removed through DestroyEffect,
 * which calls EffectPool.Destroy. A few long-lived effects are kept in fields, so matching Clear
 * or Destroy methods can remove them later. Most placements and facings are mirrored on the hero's
 * IsDirectionLeft, and the screen filters are toggled through components on Camera.main.
 * EffectSizeChange is a helper component whose init the Blizzard spawn calls.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Grows its own transform in fixed steps and resets it, together with two end markers;
/// SetEffectBlizzard calls init on the copy it finds in the spawned Blizzard effect.
/// </summary>
public class EffectSizeChange : MonoBehaviour
{

    /// <summary>
    /// init uses both end objects with no null check, so both must be assigned in the inspector.
    /// </summary>
    public GameObject m_EndObj1;
    public GameObject m_EndObj2;

    /// <summary>
    /// Each call adds 0.1 to x and y and pins z to 1, with no upper limit. Three calls from the
    /// reset scale (2,1,1) give (2.3,1.3,1).
    /// </summary>
    public void SizeChange()
    {
        transform.localScale = new Vector3(transform.localScale.x + 0.1f, transform.localScale.y + 0.1f, 1f);
    }

    /// <summary>
    /// Restores the base scale that init uses, but leaves the end objects where they are.
    /// </summary>
    public void ClearSizeChange()
    {
        transform.localScale = new Vector3(2, 1f, 1f);
    }

    /// <summary>
    /// Resets the scale to (2,1,1) and puts the end objects at local x 1 and -1, with z 0 from the
    /// Vector2 conversion. Their rotation is set in world space to -90 about X.
    /// </summary>
    public void init()
    {
        transform.localScale = new Vector3(2, 1f, 1f);
        m_EndObj1.transform.localPosition = new Vector2(1, 0);
        m_EndObj1.transform.rotation = Quaternion.Euler(-90, 0, 0);
        m_EndObj2.transform.localPosition = new Vector2(-1, 0);
        m_EndObj2.transform.rotation = Quaternion.Euler(-90, 0, 0);

    }
}

public class EffectManager : MonoBehaviour
{
#region 변수
    /// <summary>
    /// Set in Start rather than Awake, so any caller that runs before this Start sees null.
    /// </summary>
    public static EffectManager Instance;
    /// <summary>
    /// Read through GameManager on every access, so every method that uses the hero's direction or
    /// position needs GameManager.Instance.m_Hero to be set.
    /// </summary>
    public Hero m_Hero { get { return GameManager.Instance.m_Hero; } }
    #region 이펙트 변수
    /// <summary>
    /// CreateEffect indexes this directly, so an unknown name throws KeyNotFoundException, and two
    /// prefabs with the same name make Start throw on Add.
    /// </summary>
    public Dictionary<string, GameObject> m_DicEffectPrefebs = new Dictionary<string, GameObject> ();

    public GameObject[] m_EffectPrefebs;
    /// <summary>
    /// Holds only the latest Eye, Skull or Rib effect; SetFatalityEffectClear destroys whatever is
    /// stored here.
    /// </summary>
    GameObject m_FatalityEffect;
    /// <summary>
    /// Shared by the Blizzard and LeafStorm effects, so either Clear method removes whichever of
    /// the two was stored last.
    /// </summary>
    GameObject m_EffectEnv;
    GameObject m_TempBackRay;
    GameObject m_LightUp;
    GameObject m_Unarmed;

    /// <summary>
    /// Accumulator and threshold that CreateGhost uses to space out ghost spawns.
    /// </summary>
    float m_fGhostTime;
    float m_fGhostTimeMax = 0.001f;
    #endregion
#endregion

#region 기본 베이스 함수
    void Start()
    {
        Instance = this;

        foreach (GameObject prefeb in m_EffectPrefebs)
        {
            m_DicEffectPrefebs.Add(prefeb.name, prefeb);
        }
    }

    void Update()
    {
        
    }
#endregion

#region Unarmed

    /// <summary>
    /// Skips the call when m_Unarmed is null or inactive. The reference is not cleared after
    /// destroying, so repeat calls rely on the activeSelf check.
    /// </summary>
    public void DestoryEffectUnarmed()
    {
        if (m_Unarmed != null && m_Unarmed.activeSelf)
            DestroyEffect(m_Unarmed);
    }

    /// <summary>
    /// Spawns at the origin, then reparents and resets local scale and position so the effect sits
    /// on the parent's pivot.
    /// </summary>
    public void SetEffectUnarmed(Transform parent)
    {
        m_Unarmed = CreateEffect("Effect_Unarmedmaster");
        m_Unarmed.transform.parent = parent;
        m_Unarmed.transform.localScale = Vector3.one;
        m_Unarmed.transform.localPosition = Vector3.zero;
    }
#endregion

#region BackRay
    /// <summary>
    /// Spawns at the hero, tints every SpriteRenderer in its hierarchy, then parents it to the hero
    /// so it follows. HitEffect calls this with red when the hero is hit.
    /// </summary>
    public void SetEffectBackRay(Color color)
    {
        m_TempBackRay = null;
        m_TempBackRay = CreateEffect("Effect_BackRay", m_Hero.Position, Quaternion.identity);
        SpriteRenderer[] renders = m_TempBackRay.GetComponentsInChildren<SpriteRenderer>();

        foreach(SpriteRenderer i in  renders)
        {
            i.color = color;

        }
        m_TempBackRay.transform.parent = m_Hero.ThisTransform;    
    }

    public void ClearEffectBackRay()
    {
        if (m_TempBackRay != null)
            DestroyEffect(m_TempBackRay);
    }
#endregion

#region 공통 함수

    /// <summary>
    /// All effect creation ends here: the prefab is looked up by name and handed to the pool. The
    /// shorter overloads default to identity rotation and zero position.
    /// </summary>
    public GameObject CreateEffect(string name, Vector3 vPos, Quaternion rotate)
    {
        return EffectPool.Instantiate(m_DicEffectPrefebs[name], vPos, rotate);
    }

    public GameObject CreateEffect(string name, Vector3 vPos)
    {
        return CreateEffect(name, vPos, Quaternion.identity);
    }

    public GameObject CreateEffect(string name)
    {
        return CreateEffect(name, Vector3.zero);
    }

    /// <summary>
    /// ftime is passed through to EffectPool.Destroy; by default it is 0.
    /// </summary>
    public void DestroyEffect(GameObject effect, float ftime = 0)
    {
        EffectPool.Destroy(effect, ftime);
    }
#endregion
#region 패이탈리티 시 나타나는 이펙트
    /// <summary>
    /// Places the effect one unit above the target. Its yaw is 0 when the hero faces left and 180
    /// otherwise, which mirrors the sprite.
    /// </summary>
    public void SetEffectEye(Transform Set_position)
    {
        float iRotation = 0;

        if (m_Hero.IsDirectionLeft)
        {
            iRotation = 0;
        }else
            iRotation = 180;

        m_FatalityEffect = CreateEffect("Effect_Eye", new Vector2(Set_position.position.x, (Set_position.position.y + 1f)), Quaternion.Euler(0, iRotation, 0));
    }

    /// <summary>
    /// Offsets 0.32 in the hero's facing direction and 1.15 up; a hero facing left with the target
    /// at (5,0) gives (4.68,1.15) with yaw 0. The clip "Effect_skull" is then sped to 5x, found
    /// through GetComponentInChildren, which also checks the root.
    /// </summary>
    public void SetEffectSkullSmash(Transform Set_position)
    {
        float iRotation = 0;
        float fpos_x    = 0;

        if (m_Hero.IsDirectionLeft)
        {
            iRotation = 0;
            fpos_x = -0.32f;
        }
        else
        {
            iRotation = 180;
            fpos_x = 0.32f;
        }

        Vector2 position = new Vector2(Set_position.position.x + fpos_x, (Set_position.position.y +1.15f));
        m_FatalityEffect = CreateEffect("Effect_Skull", position, Quaternion.Euler(0, iRotation, 0));

        Animation pAnimation = m_FatalityEffect.GetComponentInChildren<Animation>();
        pAnimation["Effect_skull"].speed = 5;
    }

    /// <summary>
    /// Same pattern with offsets 0.4 and 1.9, but the Animation is read from the root object only,
    /// and the clip "Effect_rib" is sped to 5x.
    /// </summary>
    public void SetEffectRibCrush(Transform Set_position)
    {
        float iRotation = 0;
        float fpos_x    = 0;

        if (m_Hero.IsDirectionLeft)
        {
            iRotation = 0;
            fpos_x = -0.4f;
        }
        else
        {
            iRotation = 180;
            fpos_x = 0.4f;
        }

        Vector2 position = new Vector2(Set_position.position.x + fpos_x, (Set_position.position.y +1.9f));
        m_FatalityEffect = CreateEffect("Effect_Rib", position, Quaternion.Euler(0, iRotation, 0));

        Animation pAnimation = m_FatalityEffect.GetComponent<Animation>();
        pAnimation["Effect_rib"].speed = 5;
    }

    /// <summary>
    /// Slows time to 0.6 through TimeScaleManager, then spawns a glow 0.3 in front of the hero and
    /// 1 unit up; the effect is not stored.
    /// </summary>
    public void SetEffectXY()
    {
        TimeScaleManager.Instance.TimeSlow(0.6f);
        float fx = 0;

        if (m_Hero.IsDirectionLeft)
        {
            fx = -0.3f;
        }else
            fx = 0.3f;

        CreateEffect("Effect_Glow_Pow", new Vector2(m_Hero.Position.x + fx, (m_Hero.Position.y + 1f)), Quaternion.identity);
        
    }

    /// <summary>
    /// Spawned at -90 about X and then parented; parenting keeps that world rotation, and only the
    /// local position is zeroed.
    /// </summary>
    public void SetEffectHeal(Transform parent)
    {
        GameObject effect = CreateEffect("Effect_Heal", Vector3.zero, Quaternion.Euler(-90, 0, 0));
        effect.transform.parent = parent;
        effect.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Unlike the Unarmed effect, the local scale is not reset here, so it follows from the
    /// parent's scale.
    /// </summary>
    public void SetEffectIronfist(Transform parent)
    {
        GameObject effect = CreateEffect("Effect_Ironfist");
        effect.transform.parent = parent;
        effect.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Y is fixed at world 0 rather than the hero's height. Here yaw 180 means facing left, the
    /// opposite of the fatality effects above.
    /// </summary>
    public void SetEffectHeart()
    {
        var rotateValue = 0;
        var vx = 0f;
        rotateValue = m_Hero.IsDirectionLeft ? 180 : 0;
        vx = m_Hero.IsDirectionLeft ? -0.3f : 0.3f;

        CreateEffect("Effect_Heart", new Vector2(m_Hero.Position.x + vx, 0), Quaternion.Euler(0, rotateValue, 0));
    }

    /// <summary>
    /// Offsets 0.2 toward the facing side and 1.3 up, and tints the root SpriteRenderer. It then
    /// pushes the root Rigidbody2D with force (30*dir, 30), so both components must be on the
    /// prefab's root.
    /// </summary>
    public void SetEffectFaceSlice(Transform Set_position, Color _color)
    {
        float iRotation = 0;
        float fpos_x    = 0;

        if (m_Hero.IsDirectionLeft)
        {
            iRotation = 0;
            fpos_x = -0.2f;
        }
        else
        {
            iRotation = 180;
            fpos_x = 0.2f;
        }

        Vector2 position = new Vector2(Set_position.position.x + fpos_x, (Set_position.position.y + 1.3f));
        GameObject Obj = CreateEffect("Effect_FaceSlice", position, Quaternion.Euler(0, iRotation, 0));
        SpriteRenderer sprite = Obj.GetComponent<SpriteRenderer>();
        sprite.color = _color;

        Rigidbody2D rigidbody = Obj.GetComponent<Rigidbody2D>();

        // fpos_x is reused here as a direction sign: -1 when facing left, 1 otherwise.
        fpos_x = m_Hero.IsDirectionLeft ? -1 : 1;
        rigidbody.AddForce(new Vector3(30 * fpos_x, 30, 0));
        
    }

    /// <summary>
    /// Works in two stages. The first chooses offsets by fatality type and spawns
    /// Effect_Blood_Heart only for Heart and Eyeball. The second recomputes x, and y for some
    /// types, then spawns an end effect, or a parented impale effect for Impale.
    /// </summary>
    public void SetEffectBlood_Fatality(Transform Set_position, Character.eFatalityType FatalityType, int iDeathSign = 0)
    {
        float fpos_x    = 0;
        float fpos_y    = 0;
        float fpos_z    = 0;
        float fRotateX  = 0;

        // fpos_z is used as the Y Euler angle, ±90 by facing, and not as a position. The Y values
        // are absolute world heights, not offsets from the target.
        fpos_x = m_Hero.IsDirectionLeft ? -1 : 1;
        fpos_z = m_Hero.IsDirectionLeft ? -90 : 90;

        if(FatalityType == Character.eFatalityType.Eyeball)
        {
            fpos_y = 1f;
        }
        else if (FatalityType == Character.eFatalityType.Heart)
        {
            fpos_x = m_Hero.IsDirectionLeft ? -0.6f : 0.6f;
            fpos_y = 0.8f;
        }
        else if (FatalityType == Character.eFatalityType.ClubCrush)
        {
            fpos_x = m_Hero.IsDirectionLeft ? -1.3f : 1.3f;
            fpos_y = 0.8f;
        }
        else if (FatalityType == Character.eFatalityType.FaceSlice)
        {
            fpos_y = 0.8f;
        }
        else if (FatalityType == Character.eFatalityType.StaffImpale)
        {
            fpos_x = m_Hero.IsDirectionLeft ? -0.5f : 0.5f;
            fRotateX = 300f;
            fpos_y = 1f;
        }


        // Example: Heart, facing right, target at x 3. The first spawn lands at (3.6,0.8) with yaw
        // 90. The second stage falls to the final else, giving x 0.8 and keeping y at 0.8, so
        // HeartEnd lands at (3.8,0.8).
        if (FatalityType == Character.eFatalityType.Heart || FatalityType == Character.eFatalityType.Eyeball)
            CreateEffect("Effect_Blood_Heart", new Vector2(Set_position.position.x + fpos_x, fpos_y), Quaternion.Euler(fRotateX, fpos_z, 0));

        if (FatalityType == Character.eFatalityType.ClubCrush)
        {
            fpos_x = m_Hero.IsDirectionLeft ? -1.3f : 1.3f;
        }else if (FatalityType == Character.eFatalityType.FaceSlice)
        {
            fpos_x = m_Hero.IsDirectionLeft ? -1f : 1f;
            fpos_y = 1.3f;
        }
        else if (FatalityType == Character.eFatalityType.StaffImpale)
        {
            fpos_x = m_Hero.IsDirectionLeft ? -0.5f : 0.5f;
            fpos_y = 1.3f;
        }
        else if (FatalityType == Character.eFatalityType.Impale)
        {
            fpos_x = 0;
            fpos_y = 0;
            fpos_z = -90 * iDeathSign;
        }
        else
            fpos_x = m_Hero.IsDirectionLeft ? -0.8f : 0.8f;

        // A type not matched in either stage keeps fpos_y at 0 and the final else's x of ±0.8.
        // Skull_Smash and Rib_Crush get no second effect.
        if (FatalityType != Character.eFatalityType.Skull_Smash && FatalityType != Character.eFatalityType.Rib_Crush && FatalityType != Character.eFatalityType.Impale)
            CreateEffect("Effect_Blood_HeartEnd", new Vector2(Set_position.position.x + fpos_x, fpos_y), Quaternion.Euler(0, fpos_z, 0));
        else if (FatalityType == Character.eFatalityType.Impale)
        {
            // Spawned at the target. The target's own rotation is reset to identity before
            // parenting, and the effect is then turned 90 about its local Y.
            GameObject effect = CreateEffect("Effect_Blood_Impale", new Vector2(Set_position.position.x, Set_position.position.y), Quaternion.identity);
            Set_position.rotation = Quaternion.identity;
            effect.transform.parent = Set_position;
            effect.transform.Rotate(0, 90, 0);
        }
    }

    /// <summary>
    /// First spawns a blood burst parented to the target, with yaw 90 when the hero faces left and
    /// -90 otherwise, colored by SetBloodColor. It then spawns a Split one unit up and passes the
    /// attacker, number, sign and color to SetDeathForce.
    /// </summary>
    public void SetEffect_Split(Character Attacker,Transform Set_position, int iDeathNum, int iDeathSign, Color InitColor)
    {
        float fpos_x    = 0;

        fpos_x = m_Hero.IsDirectionLeft ? 90 : -90;

        GameObject Obj = CreateEffect("Effect_Blood_Bonus", new Vector2(Set_position.position.x, (Set_position.position.y)), Quaternion.Euler(0, fpos_x, 0));
        Obj.transform.parent = Set_position;
        SetBloodColor(Obj);

        Obj = CreateEffect("Split", new Vector2(Set_position.position.x, Set_position.position.y + 1), Quaternion.Euler(0, 0, 0));

        float fRotationY = 0;

        // Only -1 flips the Split to yaw 180; any other sign, including 0, leaves it at 0.
        if (iDeathSign == -1)
        {
            fRotationY = 180;
        }
        else
            fRotationY = 0;

        Obj.transform.rotation = Quaternion.Euler(0, fRotationY, 0);

        Split s = Obj.GetComponent<Split>();
        s.SetDeathForce(Attacker, iDeathNum, iDeathSign, InitColor);
    }

    /// <summary>
    /// Same parented blood burst, but pointed by 270 about X instead of facing sideways, and with
    /// no Split.
    /// </summary>
    public void SetEffect_Split_Blood(Transform Set_position)
    {
        GameObject Obj = CreateEffect("Effect_Blood_Bonus", new Vector2(Set_position.position.x, (Set_position.position.y)), Quaternion.Euler(270, 0, 0));
        Obj.transform.parent = Set_position;

        SetBloodColor(Obj);
    }

    /// <summary>
    /// Black while BonusManager.IsActive, red otherwise. Only the root ParticleSystem's startColor
    /// changes, so child systems keep the prefab's colors, and the root must have one.
    /// </summary>
    public void SetBloodColor(GameObject effect)
    {
        ParticleSystem pSystem = effect.GetComponent<ParticleSystem>();

        if (BonusManager.IsActive)
        {
            pSystem.startColor = Color.black;
        }
        else
        {
            pSystem.startColor = Color.red;

        }
    }

    /// <summary>
    /// Spawned at ground height y 0 under the target's x, then parented so it follows the target.
    /// </summary>
    public void SetEffect_Downsmoke(Transform Set_position)
    {
        GameObject Obj = CreateEffect("Effect_hero_downsmoke", new Vector2(Set_position.position.x, 0), Quaternion.Euler(270, 0, 0));
        Obj.transform.parent = Set_position;
    }


#endregion

    /// <summary>
    /// Clears the reference after destroying, so a second call does nothing.
    /// </summary>
    public void SetFatalityEffectClear()
    {
        if (m_FatalityEffect != null)
        {
            DestroyEffect(m_FatalityEffect);
            m_FatalityEffect = null;
        }
    }

    /// <summary>
    /// Yaw is ±90 from IsHitDirectionLeft for both targets; a hit on "Hero" also adds a red back
    /// ray. Bonus mode overrides the blood prefab choice and then only recolors. Otherwise weapon
    /// sparks and the Brawler death effect may follow.
    /// </summary>
    public void HitEffect(Transform hit_position, string _target, Transform weapon_position, Weapon weapon, bool IsHitDirectionLeft, Enemy.eEnemyType enemytype, Color initcolor)
    {
        int irotation = 90;               //포지션 rotation 체크
        string name;

        if (_target == "Hero")
        {
            irotation = IsHitDirectionLeft ? 90 : -90;

            SetEffectBackRay(Color.red);
        }
        else
        {
            irotation = IsHitDirectionLeft ? 90 : -90;
        }

        GameObject effect;

        if (BonusManager.IsActive)
        {
            name = "Effect_Blood_Bonus";
        }
        else if (_target == "Hero")
            name = "Effect_Blood_Hero";
        else
            name = "Effect_Blood";

        effect = CreateEffect(name, hit_position.position, Quaternion.Euler(0, irotation, 0));
        effect.transform.parent = hit_position;

        if (BonusManager.IsActive)
        {
            SetBloodColor(effect);
        }
        else
        {
            //무기 타입이 활 이거나 총일 경우에만 추가 이펙트
            if (weapon != null && weapon.WeaponType >= Weapon.eWeaponType.Pistol)
            {
                CreateEffect("Effect_bow_hit", hit_position.position, Quaternion.identity);

                if (weapon.WeaponType == Weapon.eWeaponType.Bomb)
                {
                    CreateEffect("Effect_Bomb_Frag0", new Vector2(hit_position.position.x, 0.7f), Quaternion.identity);
                    CreateEffect("Effect_Bomb_Smoke", new Vector2((weapon_position.position.x), 0), Quaternion.Euler(270f, 0f, 0f));
                }
            }

            // An unarmed hit on a Brawler while TheOne is off spawns a ground-level death effect.
            // Its yaw follows the hero's facing, and every child sprite is tinted with initcolor.
            if (enemytype == Enemy.eEnemyType.Brawler && weapon == null && SpecialAttackManager.Instance.IsTheOneActive == false)
            {
                //방향따라 이펙트 방향 바뀌게
                if (m_Hero.IsDirectionLeft)
                    irotation = 0;
                else
                    irotation = 180;

                effect = CreateEffect("Effect_Death_Brawler", new Vector2(hit_position.position.x, 0), Quaternion.Euler(0, irotation, 0));

                SpriteRenderer[] spriteRenders = effect.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer TempRender in spriteRenders)
                {
                    TempRender.color = initcolor;
                };
            }
        }

    }

    /// <summary>
    /// vPos is used as given; only the yaw, 180 when the hero faces left, depends on the hero.
    /// </summary>
    public void SetEffectRangeAttack(Vector2 vPos)
    {
        Vector2 Obj_pos = vPos;
        int iRotationY = 0;

        iRotationY = m_Hero.IsDirectionLeft ? 180 : 0;
        //히어로 중심으로 설정된 위치 포지션으로
        CreateEffect("Effect_bow", Obj_pos, Quaternion.Euler(0, iRotationY, 0));
    }

    /// <summary>
    /// The effect name is built up through overrides: a base name from the style, then PowerSmash,
    /// then TheOne, which wins over both. The PowerSmash side effects (BGM, yell, slow time) run
    /// even when the spawn is later skipped. A target other than "Hero" or "Enemy" spawns nothing.
    /// </summary>
    public void SetEffectAttack(string Target, Transform Att_Obj, bool IsDirLeft)
    {
        
        Vector2 Obj_pos     = Att_Obj.position;
        Quaternion rotation = Att_Obj.rotation;
        string Temp_Name    = string.Empty;

        if (Target == "Hero")
        {
            Temp_Name = "Effect_";

            // For weapon styles the name is "Effect_" plus the enum's name, so each weapon style
            // needs a prefab with exactly that name.
            if (m_Hero.IsWeaponStyle)
                Temp_Name = Temp_Name + m_Hero.AttackStyle.ToString();
            else
            {
                if (m_Hero.AttackStyle == Character.eStyle.Eagle)
                    Temp_Name = "Effect_LightningFist";
                else if (m_Hero.AttackStyle == Character.eStyle.Tiger)
                    Temp_Name = "Effect_Fist_Tiger";
                else if (m_Hero.AttackStyle == Character.eStyle.Capoeira)
                        Temp_Name = "Effect_CapoeiraFist";
                else
                    Temp_Name = Temp_Name + "Fist";
            }
            //패왕권시 
            if (m_Hero.m_IsStyleHitActive || m_Hero.m_IsPowerHitActive)
            {
                Temp_Name = "Effect_PowerSmash";
                BGMManager.Instance.SetBGMContorl(0.1f);
                SoundManager.Instance.SoundPlay("VoiceYell");
                TimeScaleManager.Instance.TimeSlow(0.5f);
            }
            //자라시
            if (SpecialAttackManager.Instance.IsTheOneActive)
            {
                Temp_Name = "Effect_Fist_TheOne";
            }

            // Skull_Smash and Rib_Crush switch on the X-ray background, and the spawn check below
            // then skips the attack effect for them.
            if (m_Hero.m_FatalityType == Character.eFatalityType.Skull_Smash || m_Hero.m_FatalityType == Character.eFatalityType.Rib_Crush)
            {
                BackgroundManager.Instance.SetXrayBackGround(true);
            }

            // Only fatality types None and Assault, with XY inactive, spawn the attack effect;
            // DefenderRound adds a dagger hit at the same point.
            if (m_Hero.m_FatalityType == Character.eFatalityType.None || m_Hero.m_FatalityType == Character.eFatalityType.Assault)
            {
                if (!m_Hero.m_IsXYActive && !string.IsNullOrEmpty(Temp_Name))
                {
                    if (GameMode.m_Mode == GameMode.eMode.DefenderRound)
                    {
                        SetEffectDaggerHit(Obj_pos);
                    }
                    CreateEffect(Temp_Name, Obj_pos, rotation);
                }
            }
        }
        // Enemy attacks use the generic fist, or a fire explosion in the raid boss mode.
        if (Target == "Enemy")
        {
            Temp_Name = "Effect_Fist_G";

            if (GameMode.m_Mode == GameMode.eMode.BossRound_Raid)
            {
                Temp_Name = "Effect_FireExplosion";
            }

            CreateEffect(Temp_Name, Obj_pos, rotation);
        }
    }

    public void SetEffectHousedestroy(Vector2 _v2)
    {
        CreateEffect("Effect_House_destroy_smoke", _v2,Quaternion.Euler(-90, 0, 0));
    }

    /// <summary>
    /// The scale is set uniformly on all three axes after spawning, replacing the prefab's own
    /// scale.
    /// </summary>
    public void SetEffectDropObj(Vector2 _v2, float ScaleSize)
    {
        GameObject obj = CreateEffect("Effect_Object_Set", _v2, Quaternion.identity);
        obj.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);
    }

    /// <summary>
    /// Throws on a null weapon. Types up to Spear get the generic pickup effect, Bow gets its own,
    /// and any other type spawns nothing, always at height 1.4.
    /// </summary>
    public void SetEffectPickup(Weapon weapon, Transform pickupPos)
    {
        if (weapon == null)
            throw new System.ArgumentNullException("m_CurWeapon");

        Vector2 pos = new Vector2(pickupPos.position.x, 1.4f);
        if (weapon.WeaponType <= Weapon.eWeaponType.Spear)
        {
            CreateEffect("Effect_PickUpWeapon", pos);
        }
        else if (weapon.WeaponType == Weapon.eWeaponType.Bow)
        {
            CreateEffect("Effect_PickBow", pos);
        }
    }

    public void SetEffectDelayStrikePow(Transform SetPosition)
    {
        CreateEffect("Effect_DelayStrike_Pow", SetPosition.position);
    }

    public void SetEffectLightning(Vector3 pos)
    {
        CreateEffect("Effect_Lightning", pos);
    }

    public void SetEffectDelayStrikeWave(Transform SetPosition)
    {
        CreateEffect("Effect_DelayStrike_Wave", SetPosition.position);
    }

    /// <summary>
    /// True only while the stored LightUp exists and is active.
    /// </summary>
    public bool IsEffectLightUpOn
    {
        get
        {
            if (m_LightUp != null)
                return m_LightUp.activeSelf;
            return false;
        }
    }

    /// <summary>
    /// true spawns a new LightUp and parents it; with a null parent the zeroed local position is
    /// the world origin. false destroys it only if it is still active, and keeps the reference.
    /// </summary>
    public void SetEffectLightUp(bool active, Transform parent = null)
    {
        if (active)
        {
            m_LightUp = CreateEffect("Effect_LightUp");
            m_LightUp.transform.parent = parent;
            m_LightUp.transform.localPosition = Vector3.zero;
            m_LightUp.transform.localScale = Vector3.one;
        }
        else
        {
            if (m_LightUp != null && m_LightUp.activeSelf)
                DestroyEffect(m_LightUp);
        }
    }

    /// <summary>
    /// Each call adds Util.SafeRealTime() to the accumulator, even when Orign is null. A spawn
    /// subtracts the threshold, so any leftover carries over: 0.0004 plus 0.0009 gives 0.0013,
    /// which spawns one ghost and leaves 0.0003.
    /// </summary>
    public GameObject CreateGhost(SpriteRenderer Orign)
    {
        m_fGhostTime += Util.SafeRealTime();
        if (Orign != null && m_fGhostTime >= m_fGhostTimeMax)
        {
            m_fGhostTime -= m_fGhostTimeMax;

            GameObject Obj = CreateEffect("Ghost", Orign.transform.position, Orign.transform.rotation);
            Ghost g = Obj.GetComponent<Ghost>();
            g.Init(Orign.sprite, Orign.color);
            return Obj;
        }
        return null;
    }

    /// <summary>
    /// Goes through the throttled overload, so it can return null. It then calls Init again with
    /// the caller's color; the end time and drop flag apply only when fTime &gt; 0.
    /// </summary>
    public GameObject CreateGhost(SpriteRenderer Orign, Color color, float fTime = 0, bool bDrop = false)
    {
            GameObject Obj = CreateGhost(Orign);
            if(Obj != null)
            { 
            Ghost g = Obj.GetComponent<Ghost>();
            g.Init(Orign.sprite, color);
            if (fTime > 0)
            {
                g.SetEndTime(fTime);
                g.Drop = bDrop;
            }
            return Obj;
            }
        return null;
    }

    /// <summary>
    /// Not throttled. Init receives the source sprite's own color and fTime.
    /// </summary>
    public GameObject CreateGhostAura(SpriteRenderer Orign, Color color, float fTime = 0)
    {

        if (Orign != null)
        {

            GameObject Obj = CreateEffect("GhostAura", Orign.transform.position, Orign.transform.rotation);
            GhostAura g = Obj.GetComponent<GhostAura>();
            g.Init(Orign.sprite, Orign.color, fTime);
            return Obj;
        }
        return null;
    }

    public void SetEffectFrozenDestroy(Transform SetPosition)
    {
        CreateEffect("Effect_Frozen_destroy", SetPosition.position);
    }

    /// <summary>
    /// Spawned with identity rotation, so the result is simply a yaw of irotation_y, one unit above
    /// vPos.
    /// </summary>
    public void SetEffectDestroyHit(Vector3 vPos, float irotation_y)
    {
        GameObject effect = CreateEffect("Effect_Destroy_Hit", new Vector2(vPos.x, (vPos.y + 1.0f)), Quaternion.identity);
        Transform effecttrans = effect.transform;
        effecttrans.rotation = Quaternion.Euler(effecttrans.eulerAngles.x, effecttrans.eulerAngles.y + irotation_y, effecttrans.eulerAngles.z);
    }

    /// <summary>
    /// The wave is enabled only for 0.5 &lt;= fScale &lt; 1, but the factor is stored either way:
    /// 0.7 turns it on at 0.7, and 1.0 leaves it off with factor 1.0.
    /// </summary>
    public void SetDeepImpactEffect(float fScale)
    {
        bool Use = false;
        Use = (fScale >= 0.5f && fScale < 1f) ? true : false;
        WaveScaleEffect waveeffect = Camera.main.gameObject.GetComponent<WaveScaleEffect>();
        waveeffect.enabled = Use;
        waveeffect.m_WaveFactor = fScale;
    }

    /// <summary>
    /// Turns the wave off and puts the factor back to 1.
    /// </summary>
    public void ClearDeepImpactEffect()
    {
        WaveScaleEffect waveeffect = Camera.main.gameObject.GetComponent<WaveScaleEffect>();
        waveeffect.enabled = false;
        waveeffect.m_WaveFactor = 1f;
    }

    public void SetGrayMode(bool bGray)
    {
        GrayscaleEffect grayeffect = Camera.main.gameObject.GetComponent<GrayscaleEffect>();
        grayeffect.enabled = bGray;
    }

    /// <summary>
    /// blurAmount is forced to 0.4 on every call, including when turning the blur off.
    /// </summary>
    public void SetMotionBlur(bool bSet)
    {
        MotionBlur motionblur = Camera.main.gameObject.GetComponent<MotionBlur>();
        motionblur.blurAmount = 0.4f;
        motionblur.enabled = bSet;
    }

    public void SetStormMode(bool bUse)
    {
        StormEffect stromeffect = Camera.main.gameObject.GetComponent<StormEffect>();
        stromeffect.enabled = bUse;
    }

    public void SetRetroMode(bool bUse)
    {
        RetroFilmEffect retroeffect = Camera.main.gameObject.GetComponent<RetroFilmEffect>();
        retroeffect.enabled = bUse;
    }

    /// <summary>
    /// Resets only gray, storm and retro; motion blur and the wave effect keep their state.
    /// </summary>
    public void ClearModeEffect()
    {
        SetGrayMode(false);
        SetStormMode(false);
        SetRetroMode(false);
    }

    /// <summary>
    /// Calls PlayThrillAni(false), spawns at the given world point, then parents to the hero; the
    /// world position is kept and the local scale is reset to one.
    /// </summary>
    public void SetEffectLastHit(Vector3 SetPosition)
    {
        UIEffect.Instance.PlayThrillAni(false);
        GameObject Obj = CreateEffect("Effect_LastHit", SetPosition,Quaternion.identity);
        Obj.transform.parent = m_Hero.ThisTransform;
        Obj.transform.localScale = Vector3.one;
    }

    public void SetEffectDaggerHit(Vector2 vPos)
    {
        CreateEffect("Effect_Dagger_Hit", vPos);
    }

    public void SetEffectEnemydash(Vector2 vPos)
    {
        CreateEffect("Effect_Enemydash", vPos);
    }

    public void SetEffectFrozen_parts(Vector2 vPos, float fRoty)
    {
        CreateEffect("Effect_Frozen_parts", vPos, Quaternion.Euler(-90, fRoty, 0));
    }

    /// <summary>
    /// init on the EffectSizeChange in the children resets it to scale (2,1,1) with the end markers
    /// at ±1.
    /// </summary>
    public void SetEffectBlizzard(Vector2 vPos)
    {
        m_EffectEnv = CreateEffect("Effect_Blizzard", vPos, Quaternion.Euler(-90, 0, 0));

        EffectSizeChange effectscript = m_EffectEnv.GetComponentInChildren<EffectSizeChange>();
        effectscript.init();

    }

    /// <summary>
    /// Does nothing unless an environment effect is stored; otherwise it destroys it, clears the
    /// field and bursts ice at vPos.
    /// </summary>
    public void ClearEffectBlizzard(Vector2 vPos)
    {
        if (m_EffectEnv != null)
        {
            DestroyEffect(m_EffectEnv);
            m_EffectEnv = null;
            CreateEffect("Effect_IceExplosion", vPos, Quaternion.Euler(-90, 0, 0));
        }
    }

    public void SetEffectLeafStormAvatar(Vector2 vPos)
    {
        m_EffectEnv = CreateEffect("Effect_LeafStorm", vPos, Quaternion.Euler(-90, 0, 0));
    }

    public void ClearEffectLeafStorm()
    {
        if (m_EffectEnv != null)
        {
            DestroyEffect(m_EffectEnv);
            m_EffectEnv = null;
        }
    }

    /// <summary>
    /// Spawns two avatars: the first gets direction 1, the second -1. After the toggle, each scale
    /// x works out equal to its own direction (1, then -1), so they mirror each other. The sound
    /// and smoke play once, after both spawns.
    /// </summary>
    public void SetEffectAvatar(Vector2 vPos, int ispeed)
    {
        int Lreverse = 1;
        for (int i = 0; i < 2; i++)
        {
            GameObject m_Avatar = CreateEffect("Effect_Avatar", vPos, Quaternion.Euler(0, 0, 0));
            SkillUnit script = m_Avatar.GetComponent<SkillUnit>();
            script.m_iAvatarDir = Lreverse;
            script.m_iAvatarSpeed = ispeed;

            Lreverse = Lreverse == 1 ? -1 : 1;
            m_Avatar.transform.localScale = new Vector3(Lreverse * -1, 1, 1);
        }

        SoundManager.Instance.SoundPlay("Avartar");
        CreateEffect("Effect_Smoke", vPos, Quaternion.Euler(-90, 0, 0));

    }

    /// <summary>
    /// Spawns the "Effect_LeafExplosion" prefab at vPos, rotated -90 about X.
    /// </summary>
    public void SetEffectFireExplosion(Vector2 vPos)
    {
        CreateEffect("Effect_LeafExplosion", vPos, Quaternion.Euler(-90, 0, 0));
    }

    /// <summary>
    /// Passes the object straight to the pool with no delay.
    /// </summary>
    public void ClearEffectFireExplosion(GameObject obj)
    {      
            DestroyEffect(obj);
       
    }

    /// <summary>
    /// The three cannon effects spawn at vPos with identity rotation and are not tracked.
    /// </summary>
    public void SetEffect_Cannon_FireExplosion(Vector2 vPos)
    {
        CreateEffect("Effect_Cannon_FireExplosion", vPos, Quaternion.identity);
    }
    
    public void SetEffect_Cannon_Destroy(Vector2 vPos)
    {
       CreateEffect("Effect_Cannon_Destroy", vPos, Quaternion.identity);
    }

    public void SetEffect_Cannon_Damage(Vector2 vPos)
    {
        CreateEffect("Effect_Cannon_Damage", vPos, Quaternion.identity);
    }
}

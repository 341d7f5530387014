/*
 * Runs a super-skill object each frame. It kills at most one valid enemy in range by zeroing its
 * Life and calling GetHit, then applies its type's behaviour. DeepImpact drives slow motion and
 * effect strength from its distance to the hero, Avatar slides sideways, and the other types end
 * the super and remove their effect once 6.4 units from the hero.
 */
using UnityEngine;

public class SkillUnit : Unit
{
    public enum eSuperType
    {
        Freezing = 0,
        DeepImpact,
        Avatar,
        Guillotine,
    }
    public eSuperType m_Type;
    public int m_iAvatarDir = 1;
    public int m_iAvatarSpeed = 1;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        bool bVaild = true;

        foreach (var item in StreamManager.Instance.GetEnemyList())
        {
            // A weapon only counts while it is attacking the hero, and any other unit always
            // counts.
            bVaild = item.IsWeapon ? ((item as Weapon).IsAttackHero) : true;

            float fDistance = Util.Abs(item.Position.x - this.Position.x);
            // Kill range is 1.0 for Guillotine and 0.64 otherwise. While Blizzard is occupied it
            // is 2.48, measured from the hero instead of from this unit.
            float fArea = (m_Type == eSuperType.Guillotine) ? 1.0f : 0.64f;
            bool bBlizzardSkill = SkillManager.Instance.CheckOccupied("Blizzard");
            if (bBlizzardSkill)
            {
                fDistance = Util.Abs(item.Position.x - GameManager.Instance.m_Hero.Position.x);
                fArea = 2.48f;
            }
            if (!item.IsDeath && bVaild && ((fDistance < fArea)))
            {
                if(m_Type == eSuperType.Guillotine)
                {
                    // Guillotine cannot kill while its own y is 1.5 or higher, and continue moves
                    // on to the next enemy.
                    if (!(Position.y < 1.5f))
                    {
                        continue;
                    }
                }
                item.Life = 0;
                item.GetHit(this);
                // Stops after the first kill, so at most one enemy dies per frame.
                break;
            }
        }

        if (m_Type == eSuperType.DeepImpact)
        {
            if (false == BonusManager.IsSetup && false == BonusManager.IsActive)
            {
                float fDis = Util.Abs(GameManager.Instance.m_Hero.Position.x - Position.x);
                TimeScaleManager.Instance.SlowForSuper = Util.Inbounds(fDis, 2.0f, 3.5f);
                // The effect strength runs from 0.5 at the hero to 1 at 6.4 units; for example,
                // 3.2 gives 0.75, and Mathf.Lerp clamps larger distances to 1.
                EffectManager.Instance.SetDeepImpactEffect(Mathf.Lerp(0.5f, 1f, fDis / 6.4f));
            }
        }

        if(m_Type == eSuperType.Avatar)
        {
            float fPosX = Time.deltaTime * m_iAvatarSpeed * m_iAvatarDir;

            AddPosX(fPosX);
        }
        else
        {
            if (Util.Abs(GameManager.Instance.m_Hero.Position.x - this.Position.x) > 6.4f)
            {
                GameManager.Instance.m_Hero.m_AniController.SetStyleIdleAnimation(GameManager.Instance.m_Hero.AttackStyle);
                SkillManager.Instance.IsSuper = false;
                // Freezing's effect root is the direct parent, while the other types sit one level
                // deeper.
                GameObject obj = m_Type == eSuperType.Freezing ? ThisTransform.parent.gameObject : ThisTransform.parent.parent.gameObject;
                EffectManager.Instance.DestroyEffect(obj);
            }
        }
    }
}

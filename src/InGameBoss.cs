/*
 * Drives a boss that stays a fixed distance to one side of the hero and uses
 * StreamManager.IsCreateEnemy to open and close enemy spawning. AddCreateEnemyCount counts spawns
 * and closes spawning once the count reaches Config.m_CurInfo.bossPattern, while GetHit counts
 * non-fatal hits and after the same number reopens spawning and may switch sides. A fatal hit
 * starts a two-second countdown in Update, after which the boss stops following and is parked off
 * to the side. Life lives in a static field, so every instance shares it, and OnEnable resets it.
 */
using UnityEngine;

public class InGameBoss : MonoBehaviour
{
    public enum eAniType
    {
        None = 0,
        Idle,
        Attack,
        Damage,
        Destroy,
    }

    public enum eDirection
    {
        /// <summary>
        /// The values -1 and +1 are multiplied into x offsets, so Left places the boss and its
        /// effects at negative x relative to the hero.
        /// </summary>
        Left = -1,
        Right = 1,
    }

    public enum eCreateEnemyType
    {
        Nomal = 0,
        Colour,
    }

    private SpriteRenderer m_Renderer = null;

    private bool m_bStart = false;
    private float m_fDistance = 6.5f;
    private float m_fCreateDistance = 4.5f;
    private int m_iDamage = 0;
    private float m_fAttackDelayTime = 0;
    public int m_iCreateEnemy = 0;
    /// <summary>
    /// Static, so all InGameBoss instances share one life value, and the Life property reads and
    /// writes this same field.
    /// </summary>
    static public int m_iLife = 0;
    public Animator m_Animator;
    public eCreateEnemyType m_CreateEnemyType = eCreateEnemyType.Nomal;
    public eDirection m_Direction = eDirection.Right; 

    private bool m_ActiveColour = false;

    public bool IsActiveColour 
    { 
        get
        {
            return m_ActiveColour;
        }

        set
        {
            m_ActiveColour = value;
        }
    }

    public int Life
    {
        get
        {
            return m_iLife;
        }
        set
        {
            m_iLife = value;
        }
    }

    public eAniType m_AniType = eAniType.Idle;
    private bool IsDeath = false;
    private float m_fDeathDelayTime = 2.0f;

    private void OnEnable()
    {
        Clear();
        // Clear runs first so m_bStart is true and Update resumes following the hero, then life is
        // refilled from the current config.
        m_iLife = Config.m_CurInfo.bossLife;
    }

    void Update()
    {
        if(m_bStart)
        {
            // Example: hero at x=10 gives the boss x=16.5 facing Right or x=3.5 facing Left, with
            // y and z pinned to 0.
            gameObject.transform.position = new Vector3(GameManager.Instance.m_Hero.Position.x + (int)m_Direction * m_fDistance, 0.0f ,0.0f);
        }

        if (m_fAttackDelayTime > 0.0f)
        {
            m_fAttackDelayTime -= Time.deltaTime;           

            if (m_fAttackDelayTime <= 0.0f)
            {
                m_fAttackDelayTime = 0.0f;
                StreamManager.Instance.IsCreateEnemy = true;

                m_iCreateEnemy = 0;
                ChangePosition();
                SetAngles();
            }
        }

        if (true == IsDeath)
        {
            if (m_fDeathDelayTime > 0.0f)
            {
                m_fDeathDelayTime -= Time.deltaTime;

                if (m_fDeathDelayTime <= 0.0f)
                {
                    // After the death delay the boss stops following and is moved to hero x ±10 at
                    // y=-5, away from the play line.
                    m_bStart = false;
                    gameObject.transform.position = new Vector3(GameManager.Instance.m_Hero.Position.x + (int)m_Direction * 10, -5.0f, 0.0f);
                }
            }
        }
    }

    public void SetAngles()
    {
        // Mirrors the sprite through the x scale instead of rotation, 1 for Right and -1 for Left.
        float scale = m_Direction == eDirection.Right ? 1 : -1;
        transform.localScale = new Vector3(scale, 1, 1);
    }

    public Vector3 Position
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    /// <summary>
    /// Point 4.5 units toward the boss side of the hero, at y 1.3 for Nomal or y 0 for Colour.
    /// Example: hero x=2 facing Left with Nomal gives (-2.5, 1.3, 0).
    /// </summary>
    public Vector3 CreatePosition(eCreateEnemyType m_Type)
    {
        float x = 0;
        float y = 0;
        if(m_Type == eCreateEnemyType.Nomal)
        {
            x = 4.5f;
            y = 1.3f;
        }
        else if (m_Type == eCreateEnemyType.Colour)
        {
            x = 4.5f;
            y = 0f;
        }

        return new Vector3(GameManager.Instance.m_Hero.Position.x + (int)m_Direction * x, y, 0.0f);
    }
    
    public void ChangePosition()
    {
        if(m_Direction == eDirection.Right)
        {
            m_Direction = eDirection.Left;
        }
        else
        {
            m_Direction = eDirection.Right;
        }
    }

    /// <summary>
    /// Plays only the sound, animation and effect of a spawn; the Nomal case fires the attack
    /// animation and cannon effect, while Colour plays just a sound.
    /// </summary>
    public void CreateEnemy(eCreateEnemyType _Type)
    {
        switch ( _Type)
        {
            case eCreateEnemyType.Nomal:
                SoundManager.Instance.SoundPlay("Boss_Tank_Shot_ATK");
                PlayAni(eAniType.Attack);
                EffectManager.Instance.SetEffect_Cannon_FireExplosion(CreatePosition(eCreateEnemyType.Nomal));
                break;
            case eCreateEnemyType.Colour:
                SoundManager.Instance.SoundPlay("Boss_Tank_Chain_ATK");
                break;
        }
    }

    /// <summary>
    /// True records one spawn and plays it, and an exact match with bossPattern closes spawning
    /// (with bossPattern 3, the third call closes it). False removes one from the count and reopens
    /// spawning.
    /// </summary>
    public void AddCreateEnemyCount(bool bSet, eCreateEnemyType _Type = eCreateEnemyType.Nomal)
    {
        if (true == bSet)
        {
            m_iCreateEnemy++;
            CreateEnemy(_Type);
            if(m_iCreateEnemy == Config.m_CurInfo.bossPattern)
            {
                StreamManager.Instance.IsCreateEnemy = false;
            }
        }
        else
        {
            m_iCreateEnemy--;
            if (false == StreamManager.Instance.IsCreateEnemy)
            {
                StreamManager.Instance.IsCreateEnemy = true;
            }
        }
    }

    public void Clear()
    {
        // Puts the boss back to following the hero on the Right with no spawns counted; life is
        // set separately in OnEnable.
        m_bStart = true;
        m_iCreateEnemy = 0;
        IsActiveColour = false;
        IsDeath = false;
        m_Direction = eDirection.Right;
    }

    public void EndGame()
    {
        Pool.DestroyObject(this.gameObject, 0.0f);
    }

    public void PlayAni(eAniType AniType)
    {
        // The trigger name is the enum member's name, so the Animator needs triggers named
        // "Attack", "Destroy" and so on.
        m_Animator.SetTrigger(AniType.ToString());
    }

    public void SetActive(bool bSet)
    {
        gameObject.SetActive(bSet);
    }

    public void GetHit()
    {
        // Life drops before the check, so a hit taken at Life 1 is fatal.
        m_iLife--;

        if (m_iLife > 0)
        {
            m_iDamage++;
            
            // Every bossPattern non-fatal hits, both counters reset and spawning reopens.
            // Random.Range(0, 2) on ints returns 0 or 1, so the boss switches sides half the time.
            if (m_iDamage == Config.m_CurInfo.bossPattern)
            {
                m_iDamage = 0;
                StreamManager.Instance.IsCreateEnemy = true;
                m_iCreateEnemy = 0;
                int iRandom = Random.Range(0, 2);
                if (iRandom == 0)
                {
                    ChangePosition();
                    SetAngles();
                }
            }
        }
        else
        {
            SoundManager.Instance.SoundPlay("Boss_Tank_Destroyed");
            PlayAni(eAniType.Destroy);
            EffectManager.Instance.SetEffect_Cannon_Destroy(CreatePosition(eCreateEnemyType.Colour));
            IsDeath = true;
            // Restarts the countdown that Update uses to park the boss after the destroy
            // animation.
            m_fDeathDelayTime = 2.0f;
        }
    }
}

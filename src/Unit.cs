/*
 * Base class for game units. It caches the object, transform and renderer, and treats any life of
 * 0 or less as dead. SetMove stores a target x and speed and starts a facing change, then each
 * Update while the game runs moves the unit, snaps it on arrival and advances the flip animation.
 * Turning is a 180° yaw spin spread over several frames unless forced. The pool hooks OnSpawned
 * and OnDespawned reset movement, facing and transform, and subclasses override the weapon,
 * target, hit and death members.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
    public enum eDirection
    {
        None = 0,
        /// <summary>
        /// These numbers are not signs; Move turns Right into +1 and anything else, including None,
        /// into -1.
        /// </summary>
        Left = 1,
        Right = 2,
    }

    private GameObject m_ThisObject = null;
    private Transform m_ThisTransform = null;
    private SpriteRenderer m_Renderer = null;

    protected float m_Life = 0.0f;
    protected float m_fSpeed = 0.0f;
    protected Vector3 m_vTagetPos = Vector3.zero;

    protected eDirection m_Direction = eDirection.Right;
    private bool m_bSelected;

    private bool m_bFlip;
    private float m_fAddedAngle;

    private Color m_BaseColor = Color.black;
    private Color m_Color = Color.black;

    public GameObject ThisObject
    {
        get
        {
            if (m_ThisObject == null)
            {
                m_ThisObject = gameObject;
            }
            return m_ThisObject;
        }
    }

    public Transform ThisTransform
    {
        get
        {
            if (m_ThisTransform == null)
            {
                m_ThisTransform = transform;
            }
            return m_ThisTransform;
        }
    }

    public SpriteRenderer GetRenderer
    {
        get
        {
            if (m_Renderer == null)
            {
                // Takes the first SpriteRenderer on this object or its children and caches it.
                m_Renderer = GetComponentInChildren<SpriteRenderer>();
            }
            return m_Renderer;
        }
    }
    

    public Vector3 Position 
    {
        get
        {
            return ThisTransform.position;
        }
        set
        {
            ThisTransform.position = value;
        }
    }

    public bool IsDirectionLeft
    {
        get
        {
            return m_Direction == eDirection.Left;
        }
    }

    public eDirection Direction
    {
        get
        {
            return m_Direction;
        }
    }

    public float Life
    {
        get
        {
            return m_Life;
        }
        set
        {
            m_Life = value;
        }
    }

    public bool IsDeath 
    {
        get
        {
            // Zero, negative and NaN life all count as dead.
            return (m_Life > 0.0f) == false;
        }
    }

    public virtual bool IsWeapon 
    {
        get
        {
            return true;
        }
    }

    public virtual bool IsBall
    {
        get
        {
            return false;
        }
    }

    public Color BaseColor
    {
        get
        {
            return m_BaseColor;
        }
        set
        {
            m_BaseColor = value;
            // Setting the base colour also applies it to the renderer at once.
            CurColor = m_BaseColor;
        }
    }

    public Color CurColor
    {
        get
        {
            return GetRenderer.color;
        }
        set
        {
            GetRenderer.color = value;
        }
    }

    public virtual Transform FlipTaget
    {
        get
        {
            return ThisTransform;
        }
    }

    public Hero m_Hero
    {
        get
        {
            return GameManager.Instance.m_Hero;
        }
    }

    public float HeroDistance
    {
        get
        {
            // Positive when the hero is to the right of this unit.
            return (m_Hero.Position.x - Position.x);
        }
    }

    public bool AleadySelected
    {
        get
        {
            return m_bSelected;
        }
        set
        {
            m_bSelected = value;
        }
    }

    public bool IsSkillDeath { get; set; }

    protected virtual void Awake()
    {
        m_ThisObject = gameObject;
        m_ThisTransform = transform;
    }

    void Start()
    {
    }

    protected virtual void OnDespawned()
    {
        this.ThisTransform.localScale = Vector3.one;
        this.ThisTransform.localPosition = Vector3.zero;
        this.ThisTransform.rotation = Quaternion.identity;
    }

    protected virtual void OnSpawned()
    {
        // A fresh spawn has Life 0 and so reports IsDeath until a caller assigns life.
        m_Direction = eDirection.None;
        m_Life = 0.0f;
        m_fSpeed = 0.0f;

        m_bFlip = false;
        m_fAddedAngle = 0.0f;

        AleadySelected = false;

        IsSkillDeath = false;
    }

    protected virtual void Update()
    {
        if (GameManager.Instance != null && GameManager.Instance.m_IsGameStart)
        {
            ProcessMove();

            UpdateFlip();
        }        
    }

    protected virtual void ProcessMove()
    {
        if (m_fSpeed > 0)
        {
            Move();
            // MoveEnd runs after Move in the same frame, so any overshoot is snapped back onto the
            // target at once.
            MoveEnd();
        }
    }

    protected virtual float Move()
    {
        if (m_fSpeed > 0)
        {
            int iDir = m_Direction == eDirection.Right ? 1 : -1;
            float fPosX = Time.deltaTime * m_fSpeed * iDir;
            AddPosX(fPosX);
            return fPosX;
        }
        return 0.0f;
    }

    protected bool CheckMoveEnd()
    {
        // Vector3.one marks "no target", and MoveEnd stores it after arrival.
        if (m_vTagetPos != Vector3.one)
        {
            // Arrival means reaching or passing the target x in the travel direction. Example:
            // moving right from x 4.9 to 5.1 toward 5 returns true.
            if ((m_Direction == eDirection.Left && Position.x <= m_vTagetPos.x)
            || (m_Direction == eDirection.Right && Position.x >= m_vTagetPos.x))
            {
                return true;
            }
        }
        return false;
    }

    protected virtual bool MoveEnd()
    {
        if (!IsDeath && m_fSpeed > 0 && CheckMoveEnd())
        {
            // Lands exactly on the target, then clears the speed and target so movement stops.
            SetPosition(m_vTagetPos, m_Direction);
            m_fSpeed = 0.0f;
            m_vTagetPos = Vector3.one;
            return true;
        }
        return false;
    }

    public void SetMove(Vector3 vPos, float fSpeed, bool bForceFlip = false)
    {
        m_vTagetPos = vPos;
        // When the x values already match, the facing is left unchanged.
        if (Position.x != m_vTagetPos.x)
        {
            eDirection dir = Position.x > m_vTagetPos.x ? eDirection.Left : eDirection.Right;
            Flip(dir, bForceFlip);
        }
        m_fSpeed = fSpeed;
    }

    public void SetPosition(Vector3 vPos, eDirection dir = eDirection.None)
    {
        // 방향이 없다면 목표지점의 x값을 보고 정하자.
        if (dir == eDirection.None)
        {
            dir = Position.x > vPos.x ? eDirection.Left : eDirection.Right;
        }
        Flip(dir);
        Position = vPos;
    }

    public void AddPosX(float x)
    {
        Vector3 vPos = Position;
        vPos.x += x;
        this.Position = vPos;
    }

    public void AddPosY(float y)
    {
        Vector3 vPos = Position;
        vPos.y += y;
        this.Position = vPos;
    }

    public void UpdateFlip()
    {
        if (m_bFlip)
        {
            int iSign = IsDirectionLeft ? 1 : -1;
            float fBase = IsDirectionLeft ? 180.0f : 0.0f;
            // Spins at 3600°/s in unscaled time, so a half turn takes about 0.05 s even during
            // slow motion.
            float fAddedAngle = 360.0f * 10.0f * Time.unscaledDeltaTime;
            FlipTaget.Rotate(0.0f, iSign * fAddedAngle, 0.0f);
            m_fAddedAngle += fAddedAngle;
            // Once past 180°, sets the exact base yaw to remove any overshoot and ends the spin.
            if (m_fAddedAngle > 180.0f)
            {
                Vector3 ankle = FlipTaget.eulerAngles;
                ankle.y = fBase;
                FlipTaget.eulerAngles = ankle;
                m_fAddedAngle = 0.0f;
                m_bFlip = false;
            }
        }
    }

    public virtual void Flip(eDirection dir, bool bForce = false)
    {
        if (bForce)
        {
            m_Direction = dir;
            float fBase = IsDirectionLeft ? 180.0f : 0.0f;
            Vector3 ankle = FlipTaget.eulerAngles;
            ankle.y = fBase;
            FlipTaget.eulerAngles = ankle;
            m_bFlip = false;
        }
        else
        {
            // A non-forced flip starts a spin only when the direction actually changes.
            if (m_Direction != dir)
            {
                m_Direction = dir;
                m_bFlip = true;
            }
        }
    }

    public virtual void FlipReset()
    {
        // Re-applies the current facing instantly and cancels any spin in progress.
        Flip(m_Direction, true);
    }

    public virtual bool GetHit(Unit c = null)
    {
        // Does not lower life itself, so callers reduce Life first and Death runs only if the unit
        // is then dead.
        if (IsDeath)
        {
            Death(c);
        }
        return IsDeath;
    }

    protected virtual void Death(Unit c)
    {
    }
}

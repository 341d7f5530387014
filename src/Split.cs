/*
 * Throws a severed body piece as a physics object. SetDeathForce picks a sprite, enables the
 * rigidbody and collider, and pushes the piece with a random force based on who hit it. When it
 * touches ground, Die freezes it on the last sprite, and after 0.5 s Update sinks it at one unit
 * per second and returns it to EffectPool once it falls below y -2.
 */
using UnityEngine;
using System.Collections;

public class Split : Unit
{
    public Sprite[] m_Dead_t;
    public GameObject m_Blood_Position;
    Vector3 m_AttackForce = Vector3.zero;
    Vector3 m_AttackPosition = Vector3.zero;

    private CircleCollider2D m_CircleCollider = null;
    private Rigidbody2D m_Rigidbody = null;

    private bool IsRigidbodyStart = false;
    private bool m_IsDie = false;

    private int m_iDeathSign = 0;

    protected override void Awake()
    {
        base.Awake();

        m_Rigidbody = ThisObject.GetComponent<Rigidbody2D>();

        m_CircleCollider = ThisObject.GetComponent<CircleCollider2D>();
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(m_IsDie)
        {
            Vector3 vPos = Position;
            vPos.y -= Time.deltaTime;
            Position = vPos;

            if (Position.y < -2.0f)
            {
                EffectPool.Destroy(ThisObject, 0.0f);
            }
        }

        // Shows solid black while the bonus is active, and the stored base colour otherwise.
        CurColor = BonusManager.IsActive ? Color.black : BaseColor;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if ((col != null) && col.tag == "ground")
        {
            StartCoroutine(this.Die());
        }
    }

    public IEnumerator Die()
    {
        // The landing sprite is fixed at index 4, so m_Dead_t needs at least five entries.
        GetRenderer.sprite = m_Dead_t[4];
        m_Rigidbody.isKinematic = true;

        // A death sign of -1 faces 0° and any other value faces 180°.
        float fSign = m_iDeathSign == -1 ? 0 : 180;
        ThisTransform.rotation = Quaternion.Euler(0, fSign, 0);
        // Snaps local y to 0 so the piece rests at its parent's ground level.
        ThisTransform.localPosition = new Vector2(ThisTransform.localPosition.x, 0.0f);
        m_CircleCollider.enabled = false;
        yield return new WaitForSeconds(0.5f);
        m_IsDie = true;
    }

    public void SetDeathForce(Character Attacker, int iDeathNum, int iDeathSign, Color InitColor)
    {
        m_Rigidbody.isKinematic = false;
        m_CircleCollider.enabled = true;
        BaseColor = InitColor;

        m_iDeathSign = iDeathSign;
        GetRenderer.sprite = m_Dead_t[iDeathNum];

        EffectManager.Instance.SetEffect_Split_Blood(m_Blood_Position.transform);
        m_AttackForce = Vector3.zero;
        m_AttackPosition = Vector3.zero;

        if (Attacker != null)
        {
            // The direction comes from the right axis of the attacker's attack transform. Without
            // an attacker, the hero's facing is used as (±1, ±1, ±1).
            m_AttackForce = Attacker.m_AttackPosition.right;
        }
        else
        {
            int iSignX = GameManager.Instance.m_Hero.IsDirectionLeft ? -1 : 1;
            m_AttackForce = new Vector3(1, 1, 1) * iSignX;
        }
        // Only the sign and size of the direction's x survive, scaled by 100–300, and y is always
        // upward at 300–700. Example: x=-1 yields an x force from -300 to -100.
        m_AttackForce = new Vector3(m_AttackForce.x * Random.Range(100f, 300f), Random.Range(300f, 700f), 0.0f);
        // The force is applied 4 units above the piece for a leftward push and 4 below for a
        // rightward one, which adds spin.
        float inSignPosY = m_AttackForce.x <= 0.0f ? 4.0f : -4.0f;
        m_AttackPosition = new Vector3(this.ThisTransform.position.x, this.ThisTransform.position.y + inSignPosY, 0.0f);

        m_Rigidbody.AddForceAtPosition(m_AttackForce, m_AttackPosition);
    }
}

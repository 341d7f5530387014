/*
 * A ball weapon that waits in StandBy until Drop or GetHit launches it, then flies around the hero
 * and strikes enemies. Drop, GetHit and Attack do not push the rigidbody directly. Each one stores
 * a force in m_vForce and sets m_bAddForce, and FixedUpdate applies it on the next physics step.
 * Update checks for enemies in range while the ball is in Attack state. It also wraps the ball
 * back when it strays too far from the hero, spending one point of m_Life per wrap or hit.
 */
using UnityEngine;

public class Ball : Weapon
{
    /* Property begin */
    public override bool IsBall { get { return true; } }

    public bool IsMoveAwayHero { get { return m_State == eBallState.Attack; } }

    public bool IsActive
    {
        get
        {
            // True while in Move, or in Attack when heading toward the hero: with the hero at x=0,
            // a ball at x=3 and velocity.x=-5, both sign tests are false, so they match and the
            // result is true.
            return m_State == eBallState.Move ||
            	   (m_State == eBallState.Attack && ((GameManager.Instance.m_Hero.Position.x - Position.x) > 0f) == (rigidbody2D.velocity.x > 0f));
        }
    }
    /* Property end */

	private enum eBallState { StandBy, Move, Attack }
    private eBallState m_State;
    private float m_fSpeedSlow = 150f;
    private float m_fSpeedFast = 800f;

    /// <summary>
    /// Set by Drop, GetHit and Attack and cleared by FixedUpdate, so each queued force is applied
    /// once.
    /// </summary>
    private bool m_bAddForce = false;
    private float m_fAngularVelocity = 0f;
    private Vector2 m_vForce = Vector2.zero;

    private void Start()
    {

    }

    protected override void OnSpawned()
    {
		base.OnSpawned();

        m_State = eBallState.StandBy;
		m_Life = 4f;
        m_fSpeed = 0f;
        rigidbody2D.isKinematic = false;
        UIFlyIn.Instance.Clear_Ball_Count();
    }

    protected override void OnDespawned()
    {
		base.OnDespawned();

        // Clears the stream's reference only if it still points at this ball.
        if(this == StreamManager.Instance.GetBall)
        {
            StreamManager.Instance.SetBallAsNull();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Skips the bounce sound for near-resting contacts.
        if (collision.relativeVelocity.magnitude > 1f)
        {
            SoundManager.Instance.SoundPlay("club_bounce");
        }
    }

    private void Update()
    {
        if (m_State == eBallState.Attack)
        {
			bool bEnableAttack = true;
            // Only the first eligible enemy within 0.64 on x is hit per frame, because of the
            // break.
            foreach (Unit c in StreamManager.Instance.GetEnemyList())
            {
				if (c.IsWeapon)
				{
					// Weapon enemies count only when IsAttackHero is set; other units always
					// qualify.
					bEnableAttack = (c as Weapon).IsAttackHero;
				}
				else
				{
					bEnableAttack = true;
				}

                float fDis = Util.Abs(c.Position.x - Position.x);
				if ((!c.IsDeath && bEnableAttack) && fDis < 0.64f)
                {
                    Attack(c);
                    break;
                }
            }
            EffectManager.Instance.CreateGhost(GetRenderer, new Color(1f, 0.27f, 0f), 0f, false);
        }

        // Example: with the hero at x=10 and the ball at x=17, dir is 1 and the ball moves to
        // 16.3, just inside the 6.4 limit so it doesn't trigger again next frame.
        if (m_State != eBallState.StandBy && Util.Abs(GameManager.Instance.m_Hero.Position.x - Position.x) > 6.4f)
        {
			if(m_Life > 0f)
			{
	            int dir = (GameManager.Instance.m_Hero.Position.x > Position.x) ? -1 : 1;
	            Vector3 vPos = Position;
	            vPos.x = GameManager.Instance.m_Hero.Position.x + dir * 6.3f;
	            Position = vPos;
				m_Life--;
				Vector2 v = rigidbody2D.velocity;
				v = -1f * v;
				// Reverses the motion but keeps the vertical part upward.
				v.y = Util.Abs(v.y);
				rigidbody2D.velocity = v;
	            rigidbody2D.angularVelocity = 600f * dir;
			}
			else
			{
				EffectPool.Destroy(ThisObject, 0f);
			}
        }
    }

    private void FixedUpdate()
    {
        if (m_bAddForce)
        {
            m_bAddForce = false;
			// Zeroing velocity first makes the queued force replace the current motion rather than
			// add to it.
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.inertia = 0f;
            rigidbody2D.angularVelocity = m_fAngularVelocity;
            rigidbody2D.AddForce(m_vForce);
        }
    }

    public override bool GetHit(Unit c)
    {
        m_State = eBallState.Attack;
        Vector3 v = this.Position;
        v.y = 1f;
        this.Position = v;
        // Sent horizontally at the fast speed, with gravity off, in the direction the hitter
        // faces.
        float fX = c.IsDirectionLeft ? -m_fSpeedFast : m_fSpeedFast;

        this.rigidbody2D.gravityScale = 0f;
        m_bAddForce = true;
        m_vForce.Set(fX, 0f);

        SoundManager.Instance.SoundPlay("ball_hit");

        return false;
    }

    private void Attack(Unit c)
    {
        m_State = eBallState.Move;
        m_fSpeed += 10f;
		if(m_Life > 0f)
		{
			m_Life--;
		}
        c.GetHit(this);

        EffectManager.Instance.CreateEffect("Effect_Ball_Blood", Position).transform.parent = ThisTransform;

        rigidbody2D.gravityScale = 1f;
        m_bAddForce = true;
        // Bounces back toward the hero's side with an upward push of 200; m_fSpeed grows by 10 per
        // hit.
        int dir = GameManager.Instance.m_Hero.Position.x > c.Position.x ? 1 : -1;
        float fX = m_fSpeed * dir;
        m_vForce.Set(fX, 200f);
    }

    public void Drop(bool bIsLeft)
    {
        int dir = bIsLeft ? -1 : 1;
        m_State = eBallState.Move;
        // Example: a stream Speed of 2 gives 150 * (1 + 1) = 300.
        m_fSpeed = m_fSpeedSlow * (StreamManager.Instance.Speed / 2f + 1f);

        this.ThisTransform.parent = null;
        this.ThisTransform.localScale = Vector3.one;

        rigidbody2D.gravityScale = 1f;
        m_bAddForce = true;
        m_vForce.Set(m_fSpeed * dir, 300f);
        TimeScaleManager.Instance.TimeSlow();
    }
}

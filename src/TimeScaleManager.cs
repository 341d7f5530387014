/*
 * Drives game speed and camera effects from one per-frame Update. Requests to slow time, zoom,
 * shake or tilt only store targets and timers, and Update moves toward them each frame. The slow
 * factor becomes Time.timeScale through Util.GetDivideValue(1, factor), so a factor of 5 means
 * one-fifth speed. Camera slide, zoom, shake and tilt all count unscaled delta time, so they run
 * at normal speed while time is slowed. Start must run first, because it sets Instance and records
 * the default camera size and offset.
 */
using UnityEngine;

public class TimeScaleManager : MonoBehaviour
{
    public static TimeScaleManager	Instance;
    public GameObject               m_Camera;
    private FollowPlayer			m_FollowPlayer;

	/// <summary>
	/// Delay before a queued slow begins, counted down in UpdateTimeSlow.
	/// </summary>
	private float					m_fSlowStartTime	= 0f;
	/// <summary>
	/// Seconds of full slow still left; once it drops below zero, the factor ramps back toward 1.
	/// </summary>
	private float					m_fSlowKeepTime		= 0f;
	private bool					m_bTimeSlow			= false;
    private bool                    m_SetCamera         = false;
    private bool                    m_bCameraZoom       = false;
    private Vector2 m_CameraOffset  = Vector2.zero;
    private Vector2 m_CameraDistance= Vector2.zero;
    private float                   m_CameraSize        = 0;
    private float                   m_CameraDistanceSize= 0;
	private float					m_fShakeTime		= 0f;
	private Vector2					m_vShakeLength		= Vector2.zero;
	private float					m_CameraSizedefault           = 3f;
    private Vector2 m_CameraOffsetDefault       = Vector2.zero;
    public float m_CameraSizeFatality_Brawl = 2.4f;
    public float m_CameraSizeFatality_Offset_Brawl = 1.2f;
    private float                   m_CameraSizeFatality_Assault = 1.4f;
    private float m_CameraSizeFatality_Heart = 1f;
    private float m_CameraSizeFatality_Offset_Assault = 1.2f;
    private float m_CameraSizeFatality_Offset_Heart = 0.9f;
	private float					m_fSlowFactor		= 1f;
    private float                   m_fDefaultSlowFactor= 5f;
    private float                   m_fTilt             = 0f;
    private bool                    m_bTiltLeft         = false;
	/// <summary>
	/// Seconds left of the dodge slow; its value picks the dodge phase in UpdateTimeSlow.
	/// </summary>
	private	float					m_fSlowDodgeTime	= 0f;
    public bool                     m_bSlowForSuper     = false;

	public Hero						m_Hero	
	{
        get { return GameManager.Instance.m_Hero; }
	}

    public bool IsGamePause
    {
	    get;set;
    }

    public float                     CameraSizeDefault 
    { 
        get { return m_CameraSizedefault; }
        set { m_CameraSizedefault = value;  }
    }

    public bool SlowForSuper 
    { 
        get { return m_bSlowForSuper; }
        set { m_bSlowForSuper = value; }
    }

    public float                     m_fFatalityAssault_CameraSize     
    { 
        get { return m_CameraSizeFatality_Assault;}
    }

    public float                     m_fFatalityDefault_CameraSize     
    { 
        get { return m_CameraSizeFatality_Heart;}
    }

	public	bool	IsSlowDodge
	{
		get	{	return m_fSlowDodgeTime > 0f;	}
	}

    public float    CameraSize
    {
        get { return m_CameraSize; }
    }

	public	float	SlowDodgeTime
	{
		get	{	return m_fSlowDodgeTime;	}
	}

	void Start () 
    {
        Instance = this;

        // m_Camera must carry a FollowPlayer component, because Init and every camera move read
        // it.
        m_FollowPlayer = m_Camera.GetComponent<FollowPlayer>();
        Init();
	}

    public void Init()
    {
        // Records whatever size and offset the camera has now; calling Init while zoomed would
        // make the zoomed values the defaults.
        m_CameraSizedefault = m_Camera.camera.orthographicSize;
        m_CameraOffsetDefault = m_FollowPlayer.offset;
    }

    public void ReSetCamera()
    {
        m_bCameraZoom = false;
        m_SetCamera = false;
        m_Camera.camera.orthographicSize = m_CameraSizedefault;
        m_FollowPlayer.offset.y = m_CameraOffsetDefault.y;
        m_FollowPlayer.offset.x = m_CameraOffsetDefault.x;
    }

    void Update()
    {
        // Returns before every timer update, so slow, shake and tilt freeze during pause; the next
        // unpaused frame rewrites timeScale.
        if (IsGamePause) 
        {
            Time.timeScale = 0;
            return;
        }

        UpdateTimeSlow();
        if (m_SetCamera == true)        
        {
            // Compares the sign of the total y travel with the sign of the y distance still left;
            // when they differ, the offset has overshot and snaps to the target. Only y is
            // checked, so a move with zero y distance snaps both axes on the first frame. Each
            // frame moves by 10 times the total distance per second, so a slide takes about 0.1 s
            // of real time whatever its length.
            int CameraDirectionA =   m_CameraDistance.y > 0 ? 1 : -1;
            float LerpTime = Time.unscaledDeltaTime;
            m_FollowPlayer.offset.y += LerpTime * 10 * m_CameraDistance.y;
            m_FollowPlayer.offset.x += LerpTime * 10 * m_CameraDistance.x;
            int CameraDirectionB = m_CameraOffset.y - m_FollowPlayer.offset.y >= 0 ? 1 : -1;
            if (CameraDirectionA != CameraDirectionB || m_Hero.m_FatalityType == Character.eFatalityType.Assault)
            {
                m_FollowPlayer.offset.y = m_CameraOffset.y;
                m_FollowPlayer.offset.x = m_CameraOffset.x;
                m_SetCamera = false;
            }
        
        }

        if (m_bCameraZoom == true)
        {
            // Same overshoot test for orthographic size; the equality check also ends an exact
            // landing.
            bool CameraSizeA = m_Camera.camera.orthographicSize - m_CameraSize > 0 ? true : false;
            m_Camera.camera.orthographicSize += Time.unscaledDeltaTime * 10 * m_CameraDistanceSize;
            bool CameraSizeB = m_Camera.camera.orthographicSize - m_CameraSize > 0 ? true : false; ;
            if (CameraSizeA != CameraSizeB || m_Camera.camera.orthographicSize == m_CameraSize)
            {
                m_Camera.camera.orthographicSize = m_CameraSize;
                m_bCameraZoom = false;
            }
        }
        if( m_fShakeTime > 0 )
		{
			m_fShakeTime -= Time.unscaledDeltaTime;
			if( m_fShakeTime <= 0 )
			{
				m_fShakeTime = 0;
				m_vShakeLength = Vector2.zero;
			}

			// Each frame picks a random offset within plus or minus the length on each axis. On
			// the final frame the length is already zero, so the shake written to FollowPlayer
			// returns to zero.
			Vector3	v3Shake = new Vector3( Mathf.Lerp( -m_vShakeLength.x, m_vShakeLength.x, Random.Range( 0, 1.0f ) ), Mathf.Lerp( -m_vShakeLength.y, m_vShakeLength.y, Random.Range( 0, 1.0f ) ) );
			m_Camera.GetComponent<FollowPlayer>().m_vShake = v3Shake;
		}

        if (m_fTilt > 0)
        {
            Transform trans = m_Camera.transform;
            Vector3 v3Rotate = trans.eulerAngles;
            // Rolls up to 5 degrees along a sine of m_fTilt times 30 radians; for example, m_fTilt
            // 0.5 gives sin(15) ≈ 0.65, about 3.25 degrees.
            v3Rotate.z = Mathf.Sin(m_fTilt * 60 / 2) * 5 * (m_bTiltLeft ? -1 : 1);
            trans.eulerAngles = v3Rotate;
            m_fTilt -= Time.unscaledDeltaTime;
            // Once the timer runs out, the roll is reset to exactly zero.
            if (m_fTilt < 0)
            {
                m_fTilt = 0;
                v3Rotate.z = 0;
                trans.eulerAngles = v3Rotate;
            }
        }
    }

    public void SetZoomEffect(bool bShow, float offset = 0, float fSize = 0)
    {
        // Wraps the Vector2 overload, moving only the vertical offset; x goes to 0.
        SetZoomEffect(bShow, new Vector2(0, offset), fSize);
    }

    public void SetZoomForAssault(float sizeMultiplier)
    {
        bool directionLeft = GameManager.Instance.m_Hero.IsDirectionLeft;
        // Shifts the camera 0.32 toward the side the hero faces, using the Assault size scaled by
        // the caller.
        Vector2 offset = new Vector2(directionLeft ? -0.32f : 0.32f, m_CameraSizeFatality_Offset_Assault);
        SetZoomEffect(true, offset, m_fFatalityAssault_CameraSize * sizeMultiplier);
    }

    public void SetZoomForFatality(float size)
    {
        bool directionLeft = GameManager.Instance.m_Hero.IsDirectionLeft;
        Vector2 offset = new Vector2(directionLeft ? -0.32f : 0.32f, m_CameraSizeFatality_Offset_Heart);
        SetZoomEffect(true, offset, size);
    }

    public void SetZoomEffect(bool bShow, Vector2 offset, float fSize = 0)
    {
        if (bShow == true)
        {
            SetCamera(offset, fSize);
        }
        else
        {
            // Hiding slides back to the defaults captured by Init.
            SetCamera(m_CameraOffsetDefault, m_CameraSizedefault);
        }

        // The guide and the unit controller are hidden while a zoom is shown, and shown again when
        // it ends.
        UIGuide.Instance.SetVisible(!bShow);
        UIUnitController.Instance.SetTheOneActive(!bShow);
    }

    public void SetCamera(Vector2 offset, float m_Size)
    {
        m_CameraOffset = offset;
        // The distance is measured from the current offset, so a new request starts from wherever
        // an earlier slide stopped.
        m_CameraDistance = m_CameraOffset - (Vector2)m_FollowPlayer.offset;
        m_SetCamera = true;
        m_CameraSize = m_Size;
        m_CameraDistanceSize = m_CameraSize - m_Camera.camera.orthographicSize;
        // The offset slide is always armed, but the zoom is armed only when the size actually
        // differs.
        if (Util.Abs(m_CameraDistanceSize) > 0) m_bCameraZoom = true;
    }

	public void TimeSlow( float fKeepTime = 0.5f )
	{
        TimeSlow(m_fDefaultSlowFactor, fKeepTime);
	}

	public void TimeSlow( float fSlowFactor, float fKeepTime, float fStartTime = 0 )
	{
		// A new request replaces the current one only if its delay plus duration beats the time
		// left. For example, with 0.3 s left, TimeSlow(5, 0.5) replaces it, while TimeSlow(5, 0.2)
		// is ignored.
		if( fKeepTime + fStartTime > m_fSlowKeepTime )
		{
			m_fSlowFactor = fSlowFactor;
			m_fSlowKeepTime = fKeepTime;
			m_fSlowStartTime = fStartTime;
			// With a delay, UpdateTimeSlow starts the slow once m_fSlowStartTime drops below zero.
			if( fStartTime == 0 ) TimeSlowStart();
		}
	}

	void  TimeSlowStart()
	{
		Time.timeScale = Util.GetDivideValue( 1, m_fSlowFactor );
		m_bTimeSlow = true;
	}

	public void  TimeSlowEnd()
	{
        // While the special attack is active, this call leaves all slow state untouched.
        if (!SpecialAttackManager.Instance.IsTheOneActive)
        {
            m_fSlowFactor = 1;
            m_fSlowKeepTime = 0;
            m_fSlowStartTime = 0;
            m_bTimeSlow = false;
            m_bSlowForSuper = false;
            Time.timeScale = 1;
        }
	}

    public void TimeSlowKeepTimeReset()
    {
        m_fSlowKeepTime = 0;
    }
	void UpdateTimeSlow()
	{
		if( m_fSlowKeepTime > 0 && m_bTimeSlow == false )
		{
			m_fSlowStartTime -= Time.deltaTime;
			if( m_fSlowStartTime < 0 ) TimeSlowStart();
		}

		if( m_bTimeSlow == true || m_fSlowFactor > 1 )
		{
			m_fSlowKeepTime -= Time.unscaledDeltaTime;
			if( m_fSlowKeepTime < 0 )
			{
				// The factor falls by 60 per real second, so a factor of 5 returns to 1 in about
				// 0.067 s.
				m_fSlowFactor -= Time.unscaledDeltaTime * 60;
				if( m_fSlowFactor <= 1 )
				{
					TimeSlowEnd();
				}
			}
		}

        // These overrides run every frame in order, and the later ones win: super gives 10, then
        // special attack, fatality, iron fist or delayed strike give 25, then the dodge phases.
        if (m_bSlowForSuper == true)
        {
            m_fSlowFactor = 10;
        }

        if (GameManager.Instance != null)
        {
            if (SpecialAttackManager.Instance.IsTheOneActive || (GameManager.Instance.m_Hero.m_IsFatalityActive && !GameManager.Instance.m_Hero.m_IsFatalityNo_Slow) || SkillManager.Instance.IronFistTime > 0 || GameManager.Instance.m_Hero.m_IsDelayedStrikeActive)
            {
                m_fSlowFactor = 25;
            }
        }

        if (m_fSlowDodgeTime > 0)
		{
			m_fSlowDodgeTime -= Time.unscaledDeltaTime;
			if( m_fSlowDodgeTime < 0 )
			{
				StopSlowDodge();
			}

            // The dodge lasts 40/60 s. It runs at normal speed until 0.58 s are left, then at
            // factor 10 until 1/6 s is left, then ramps down with time times 60 clamped to 1..10
            // (0.1 s left gives factor 6).
            if (m_fSlowDodgeTime > 0.58f)
            {
                m_fSlowFactor = 1;
            }
            else if(m_fSlowDodgeTime > 0.16666667f)
			{
				m_fSlowFactor = 10;
			}
			else
			{
				m_fSlowFactor = Mathf.Clamp( m_fSlowDodgeTime * 60 , 1, 10);
			}
		}

        // timeScale is rewritten every unpaused frame, so any value set elsewhere lasts only until
        // the next Update.
        Time.timeScale = Util.GetDivideValue(1, m_fSlowFactor);
	}

    public void SetShake(float fTime, Vector2 vLength)
    {
        m_fShakeTime = fTime;
        m_vShakeLength = vLength;
    }

    public void SetCameraTilt(float fTime)
    {
        m_fTilt = fTime;
        // Each call flips the roll direction, so consecutive tilts alternate sides.
        m_bTiltLeft = !m_bTiltLeft;
    }

	public	void	SetSlowDodge()
	{
		// Forty frames at 60 fps; the stream stop and BGM change made here are undone in
		// StopSlowDodge.
		m_fSlowDodgeTime = 40f / 60f;
		GameManager.Instance.SetStreamStop( true );
		BGMManager.Instance.SetBGMContorl( 0 );
	}

	public	void	StopSlowDodge()
	{
		m_fSlowDodgeTime = 0f;
		GameManager.Instance.SetStreamStop( false );
		BGMManager.Instance.SetBGMContorl( 1 );
        // Ending the dodge also clears the black fade.
        BackgroundManager.Instance.SetFadeBlack(0, 0, 0, false);
	}
}

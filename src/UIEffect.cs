/*
 * Shows and hides the in-game screen effects. Splat, combo, thrill and friend each get a countdown
 * when shown, and Update hides them when it reaches zero; berserk, fever start, time over, victory
 * and the touch button stay until turned off. Clear zeroes every timer and hides everything.
 */
using UnityEngine;

/// <summary>
/// UIEffect.cs : the in-game screen effects (splat, combo, thrill, berserk, fever start, friend, time over, victory,
/// super skill touch button). Each is a GameObject shown for a while.
/// </summary>
public class UIEffect : MonoBehaviour
{
	public static UIEffect Instance;

	public GameObject m_Splat;
	public UISprite m_SplatSprite;
	public GameObject m_Combo;
	public UILabel m_ComboLabel;
	public GameObject m_ThrillStart;
	public GameObject m_ThrillLastHit;
	public GameObject m_Berserk;
	public GameObject m_FeverStart;
	public GameObject m_FriendEffect;
	public GameObject m_Timeover;
	public GameObject m_Victory;
	public UILabel m_VictoryLabel;
	public GameObject m_SuperSkillTouch;

	public float m_fSplatTime = 2f;
	public float m_fComboTime = 1.5f;
	public float m_fShowTime = 2f;

	private float m_fSplat;
	private float m_fCombo;
	private float m_fThrill;
	private float m_fFriend;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		// Unscaled time, so slowing or stopping Time.timeScale does not stretch or freeze the
		// countdowns.
		float dt = Time.unscaledDeltaTime;
		// A timer at zero means idle; the decrement runs only while it is positive, so the hide
		// happens once.
		if (m_fSplat > 0f && (m_fSplat -= dt) <= 0f)
			EndSplat();
		if (m_fCombo > 0f && (m_fCombo -= dt) <= 0f)
			m_Combo.SetActive(false);
		if (m_fThrill > 0f && (m_fThrill -= dt) <= 0f)
		{
			m_ThrillStart.SetActive(false);
			m_ThrillLastHit.SetActive(false);
		}
		if (m_fFriend > 0f && (m_fFriend -= dt) <= 0f)
			m_FriendEffect.SetActive(false);
	}

	public void Clear()
	{
		EndSplat();
		// Zeroing the timers keeps Update from hiding an effect again after Clear.
		m_fCombo = m_fThrill = m_fFriend = 0f;
		m_Combo.SetActive(false);
		m_ThrillStart.SetActive(false);
		m_ThrillLastHit.SetActive(false);
		m_FriendEffect.SetActive(false);
		m_Timeover.SetActive(false);
		// Also empties the victory text.
		ShowVictory(false, string.Empty);
		ResetBerserkUI();
		SetFeverStartEffectActive(false);
		SuperSkill_TouchButton(false);
	}

	// blood on the screen : iPosX is the x of the splat (0 left, 500 right)
	public void Effect_Splat(int iPosX, Color color)
	{
		m_Splat.SetActive(true);
		m_SplatSprite.color = color;
		// Only x moves; the sprite's y and z stay as placed.
		Vector3 vPos = m_SplatSprite.transform.localPosition;
		vPos.x = iPosX;
		m_SplatSprite.transform.localPosition = vPos;
		m_fSplat = m_fSplatTime;
	}

	public bool IsSplatPlaying()
	{
		return m_fSplat > 0f;
	}

	public void EndSplat()
	{
		m_fSplat = 0f;
		m_Splat.SetActive(false);
	}

	public void SetComboEffect(string combo)
	{
		m_ComboLabel.text = combo;
		m_Combo.SetActive(true);
		m_fCombo = m_fComboTime;
	}

	public void PlayThrillAni(bool bStart)
	{
		m_ThrillStart.SetActive(bStart);
		// Start and last hit are shown one at a time, and both are hidden after m_fShowTime.
		m_ThrillLastHit.SetActive(!bStart);
		m_fThrill = m_fShowTime;
	}

	public void PlayStartRoundSound()
	{
		SoundManager.Instance.SoundPlay("StartRound", -1);
	}

	public void PlayBerserkUIAni()
	{
		m_Berserk.SetActive(true);
	}

	public void ResetBerserkUI()
	{
		m_Berserk.SetActive(false);
	}

	public void SetFeverStartEffectActive(bool bActive)
	{
		m_FeverStart.SetActive(bActive);
	}

	public void ShowFriendEffect()
	{
		m_FriendEffect.SetActive(true);
		m_fFriend = m_fShowTime;
	}

	public void ShowTimeover()
	{
		// No timer here: it stays up until Clear.
		m_Timeover.SetActive(true);
	}

	public void ShowVictory(bool bShow, string text)
	{
		m_Victory.SetActive(bShow);
		m_VictoryLabel.text = text;
	}

	public void SuperSkill_TouchButton(bool bShow)
	{
		m_SuperSkillTouch.SetActive(bShow);
	}
}

/*
 * While auto-play is on and a game runs unpaused, waits m_autoPlayResponseTime of real time, then
 * strikes toward the closer of the left and right targets that GameManager reports.
 */
using UnityEngine;

/// <summary>
/// AutoPlayer.cs : while m_bAutoPlayMode (berserk), strikes the nearest target in the guide every m_autoPlayResponseTime.
/// </summary>
public class AutoPlayer : MonoBehaviour
{
	public static AutoPlayer Instance;

	public bool m_bAutoPlayMode = false;
	public float m_autoPlayResponseTime = 0.1f;

	private float m_fWait;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		GameManager gm = GameManager.Instance;
		if (!m_bAutoPlayMode || gm == null || gm.m_Hero == null || !gm.m_IsGameStart || TimeScaleManager.Instance.IsGamePause)
		{
			m_fWait = 0f;
			return;
		}

		// Unscaled time keeps the rhythm independent of slow motion or the time scale.
		m_fWait += Time.unscaledDeltaTime;
		if (m_fWait < m_autoPlayResponseTime)
			return;

		Unit left = gm.GetTagetEnemy(Unit.eDirection.Left);
		Unit right = gm.GetTagetEnemy(Unit.eDirection.Right);
		if (left == null && right == null)
			return;

		m_fWait = 0f;
		// With both targets present, the smaller absolute distance wins and ties go right, e.g. -2
		// against 1.5 strikes right.
		bool bLeft = right == null || (left != null && Util.Abs(left.HeroDistance) < Util.Abs(right.HeroDistance));
		gm.m_Hero.Strike(bLeft ? Unit.eDirection.Left : Unit.eDirection.Right);
	}
}

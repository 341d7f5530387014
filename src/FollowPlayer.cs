using UnityEngine;

/// <summary>
/// FollowPlayer.cs : on the camera; follows the hero at offset, plus the shake (TimeScaleManager) and m_AddY (retro film jitter).
/// </summary>
public class FollowPlayer : MonoBehaviour
{
	public Vector3 offset = new Vector3(0f, 1.5f, -10f);
	public float m_AddY;
	public Vector3 m_vShake = Vector3.zero;

	void LateUpdate()
	{
		if (GameManager.Instance == null || GameManager.Instance.m_Hero == null)
			return;
		Vector3 vPos = GameManager.Instance.m_Hero.Position + offset + m_vShake;
		vPos.y += m_AddY;
		transform.position = vPos;
	}
}

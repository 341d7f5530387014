using UnityEngine;

/// <summary>
/// PVPManager.cs : the PVP round; GameManager enters it when the stage's mode is PVP.
/// </summary>
public class PVPManager : MonoBehaviour
{
	public static PVPManager Instance;

	public bool m_bEntered;

	void Awake()
	{
		Instance = this;
	}

	public void Enter()
	{
		m_bEntered = true;
	}
}

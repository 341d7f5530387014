using UnityEngine;

/// <summary>
/// FeverManager.cs : state of the fever time (its setup and the fever itself); the life drain and the speed round clock stop while it runs.
/// </summary>
public class FeverManager : MonoBehaviour
{
	public static FeverManager Instance;

	static bool m_bSetup;
	static bool m_bActive;

	public static bool IsSetup { get { return m_bSetup; } }
	public static bool IsActive { get { return m_bActive; } }

	void Awake()
	{
		Instance = this;
	}

	public void Reset()
	{
		m_bSetup = false;
		m_bActive = false;
	}
}

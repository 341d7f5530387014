using UnityEngine;

public class BossManager : MonoBehaviour
{
	public static BossManager Instance = null;

	/// <summary>
	/// Static, so IsActive can be read without an instance. Life above 0 means a boss is active.
	/// </summary>
	static int m_iLife;

	public static bool IsActive
	{
		get { return m_iLife > 0; }
	}

	public int Life
	{
		get { return m_iLife; }
	}

	// Use this for initialization
	void Start()
	{
		Instance = this;
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void Setup()
	{
		m_iLife = Config.m_CurInfo.bossLife;
		GameManager.Instance.Enemy_Clear();
	}

	public void End()
	{
		m_iLife = 0;
	}
}

using UnityEngine;

public class AutoCloseUI : MonoBehaviour {

	public float m_fCloseTime;
	float		 m_fTime;

	// Use this for initialization
	void OnEnable () {
		// Reset on every enable, so each showing waits the full m_fCloseTime again.
		m_fTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {

		m_fTime += Time.deltaTime;

		if( m_fTime > m_fCloseTime )
		{
			gameObject.SetActive(false);
		}
	}
}

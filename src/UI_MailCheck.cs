using UnityEngine;

public class UI_MailCheck : MonoBehaviour {
	public UISprite m_NewSprite;

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		if(PlayerInfo.Instance.IsDataLoaded() && PlayerInfo.Instance.m_bIsLogined)
		{
			SetNewSprite();
		}
	}

	void OnEnable()
	{
	}

	public void SetNewSprite()
	{
		m_NewSprite.enabled = PlayerInfo.Instance.m_MesssageCount > 0 ;
	}

}

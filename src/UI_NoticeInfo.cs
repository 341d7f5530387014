/*
 * Shows one system notice row. Update waits until m_NoticeInfos has been assigned, then fills the
 * labels once with a fixed sender name, the notice title and its creation time. ViewNotice opens
 * the notice's url externally.
 */
using UnityEngine;

public class UI_NoticeInfo : MonoBehaviour
{
	public PlayerInfo.NoticeInfo m_NoticeInfos;
	public GameObject m_UI_Mail;

	public UISprite m_Notice_Icon;
	public UILabel m_Notice_NickName;
	public UILabel m_Notice_Text;
	public UILabel m_Notice_LimitTime;
	public GameObject m_NoticeGetReward;
	public GameObject m_NoticeDelete;

	/// <summary>
	/// Once this is cleared by the first fill, later changes to m_NoticeInfos are only shown if
	/// SetInfo is called directly.
	/// </summary>
	bool bStartInfo = true;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_NoticeInfos != null && bStartInfo) 
		{
				bStartInfo = false;
				SetInfo();
		}
	}

	void OnDisable() {

	}
	public void SetInfo() {
		if (m_NoticeInfos != null) 
		{
				m_Notice_NickName.text = "System";
				m_Notice_Text.text = m_NoticeInfos.title;
				// The time is shown as year-month-day and 24-hour time, for example 2000-01-31
				// 13:05:09.
				m_Notice_LimitTime.text = m_NoticeInfos.createDate.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}
	public void ViewNotice(){
		Application.OpenURL(m_NoticeInfos.url);
	}

}

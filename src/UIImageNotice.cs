/*
 * Shows a notice popup with a banner image downloaded from a URL in PlayerInfo, plus an optional
 * link opened on click. If the player ticked the toggle, closing the popup stores today's date, so
 * opening it again on the same date hides it at once. Every close hands off to
 * UIManager.SetSpecialPopup.
 */
using UnityEngine;
using System.Collections;

public class UIImageNotice : MonoBehaviour {
    public UIToggle m_UIToggle;
	private string m_Date;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	public UITexture m_UrlTex;

    void OnEnable()
    {
        StartCoroutine(DownloadTexture());

        System.DateTime standard = System.DateTime.Now;
        // Builds a year/month/day string that is compared with the stored skip date.
        m_Date = standard.ToString("yyyy") + "/" + standard.ToString("MM") + "/" + standard.ToString("dd");
        if(PlayerInfo.Instance.m_SkipNoticRemainTime == m_Date)
        {
            this.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        if(m_UIToggle.value)
        {
            PlayerInfo.Instance.m_SkipNoticRemainTime = m_Date;
            PlayerInfo.SyncPlayerInfo(false);
        }

        UIManager.Instance.SetSpecialPopup();
    }

    public void OnClickBanner()
    {
        if(!string.IsNullOrEmpty(PlayerInfo.Instance.m_NoticeLinkUrl))
        {
            Application.OpenURL(PlayerInfo.Instance.m_NoticeLinkUrl);
        }
    }

    IEnumerator DownloadTexture()
    {
        if(!string.IsNullOrEmpty(PlayerInfo.Instance.m_NoticeTexUrl))
        {
            m_UrlTex.enabled = false;
            WWW wwwTex = new WWW(PlayerInfo.Instance.m_NoticeTexUrl);
            yield return wwwTex;
            m_UrlTex.enabled = true;
            // The download is read as an asset bundle, and its main asset becomes the banner
            // texture.
            m_UrlTex.mainTexture = wwwTex.assetBundle.mainAsset as Texture2D;
        }
    }
}

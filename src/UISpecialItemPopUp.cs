using UnityEngine;

public class UISpecialItemPopUp : MonoBehaviour
{
    public UIToggle m_UIToggle;                 //"오늘하루 그만 보기" 체크박스

    public string _Date;                        //오늘 날짜   

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {        
        bool bDontWatch = false;                    

        System.DateTime Date = System.DateTime.Now;

        // Built as "yyyy/MM/dd" and compared as an exact string with the stored value.
        _Date = Date.ToString("yyyy") + "/" + Date.ToString("MM") + "/" + Date.ToString("dd");
       
        if (PlayerInfo.Instance.m_SpecialItemRemainTime == _Date)
        {
            bDontWatch = true;
        }

        // Days counts whole days, so 3 days 23 hours still counts as 3 and lets the popup show.
        System.TimeSpan remainVipTime = new System.TimeSpan(0, 0, PlayerInfo.Instance.m_iVipRemainSeconds);       

        //6. VIP 시간 종료 전에는 띄우지 않는다.
		if (PlayerInfo.Instance.m_iVipRemainSeconds <= 0 || (PlayerInfo.Instance.m_iVipRemainSeconds > 0 && remainVipTime.Days <= 3))
		{
			//"오늘하루 그만 보기"를 눌렀을 경우
			if (bDontWatch == false) 
			{
				if(PlayerInfo.Instance.m_bShowSpecial)
				{
				    // Showing clears m_bShowSpecial, so the popup appears once until the flag is
				    // set again.
				    if(GameInfo.Isofdpm_Exists)
				    {
				        PlayerInfo.Instance.m_bShowSpecial = false;
				    }
				    else
                    {
                        gameObject.SetActive(false);
                    }
				}
				else
					gameObject.SetActive(false);
			}
			else
				gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
		}
    }

    //데일리 이벤트 팝업이 닫히는 시점에 저장된다. 하지만 이와 별개로, 연결된 서버에서도 시점을 주시해야하므로, 월드에서 서버로 데이터를 보낸다.
    void OnDisable()
    {       
        // A checked toggle stores today's date, so OnEnable hides the popup for the rest of that
        // day.
        if(m_UIToggle.value)
        {
            PlayerInfo.Instance.m_SpecialItemRemainTime = _Date;
            PlayerInfo.SyncPlayerInfo(false);
        }
        
        UIManager.Instance.SetDailyEventPopup();
    }
}

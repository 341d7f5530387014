/*
 * Pause screen for the game. Show activates it, fills in the stage name and the active booster
 * icons, and shows the continue button. Start_Continue_Game switches to a countdown that Update
 * advances with unscaled time, so it runs while the game is paused. After three seconds,
 * Continue_Game unpauses through TimeScaleManager and hides the screen. Instance is set in Start,
 * and the booster icons added by SetBooster are destroyed when the screen is disabled.
 */
using UnityEngine;

public class UI_InGame_Pause : MonoBehaviour {

    public static UI_InGame_Pause Instance;

	// Use this for initialization
	void Start () {
        Instance = this;
	}
	
	// Update is called once per frame
	void Update () {

        if (bStartCount)
        {
            // Unscaled time keeps counting while the time scale is paused, and the label shows 3,
            // 2, then 1 as each second passes.
            _StartTime += Time.unscaledDeltaTime;

            if (_StartTime < 1)
            {
                _CountLabel.text = "3";
            }
            else if (_StartTime > 1 && _StartTime <= 2)
            { 
                _CountLabel.text = "2";
            }
            else if (_StartTime > 2 && _StartTime <= 3)
            {
                _CountLabel.text = "1";
            }
            else if (_StartTime > 3)
            {
                bStartCount = false;
                Continue_Game();
            }
        }
	}

    public GameObject m_Continue_Count;
    public GameObject m_Continue;

    public GameObject m_BoosterInfo;
    public UILabel m_StageInfo_Label;
    public UIGrid m_BoosterGrid;
    public GameObject m_BoosterItem;

    private float m_fPauseTime;

    public void Show()
    {
        gameObject.SetActive(true);

        SetObj(false);

        SetMapName();
        SetBooster();

        bStartCount = false;
        _StartTime = 0;
        _CountLabel.text = "";
    }


    public void SetMapName()
    {
        if (GameMode.IsSuvival)
        {
            m_StageInfo_Label.text = Locale.Get("서바이벌");
        }
        else
        {
            // wave is zero-based and each map covers ten waves; e.g. wave 23 shows the name
            // WorldMapName3 with wave number 24.
            int iWave = Config.Instance.wave + 1;
            int iIndex = Config.Instance.wave / 10 + 1;


            m_StageInfo_Label.text = Locale.Get("WorldMapName" + iIndex) + " (" + iWave + ")";
        }
    }

    public void SetBooster()
    {
        m_BoosterInfo.SetActive(false);

        if (StoreItemManager.Instance.m_UseingItem.Count > 0)
        {
            m_BoosterInfo.SetActive(true);
            m_BoosterItem.SetActive(true);

            for (int i = 0; i < StoreItemManager.Instance.m_UseingItem.Count; i++)
            {
                // Entries with a value of 0 or less get no icon.
                if ((int)StoreItemManager.Instance.m_UseingItem[i] > 0)
                {
                    GameObject obj = NGUITools.AddChild(m_BoosterGrid.gameObject, m_BoosterItem);

                    UISprite sprite = obj.GetComponent<UISprite>();
                    int iIndex = (int)StoreItemManager.Instance.m_UseingItem[i];
                    UIAtlasManager.Instance.SetBoosterIcon(sprite, iIndex);
                }
            }

            // The template is enabled only while cloning, so the clones start active, and it is
            // hidden again afterwards.
            m_BoosterItem.SetActive(false);
            m_BoosterGrid.Reposition();
        }
    }

    void OnDisable()
    {
        if (m_BoosterGrid.transform.childCount > 0)
            GridClear(); 
    }

    public void GridClear()
    {
        for (int i = 0; i < m_BoosterGrid.transform.childCount; ++i)
        {
            // Destroy takes effect at frame end, so childCount stays fixed during this loop and
            // every child is reached.
            Destroy(m_BoosterGrid.transform.GetChild(i).gameObject);
        }
    }

    public void SetObj(bool bSet)
    {
        m_Continue_Count.SetActive(bSet);

        if (bSet)
        {
            bStartCount = true;
            _CountLabel.text = "3";
            _StartTime = 0;
        }

        m_Continue.SetActive(!bSet);
    }

    public void Start_Continue_Game()
    {
        SetObj(true);
    }

    public void Continue_Game()
    {
        // Clears the pause flag before the screen is hidden.
        TimeScaleManager.Instance.IsGamePause = false;

        gameObject.SetActive(false);
    }

    public UILabel _CountLabel;

    private bool bStartCount;
    private float _StartTime;

}

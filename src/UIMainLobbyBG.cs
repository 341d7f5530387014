/*
 * Drives the lobby's top bar from PlayerInfo. Update stays idle until player data is loaded and
 * the player is logged in, then runs Init once and UpdateInfo on every later frame. Each refresh
 * writes money and cash, animates the level gauge, redraws stamina icons and the monthly-item
 * button. The lobby music is set whenever neither the world map nor the store is open. The public
 * Cheat_ methods open confirmation popups that grant money, stamina or experience, or buy the
 * first shop entry.
 */
using UnityEngine;
using MiniJSON;

public class UIMainLobbyBG : MonoBehaviour
{
	public static UIMainLobbyBG Instance;
	public UILabel m_LevelLabel;
	public UISprite m_LevelGauge;
	public UILabel m_LevelText;
	public UILabel m_MoneyLabel;
	public UILabel m_CashLabel;
	public UISprite[] m_StaminasSprite;
	public UILabel m_StaminaTimeLabel;
	public GameObject m_LevelUP_Panel;
	public GameObject m_PanelNotice;
	public UILabel m_LabelNotice;
	public UILobby_MonthBtn m_UILobby_MonthBtn;
	private int m_iLevel;
	private float m_fExpFillAmount;
    private bool m_bStart = true;

	void Awake ()
	{
		Instance = this;
	}

	void Start ()
	{}

	void Update ()
	{
		if (PlayerInfo.Instance.IsDataLoaded() && PlayerInfo.Instance.m_bIsLogined)
		{
			if (m_bStart)
			{
				m_bStart = false;
				Init();
			}
			else
			{
				UpdateInfo();
			}

			if (UIManager.Instance.m_Lobby_WorldMap.activeSelf == false
			&& UIManager.Instance.m_Lobby_GameStore.activeSelf == false)
			{
				BGMManager.Instance.SetLobbyBGM();
			}
		}
	}

	public void Init ()
	{
		m_iLevel = PlayerInfo.Instance.m_Level;

		if (GameInfo.IsLoaded)
		{
			// Without loaded GameInfo the fill stays 0, and UpdateLevel animates it up later.
			m_fExpFillAmount = ((float)PlayerInfo.Instance.m_Exp / (float)GameInfo.GetLevelInfo(m_iLevel).nextExp);
		}
		UpdateStaminaLabel(Util.StaminaLabelToString(0));
	}

	void UpdateInfo ()
	{
		m_MoneyLabel.text = string.Format ("{0:#,##0}", PlayerInfo.Instance.m_Money);
		m_CashLabel.text = string.Format("{0:#,##0}", PlayerInfo.Instance.m_Cash);

		UpdateLevel();
		UpdateStaminaCount();
		UpdateSpecialItem();

		if (UI_OPMainLobby_Character.Instance != null)
		{
			UI_OPMainLobby_Character.Instance.SetPresentLable();
		}
	}

	/// <summary>
	/// Animates the gauge toward the real experience ratio by deltaTime per frame. If the displayed
	/// level lags, it fills to 1, steps the level, resets to 0 and shows the level-up panel, then
	/// repeats. For example, from 0.1 toward 0.3 at deltaTime 0.016 it takes about 13 frames. The
	/// gauge only rises; the percent text truncates, so 0.456 shows 45%.
	/// </summary>
	public void UpdateLevel ()
	{
		float currentExp = ((float)PlayerInfo.Instance.m_Exp / (float)GameInfo.GetLevelInfo(m_iLevel).nextExp);
		if (m_iLevel != PlayerInfo.Instance.m_Level || m_fExpFillAmount < currentExp)
		{
			m_fExpFillAmount += Time.deltaTime;
			if (m_iLevel != PlayerInfo.Instance.m_Level && m_fExpFillAmount >= 1f)
			{
				m_iLevel++;
				m_fExpFillAmount = 0f;
				m_LevelUP_Panel.SetActive(true);
			}
			if (m_iLevel == PlayerInfo.Instance.m_Level && m_fExpFillAmount >= currentExp)
			{
				m_fExpFillAmount = currentExp;
			}
		}

		m_LevelLabel.text = m_iLevel.ToString();
		m_LevelGauge.fillAmount = m_fExpFillAmount;
		m_LevelText.text = ((int)(m_LevelGauge.fillAmount * 100)) + "%";
	}

	public void UpdateStaminaLabel (string str)
	{
		UIMainLobbyBG.Instance.UpdateStaminaCount();

		m_StaminaTimeLabel.text = PlayerInfo.Instance.isStaminaFree ? "∞" : str;
	}

	public void UpdateLevel (string level)
	{
		m_LevelLabel.text = level;
	}

	public void UpdateMoney (string money)
	{
		m_MoneyLabel.text = money;
	}

	public void UpdateCash (string cash)
	{
		m_CashLabel.text = cash;
	}

	/// <summary>
	/// Free stamina lights every icon. Otherwise every icon is first reset to the empty sprite,
	/// then the first min(stamina, max) are lit. For example, stamina 3 of max 5 lights three icons
	/// and leaves two empty.
	/// </summary>
	public void UpdateStaminaCount ()
	{
		if (PlayerInfo.Instance.isStaminaFree == true)
		{
			for (int i = 0; i < PlayerInfo.Instance.m_StaminaMax; i++)
			{
				m_StaminasSprite[i].spriteName = "Main_Top_Icon_03";
			}

			return;
		}
		else
		{
			for(int i = 0; i < PlayerInfo.Instance.m_StaminaMax; i++)
			{
				m_StaminasSprite[i].spriteName = "Main_Top_Icon_04";
			}
		}

		int stamina = 0;
		if (PlayerInfo.Instance.m_Stamina <= PlayerInfo.Instance.m_StaminaMax)
		{
			stamina = PlayerInfo.Instance.m_Stamina;
		}
		else
		{
			stamina = PlayerInfo.Instance.m_StaminaMax;
		}

		for(int i = 0; i < stamina; i ++)
		{
			m_StaminasSprite[i].spriteName = "Main_Top_Icon_03";
		}
	}

	public void Cheat_Money()
	{
		UIManager.PopupDialog.OpenTwoBtnPopup(Locale.Get ("BuyMoney", 10000),
	        (isOk) =>
	        {
	            if (isOk)
	            {
	                PlayerInfo.Instance.AddMoney(10000);
					UIManager.PopupDialog.OpenOneBtnPopup (Locale.Get ("BuyMoneySuccess", 10000));
	            }
	        });
	}

	public void Cheat_Cash()
	{
		// The popup shows the amount of the first shop table entry, parsed as an int; confirming
		// purchases that same entry.
		string gcpopup = Locale.Get ("BuyCash", int.Parse(GameInfo.m_ShopInfoTable[0].amount));
		UIManager.PopupDialog.OpenTwoBtnPopup (gcpopup, 
			(isOk) =>{
				if(isOk)
				{
					IABManager.Instance.PurchaseProduct(GameInfo.m_ShopInfoTable[0]);
				}
		});
	}

	public void Cheat_Level()
	{
		PlayerInfo.Instance.AddExp(100);
	}

	public void Cheat_Stamina()
	{
		UIManager.PopupDialog.OpenTwoBtnPopup(Locale.Get ("BuyStamina", 1),
		    (isOk) =>
		    {
		        if (isOk)
		        {
		            PlayerInfo.Instance.AddStamina(1);
					UIManager.PopupDialog.OpenOneBtnPopup (Locale.Get ("BuyStaminaSuccess", 1));
		        }
		    });
	}

	/// <summary>
	/// Either way the attendance check follows: directly when there is no notice, or from
	/// OnclickHideNotice after it closes.
	/// </summary>
	public void ShowNotice()
	{
		if (PlayerInfo.Instance.m_bShowNotice == true)
		{
			m_LabelNotice.text = PlayerInfo.Instance.m_NoticeText;
			m_PanelNotice.SetActive(true);
		}
		else
		{
			UIManager.Instance.SetAttendCheck();
		}
	}

	public void OnclickHideNotice()
	{
		PlayerInfo.Instance.m_bShowNotice = false;
		UIManager.Instance.SetAttendCheck();
	}

    void OnEnable()
    {
    }

	/// <summary>
	/// Sets the month button's active state only when it differs from the current one. SetUpdate
	/// runs every refresh while the button is shown.
	/// </summary>
	public void UpdateSpecialItem()
	{
		bool criterion = GameInfo.Isofdpm_Exists;
		if (criterion != m_UILobby_MonthBtn.gameObject.activeInHierarchy)
		{
			m_UILobby_MonthBtn.gameObject.SetActive(criterion);
		}
		if (criterion == true)
		{
			m_UILobby_MonthBtn.SetUpdate();
		}
	}
}

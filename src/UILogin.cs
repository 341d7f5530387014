/*
 * Runs the login screen: on enable it restores the saved account, then either checks the app
 * version online or offers offline play. Version checks lead to platform login, the login panel,
 * or an automatic login with stored credentials. LoginProcess, PlatformProcess and Join all
 * resolve the game server URL through GetBaseUrl before calling the server, and the platform path
 * registers the account when the server reports no such user. Update clears m_bPatchDataLoad once
 * patching is done and loads config data, and the login coroutines wait on it. Once player data,
 * game info and the logged-in flag are all ready, Update loads the game scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using XJ_Define_Util;

public class UILogin : MonoBehaviour {

    /// <summary>
    /// Set in Start so that callbacks such as CheckVersion's popups can reach this screen through
    /// the class.
    /// </summary>
    public static UILogin Instance;
    private string m_ID = string.Empty;
    private string m_PW = string.Empty;

    public int SetPositionY = -36;
    public GameObject m_DevLoginGroup;
    public GameObject m_LoginGroup;

    public UIInput m_LabelID;
    public UIInput m_LabelPW;
    public UIInput m_JoinID;
    public UIInput m_JoinPW;
    public UIInput m_JoinConfirmPW;
    public UIToggle m_ToggleProv1;
    public UIToggle m_ToggleProv2;
    public UILabel m_LabelGeust;

    public GameObject m_PanelProvision;
    public GameObject m_PanelLogin;
    public GameObject m_PanelJoin;
    public GameObject m_PanelLoading;
    public GameObject m_LoadingIcon;
    public GameObject m_PanelTitle;
    public GameObject m_Panel_CreateNick;

    public UISprite m_googleLoginButton;
    public UISprite m_googleLoginButton_Off;
    public Transform SetPosition;
    public GameObject m_googleLoginButton_Obj;

    public UI_Popup PopupDialog;

	/// <summary>
	/// Device-bound guest account name: the device's unique identifier with "Guest" appended, used
	/// as the login ID for offline play.
	/// </summary>
	private string guestAccount
    {
        get
        {
            return SystemInfo.deviceUniqueIdentifier + "Guest";
        }
    }

    /// <summary>
    /// Forces the login type to LOGINED, shows the dev login group instead of the normal one, and
    /// hides the disabled Google button.
    /// </summary>
    private void Start()
    {
        Instance = this;
        PlayerInfo.Instance.m_LoginType = (int)XJ_Define_Util.LoginType.LOGINED;
        m_DevLoginGroup.SetActive(true);
        m_LoginGroup.SetActive(false);
        
        m_googleLoginButton_Off.gameObject.SetActive(false);

        // Moves SetPosition vertically to SetPositionY (default -36) and keeps its x and z.
        Vector3 setVec3 = SetPosition.localPosition;
        setVec3.y = SetPositionY;
        SetPosition.localPosition = setVec3;


    }

    /// <summary>
    /// Resets every loading and title panel so the screen starts clean each time it is shown.
    /// </summary>
    private void OnEnable()
    {
        m_PanelTitle.SetActive(false);
        m_LoadingIcon.SetActive(false);
        m_PanelLoading.SetActive(false);
        m_Panel_CreateNick.SetActive(false);

        // A saved guest account is not shown in the ID field, so an offline session leaves the
        // field for a real account.
        if (!ClientDataSave.Account.Equals(guestAccount))
        {
            m_LabelID.text = ClientDataSave.Account;
        }

        // The field is masked unless the saved password is the literal placeholder string, which
        // then stays readable as a hint.
        if(ClientDataSave.Password != "密码")
            m_LabelPW.inputType = UIInput.InputType.Password;

        m_LabelPW.value = ClientDataSave.Password;

        // Online, the login panel stays hidden until CheckVersion decides what to show. Offline,
        // the login panel opens with the guest button relabelled for offline play.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            CheckVersion();
        }
        else
        {
            m_PanelLogin.SetActive(true);
            m_LabelGeust.text = Locale.Get("~OfflinePlay");
        }
    }

    /// <summary>
    /// Points the network at the new domain, asks it which game server serves this email, then
    /// switches the base URL to that server before running the caller's request. The bool that
    /// result returns is ignored. On error the caller's request never runs: the login panel returns
    /// and the server's message is shown.
    /// </summary>
    private void GetBaseUrl(string email, System.Func<bool> result)
    {
        ServerManager.Network.SetBaseUrl(ServerManager.m_NewDomain);

        PlayerInfo.Instance.GetGameServerUrl(email, 
            (p, success) =>
            {
                if (p.ERROR == 0)
                {
                    CustomNetwork.BaseUrl baseUrl = p as CustomNetwork.BaseUrl;
                    string baseServerUrl = "http://" + baseUrl.baseurl;
                    ServerManager.ResetBaseUrl(baseServerUrl);
                    result();
                }
                else
                {
                    m_LoadingIcon.SetActive(false);
                    m_PanelLogin.SetActive(true);
                    PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE);
                }
            }

        );
    }

    private void CheckVersion()
    {
        PlayerInfo.Instance.CheckVersion((p, success) =>
        {
            CustomNetwork.CHECKVESION data = p as CustomNetwork.CHECKVESION;

            if (p.ERROR == 0)
            {
                PlayerInfo.Instance.m_ApplicationOpenURL = data.packageURL;
                // A server version above 20 blocks login: confirming opens the package URL and
                // quits.
                if (data.version > 20)
                {
                    UILogin.Instance.PopupDialog.OpenOneBtnPopup(Locale.Get("~update"), (ok) =>
                    {
                        Application.OpenURL(data.packageURL);
                        Application.Quit();
                    });
                }
                else
                {
                    // PlayerPrefs returns 0 for a missing key, so this branch runs once per
                    // install. It turns the stamina push default off and saves it before
                    // continuing like every later launch.
                    if (PlayerPrefs.GetInt("First_Access") == 0)
                    {
                        PlayerPrefs.SetInt("First_Access", 1);
                        PlayerInfo.Instance.isStaminaLacalPushOn = false;
                        PlayerInfo.Save();
                        CheckAutoLogin();
                    }
                    else
                    {
                        CheckAutoLogin();
                    }
                }
            }
            else if (p.ERROR == -10000)
            {
                // Error -10000 shows the remaining maintenance time, and confirming reloads the
                // splash scene.
                UILogin.Instance.PopupDialog.OpenOneBtnPopup(Locale.Get("~Maintenance", Util.ToRemainTimeString(data.maintenanceTime)), (ok) =>
                {
                    Application.LoadLevel("SplashScene01");
                });
            }
        });
    }

    private bool onlineLoginEnable
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable && PatchManager.IsDone();
        }
    }

    /// <summary>
    /// Polls every frame: it finishes patch loading, detects when login has completed, and handles
    /// the back key.
    /// </summary>
    private void Update()
    {
        // Config and GameInfo need the patched data, so they load only after PatchManager
        // finishes, and only once.
        if (m_bPatchDataLoad)
        {
            if (PatchManager.IsDone())
            {
                m_bPatchDataLoad = false;
                Config.Load();
                GameInfo.Load();
            }
        }

        if (PlayerInfo.Instance.IsDataLoaded() && GameInfo.IsLoaded && PlayerInfo.Instance.m_bIsLogined)
        {
            // A user signed in to the social platform also needs a nickname before leaving, which
            // LoginProcess or PlatformProcess requests. Other users go straight on.
            if (!Social.localUser.authenticated || !string.IsNullOrEmpty(PlayerInfo.Instance.m_Nickname))
            {
                LoginEnd();
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Back closes the most recently registered escape handler first. With none left, it
            // asks whether to quit.
            if (UIEscUnit.ListEscControll.Count > 0)
            {
                UIEscUnit unit = UIEscUnit.ListEscControll[(UIEscUnit.ListEscControll.Count - 1)];
                unit.Use();
            }
            else
            {
                PopupDialog.OpenTwoBtnPopup(Locale.Get("~AppQuit"), (bOk) =>
                {
                    if (bOk)
                        Application.Quit();
                });
            }
        }
    }

    /// <summary>
    /// Chooses the entry path after the version check: platform login if enabled, the manual login
    /// panel if no player is stored (ID -1), otherwise a login with the stored ID and password.
    /// </summary>
    public void CheckAutoLogin()
    {
        if (IABManager.Instance.UsePlatformLogin)
        {
            PlatformLogin();
        }
        else if (PlayerInfo.Instance.m_PlayerID == -1)
        {
            m_PanelLogin.SetActive(true);
        }
        else
        {
            m_ID = PlayerInfo.Instance.m_LoginID;
            m_PW = PlayerInfo.Instance.m_LoginPW;
            StartCoroutine(LoginProcess());
        }
    }

    /// <summary>
    /// Shows the loading icon, then either finishes a pending platform logout or starts platform
    /// login. OnPlatformLoginSuccess or OnPlatformLoginFail continues from there.
    /// </summary>
    private void PlatformLogin()
    {
        m_LoadingIcon.SetActive(true);

        if (IABManager.Instance.ProcessLogout == true)
        {
            IABManager.Instance.DoLogout();
        }
        else
        {
            IABManager.Instance.Login();
        }
    }

    /// <summary>
    /// Packs email and nickname into a list, which PlatformProcess reads by index (0 email, 1
    /// nickname).
    /// </summary>
    public void OnPlatformLoginSuccess(string email, string nickName)
    {
        List<string> datas = new List<string>();
        datas.Add(email);
        datas.Add(nickName);

        StartCoroutine(PlatformProcess(datas));
    }

    public void OnPlatformLoginFail()
    {
        m_LoadingIcon.SetActive(false);
    }

    /// <summary>
    /// Creates a server account for a platform user, with the platform channel ID as password, and
    /// on success reruns PlatformProcess so the new account logs in.
    /// </summary>
    private void PlatformRegist(string email, string nickName)
    {
        GetBaseUrl(email, () =>
        {
            // Must match the password that PlatformProcess derives, or the login after registering
            // would be rejected.
            string password = IABManager.Instance.GetChannelId().ToString();

            PlayerInfo.Instance.Join(email, password, (p, success) =>
            {
                if (success)
                {
                    AnalyticsManager.instace.Event("register", string.Empty);
                    AnalyticsManager.instace.SetUserLevel(1);
                    m_ID = email;
                    m_PW = password;

                    List<string> datas = new List<string>();
                    datas.Add(email);
                    datas.Add(nickName);

                    StartCoroutine(PlatformProcess(datas));
                }
                else
                {
                    OnPlatformLoginFail();
                    PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE);
                }
            });
            return true;
        });
    }

    /// <summary>
    /// Saves the platform credentials, syncs player info, waits for patch and player data, then
    /// logs in through the resolved game server. The scene changes later through Update, not here.
    /// </summary>
    private IEnumerator PlatformProcess(List<string> datas)
    {
        string password = IABManager.Instance.GetChannelId().ToString();
        string email = datas[0];
        string nickName = datas[1];

        PlayerInfo.Instance.m_LoginType = (int)XJ_Define_Util.LoginType.LOGINED;
        WWWData.useResources = false;
        ClientDataSave.Account = email;
        ClientDataSave.Password = password;
        PlayerInfo.SyncPlayerInfo(true);

        // Checked once per fixed update, so the login request waits until the patch finishes and
        // the player data is available.
        while (m_bPatchDataLoad || !PlayerInfo.Instance.IsDataLoaded())
        {
            yield return new WaitForFixedUpdate();
        }

        GetBaseUrl(email, () =>
        {
            PlayerInfo.Instance.Login(email, password, (p, success) =>
            {
                if (success)
                {
                    AnalyticsManager.instace.Event("login", string.Empty);

                    // A server nickname is kept; only an empty one is filled from the platform,
                    // and a failed change resets it to empty.
                    if (string.IsNullOrEmpty(PlayerInfo.Instance.m_Nickname) && !string.IsNullOrEmpty(nickName))
                    {
                        PlayerInfo.Instance.ChangeNickname(nickName, (p2, success2) =>
                        {
                            if (!success2)
                            {
                                PlayerInfo.Instance.m_Nickname = string.Empty;
                            }
                        });
                    }
                }
                else if (p.ERROR == -101)
                {
                    // Error -101 means the account is unknown, so it is registered and
                    // PlatformProcess runs again.
                    PlatformRegist(email, nickName);
                }
                else
                {
                    OnPlatformLoginFail();
                    PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE);
                }
            });
            return true;
        });
    }

    /// <summary>
    /// Rejects a field that is empty or still shows its default hint text. The ID check comes
    /// first, so only one tip appears.
    /// </summary>
    public void Login()
    {
        string message = string.Empty;

        if (string.IsNullOrEmpty(m_LabelID.text) || m_LabelID.text.Equals(m_LabelID.defaultText))
        {
            message = "Tips_Login_EmptyUser";
        }
        else if (string.IsNullOrEmpty(m_LabelPW.text) || m_LabelPW.text.Equals(m_LabelPW.defaultText))
        {
            message = "Tips_Login_EmptyPwd";
        }

        if (!string.IsNullOrEmpty(message))
        {
            PopupDialog.OpenOneBtnPopup(Locale.Get(message));
            return;
        }

        m_ID = m_LabelID.text;
        m_PW = m_LabelPW.text;
        StartCoroutine(LoginProcess());
    }

    /// <summary>
    /// Checks the fields in order (email, password, confirmation, match), and the first failure
    /// alone is reported. For example, an empty email with mismatched passwords shows only the
    /// empty-email tip. A successful join logs in with the same credentials.
    /// </summary>
    public void Join()
    {
        string message = string.Empty;

        if (string.IsNullOrEmpty(m_JoinID.text) || m_JoinID.text.Equals(m_JoinID.defaultText))
        {
            message = "Tips_Register_EmptyEmail";
        }
        else if (string.IsNullOrEmpty(m_JoinPW.text) || m_JoinPW.text.Equals(m_JoinPW.defaultText))
        {
            message = "Tips_Register_EmptyPwd";
        }
        else if (string.IsNullOrEmpty(m_JoinConfirmPW.text) || m_JoinConfirmPW.text.Equals(m_JoinConfirmPW.defaultText))
        {
            message = "Tips_Register_EmptyPwd2";
        }
        else if (m_JoinPW.text.Equals(m_JoinConfirmPW.text) == false)
        {
            message = "Tips_Register_PwdError";
        }

        if (string.IsNullOrEmpty(message) == false)
        {
            PopupDialog.OpenOneBtnPopup(Locale.Get(message));
        }
        else
        {
            m_LoadingIcon.SetActive(true);
            m_PanelJoin.SetActive(false);
            string email = m_JoinID.text;
            string password = m_JoinPW.text;

            GetBaseUrl(email, () =>
            {
                PlayerInfo.Instance.Join(email, password, (p, success) =>
                {
                    if (success)
                    {
                        AnalyticsManager.instace.Event("register", string.Empty);
                        AnalyticsManager.instace.SetUserLevel(1);
                        m_ID = email;
                        m_PW = password;

                        StartCoroutine(LoginProcess());
                    }
                    else
                    {
                        PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE);
                        m_LoadingIcon.SetActive(false);
                        m_PanelJoin.SetActive(true);
                    }
                });

                return true;
            });
        }
    }

    /// <summary>
    /// The provision panel closes only when both agreement toggles are checked; otherwise the tap
    /// does nothing.
    /// </summary>
    public void CheckProvision()
    {
        if (m_ToggleProv1.isChecked && m_ToggleProv2.isChecked)
        {
            m_PanelProvision.SetActive(false);
            m_PanelLogin.SetActive(true);
        }
    }

    /// <summary>
    /// Called by Update once login data is ready; shows the loading panel and switches to the game
    /// scene.
    /// </summary>
    public void LoginEnd()
    {
        m_LoadingIcon.SetActive(false);
        m_PanelLoading.SetActive(true);
        Application.LoadLevel("GameScene01_test1");
    }

    /// <summary>
    /// Shared login for manual, automatic, post-join and guest logins. It saves the credentials,
    /// syncs player data, waits for it when online, then logs in through the resolved game server.
    /// </summary>
    private IEnumerator LoginProcess(bool isOffline = false)
    {
        m_PanelTitle.SetActive(true);
        m_LoadingIcon.SetActive(true);
        m_PanelLogin.SetActive(false);

        PlayerInfo.Instance.m_LoginType = (int)XJ_Define_Util.LoginType.LOGINED;
        // Offline play reads bundled resources instead of downloading.
        WWWData.useResources = isOffline;

        if (isOffline)
        {
            m_ID = guestAccount;
            m_PW = string.Empty;
        }

        ClientDataSave.Account = m_ID;
        ClientDataSave.Password = m_PW;
        PlayerInfo.SyncPlayerInfo(true);

        if (isOffline)
        {
            // Offline mode needs a known player (ID not -1) or an existing guest start; otherwise
            // the login type becomes NOT_LOGIN. Offline also loads config immediately rather than
            // waiting for the patch.
            if (PlayerInfo.Instance.m_PlayerID != -1 || PlayerInfo.Instance.m_bGusestStart)
            {
                PlayerInfo.Instance.m_LoginType = (int)XJ_Define_Util.LoginType.OFFLINE;
                HttpNetwork.offlineMode = true;
            }
            else
            {
                PlayerInfo.Instance.m_LoginType = (int)XJ_Define_Util.LoginType.NOT_LOGIN;
            }

            Config.Load();
            GameInfo.Load();
        }
        else
        {
            while(m_bPatchDataLoad || !PlayerInfo.Instance.IsDataLoaded())
            {
                yield return new WaitForFixedUpdate();
            }
        }

        GetBaseUrl(m_ID, () =>
        {
            PlayerInfo.Instance.Login(m_ID, m_PW, (p, success) =>
            {
                if (success)
                {
                    if (PlayerInfo.Instance.IsOffLine)
                    {
                        AnalyticsManager.instace.Event("guestLogin", string.Empty);

                        // The guest level-1 analytics event is sent only on the first guest login,
                        // because the flag is cleared here.
                        if (ClientDataSave.GuestFirstLogin)
                        {
                            AnalyticsManager.instace.SetUserLevel(1);
                            ClientDataSave.GuestFirstLogin = false;
                        }
                    }
                    else
                    {
                        AnalyticsManager.instace.Event("login", string.Empty);
                    }

                    // A signed-in social user with no nickname gets the platform user name as
                    // nickname. Update waits for this before leaving the scene.
                    if (Social.localUser.authenticated && PlayerInfo.Instance.m_Nickname == string.Empty)
                    {
                        string userName = string.IsNullOrEmpty(Social.localUser.userName) ? string.Empty : Social.localUser.userName;

                        PlayerInfo.Instance.ChangeNickname(userName, (p2, success2) =>
                        {
                            if (!success2)
                            {
                                PlayerInfo.Instance.m_Nickname = string.Empty;
                            }
                        });
                    }
                }
                else
                {
                    m_LoadingIcon.SetActive(false);
                    m_PanelLogin.SetActive(true);
                    PlayerInfo.Instance.m_bGPGLogin = false;

                    string message = string.Empty;

                    // Only -101 (no user) and -102 (wrong password) show a tip; other codes just
                    // reopen the login panel.
                    switch (p.ERROR)
                    {
                        case -101:
                            message = "Tips_Login_NoUser";
                            break;
                        case -102:
                            message = "Tips_Login_ErrorPwd";
                            break;
                    }

                    if (string.IsNullOrEmpty(message) == false)
                    {
                        PopupDialog.OpenOneBtnPopup(Locale.Get(message));
                    }
                }
            });

            return true;
        });
    }

    public void GuestLogin()
    {
        StartCoroutine(LoginProcess(true));
    }
	/// <summary>
	/// True until Update sees the patch finish; the login coroutines wait while it is set.
	/// </summary>
	private bool m_bPatchDataLoad = true;
}

/*
 * Drives one shared modal popup: each Open method activates the object, writes the message, shows
 * a chosen set of buttons and stores a callback. The button handlers hide the popup and report
 * true or false to that callback. Awake publishes the component through Instance, so it must have
 * awoken before other code reaches it that way. ShowWaitMessage reuses the same panel with no
 * buttons, and CloseWaitMessage hides it again.
 */
using UnityEngine;

public class UI_Popup : MonoBehaviour {

	public GameObject okButtonGo;
	public GameObject cancelButtonGo;
	public GameObject videoRebornButtonGo;
	public GameObject confirmButtonGo;
	public GameObject GoldButtonGo;

	public UILabel GoldLabel;
	public UILabel textLabel;

	public static UI_Popup Instance = null;

	public delegate void Callback ( bool isOk );

	/// <summary>
	/// Every Open call replaces this, so only the most recent caller is notified; ShowWaitMessage
	/// leaves it as it was.
	/// </summary>
	private Callback mCallback = null;

	private static Callback of;
	
	public Callback GetCallback()
	{
		return mCallback;
	}
	
	void Awake()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void OnDisable() {
	}
	
	public void OpenOneBtnPopup ( string str, Callback callback = null ) {
		gameObject.SetActive(true);
		if (textLabel != null) {
			textLabel.text = str;
		}
		if (okButtonGo != null) {
			okButtonGo.SetActive(false);
		}
		if (cancelButtonGo != null) {
			cancelButtonGo.SetActive(false);
		}
		if (confirmButtonGo != null) {
			confirmButtonGo.SetActive(true);
		}
		if (GoldButtonGo != null) {
			GoldButtonGo.SetActive(false);
		}
		mCallback = callback;
	}
	
	public void OpenTwoBtnPopup ( string str, Callback callback ) {
		gameObject.SetActive(true);
		if (textLabel != null) {
			textLabel.text = str;
		}
		if (okButtonGo != null) {
			okButtonGo.SetActive(true);
		}
		if (cancelButtonGo != null) {
			cancelButtonGo.SetActive(true);
		}
		if (confirmButtonGo != null) {
			confirmButtonGo.SetActive(false);
		}
		if (GoldButtonGo != null) {
			GoldButtonGo.SetActive(false);
		}
		mCallback = callback;
	}
	
	public void OpenGoldBtnPopup ( string str, int iGoldPrice, Callback callback ) {
		gameObject.SetActive(true);
		if (textLabel != null) {
			textLabel.text = str;
		}
		if (okButtonGo != null) {
			okButtonGo.SetActive(false);
		}
		if (cancelButtonGo != null) {
			cancelButtonGo.SetActive(true);
		}
		if (videoRebornButtonGo != null) {
			// Expects the label on the video button's second child. This renames the label but
			// does not change the button's visibility.
			UILabel videoleble = videoRebornButtonGo.transform.GetChild(1).GetComponent<UILabel>();
			videoleble.text = Locale.Get("취소");
		}
		if (confirmButtonGo != null) {
			confirmButtonGo.SetActive(false);
		}
		if (GoldButtonGo != null) {
			GoldButtonGo.SetActive(true);
		}
		if (GoldLabel != null) {
			GoldLabel.text = iGoldPrice.ToString();
		}
		mCallback = callback;
	}
	
	public void ShowWaitMessage () {
		gameObject.SetActive(true);
		if (textLabel != null) {
			textLabel.text = "Waiting...";
		}
		if (okButtonGo != null) {
			okButtonGo.SetActive(false);
		}
		if (cancelButtonGo != null) {
			cancelButtonGo.SetActive(false);
		}
		if (confirmButtonGo != null) {
			confirmButtonGo.SetActive(false);
		}
		if (GoldButtonGo != null) {
			GoldButtonGo.SetActive(false);
		}
	}
	
	public void CloseWaitMessage () {
		gameObject.SetActive(false);
	}
	
	public void OnClickOk () {
		// The popup is hidden before the callback runs. A callback that opens another popup
		// therefore keeps that popup visible instead of having it closed afterwards.
		gameObject.SetActive(false);
		if (mCallback != null) {
			mCallback(true);
		}
	}
	
	public void OnClickCancel () {
		gameObject.SetActive(false);
		if (mCallback != null) {
			mCallback(false);
		}
	}

	/// <summary>
	/// Handled exactly like Cancel, so it reports false to the stored callback.
	/// </summary>
	public void OnClickVideoReborn () {
		OnClickCancel ();
	}

	public void ShowOfflinePopup ()
	{
		// Confirming leaves offline mode, clears the login flag, resets the server URL and reloads
		// the splash scene; declining only closes the popup.
		OpenTwoBtnPopup(Locale.Get("~CannotOffline"), (bool isOk) => {
			if (isOk)
			{
				HttpNetwork.offlineMode = false;
				
				PlayerInfo.Instance.m_bIsLogined = false;
				ServerManager.ResetBaseUrl();
				Application.LoadLevel("SplashScene01");
			}
		});
	}
}

/*
 * Routes store purchases and restores, platform sign-in and sign-out, the channel's sound setting
 * and gameplay recording through one lazily created instance. Every purchase or restore ends in
 * SendReceipt, which passes the store's receipt to PlayerInfo.BuyShopItem and reports the outcome.
 * The monthly card is known to the store as MonthlyCard and to the shop table as ofdpm;
 * PurchaseProduct and the restore path translate between the two.
 */
using UnityEngine;
using System.Collections.Generic;

// The game's wrapper of the store's billing, the channel platform's sign-in and gameplay recording.
public class IABManager
{
	private static IABManager _Instance;

	public static IABManager Instance
	{
		get
		{
			if (_Instance == null)
				_Instance = new IABManager();
			return _Instance;
		}
	}

	/// <summary>
	/// Set by Logout only when platform login is on, and cleared by DoLogout; nothing in this class
	/// reads it.
	/// </summary>
	public bool ProcessLogout = false;

	public bool UsePlatformLogin
	{
		get { return PlatformSignIn.Enabled; }
	}

	#region billing
	public void QueryProductData(List<string> productIDs)
	{
		BillingStore.QueryProducts(productIDs.ToArray());
	}

	public void PurchaseProduct(GameInfo.ShopInfo info)
	{
		string storeID = info.productID == "ofdpm" ? "MonthlyCard" : info.productID;

		BillingStore.Purchase(storeID,
			(productId, transactionId, receipt, signature) => SendReceipt(info, transactionId, receipt, signature, true),
			OnStoreFail);
	}

	public void RestoreCompletedTransactions()
	{
		BillingStore.Restore(
			(productId, transactionId, receipt, signature) =>
			{
				// Maps a restored store id back to its shop row, including MonthlyCard back to
				// ofdpm. A transaction with no matching row is skipped with no server call.
				GameInfo.ShopInfo info = System.Array.Find(GameInfo.m_ShopInfoTable, s => s.productID == productId || (productId == "MonthlyCard" && s.productID == "ofdpm"));
				if (info != null)
					SendReceipt(info, transactionId, receipt, signature, false);
			},
			error =>
			{
				// A null error only hides the wait message; any other error is shown in a popup.
				if (error != null)
					OnStoreFail(error);
				else
					UIManager.ShowWaitMessage(false);
			});
	}

	// the store took the payment: the server checks the receipt and grants the product
	void SendReceipt(GameInfo.ShopInfo info, string transactionId, string receipt, string signature, bool bShowResult)
	{
		PlayerInfo.Instance.BuyShopItem(info.productID, transactionId, receipt, signature, (p, success) =>
		{
			UIManager.ShowWaitMessage(false);
			// Restores pass false, so they close the wait message and show nothing more.
			if (!bShowResult)
				return;

			if (success)
			{
				// An amount or priceKr that fails to parse is only logged, so the success popup
				// and sound still follow.
				try {
					AnalyticsManager.instace.Buy(Locale.Get(info.name), int.Parse(info.amount), double.Parse(info.priceKr));
				} catch (System.Exception e) {
					Debug.Log(e.StackTrace);
				}
				UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get("BuyOk"), null);
				SoundManager.Instance.SoundPlay("Money_Get");
			}
			else
			{
				UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE, null);
			}
		});
	}

	void OnStoreFail(string error)
	{
		UIManager.ShowWaitMessage(false);
		UIManager.PopupDialog.OpenOneBtnPopup(error, null);
	}
	#endregion

	#region music (the channel's own sound setting)
	public void SetMusicBtnState()
	{
		// This only switches sounds off when the channel disables music; it never turns them back
		// on.
		if (!PlatformSignIn.MusicEnabled)
		{
			PlayerInfo.Instance.isBGSoundOn = false;
			PlayerInfo.Instance.isEffectSoundOn = false;
		}
	}

	public float GetMusicVolumn(float fVolume)
	{
		// A channel with music disabled gives 0 whatever volume is asked for.
		return PlatformSignIn.MusicEnabled ? fVolume : 0f;
	}
	#endregion

	#region platform login
	public void Login()
	{
		PlatformSignIn.Login(
			(email, nickName) => { if (UILogin.Instance != null) UILogin.Instance.OnPlatformLoginSuccess(email, nickName); },
			() => { if (UILogin.Instance != null) UILogin.Instance.OnPlatformLoginFail(); });
	}

	// the platform account is signed out first, then signed in again
	public void DoLogout()
	{
		ProcessLogout = false;
		PlatformSignIn.Logout();
		Login();
	}

	public void Logout()
	{
		if (UsePlatformLogin)
			ProcessLogout = true;
	}

	public int GetChannelId()
	{
		return PlatformSignIn.ChannelId;
	}

	// asks first: OK quits, Cancel stays
	public void ExitGame()
	{
		UIManager.EXIT_Popup.OpenTwoBtnPopup(Locale.Get("~AppQuit"), isOk =>
		{
			if (isOk)
				Application.Quit();
		});
	}
	#endregion

	#region record
	public bool RecordAvailable()
	{
		return GameRecorder.Available;
	}

	public void StartRecordGame()
	{
		GameRecorder.StartRecording();
	}

	public void StopRecordGame()
	{
		GameRecorder.StopRecording();
	}

	public bool CanDisplayRecordGame()
	{
		return GameRecorder.VideoReady;
	}

	public void DisplayRecordGame()
	{
		GameRecorder.ShowVideo();
	}
	#endregion
}

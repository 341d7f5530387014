/*
 * Persists login values in PlayerPrefs, with every setter saving at once; Account defaults to
 * empty, Password to a fixed string, and GuestFirstLogin to true until it is set false.
 */
using UnityEngine;

// 기기에 남기는 로그인 정보
public class ClientDataSave
{
	public static string Account
	{
		get { return PlayerPrefs.GetString("Account", string.Empty); }
		set { PlayerPrefs.SetString("Account", value); PlayerPrefs.Save(); }
	}

	public static string Password
	{
		get { return PlayerPrefs.GetString("Password", "密码"); }
		set { PlayerPrefs.SetString("Password", value); PlayerPrefs.Save(); }
	}

	public static bool GuestFirstLogin
	{
		get { return PlayerPrefs.GetInt("GuestFirstLogin", 1) == 1; }
		set { PlayerPrefs.SetInt("GuestFirstLogin", value ? 1 : 0); PlayerPrefs.Save(); }
	}
}

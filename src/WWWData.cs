using UnityEngine;
using System;
using System.Collections;

// Reads a data sheet: from Google Drive, or from the game's Resources folder (Resources/<sheet key>.csv) when useResources is set.
public class WWWData
{
	public static bool useResources = true;

	public WWW www;

	public static void RequestReadFromGoogleDrive(string key, int sheetID, Action<WWWData> callback)
	{
		string url = useResources
			? "file://" + System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", key + ".csv")
			: "https://docs.google.com/spreadsheets/d/" + key + "/export?format=csv&gid=" + sheetID;
		ServerManager.Network.StartCoroutine(Read(new WWWData() { www = new WWW(url) }, callback));
	}

	static IEnumerator Read(WWWData data, Action<WWWData> callback)
	{
		yield return data.www;
		if (!string.IsNullOrEmpty(data.www.error))
			Debug.Log("WWWData: " + data.www.url + " " + data.www.error);
		callback(data);
	}
}

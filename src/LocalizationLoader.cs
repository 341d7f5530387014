/*
 * Parses downloaded sheet bytes as CSV into the localization table, then assigns the current
 * language again.
 */
using UnityEngine;

public class LocalizationLoader : GoogleSheetLoader {

	void OnLoadFinish (WWWData data) {
		Debug.Log (string.Format("devLocalizationLoader1"));
		Localization.LoadCSV(data.www.bytes);
		Localization.language = Localization.language;
		Debug.Log (string.Format("devLocalizationLoader2"));
	}

}

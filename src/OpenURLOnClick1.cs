using UnityEngine;

/// <summary>
/// Simple script that can be applied to buttons in order to have them open a specified URL.
/// </summary>

public class OpenURLOnClick1 : MonoBehaviour
{
	public string url;

	void OnClick ()
	{
		// A null or empty url is ignored, so nothing is opened.
		if (!string.IsNullOrEmpty(url)) Application.OpenURL(url);
	}
}

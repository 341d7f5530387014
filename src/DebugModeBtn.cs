/*
 * Toggles the shared debug flag and keeps the label showing its state, reading it again on enable.
 */
using UnityEngine;

public class DebugModeBtn : MonoBehaviour {
	public UILabel debugLabel;

	void OnEnable () {
		debugLabel.text = DebugMode.instance.isDebug ? "debug" : "not debug";
	}
	public void SetBtn()
	{
		DebugMode.instance.isDebug = !DebugMode.instance.isDebug;
		debugLabel.text = DebugMode.instance.isDebug ? "debug" : "not debug";
	}
}

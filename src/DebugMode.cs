using UnityEngine;

/// <summary>
/// Scene-wide debug toggle. The last instance to run Awake becomes the static instance.
/// </summary>
public class DebugMode : MonoBehaviour {
	public static DebugMode instance;
	public bool isDebug = false;
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
}

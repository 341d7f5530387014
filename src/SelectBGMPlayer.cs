/*
 * Switches the music to the "select" clip each time this object is enabled.
 */
using UnityEngine;

public class SelectBGMPlayer : MonoBehaviour
{
	void OnEnable() {
        BGMManager.Instance.SetBGM("select");
	}

	void OnDisable() {

	}
}

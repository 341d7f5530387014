/*
 * Component whose enable and disable handlers do nothing.
 */
using UnityEngine;

public class InGameBGMPlayer : MonoBehaviour
{
	void OnEnable() {
	}

	void OnDisable() {

	}
}

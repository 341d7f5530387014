/*
 * Immediately switches to the SplashScene01 scene when Start runs.
 */
using UnityEngine;

public class CheckOS : MonoBehaviour {


	void Start () {
        Application.LoadLevel("SplashScene01");
    }
}

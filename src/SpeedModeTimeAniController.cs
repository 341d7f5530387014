/*
 * Relays ChangeToRed and ChangeToWhite messages to the assigned HUD's matching methods.
 */
using UnityEngine;
	
public class SpeedModeTimeAniController : MonoBehaviour {


	public UIHUD uihud;

	void Start(){

	}

	void ChangeToRed() {
		uihud.ChangeToRed ();
	}

	void ChangeToWhite() {
		uihud.ChangeToWhite ();
	}
}

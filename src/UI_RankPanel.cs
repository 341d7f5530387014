/*
 * Switches between the total ranking view and the reward view, keeping exactly one of them active,
 * and can hide the whole panel.
 */
using UnityEngine;

public class UI_RankPanel : MonoBehaviour {

	public GameObject rankTotal;
	public GameObject rankReward;

	// Use this for initialization
	void Start () {

	}

	void OnEnable(){

	}

	public void OnClickReward () {
		rankTotal.SetActive (false);
		rankReward.SetActive (true);
	}
	public void OnClickRankTotal () {
		rankTotal.SetActive (true);
		rankReward.SetActive (false);
	}
	public void Close () {
		gameObject.SetActive( false );
	}
	
}

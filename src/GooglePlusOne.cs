/*
 * On click, plays either the on or the off animation clip, chosen by the current value of the
 * toggle on the same object.
 */
using UnityEngine;

public class GooglePlusOne : MonoBehaviour {
	public Animation animation;
	public Transform googlePlusOneButtonPosition;
	public string onAni;
	public string offAni;

	// Use this for initialization
	void Start () {
	
	}
		
	void OnClick ()
	{
		UIButton button = GetComponent<UIButton>();
		UIToggle toggle = GetComponent<UIToggle>();

		if ( toggle.value == true )
		{
			animation.Play(onAni);
		}
		else
		{
			animation.Play(offAni);
		}	
	}
}

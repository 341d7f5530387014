using UnityEngine;

public class ClickAnimation : MonoBehaviour {

	public Animation animation;
	public string onAni;
	public string offAni;
	
	// Use this for initialization
	void Start () {
	
	}

	void OnClick ()
	{
		UIButton button = GetComponent<UIButton>();
		UIToggle toggle = GetComponent<UIToggle>();
		
		// A UIToggle must be on this object. A checked toggle plays onAni and an unchecked one
		// plays offAni.
		if ( toggle.value == true )
		{
			animation.Play(onAni);
		}
		else
		{
			animation.Play(offAni);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}

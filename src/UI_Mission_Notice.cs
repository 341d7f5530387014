using UnityEngine;

public class UI_Mission_Notice : MonoBehaviour {
	
	public static UI_Mission_Notice Instance;
	public UISprite m_Icon;
	public UILabel m_Text;
	public Animation _Ani;
	// Use this for initialization
	void Start () {
		// Instance stays null until this object's first Start.
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnDisable() {

	}

	void OnEnable() {
	}

	public void Show_MissionNotice(string Icon , string Desc){
		// Icon and text are set before the animation plays so it shows the new content.
		m_Icon.spriteName = Icon;
		m_Text.text = Desc;

		
		_Ani.Play("NoticeMission");
		
	}
}

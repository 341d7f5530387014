using UnityEngine;

public class JokerEffect : MonoBehaviour {

	public UIPanel mPanel;

	Material mtrl;

	// Use this for initialization
	void Start () {
		mtrl = GetComponent<UISprite>().atlas.spriteMaterial;
	}
	
	// Update is called once per frame
	void Update () {
		
		// The offset traces a circle of radius 0.5. At 2 rad/s one turn takes π seconds, about
		// 3.14 s.
		float x = Mathf.Cos(Time.time * 2f) * 0.5f;
		float y = Mathf.Sin(Time.time * 2f) * 0.5f;
		Vector2 offset = new Vector2(x, y);
		
		mtrl.SetTextureOffset("_Mask", offset);
	
		// The panel is refreshed every frame so the moved mask is redrawn.
		mPanel.Refresh();
	}
}

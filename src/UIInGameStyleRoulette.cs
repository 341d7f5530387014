/*
 * Shows the hero's current attack style with two sprites and then removes itself.
 */
using UnityEngine;

public class UIInGameStyleRoulette : MonoBehaviour {
	public static UIInGameStyleRoulette Instance;

	public Sprite[] m_Renderer_name;
	public Sprite[] m_Renderer_style;
	private SpriteRenderer[] m_Renderer;

	private bool move_position;

    public Hero m_Hero
    {
        get { return GameManager.Instance.m_Hero; }
    }

	void Awake () {
		m_Renderer = GetComponentsInChildren<SpriteRenderer>();
	}

	// Use this for initialization
	void Start () {
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void SetStyleRenderer () {
		// The AttackStyle value indexes both sprite arrays. The first two child SpriteRenderers
		// found in Awake receive the name and style sprites.
		m_Renderer[0].sprite = m_Renderer_name [((int)m_Hero.AttackStyle)];
		m_Renderer[1].sprite = m_Renderer_style [((int)m_Hero.AttackStyle)];
		// The object is destroyed two seconds after the sprites are set.
		Destroy (this.gameObject, 2);
	}
}

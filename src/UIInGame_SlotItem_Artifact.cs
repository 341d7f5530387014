/*
 * Draws one in-game artifact slot from m_Item, choosing its icon and frame sprites by grade, or
 * blank sprites when no item is set.
 */
using UnityEngine;
using AssemblyCSharp;

public class UIInGame_SlotItem_Artifact : MonoBehaviour {
	public Item m_Item;
	public UISprite m_SlotSprite;
	public UISprite m_SlotFrameSprite;
	public UISprite m_SlotFrameSpriteBG;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetSkill() {
		if (m_Item != null) {
			m_SlotSprite.spriteName = m_Item.m_Info.icon;
			// Frame sprite names are built from the grade. For example, grade A gives Frame_A and
			// Frame_ABG.
			m_SlotFrameSprite.spriteName = "Frame_" + m_Item.m_Info.grade;
			m_SlotFrameSpriteBG.spriteName = "Frame_" + m_Item.m_Info.grade + "BG";
		}else {
	        m_SlotSprite.spriteName = string.Empty;
			m_SlotFrameSprite.spriteName = string.Empty;
			m_SlotFrameSpriteBG.spriteName = string.Empty;
		}
	}
}

/*
 * Draws one in-game mystique slot and follows its first ability every frame. While the ability is
 * inactive, the cooldown overlay shows its CoolTime. When it becomes active, the overlay hides and
 * an activation effect plays for 1.5 seconds.
 */
using UnityEngine;

using AssemblyCSharp;
public class UIInGame_SlotItem_Mystique : MonoBehaviour {
	public Item m_Item;
	public GameObject m_SlotCooltime;
	public UISprite m_SlotSprite;
	public UISprite m_SlotFrameSprite;
	public UILabel m_SlotLabel;
	public GameObject m_Effect_SkillActive;
    private bool IsActive = false;
    private float fPlayTime = 0;
    /// <summary>
    /// Re-armed on each frame the ability is inactive, so the effect plays once per activation
    /// rather than on every active frame.
    /// </summary>
    private bool IsOnceEffect = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (m_Item != null && m_Item.m_AbilityList[0].IsActive == false)
        {
            IsOnceEffect = true;
            m_SlotCooltime.SetActive(true);
            m_SlotLabel.text = m_Item.m_AbilityList[0].CoolTime.ToString();
        }

        if (m_Item != null && m_Item.m_AbilityList[0].IsActive == true)
        {
            m_SlotCooltime.SetActive(false);
            if (IsOnceEffect == true)
            {
                IsOnceEffect = false;
                IsActive = true;
                fPlayTime = 1.5f;
                m_Effect_SkillActive.SetActive(true);                
            }           
        }

        if(IsActive)
        {
            // Unscaled time lets the effect finish during a pause or slow motion.
            fPlayTime -= Time.unscaledDeltaTime;
            if (fPlayTime <= 0)
            {
                IsActive = false;
                m_Effect_SkillActive.SetActive(false);
            }           
        }        
	}

	public void SetSkill () {
		if (m_Item != null) {
            m_SlotSprite.spriteName = m_Item.m_Info.icon;
            m_SlotFrameSprite.spriteName = "Frame_" + m_Item.m_Info.grade;
            // The label starts with the ability's Turn value. Update replaces it with CoolTime
            // whenever the ability is inactive.
            m_SlotLabel.text = m_Item.m_AbilityList[0].Turn.ToString();
		}else {
			m_SlotCooltime.SetActive (false);
            m_SlotSprite.spriteName = string.Empty;
            m_SlotFrameSprite.spriteName = string.Empty;
            m_SlotLabel.text = string.Empty;
		}
	}
}

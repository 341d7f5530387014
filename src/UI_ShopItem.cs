using UnityEngine;

// Base of the item store screens: which kind of item the screen is showing.
public class UI_ShopItem : MonoBehaviour
{
	public enum eSelectType
	{
		Mystique,
		Artifact,
		Advanced,
	}

	public eSelectType m_SelectType;
}

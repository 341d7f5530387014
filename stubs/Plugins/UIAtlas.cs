// Stand-in for NGUI's UIAtlas (its art is a blank placeholder here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	Material m_Material;

	public Material spriteMaterial
	{
		get
		{
			// Made here on first use; NGUI's atlas returns the material it was set up with
			// instead.
			if (m_Material == null) m_Material = new Material((Shader)null);
			return m_Material;
		}
	}
}

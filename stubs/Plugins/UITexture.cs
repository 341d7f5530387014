// Stand-in for NGUI's UITexture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

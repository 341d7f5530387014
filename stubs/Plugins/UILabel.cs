// Stand-in for NGUI's UILabel.
using UnityEngine;

public class UILabel : UIWidget
{
	string m_Text = "";
	public UIFont font { get; set; }
	public int fontSize = 16;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}
}

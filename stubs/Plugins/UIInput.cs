// Stand-in for NGUI's UIInput.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }

	public InputType inputType = InputType.Standard;
	public string defaultText = "";
	string m_Value = "";

	public string value
	{
		get { return m_Value; }
		set { m_Value = value ?? ""; }
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}
}

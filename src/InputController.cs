using UnityEngine;

public class InputController : MonoBehaviour {

	public enum eType
	{
		Normal,
		Password,
	};

	public eType m_Type;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	void OnSelect(bool isSelected)
	{
		// The text is cleared on every selection. A Password type also switches the input to
		// masked entry.
		if( isSelected == true )
		{
			UIInput input = GetComponent<UIInput>();			
			input.text = string.Empty;

			if( m_Type == eType.Password )
			{
				input.inputType = UIInput.InputType.Password;
			}
		}
	}
}

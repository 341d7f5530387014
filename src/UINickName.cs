/*
 * Edits the player's nickname. The field is prefilled on enable, empty input is refused with a
 * popup, and the panel hides while the change request runs. It reopens with the server's error
 * message if the change fails.
 */
using UnityEngine;

public class UINickName : MonoBehaviour
{
    public UIInput m_Nick;

    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
        m_Nick.text = PlayerInfo.Instance.m_Nickname;
    }

    public void OnClickNickName()
    {
        if (string.IsNullOrEmpty(m_Nick.text))
        {
			UIManager.PopupDialog.OpenOneBtnPopup(Locale.Get ("~NickNameEmpty"));
        }
        else
        {
            gameObject.SetActive(false);
            PlayerInfo.Instance.ChangeNickname(m_Nick.text, (p, success) =>
            {
                if (success)
                {
                    UI_OPMainLobby_Character.Instance.SetNickName();
                }
                else
                {
                    UIManager.PopupDialog.OpenOneBtnPopup(p.LOCALIZED_ERROR_MESSAGE);
                    gameObject.SetActive(true);
                }
            });
        }
    }
}

/*
 * Activates the assigned object on click; nothing happens when none is assigned.
 */
using UnityEngine;

public class OpenUI : MonoBehaviour
{
    public GameObject m_OpenUI;

    public void OnClick()
    {
        if( m_OpenUI != null )
        {
            m_OpenUI.SetActive(true);
        }
    }
}

/*
 * Hides a panel on click, first firing the "CloseUI" animator trigger and waiting 0.2 seconds when
 * an animator is set, so the closing animation plays before deactivation.
 */
using UnityEngine;
using System.Collections;

public class CloseUI : MonoBehaviour {

    public Animator m_Animator;
    public GameObject m_CloseUI;

    public void OnClick()
    {
        if (m_Animator != null)
        {
            m_Animator.SetTrigger("CloseUI");
            StartCoroutine(DelayClose(0.2f));
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// With no explicit target, the parent of this object is deactivated instead.
    /// </summary>
    void Close()
    {
        if (m_CloseUI == null)
        {
            transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_CloseUI.SetActive(false);
        }

    }

    IEnumerator DelayClose(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        Close();
    }
}

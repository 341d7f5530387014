/*
 * Types a string into a UILabel one character every 0.1 s with a coroutine. ShowText restarts the
 * typing and SkipText shows the whole text at once. The coroutine is started by its string name so
 * that StopCoroutine by name can halt it.
 */
using UnityEngine;
using System.Collections;

public class TutorialTextAnimation : MonoBehaviour
{
    public bool IsLabelAni
    {
        get { return m_LabelAni; }
        set { m_LabelAni = value; }
    }

    private bool m_LabelAni = false;
    private UILabel m_TutorialLabel = null;
    private float SecondsPerChar = 0.1f;
    private string m_TutorialText = string.Empty;

    void Start()
    {
    }

    void Update()
    {
    }

    IEnumerator AnimateTextTayping()
    {
        IsLabelAni = true;

        int currentLength = 0;
        m_TutorialLabel.text = string.Empty;

        while (m_LabelAni)
        {           
            // A bracketed tag is shown whole, so markup never appears half typed. For example,
            // with "[ff0000]Hi", ']' is at index 7, so the length jumps to 8 and then to 9,
            // showing "[ff0000]H". With no closing ']', the '[' is shown as an ordinary character.
            if (currentLength < m_TutorialText.Length && m_TutorialText[currentLength] == '[')
            {
                int startIndex = currentLength + 1;

                for (int i = startIndex; i < m_TutorialText.Length; ++i)
                {
                    if (m_TutorialText[i] == ']')
                    {
                        currentLength = i + 1;
                        break;
                    }
                }
            }

            currentLength++;
            // Clamps the length so a tag at the end of the text cannot push Substring past the
            // end.
            if (currentLength > m_TutorialText.Length) currentLength = m_TutorialText.Length;
            m_TutorialLabel.text = m_TutorialText.Substring(0, currentLength);         

            if (currentLength == m_TutorialText.Length)
            {
                m_LabelAni = false;
                m_TutorialLabel.text = m_TutorialText;
                break;
            }

            yield return new WaitForSeconds(SecondsPerChar);
        }
    }

    public void SkipText()
    {
        StopCoroutine("AnimateTextTayping");       
        IsLabelAni = false;
        m_TutorialLabel.text = m_TutorialText;             
    }

    public void ShowText(UILabel _Label, string Text)
    {
        // An inactive object cannot start coroutines, so the call is ignored and the label keeps
        // its old text.
        if (gameObject.activeInHierarchy)
        {
            m_TutorialLabel = _Label;
            m_TutorialText = Text;
            StopCoroutine("AnimateTextTayping");
            StartCoroutine("AnimateTextTayping");
        }
    }
}

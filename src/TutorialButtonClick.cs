/*
 * Sends a tutorial button click to the TutorialUICustom advance method that matches the current
 * step. InGameEnd and StanceEnd share StanceNextStep, and steps not listed here are ignored.
 */
using UnityEngine;

public class TutorialButtonClick : MonoBehaviour
{
    public void OnClick()
    {
        if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.TutorialStart)
        {
            TutorialUICustom.Instance.NextStep();
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.InGameEnd || TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.StanceEnd)
        {
            TutorialUICustom.Instance.StanceNextStep();
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.MystiqueEnd)
        {
            TutorialUICustom.Instance.MystiqueNextStep();
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.ArtifactEnd)
        {
            TutorialUICustom.Instance.ArtifactNextStep();
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.SuvivalEnd)
        {
            TutorialUICustom.Instance.SuvivalNextStep();
        }
        else if (TutorialUICustom.Instance.m_TutorialStep == TutorialUICustom.eTutorialStep.SmashEnd)
        {
            TutorialUICustom.Instance.SmashRoundStep();
        }
    }
}

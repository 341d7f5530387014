/*
 * Shows the chain each time the hand is enabled; SetDir yaws it to 0° for iDir 1 and to 180° for
 * any other value.
 */
using UnityEngine;

public class InGameBoss_Hand : MonoBehaviour
{
    public GameObject m_Chain;

    private void OnEnable()
    {
        m_Chain.SetActive(true);
    }

    void Update()
    {
    }

    public void SetDir(int iDir)
    {
        float fAngle = iDir == 1 ? 0.0f : 180.0f;
        transform.eulerAngles = new Vector3(0, fAngle, 0.0f);

    }
}

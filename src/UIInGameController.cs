/*
 * On Start, hands objects from the loaded scene over to persistent managers and then destroys
 * itself. The UI root goes under the UI camera, and the character animation object moves under the
 * lobby character. The pause button is wired to UIManager.Pause_Game, the tutorial objects fill
 * the tutorial array, and the rain effect goes to the main camera's StormEffect. Nothing happens
 * when UIManager.Instance is null.
 */
using UnityEngine;

using AssemblyCSharp;
public class UIInGameController : MonoBehaviour {

	public GameObject m_InGameUI;
	public Transform m_EnemyPanelRoot;
    public CharAnimationLobby m_AniController;
	public UIButton m_PauseButton;
    public GameObject[] m_InGameTutorialObjs;
	public GameObject m_EffectRain;
	// Use this for initialization
	void Start () {
		if (UIManager.Instance != null) {
			UIManager.Instance.m_InGameUI = m_InGameUI;
			UIManager.Instance.m_EnemyPanelRoot = m_EnemyPanelRoot;
			m_InGameUI.SetActive(false);
			m_InGameUI.transform.parent = UICamera.mainCamera.transform;
			m_InGameUI.transform.localScale = Vector3.one;
			
            UI_OPMainLobby_Character.Instance.m_AniController = m_AniController;
			// Scale is saved before reparenting and restored afterwards, because setting
			// Transform.parent keeps world scale and would otherwise change the local scale.
			Vector3 scale = m_AniController.transform.localScale;
			m_AniController.transform.parent = UI_OPMainLobby_Character.Instance.transform;
			m_AniController.transform.localScale = scale;
            UI_OPMainLobby_Character.Instance.SetStanceEffect();


			m_PauseButton.onClick.Add(new EventDelegate(UIManager.Instance.Pause_Game));

            for (int i = 0; i < m_InGameTutorialObjs.Length; ++i)
            {
                // Tutorial objects are placed from index 5 onward, after the first five entries.
                TutorialUICustom.Instance.m_Tutorial_InGame_Obj[5 + i] = m_InGameTutorialObjs[i];
            }

			Camera.main.GetComponent<StormEffect>().m_EffectRain = m_EffectRain;

			Destroy(this.gameObject);

		}
	}
}

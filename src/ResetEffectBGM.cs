using UnityEngine;

// 무기, 방어구 강화 이펙트 꺼질 때 BGM 다시 원래대로 지원.
public class ResetEffectBGM : MonoBehaviour {

	void OnDisable() {
		// Restores the BGM control value to 1 when disabled. This is skipped if no BGMManager
		// exists.
		if (BGMManager.Instance != null) {
			BGMManager.Instance.SetBGMContorl(1f);
		}
	}

}

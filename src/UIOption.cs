/*
 * Syncs the options panel with PlayerInfo settings. Each click handler flips or stores a setting
 * and then calls SetButtons, so toggles, slider and on/off labels always redraw from PlayerInfo.
 * Vibration strength is stored as 0 to 50 and shown on a 0 to 1 slider.
 */
using UnityEngine;

public class UIOption : MonoBehaviour {

    public UIToggle bgSoundToggle;
	public UILabel bgSoundLabel;
    public UIToggle effectSoundToggle;
	public UILabel effSoundLabel;
	public GameObject m_VibrateBG;
	public UISlider m_vibrateSlider;
    public UIToggle staminaPushToggle;
	public UILabel staminaPushLabel;
    public UIButton m_BtnLogout;

    string onStr = "开";
	string offStr = "关";

	void Start ()
    {
	    SetButtons();
	}

	void OnDisable()
	{
	}

    void SetButtons ()
    {
        bgSoundToggle.value = PlayerInfo.Instance.isBGSoundOn;
        effectSoundToggle.value = PlayerInfo.Instance.isEffectSoundOn;

			// Maps the stored 0 to 50 range onto the slider: 25 shows as 0.5.
			m_vibrateSlider.value = PlayerInfo.Instance.m_iVibrateValue / 50f;

        staminaPushToggle.value = PlayerInfo.Instance.isStaminaLacalPushOn;

		bgSoundLabel.text = GetText(bgSoundToggle.value);
		effSoundLabel.text = GetText (effectSoundToggle.value);
		staminaPushLabel.text = GetText(staminaPushToggle.value);
    }

	/// <summary>
	/// Returns onStr for an enabled setting and offStr otherwise.
	/// </summary>
	string GetText(bool bOn)
	{
		if(bOn)
			return onStr;
		return offStr;
	}

    public void ClickBgSoundButton ()
    {
		PlayerInfo.Instance.SetBGSound(!PlayerInfo.Instance.isBGSoundOn);
        SetButtons();
    }

    public void ClickEffSoundButton ()
    {
		 PlayerInfo.Instance.SetEffectSoundOn(!PlayerInfo.Instance.isEffectSoundOn);
        SetButtons();
    }

    public void ClickStaminaLacalPushButton()
    {
        PlayerInfo.Instance.isStaminaLacalPushOn = !PlayerInfo.Instance.isStaminaLacalPushOn;
		PlayerInfo.Save();
        SetButtons();
    }

	public void SetVibrate()
	{
        // Slider 0.5 stores 25; the cast truncates, so 0.51 stores 25 too. The device then
        // vibrates at the new strength as a preview.
        PlayerInfo.Instance.m_iVibrateValue = (long)(m_vibrateSlider.value * 50);
        PlayerInfo.Save();
		NativeManager.Instance.Vibrate(PlayerInfo.Instance.m_iVibrateValue);
	}

	/// <summary>
	/// The wait message stays up while store purchases are restored.
	/// </summary>
	public void ClickRestore()
	{
		UIManager.ShowWaitMessage(true, false);
		IABManager.Instance.RestoreCompletedTransactions();
	}
}

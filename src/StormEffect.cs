/*
 * Image effect that shows rain and flashes a lightning flag in its material. It cycles between a
 * random 3 to 6 second wait and a flash phase of about 0.67 seconds. During the flash, _Lightning
 * flips randomly between 0 and 1 each frame, and one thunder sound plays after 0.5 seconds. The
 * wait starts at 0, so the first flash begins as soon as rendering starts.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StormEffect : ImageEffectBase {

	public GameObject m_EffectRain;

	private float m_fLightningDelay = 0.0f;
	private float m_fLightningTime = 0.0f;
	private int m_iLightning = 0;

    private bool m_bSoundPlayed = false;
    // Called by camera to apply image effect
    void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		UpdateEffect();

        material.SetInt("_Lightning", m_iLightning);
        Graphics.Blit(source, destination, material);
	}

    void OnEnable()
    {
		m_iLightning = 0;
        m_EffectRain.SetActive(true);
        // Reparents the rain object under the UI camera so that it moves with that camera.
        m_EffectRain.transform.parent = UICamera.mainCamera.transform;
    }

    void OnDisable()
    {
        m_EffectRain.SetActive(false);
    }

    void UpdateEffect()
    {
		if(m_fLightningDelay > 0.0f)
		{
			m_fLightningDelay -= Time.unscaledDeltaTime;
		}
		else if(m_fLightningTime < 0.6666667f)
		{
			m_fLightningTime += Time.unscaledDeltaTime;
			m_iLightning = Random.Range(0, 2);

            if (m_fLightningTime > 0.5f && m_bSoundPlayed == false)
            {
                m_bSoundPlayed = true;
                SoundManager.Instance.SoundPlay("thunder", -1);
            }

			if(m_fLightningTime >= 0.6666667f)
			{
				m_iLightning = 0;
				m_bSoundPlayed = false;
				m_fLightningTime = 0.0f;
				
				m_fLightningDelay = Random.Range(3.0f, 6.0f);
			
			}
		}

    }

	

	
}

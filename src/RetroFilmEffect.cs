/*
 * Image effect that, on each rendered frame, refreshes random light, scratch and stutter state and
 * blits the camera image through its material with those values. Timers run on unscaled time. The
 * stutter works by briefly shifting FollowPlayer.m_AddY downward, and OnDisable resets that
 * offset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RetroFilmEffect : ImageEffectBase {


    private float m_Scrach1 = 0.0f;
	private float m_Scrach2 = 0.0f;
	private float m_fScrach1Time = 0.0f;
	private float m_fScrach2Time = 0.0f;
    private bool m_bScratch1On = false;
    private bool m_bScratch2On = false;
    private bool m_bStudder = false;
    private float m_fStudderTime = 0;
    private float m_StudderCooldown = 0;
    // Called by camera to apply image effect
    void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
        UpdateEffect();

        material.SetFloat("_Light", Random.Range(0f, 1.0f));

        material.SetFloat("_Scratch1", m_bScratch1On ? m_Scrach1 : 0);

        material.SetFloat("_Scratch2", m_bScratch2On ? m_Scrach2 : 0);

        Graphics.Blit (source, destination, material);
	}

    void OnEnable()
    {
		m_fScrach1Time = 0.0f;
		m_fScrach2Time = 0.0f;

        m_StudderCooldown = Random.Range(1f, 5f);
    }

    void OnDisable()
    {
        (GetComponent<FollowPlayer>()).m_AddY = 0;
    }

    void UpdateEffect()
    {
		m_fScrach1Time -= Time.unscaledDeltaTime;
		if (m_fScrach1Time <= 0.0f)
		{
			// Each scratch value is held for a random span of about 0.083 to 1 seconds before a
			// new one is drawn.
			m_fScrach1Time = Random.Range(0.08333334f, 1f);
			m_Scrach1 = Random.Range(0f, 1f);
		}
		// Int Random.Range excludes the top value, so scratch 1 shows on about half the frames and
		// scratch 2 below on about a quarter.
		m_bScratch1On = Random.Range(0, 2) == 0;

		m_fScrach2Time -= Time.unscaledDeltaTime;
		if (m_fScrach2Time <= 0.0f)
		{
			m_fScrach2Time = Random.Range(0.08333334f, 1f);
			m_Scrach2 = Random.Range(0f, 1f);
		}
		m_bScratch2On = Random.Range(0, 4) == 0;

        // The cooldown counts down only while no GreyOut skill is occupied. A stutter then lasts
        // 1/60 to 1/6 second, after which a new 1 to 5 second cooldown begins.
        if (m_bStudder == true)
        {
			m_fStudderTime -= Time.unscaledDeltaTime;
            if (m_fStudderTime <= 0)
            {
                m_bStudder = false;
                (GetComponent<FollowPlayer>()).m_AddY = 0;

                m_StudderCooldown = Random.Range(1f, 5f);
            }
        }
        else if (!SkillManager.Instance.CheckOccupied("GreyOut"))
        {
			m_StudderCooldown -= Time.unscaledDeltaTime;
            if (m_StudderCooldown <= 0)
            {
                m_bStudder = true;
				m_fStudderTime = Random.Range(1 / 60f, 1 / 6f);
                (GetComponent<FollowPlayer>()).m_AddY = Random.Range(-0.2f, -0.05f);
            }
        }
    }

}

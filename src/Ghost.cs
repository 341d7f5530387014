/*
 * Fading afterimage sprite. Init copies a sprite and color, and alpha starts at 0.5. Each frame
 * Update lowers alpha by unscaled time and, when Drop is set, sinks the object. Once alpha reaches
 * zero it hands the object back to EffectPool.
 */
using UnityEngine;


public class Ghost : MonoBehaviour
{
    private SpriteRenderer m_Renderer;

    public Color m_Color;

    bool m_bDrop;

    float m_fTimeFactor = 2;

    public bool Drop
    {
        set { m_bDrop = value; }
    }

    public SpriteRenderer MyRenderer
    {
        get
        {
            if (m_Renderer == null)
            { 
                m_Renderer = GetComponent<SpriteRenderer>(); 
            }
            return m_Renderer;
        }
    }   

    void Start()
	{
        m_Color = MyRenderer.color;
        m_Color.a = 0.5f;
	}

    void OnDespawned()
    {
        m_Color = Color.black;
        m_Color.a = 0.5f;

        // Restores the default rate so a pooled instance does not keep an earlier SetEndTime
        // value.
        m_fTimeFactor = 2;
    }

    void Update()
    {
        // Unscaled time keeps the fade running even when Time.timeScale is zero; at the default
        // factor 2 the 0.5 alpha is gone after 0.25 s.
        m_Color.a -= (Time.unscaledDeltaTime) * m_fTimeFactor;
        MyRenderer.color = m_Color;

        if (m_bDrop)
        {
            Vector3 position = transform.position;
            position.y -= 0.6f * (Time.unscaledDeltaTime);
            transform.position = position;
        }

        if (m_Color.a <= 0)
        {
            EffectPool.Destroy(gameObject, 0);
        }

        return;
    }

    public void Init(Sprite sprite, Color color)
    {
        MyRenderer.sprite = sprite;
        MyRenderer.color = color;
        m_Color = color;
        m_Color.a = 0.5f;
    }

    public void SetEndTime(float fTime)
    {
        // Alpha starts at 0.5, so the fade lasts fTime / 4 seconds; for example fTime 1 gives
        // factor 2 and a 0.25 s fade.
        m_fTimeFactor = 2f / fTime;
    }
}

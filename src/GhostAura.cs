/*
 * Expanding aura sprite. Init sets the sprite, color, duration and start time. Each frame Update
 * derives progress from scaled time, fades alpha from 1 to 0 while growing the scale from 1 to
 * 1.5, and scrolls a shader offset. It returns the object to EffectPool once progress reaches 1.
 */
using UnityEngine;

public class GhostAura : MonoBehaviour
{
    private SpriteRenderer m_Renderer; 

    public Color m_Color;

    private float m_startTime;
    private float duration = 1.0f;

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
        m_startTime = Time.time;
    }

    void OnDespawned()
    {
        m_Color = Color.black;
        m_Color.a = 0.5f;
    }

    void Update()
    {
        // Progress since Init or Start: with duration 2, at 1 s t is 0.5, giving alpha 0.5 and
        // scale 1.25.
        float t = (Time.time - m_startTime) / duration;

        // This overrides the 0.5 alpha set by Init, so the aura starts nearly opaque and reaches
        // zero when t hits 1.
        m_Color.a = 1 - t;

        transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.5f, t);


        MyRenderer.color = m_Color;

        // Reading material gives this renderer its own material instance, whose offset property
        // follows elapsed time.
        MyRenderer.material.SetFloat("_AuraTexOffsetX", Time.time);


        if (m_Color.a <= 0)
        {
            EffectPool.Destroy(gameObject, 0);
        }

        return;
    }

    public void Init(Sprite sprite, Color color, float fTime)
    {
        duration = fTime;
        MyRenderer.sprite = sprite;
        MyRenderer.color = color;
        m_Color = color;
        m_Color.a = 0.5f;
        transform.localScale = Vector3.one;
        // Resetting scale and start time lets a pooled instance replay from the beginning.
        m_startTime = Time.time;
    }
}

// Stands in for NGUI's TweenAlpha: fades the alpha of the widget on the object (or below it) from 'from' to 'to'.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIWidget m_Widget;
    bool m_Cached;
    float m_Alpha = 1f;

    public float value
    {
        get { Cache(); return m_Widget != null ? m_Widget.alpha : m_Alpha; }
        // Without a UIWidget on the object or below it, this stub only stores the alpha, whereas
        // NGUI's TweenAlpha also fades a SpriteRenderer.
        set { Cache(); if (m_Widget != null) m_Widget.alpha = value; else m_Alpha = value; }
    }

    void Cache()
    {
        if (m_Cached) return;
        m_Cached = true;
        m_Widget = GetComponent<UIWidget>();
        if (m_Widget == null) m_Widget = GetComponentInChildren<UIWidget>();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}

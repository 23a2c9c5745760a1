// Stands in for NGUI's UITweener: the base of the tweens; runs while enabled over unscaled time and calls onFinished at the end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    /// <summary>The tween whose onFinished delegates are running.</summary>
    public static UITweener current;

    /// <summary>Shape of the tween; null means linear.</summary>
    public AnimationCurve animationCurve;
    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool m_Started;
    float m_StartTime;
    float m_Duration;
    float m_AmountPerDelta = 1000f;
    float m_Factor;

    float amountPerDelta
    {
        get
        {
            if (duration == 0f) return 1000f;
            if (m_Duration != duration)
            {
                m_Duration = duration;
                m_AmountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(m_AmountPerDelta);
            }
            return m_AmountPerDelta;
        }
    }

    void Update()
    {
        // This stub always uses unscaled time, while NGUI picks scaled or unscaled time by its
        // ignoreTimeScale flag.
        float delta = RealTime.deltaTime;
        float time = RealTime.time;
        if (!m_Started)
        {
            m_Started = true;
            m_StartTime = time + delay;
        }
        if (time < m_StartTime) return;

        m_Factor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (m_Factor > 1f) m_Factor -= Mathf.Floor(m_Factor);
        }
        else if (style == Style.PingPong)
        {
            if (m_Factor > 1f)
            {
                m_Factor = 1f - (m_Factor - Mathf.Floor(m_Factor));
                m_AmountPerDelta = -m_AmountPerDelta;
            }
            else if (m_Factor < 0f)
            {
                m_Factor = -m_Factor;
                m_Factor -= Mathf.Floor(m_Factor);
                m_AmountPerDelta = -m_AmountPerDelta;
            }
        }

        if (style == Style.Once && (duration == 0f || m_Factor > 1f || m_Factor < 0f))
        {
            m_Factor = Mathf.Clamp01(m_Factor);
            Sample(m_Factor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                // Delegates added while the list runs wait for the next finish.
                List<EventDelegate> temp = onFinished;
                onFinished = new List<EventDelegate>();
                EventDelegate.Execute(temp);
                foreach (EventDelegate ed in temp) EventDelegate.Add(onFinished, ed);
                current = before;
            }
        }
        else Sample(m_Factor, false);
    }

    /// <summary>A tween enabled again waits its delay again.</summary>
    void OnDisable()
    {
        m_Started = false;
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        // NGUI first applies the easing chosen by its method field, such as EaseIn or BounceOut;
        // this stub has only the curve.
        if (animationCurve != null) val = animationCurve.Evaluate(val);
        OnUpdate(val, isFinished);
    }

    public void Play(bool forward)
    {
        m_AmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) m_AmountPerDelta = -m_AmountPerDelta;
        // NGUI's Play also calls Update at once, so the first sample lands in the same frame; here
        // it waits for the next Update.
        enabled = true;
    }

    public void ResetToBeginning()
    {
        m_Started = false;
        m_Factor = amountPerDelta < 0f ? 1f : 0f;
        Sample(m_Factor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Gets or adds the T on the object and starts it afresh, once, linear, over duration.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.m_Started = false;
        comp.duration = duration;
        comp.m_Factor = 0f;
        comp.m_AmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.animationCurve = null;
        comp.enabled = true;
        return comp;
    }
}

// Stands in for NGUI's UIProgressBar: a 0..1 value that runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange delegates are running.</summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    float m_Value = 1f;

    public float value
    {
        get { return m_Value; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (m_Value == val) return;
            m_Value = val;
            if (current == null && enabled && gameObject.activeInHierarchy)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }
}

// Stands in for NGUI's UIToggle: a checkbox flipped by clicks; toggles sharing a nonzero group act as radio buttons.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static List<UIToggle> list = new List<UIToggle>();

    /// <summary>The toggle whose onChange delegates are running.</summary>
    public static UIToggle current;

    public int group = 0;
    public bool startsActive = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool m_IsActive;
    bool m_Started;

    public bool value
    {
        get { return m_Started ? m_IsActive : startsActive; }
        set
        {
            if (!m_Started) startsActive = value;
            else if (group == 0 || value) Set(value);
        }
    }

    void Awake()
    {
        m_IsActive = startsActive;
        m_Started = true;
    }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }

    /// <summary>Sent by the host's click.</summary>
    void OnClick()
    {
        if (enabled) value = !value;
    }

    void Set(bool state)
    {
        if (m_IsActive == state) return;
        if (group != 0 && state)
        {
            foreach (UIToggle tog in list.ToArray())
                if (tog != this && tog.group == group) tog.Set(false);
        }
        m_IsActive = state;
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

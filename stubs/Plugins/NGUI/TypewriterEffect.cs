// Stands in for NGUI's TypewriterEffect: reveals its UILabel's text a few characters at a time over unscaled time.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    UILabel m_Label;
    string m_FullText = "";
    int m_Offset;
    float m_NextChar;
    bool m_Reset = true;
    bool m_Active;

    /// <summary>True while characters are still being revealed.</summary>
    public bool isActive { get { return m_Active; } }

    void OnEnable()
    {
        m_Reset = true;
        m_Active = true;
    }

    /// <summary>Starts revealing the label's current text again from its first character.</summary>
    public void ResetToBeginning()
    {
        m_Reset = true;
        m_Active = true;
    }

    void Update()
    {
        if (!m_Active) return;
        if (m_Reset)
        {
            // The text is taken when typing starts; later changes wait for the next reset.
            m_Reset = false;
            m_Offset = 0;
            m_NextChar = 0f;
            m_Label = GetComponent<UILabel>();
            m_FullText = m_Label.text;
        }
        while (m_Offset < m_FullText.Length && m_NextChar <= RealTime.time)
        {
            ++m_Offset;
            float delay = 1f / Mathf.Max(1, charsPerSecond);
            m_NextChar = (m_NextChar == 0f ? RealTime.time : m_NextChar) + delay;
        }
        m_Label.text = m_FullText.Substring(0, m_Offset);
        if (m_Offset >= m_FullText.Length) m_Active = false;
    }
}

/*
 * Counts frames over windows of real time and stores the frame rate in CurFPS each time a window
 * reaches m_UpdateInterval seconds.
 */
using UnityEngine;

/// <summary>
/// Measures the frame rate, every m_UpdateInterval seconds of real time.
/// </summary>
public class FPS : MonoBehaviour
{
    public float m_UpdateInterval = 0.5f;
    public float CurFPS = 0f;

    private float m_LastTime = 0f;
    private int m_Frames = 0;

    void Start()
    {
        m_LastTime = Time.realtimeSinceStartup;
        m_Frames = 0;
    }

    void Update()
    {
        m_Frames++;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow - m_LastTime >= m_UpdateInterval)
        {
            // For example, 30 frames in 0.5 seconds gives 60; realtimeSinceStartup ignores
            // timeScale, so pausing does not skew it.
            CurFPS = m_Frames / (timeNow - m_LastTime);
            m_Frames = 0;
            m_LastTime = timeNow;
        }
    }
}

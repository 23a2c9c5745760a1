// Stand-in of Unity's AnimationCurve, as far as the ease-in-out curve goes.
namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
        float m_T0, m_V0, m_T1 = 1f, m_V1 = 1f;

        // From (timeStart, valueStart) to (timeEnd, valueEnd) with flat ends; clamped outside.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { m_T0 = timeStart, m_V0 = valueStart, m_T1 = timeEnd, m_V1 = valueEnd };
        }

        public float Evaluate(float time)
        {
            float s = m_T1 == m_T0 ? 1f : Mathf.Clamp01((time - m_T0) / (m_T1 - m_T0));
            return m_V0 + (m_V1 - m_V0) * s * s * (3f - 2f * s);
        }
    }
}

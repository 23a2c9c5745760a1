using UnityEngine;

/// <summary>
/// Sits on an animated object and passes its shoot animation's events on to subscribers. The
/// animation clip calls OnShootAnimEnter and OnShootAnimExit; with no clip playing, a positive
/// ShootCycleTime plays the shoot phase on a timer instead: from ShootStartTime to
/// ShootEndTime (seconds) of every cycle.
/// </summary>
public class AnimEventDispatcher : MonoBehaviour
{
    public delegate void AnimEventHandler();

    public event AnimEventHandler ShootAnimEnter;
    public event AnimEventHandler ShootAnimExit;

    public float ShootCycleTime = 0f;
    public float ShootStartTime = 0f;
    public float ShootEndTime = 0f;

    private float m_CycleTime = 0f;
    private bool m_IsShooting = false;

    public void OnShootAnimEnter()
    {
        if (ShootAnimEnter != null)
        {
            ShootAnimEnter();
        }
    }

    public void OnShootAnimExit()
    {
        if (ShootAnimExit != null)
        {
            ShootAnimExit();
        }
    }

    void Update()
    {
        if (ShootCycleTime <= 0f) return;
        m_CycleTime = (m_CycleTime + Time.deltaTime) % ShootCycleTime;
        bool isShooting = m_CycleTime >= ShootStartTime && m_CycleTime < ShootEndTime;
        if (isShooting == m_IsShooting) return;
        m_IsShooting = isShooting;
        if (isShooting)
        {
            OnShootAnimEnter();
        }
        else
        {
            OnShootAnimExit();
        }
    }
}

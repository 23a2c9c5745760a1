/*
 * Runs a timed shake with iTween on either the UI camera or the view camera, and keeps track of
 * which effect is active. A start call records the duration and a real-time start stamp. Main
 * calls Update on each frame of the Gaming state; Update then calls UpdateShakeTime, which ends
 * the shake once the duration has passed by disabling the view camera. realtimeSinceStartup is
 * used, so the timing ignores Time.timeScale. The class does not derive from MonoBehaviour, so
 * Unity does not invoke Start or OnDisable on it.
 */
using UnityEngine;

/// <summary>
/// 摄像机特效管理器
/// </summary>
public class CameraEffectManager
{
    static CameraEffectManager instance;
    CameraEffectType m_CurType;
    float m_ShakeTime;
    float m_StartTime;
    float m_CurTime;

    CameraEffectManager() { }

    public static CameraEffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CameraEffectManager();
            }
            return instance;
        }
    }

    #region 对外方法

    #region UICamera上添加摇晃效果

    public void StartUICameraShakeEffect(float offsetX = 30, float offsetY = 30, float sTime = 0.5f)
    {
        // A shake started while another shake runs does not stop the first; it only resets the
        // duration and start time.
        if (m_CurType != CameraEffectType.ShakeEffect)
        {
            StopEffect();
        }

        // The UI shake shares the same timer, so when it expires StopShakeEffect disables the view
        // camera, not the UI camera.
        m_ShakeTime = sTime;
        m_StartTime = Time.realtimeSinceStartup;
        m_CurType = CameraEffectType.ShakeEffect;
        iTween.ShakePosition(Global.UICamera.gameObject, iTween.Hash("x", offsetX, "y", offsetY, "time", sTime));

    }

    #endregion


    #region MainCamera上添加摇晃效果

    /// <summary>
    /// 开始摄像机震动
    /// </summary>
    public void StartShakeEffect(float offsetX = 30, float offsetY = 30, float sTime = 0.5f)
    {
        if (m_CurType != CameraEffectType.ShakeEffect)
        {
            StopEffect();
        }

        m_ShakeTime = sTime;
        // The view camera is enabled only while a shake runs; StopShakeEffect turns it off again.
        Global.ViewCamera.enabled = true;
        m_StartTime = Time.realtimeSinceStartup;
        m_CurType = CameraEffectType.ShakeEffect;
        iTween.ShakePosition(Global.ViewCamera.gameObject, iTween.Hash("x", offsetX, "y", offsetY, "time", sTime));
    }

    /// <summary>
    /// 结束摄像机震动
    /// </summary>
    public void StopShakeEffect()
    {
        if (m_CurType != CameraEffectType.ShakeEffect)
        {
            return;
        }
        Global.ViewCamera.enabled = false;
        m_CurType = CameraEffectType.NoEffect;
    }


    public void UpdateShakeTime()
    {
        m_CurTime = Time.realtimeSinceStartup;
        // Example: a start at 10.0 s with sTime 0.5 ends on the first update after 10.5 s of real
        // time.
        if (m_CurTime - m_StartTime > m_ShakeTime)
        {
            m_StartTime = Time.realtimeSinceStartup;
            StopShakeEffect();
        }
    }
    #endregion

    void Start()
    {

    }

    void OnDisable()
    {
        StopEffect();
    }

    /// <summary>
    /// 停止特效
    /// </summary>
    void StopEffect()
    {
        // Only a shake has teardown; any other type needs nothing to stop.
        switch (m_CurType)
        {
            case CameraEffectType.ShakeEffect:
            {
                StopShakeEffect();
                break;
            }
            default:
                break;
        }
    }

    public void Update()
    {
        switch (m_CurType)
        {
            case CameraEffectType.ShakeEffect:
            {
                UpdateShakeTime();
                break;
            }
            default:
                break;
        }
    }
    #endregion
}

/*
 * Counts down a number of seconds and shows it as HH:MM:SS on a label. UpdateStartTime sets the
 * label and the starting value and starts the count. Update then ticks once each time more than a
 * second of real time passes, and the count stops after it passes zero.
 */
using UnityEngine;

public class TimeController:MonoBehaviour
{
    private static TimeController m_Instance;

    private int m_TotalTimeSceonds;


    UILabel m_TargetLabel;
    private float m_StartTime;
    private float m_CurTime;
    /// <summary>
    /// Starts true, so nothing ticks until UpdateStartTime is called.
    /// </summary>
    private bool m_IsCountOver = true;
    private TimeController()
    {
    }
    public static TimeController Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(TimeController)) as TimeController;
            }
            return m_Instance;
        }
    }

    void Start()
    {
        TotalTimeSceonds = Global.DataMgr.UserData.LimitGiftGetCounts;
    }
    #region 倒计时
    public int TotalTimeSceonds
    {
        get { return m_TotalTimeSceonds; }

        set
        {
            if (value < 0)
            {
                m_IsCountOver = true;
                m_TotalTimeSceonds = 0;
            }
            else
            {
                m_TotalTimeSceonds = value;
            }
        }
    }

    public void UpdateStartTime(UILabel targetLabel, int tempLastSceonds = -1)
    {
        // Passing -1 keeps the current total, which Start loads from LimitGiftGetCounts.
        TotalTimeSceonds = tempLastSceonds == -1 ? TotalTimeSceonds : tempLastSceonds;

        m_TargetLabel = targetLabel;
        UpdateLabel(targetLabel, TotalTimeSceonds);
        m_StartTime = Time.realtimeSinceStartup;
        m_IsCountOver = false;
    }

    /// <summary>
    /// 更新倒计时的文字信息
    /// </summary>
    private void UpdateLabel(UILabel label, int curTimeCount)
    {
        if (label == null || !label.enabled)
        {
            return;
        }
        if (curTimeCount <= 0)
        {
            label.parent.gameObject.SetActive(false);
        }
        else
        {
            label.parent.gameObject.SetActive(true);
        }
        string str = null;
 
        // 3725 seconds shows as 01:02:05; a count of zero or less also hides the label's parent.
        str += (curTimeCount / 3600).ToString("D2") + ":";
        str += (curTimeCount / 60 % 60).ToString("D2") + ":";
        str += (curTimeCount % 60).ToString("D2");
        label.text = str;
    }
    #endregion

    /// <summary>
    /// 每帧修改倒计时的时间
    /// </summary>
    void Update()
    {
        if (!m_IsCountOver)
        {
            m_CurTime = Time.realtimeSinceStartup;
            if (m_CurTime - m_StartTime >1)
            {
                m_StartTime = Time.realtimeSinceStartup;
                // The label gets the value from before the decrement, so 0 is shown once. The
                // total then drops to -1, which the setter clamps to 0 while stopping the count.
                UpdateLabel(m_TargetLabel, TotalTimeSceonds--);
            }
        }
    }
}

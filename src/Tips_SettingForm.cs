/*
 * Shows and edits the player's settings: background music on or off, plot prompts on or off,
 * volume, and a version label. Awake locates the widgets by child name under "settingData". Each
 * click handler changes curSettingData and then redraws through UpdateDataShow. OnDisable passes
 * curSettingData to SetPlayerPrefs, so edits are persisted when the panel is hidden rather than on
 * each click. Closing plays a slide-out first and removes the panel only when the slide-out
 * finishes.
 */
using System;
using UnityEngine;

public class Tips_SettingForm : MonoBehaviour {

    private Transform m_Tran;
    private Transform m_bgTrans;
    private RSettingData curSettingData;
    //提示关卡回合对话
    private UILabel Label_Plot;
    //BGM开关信息
    private UILabel Label_BGM;
    //当前版本
    private UILabel Label_Version;
    //音乐开关按钮
    private UIToggle Toggle_BGM;
    //当前音量大小
    private UISlider Slider_Volume;

    void Awake() 
    {
        // The setting record is taken once here. All later toggles and slider moves write into
        // this field.
        curSettingData = Global.DataMgr.SettingData;
        m_Tran = transform;
        m_bgTrans = m_Tran.FindChild("bg");

        Transform settingData = m_Tran.FindChild("settingData");
        if (settingData != null)
        {
            Transform trans_checkBox_BGM = settingData.FindChild("checkbox_BGM");
            if (trans_checkBox_BGM != null)
            {
                Toggle_BGM = trans_checkBox_BGM.GetComponent<UIToggle>();
            }
            // The BGM label is looked up under the toggle's own transform, not under settingData.
            trans_checkBox_BGM = Toggle_BGM.transform.FindChild("Label_BGM");
            if (trans_checkBox_BGM != null)
            {
                Label_BGM = trans_checkBox_BGM.GetComponent<UILabel>();
            }

            Transform slider_Volume = settingData.FindChild("slider_volume");
            if(slider_Volume != null)
            {
                Slider_Volume = slider_Volume.GetComponent<UISlider>();
            }

            Transform transTemp = settingData.FindChild("Label_Plot");
            if (transTemp != null)
            {
                Label_Plot = transTemp.GetComponent<UILabel>();
            }

            transTemp = settingData.FindChild("Label_Version");
            if (transTemp != null)
            {
                Label_Version = transTemp.GetComponent<UILabel>();
            }
        }
    }

    void Start() 
    {
        // Start runs once per component, so a later enable shows whatever the last UpdateDataShow
        // call wrote.
        UpdateDataShow();
    }

    void OnEnable() 
    {
        Global.GUIMgr.UIAddUDInEffect(gameObject, -800f, 0.3f, 0.1f, true, null);
        if (m_bgTrans != null)
        {
            m_bgTrans.gameObject.SetActive(true);
        }
    }

    void OnDisable() 
    {
        m_Tran.localPosition = new Vector3(m_Tran.localPosition.x, 800f, 0f);

        // Persisting here covers every way the panel gets hidden, including the close path through
        // ClosePanelView.
        Global.DataMgr.SetPlayerPrefs(curSettingData);
    }

    private void UpdateDataShow()
    {
        // The whole BGM block is gated on the label alone, and the toggle is assumed to exist
        // whenever the label does. A flag of exactly 1 counts as on. Any other value, such as 0 or
        // 2, shows as off.
        if(Label_BGM != null)
        {
            if(curSettingData.IsOpenBGM == 1)
            {
                Toggle_BGM.value = true;
                Label_BGM.text = "已开启";
            }
            else
            {
                Toggle_BGM.value = false;
                Label_BGM.text = "已关闭";
            }
        }

        if(Label_Plot != null)
        {
            if(curSettingData.IsPlotClose == 1)
            {
                Label_Plot.text = "关";
            }
            else
            {
                Label_Plot.text = "开";
            }
        }

        if (Label_Version != null)
        {
            Label_Version.text = curSettingData.Version;
        }

        if (Slider_Volume != null)
        {
            Slider_Volume.value = curSettingData.Volume;
        }
    }

    public void OnPlotCloseClick()
    {
        // Flips between 0 and 1. A stored 0 becomes 1, and any other value becomes 0.
        curSettingData.IsPlotClose = (curSettingData.IsPlotClose == 0 ? 1 : 0);
        UpdateDataShow();
    }

    public void OnCloseClick()
    {
        if (m_bgTrans != null)
        {
            m_bgTrans.gameObject.SetActive(false);
        }
        // The background is hidden before the slide-out. ClosePanelView runs only from
        // OnCloseFinished, after the effect ends.
        Global.GUIMgr.UIAddUDOutEffect(gameObject, 800f, 0.3f, 0.1f, new EventDelegate(OnCloseFinished));
    }

    public void OnCloseFinished()
    {
        Global.GUIMgr.ClosePanelView("Tips_SettingForm");
    }

    public void OnBGMSwitchClick()
    {
        curSettingData.IsOpenBGM = curSettingData.IsOpenBGM == 0 ? 1 : 0;
        UpdateDataShow();
    }

    public void OnVolumeChange()
    {
        // UIProgressBar.current is set only while a progress-bar change event is being dispatched.
        // When it is null, the call does nothing, and the volume is not changed.
        if (UIProgressBar.current != null)
        {
            float value = UIProgressBar.current.value;
            curSettingData.Volume = value;
        }
    }
}

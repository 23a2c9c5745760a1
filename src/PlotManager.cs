/*
 * Runs story dialogues. OpenPlotDialog checks the settings and game mode, locks the character
 * manager and loads the current scene's plot group, then opens the dialog panel. Setting
 * IsCurPlotOver to true closes the panel, unlocks the character manager and invokes OnPlotOver.
 * The lookup methods return entries, speaker portraits and speaker names for the loaded list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlotManager 
{
    public delegate void PlotEvent();
    public PlotEvent OnPlotOver;
    private static PlotManager m_Instance;
    protected List<RPlotData> plotList;


    //当前剧情全部完结
    private bool _IsCurPlotOver;

    private PlotManager()
    { }
    public static PlotManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new PlotManager();
            }
            return m_Instance;
        }
    }



    public bool IsCurPlotOver
    {
        get{return _IsCurPlotOver;}
        set
        {
            _IsCurPlotOver = value;
            if (value)
            {
                Global.GUIMgr.ClosePanelView("Tips_PlotDialogForm");
                Global.CharacterMgr.IsPlotLock = false;
                //处理剧情结束后的情况
                if ( OnPlotOver != null)
                {
                    OnPlotOver();
                }
            }
        }
    }
    public void Init()
    {
    }

    private bool IsCanOpenPlotDialog()
    {
        // Plots open only when they are not turned off in settings, the game is in normal mode,
        // and the current scene level is not in its Load state.
        if ((Global.DataMgr.SettingData.IsPlotClose == 0) &&
            (Global.CharacterMgr.IsNormalMode )&&
            (Global.DataMgr.UserData.CurSceneLevel._State != RSceneLevelData.STATE.Load))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 打开剧情组
    /// </summary>
    public void OpenPlotDialog(ushort groupID =1)
    {
        if ( IsCanOpenPlotDialog())
        {
            Global.CharacterMgr.IsPlotLock = true;
            GetCurPlotList(groupID);
            Global.GUIMgr.OpenPanelView("Tips_PlotDialogForm", string.Empty);
        }

    }

    /// <summary>
    /// 组合关卡结果
    /// </summary>
    public void GetCurPlotList(ushort groupID =1)
    {
        // Resets the field directly, skipping the setter's panel-closing and callback side
        // effects.
        _IsCurPlotOver = false;
        plotList = Global.DataMgr.GetPlotGroupBySceneId( (ushort)Global.DataMgr.UserData.CurSceneLevelID,groupID);
    }

    /// <summary>
    /// Linear search by speak order; it needs GetCurPlotList to have loaded the list and returns
    /// null when no entry matches.
    /// </summary>
    public RPlotData GetPlotByOrder(int order)
    {
        for (int i = 0; i < plotList.Count; i++)
        {
            if (order == plotList[i]._SpeakOrder)
            {
                return plotList[i];
            }
        }
        return null;
    }
    public string GetPlotHeadPicByID(int speakerID)
    {
        int picID = 0;
        // Speaker IDs 101 to 103 stand for the hero slots in use, so 102 gives the portrait of
        // _InUseHeroIDList[1]; any other ID is used as its own picture number.
        if (speakerID > 100 && speakerID < 104)
        {
            int pos = speakerID % 100;
            picID = Global.DataMgr.UserData._InUseHeroIDList[pos - 1];
        }
        else
        {
            picID = speakerID;
        }
        return string.Format("ui_plot_head{0}", picID);
    }
    public string GetPlotSpeakerNameByID(int speakerID)
    {
        int index = 0;
        // ID 100 maps to name index 0, unlike the portrait lookup, which uses 100 as it is.
        if (speakerID == 100)
        {
            index = 0;
        }
        else if (speakerID > 100 && speakerID < 104)
        {
            int pos = speakerID % 100;
           index = Global.DataMgr.UserData._InUseHeroIDList[pos - 1];
        }
        else
        {
            index = speakerID;
        }
        return ConstString.PlotSpeakerNameList[index];
    }

}

/*
 * Holds two sliding popups and a small data record. The confirm dialog is set up by a Show method
 * that lays out one or two buttons, sizes the text area by message length and stores callbacks; a
 * click plays the exit effect, then runs the callback and closes the panel by name. The
 * daily-reward panel caches per-day widgets, fills icons and counts from reward table type 1, and
 * marks claimed, current and later days. On collect it sends the 1-based day and applies the
 * server's reply to user data.
 */
using UnityEngine;
using System.Collections;

//通用确认提示界面
public class Tips_ComfirmForm : MonoBehaviour
{
    private Transform m_Tran;
	public UILabel Label_Title;
	public UILabel Label_Center;
	public UILabel BtnLabel_Comfirm;
    public UILabel BtnLabel_Cancel;
    public UISprite Sprites_ItemPic;
    public UISprite Sprite_BGBottom;
    public UISprite Sprite_BGCenter;
    public GameObject Btn_Confirm;
    public GameObject Btn_Cancel;
    public GameObject go_bg;

    /// <summary>
    /// Set by the Show methods and run only after the exit effect completes. ShowOkDialog replaces
    /// the confirm callback but leaves any earlier cancel callback in place, with the cancel button
    /// hidden.
    /// </summary>
    FunctionCallback ComfirmCallback;
    FunctionCallback CancelCallback;
    public delegate void FunctionCallback();

    void Awake()
    {
        m_Tran = transform;

    }
    void Start()
    {

    }
    void OnEnable()
    {
        // Each showing replays the vertical entry effect, and OnDisable puts y back to 800 so the
        // next showing starts from the same position.
        Global.GUIMgr.UIAddUDInEffect(gameObject, -800, 0.3f, 0.1f, true);
        go_bg.SetActive(true);
    }
    void OnDisable()
    {
        m_Tran.localPosition = new Vector3(m_Tran.localPosition.x, 800, 0);
    }
    /// <summary>
    /// 弹出OK确认框
    /// </summary>
    /// <param name="ShowInfo">提示内容</param>
    /// <param name="isShowItem">是否显示物品图片</param>
    public bool ShowOkDialog(string ShowInfo,string TitleInfo = "",
                        bool isShowItem = false, string OKInfo = "确认", FunctionCallback Comfirmcb = null)
    {
        // Single-button layout: confirm is centred at x 0 and cancel is hidden. Only x is fixed
        // here, because UpdateCenterLabel sets the y of both buttons.
        Btn_Confirm.transform.localPosition = new Vector3(0, Btn_Confirm.transform.localPosition.y, 0);
        Btn_Confirm.gameObject.SetActive(true);
        Btn_Cancel.transform.localPosition = new Vector3(0, Btn_Cancel.transform.localPosition.y, 0);
        Btn_Cancel.gameObject.SetActive(false);

        Label_Title.text = TitleInfo;
        BtnLabel_Comfirm.text = OKInfo;
        Sprites_ItemPic.gameObject.SetActive(isShowItem);
        UpdateCenterLabel(ShowInfo,isShowItem);
        ComfirmCallback = Comfirmcb;
        return true;
    }

    /// <summary>
    /// 弹出OK和Cancel确认框
    /// </summary>
    /// <param name="ShowInfo">提示内容</param>
    /// <param name="isShowItem">是否显示物品图片</param>
    /// <returns></returns>
    public bool ShowOkAndCancelDialog(string ShowInfo, string TitleInfo = ""
                                     , bool isShowItem = false, string OKInfo = "确认", string CancelInfo = "取消"
                                     ,FunctionCallback Comfirmcb = null, FunctionCallback Cancelcb = null)
    {
        Btn_Confirm.transform.localPosition = new Vector3(-80, Btn_Confirm.transform.localPosition.y, 0);
        Btn_Confirm.gameObject.SetActive(true);
        Btn_Cancel.transform.localPosition = new Vector3(80, Btn_Cancel.transform.localPosition.y, 0);
        Btn_Cancel.gameObject.SetActive(true);

        Label_Title.text = TitleInfo;
        BtnLabel_Comfirm.text = OKInfo;
        BtnLabel_Cancel.text = CancelInfo;
        Sprites_ItemPic.gameObject.SetActive(isShowItem);
        UpdateCenterLabel(ShowInfo,isShowItem);
        ComfirmCallback = Comfirmcb;
        CancelCallback = Cancelcb;
        return true;
    }


    void UpdateCenterLabel(string ShowInfo, bool isShowItem)
    {
        // Estimates the line count at ten characters per line, rounded up: 23 characters give
        // ceil(2.3) = 3 lines and a label height of 75. With an item picture, two blank lines are
        // prepended and the height becomes 25 * 5 = 125, but the growth check below still uses the
        // unpadded 3.
        int showInfoLine = Mathf.CeilToInt(ShowInfo.Length * 0.1f);
        if (isShowItem)
        {
            ShowInfo = "\n\n" + ShowInfo;
            Label_Center.height = 25 * (showInfoLine + 2);
        }
        else
        {
            Label_Center.height = 25 * showInfoLine;
        }
        Label_Center.text = ShowInfo;
        // Up to four lines fit the base layout. Each extra line adds 25 to both backgrounds,
        // lowers the buttons by 15 and raises the title by 15: six lines give heights 310 and 250,
        // buttons at y -95 and the title at y 125.
        if (showInfoLine > 4)
        {
            Sprite_BGBottom.height = 260 + 25 * (showInfoLine - 4);
            Sprite_BGCenter.height = 200 + 25 * (showInfoLine - 4);
            Btn_Confirm.transform.localPosition = new Vector3(Btn_Confirm.transform.localPosition.x, -65 - 15 * (showInfoLine - 4), 0);
            Btn_Cancel.transform.localPosition = new Vector3(Btn_Cancel.transform.localPosition.x, -65 - 15 * (showInfoLine - 4), 0);
            Label_Title.transform.localPosition = new Vector3(Label_Title.transform.localPosition.x, 95 + 15 * (showInfoLine - 4), 0);
        }
        else
        {
            Sprite_BGBottom.height = 260;
            Sprite_BGCenter.height = 200;
            Btn_Confirm.transform.localPosition = new Vector3(Btn_Confirm.transform.localPosition.x, -65, 0);
            Btn_Cancel.transform.localPosition = new Vector3(Btn_Cancel.transform.localPosition.x, -65, 0);
            Label_Title.transform.localPosition = new Vector3(Label_Title.transform.localPosition.x, 95, 0);
        }
    }

    /** 
    * @brief 确认按钮的点击响应
    */
    public void OnComfirmClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
        // The backdrop is hidden at once, but the callback waits until the exit effect finishes.
        go_bg.SetActive(false);
        Global.GUIMgr.UIAddUDOutEffect(gameObject, 800f, 0.3f, 0.1f, new EventDelegate(OnComfirmFinished));
    }
    /** 
    * @brief 取消按钮的点击响应
    */
    public void OnCancelClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
        go_bg.SetActive(false);
        Global.GUIMgr.UIAddUDOutEffect(gameObject, 800f, 0.3f, 0.1f, new EventDelegate(OnCancelFinished));
    }

    public void OnComfirmFinished()
    {
        if (ComfirmCallback != null)
        {
            ComfirmCallback();
        }
        Global.GUIMgr.ClosePanelView("Tips_ComfirmForm");
    }
    public void OnCancelFinished()
    {
        // Only the cancel path resumes a paused game, and it does so before the cancel callback
        // runs.
        if (Global.CurState == GameState.GamePause)
        {
            Global.CurState = GameState.Gaming;
        }
        if(CancelCallback != null)
        {
            CancelCallback();
        }
        Global.GUIMgr.ClosePanelView("Tips_ComfirmForm");
    }
}

//每日登陆奖励界面
public class Tips_DailyRewardForm : MonoBehaviour
{
    private Transform m_Tran;
    private Transform m_bgTrans;
    public Transform effectTrans;
    //北奖励物品
    ArrayList m_ItemList;
    //表示是当前登陆的哪一天
    private int m_CurDayIndex;
    /// <summary>
    /// Per-day state: 2 for claimed, 1 for today and 0 for later days. UpdateRewardIndex rewrites
    /// all seven entries and indexes the day widgets with the same counter, so the panel needs at
    /// least seven day children.
    /// </summary>
    private int[] m_RewardTags = { 2, 1, 0, 0, 0, 0, 0 };
    
    private Transform[] go_List;
    private GameObject[] go_PicCover;
    private UILabel[] Labels_count;
    private UISprite[] Sprites_ItemPic;
    private UISprite[] Sprites_ItemBg;
    private UISprite[] Sprites_PicDay;
    private UISprite[] Sprites_PicDayBg;

    void Awake()
    {
        m_Tran = transform;
        m_bgTrans = m_Tran.FindChild("bg");
        Transform child = null;
        child = m_Tran.FindChild("go_List");
        if (child != null)
        {
            // Every array is sized by go_List's child count and filled by looking up children
            // named day1, day2, ...; a missing name leaves that slot and its widgets null.
            go_List = new Transform[child.childCount];
            go_PicCover = new GameObject[child.childCount];
            Labels_count = new UILabel[child.childCount];
            Sprites_ItemPic = new UISprite[child.childCount];
            Sprites_ItemBg = new UISprite[child.childCount];
            Sprites_PicDay = new UISprite[child.childCount];
            Sprites_PicDayBg = new UISprite[child.childCount];
            for (int i = 0; i < child.childCount; i++)
            {
                go_List[i] = child.FindChild("day" + (i + 1));
                if (go_List[i] != null)
                {
                    go_PicCover[i] = go_List[i].FindChild("pic_cover").gameObject;
                    Labels_count[i] = go_List[i].FindChild("Label_count").GetComponent<UILabel>();
                    Sprites_ItemPic[i] = go_List[i].FindChild("item_pic").GetComponent<UISprite>();
                    Sprites_ItemBg[i] = go_List[i].FindChild("item_bg").GetComponent<UISprite>();
                    Sprites_PicDay[i] = go_List[i].FindChild("pic_day").GetComponent<UISprite>();
                    Sprites_PicDayBg[i] = go_List[i].FindChild("pic_day_bg").GetComponent<UISprite>();
                }
            }
        }
    }
    void Start()
    {
        // Start runs once, so the reward table is loaded and the icons drawn only on the first
        // showing; later showings reuse them.
        m_ItemList = Global.DataMgr.GetRewardDataByType(1);
        UpdateDataShow();
    }

    void OnEnable()
    {
        Global.GUIMgr.UIAddUDInEffect(gameObject, -800, 0.3f, 0.1f, true);
        if (m_bgTrans != null)
        {
            m_bgTrans.gameObject.SetActive(true);
        }
    }
    void OnDisable()
    {
        m_Tran.localPosition = new Vector3(m_Tran.localPosition.x, 800, 0);
    }

    public void UpdateRewardIndex(int index)
    {
        // index is the 0-based day. With index 2, days 0 and 1 get the claimed cover, a red day
        // background and the claimed sprite. Day 2 gets the effect object 10 units above its slot
        // on the UI_BLUE background, and days 3 to 6 are green.
        m_CurDayIndex = index;
        for (int i = 0; i < m_RewardTags.Length; i++)
        {
            if (i < m_CurDayIndex)
            {
                m_RewardTags[i] = 2;
            }
            else if (i > m_CurDayIndex)
            {
                m_RewardTags[i] = 0;
            }
            else
            {
                m_RewardTags[i] = 1;
            }

            if (m_RewardTags[i] >= 2)
            {
                go_PicCover[i].SetActive(true);
                Sprites_PicDayBg[i].color = Color.red;
                Sprites_PicDay[i].spriteName = "ui_dailyGet";
            }
            else if (m_RewardTags[i] == 1)
            {
                go_PicCover[i].SetActive(false);
                effectTrans.localPosition = new Vector3(go_List[i].localPosition.x, go_List[i].localPosition.y + 10.0f, go_List[i].localPosition.z);
                Sprites_PicDayBg[i].color = ConstPreference.UI_BLUE;
            }
            else
            {
                go_PicCover[i].SetActive(false);
                Sprites_PicDayBg[i].color = ConstPreference.UI_GREEN;
            }
        }
    }
    void UpdateDataShow()
    {
        RRewardData tempData;
        for (int i = 0; i < go_List.Length; i++)
        {
            // Days beyond the loaded rewards are skipped and their widgets are left unchanged.
            if (i < m_ItemList.Count)
            {
                tempData = m_ItemList[i] as RRewardData;
            }
            else
            {
                tempData = null;
            }

            int value = 1;
            if (tempData == null) continue;
            // A hero reward always shows a count of 1; any other reward shows the item, gold and
            // diamond amounts summed, for example 0 + 500 + 0 = 500.
            if (tempData._HeroID > 0)
            {
                value = 1;
            }
            else
            {
                value = tempData._ItemNum + tempData._GoldNum + tempData._DiamondNum;
            }

            // Icon choice goes item, gold, diamond, hero, and the first positive ID or amount
            // wins. Item icons use the four-digit zero-padded picture ID, so PicID 12 becomes
            // Item0012.
            if (tempData._ItemID > 0)
            {
                RItemData iData = Global.DataMgr.GetItemDataById(tempData._ItemID);
                if (iData != null)
                {
                    Sprites_ItemPic[i].atlas = Global.GUIMgr.ItemAtlas;
                    Sprites_ItemPic[i].spriteName = string.Format("Item{0:D4}", iData._PicID);
                    Sprites_ItemPic[i].MakePixelPerfect();
                }
            }
            else if (tempData._GoldNum > 0)
            {
                Sprites_ItemPic[i].atlas = Global.GUIMgr.ItemAtlas;
                Sprites_ItemPic[i].spriteName = "Item1003";
                Sprites_ItemPic[i].MakePixelPerfect();
            }
            else if (tempData._DiamondNum > 0)
            {
                Sprites_ItemPic[i].atlas = Global.GUIMgr.ItemAtlas;
                Sprites_ItemPic[i].spriteName = "Item2004";
                Sprites_ItemPic[i].MakePixelPerfect();
            }
            else if (tempData._HeroID > 0)
            {
                Sprites_ItemPic[i].atlas = Global.GUIMgr.ItemAtlas;
                Sprites_ItemPic[i].spriteName = "72";
            }

            Labels_count[i].text = value.ToString();

        }
    }
    public void OnGetRewardClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
        if (m_bgTrans != null)
        {
            m_bgTrans.gameObject.SetActive(false);
        }
        Global.GUIMgr.UIAddUDOutEffect(gameObject, 800f, 0.3f, 0.1f, new EventDelegate(OnCloseFinished));

        // The request goes out while the exit effect plays; the server takes a 1-based day, hence
        // m_CurDayIndex + 1.
        Global.NetworkMgr.Send_GetDailyReward(m_CurDayIndex+1, Recv_OnGetDailyReward);
    }

    void Recv_OnGetDailyReward(ActionResult result)
    {
        int status = int.Parse(result["resultStatus"]);
        // Only the general error code gets the network-error dialog; every non-zero status is
        // logged and the reply is otherwise ignored.
        if (status != 0)
        {
            if (status == ConstPreference.ActionData_ErrorCode)
            {
                Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
            }
            Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
            return;
        }

        //userId本不是表示玩家ID的，更改了的服务器数据显示
        m_CurDayIndex = int.Parse(result["userId"]);
        int reValue = int.Parse(result["index"]);
        if (reValue == -1)
        {
            //已领取
            Global.ShowOkDialog("今日登陆奖励已领取", "错误", true);
            return;
        }
        else
        {
            // Only a value of exactly 1 sets the today-claimed flag; any other value besides -1
            // clears it.
            Global.DataMgr.UserData.IsGetTodayReward = (reValue==1?true:false);
        }

        //获取的 奖励
        string nameStr = null;
        int numValue = 0;
        // The returned day is 1-based, so day 3 reads reward entry 2. Rewards are granted in the
        // order gold, diamond, item, hero, which differs from the icon order in UpdateDataShow; if
        // none applies, the dialog shows an empty name and 0.
        RRewardData rData = m_ItemList[m_CurDayIndex - 1] as RRewardData;
        if (rData._GoldNum > 0)
        {
            nameStr = "金币";
            numValue = rData._GoldNum;
            Global.DataMgr.UserData.Gold += numValue;
        }
        else if (rData._DiamondNum > 0)
        {
            nameStr = "钻石";
            numValue = rData._DiamondNum;
            Global.DataMgr.UserData.Diamond += numValue;
        }
        else if(rData._ItemID>0)
        {
            RItemData dData = Global.DataMgr.GetItemDataById(rData._ItemID);
            nameStr = dData._Name;
            numValue = rData._ItemNum;
            // An item reward adds its ID to the owned list once, whatever _ItemNum is; _ItemNum is
            // only used in the message.
            Global.DataMgr.UserData._OwnItemIDList.Add(dData._ID);
        }
        else if (rData._HeroID > 0)
        {
            nameStr = "英雄";
            numValue = 1;
            Global.DataMgr.UserData.AddOwnHero(rData._HeroID,0);
        }

        string desStr = string.Format("获得{0}+{1}", nameStr, numValue);
        Global.ShowOkDialog(desStr, "领取成功", true);
    }

    public void OnCloseFinished()
    {
        // Runs after the exit effect, independent of when the server reply arrives.
        Global.GUIMgr.ClosePanelView("Tips_DailyRewardForm");
    }
}

/// <summary>
/// Plain record of an id, a cost and a picture ID; id is a ushort, so it holds 0 to 65535.
/// </summary>
internal class FightRewardData
{
    public ushort id;
    public int cost;
    public int picID;
}

/*
 * Shows the daily surprise-gift offer with a remaining-times counter and pauses the game state
 * while it is open. A purchase is started only when the user data says the gift can still be
 * taken. Otherwise a notice dialog explains it is already claimed today. The state goes back to
 * Gaming only when the slide-out finishes and the panel is removed.
 */
using UnityEngine;

public class Tips_SurpriseForm : MonoBehaviour
{

    public UILabel     Label_Flag;
    public UILabel     Label_ItemTimes;
    public UILabel     Label_Details;
    public UISprite    Sprite_Center_Item;
    public UISprite    Sprite_title;

    private Transform m_Tran;

    #region init
    // Use this for initialization
    void Awake()
    {
        m_Tran = transform;
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        Global.GUIMgr.UIAddUDInEffect(gameObject, -800f, 0.3f, 0.1f, true, null);

        UpdateSurpriseFormShow();
    }

    void OnDisable()
    {
        m_Tran.localPosition = new Vector3(m_Tran.localPosition.x, 800f, 0);
    }
    #endregion

    private void UpdateSurpriseFormShow()
    {
        string str = null;
        int getSurpriseRewardTimes = Global.DataMgr.UserData.GetSurpriseRewardTimes;

        // The pause is set on every enable, and only OnCloseFinished sets the state back.
        Global.CurState = GameState.GamePause;

        Label_Details.gameObject.SetActive(true);
        Label_Flag.text = "超值感恩回馈!";
        // The count is shown over a fixed 3. For example, a count of 1 shows "1/3".
        str = getSurpriseRewardTimes.ToString() + "/3";
        Label_ItemTimes.text = str;
        Label_Details.text = "1分钱获得惊喜礼包!\n只需0.01元,每日获取一次!";
        Sprite_Center_Item.spriteName = "ui_gift1";
        Sprite_title.spriteName = "ui_title_surpriseReward";

        Sprite_Center_Item.MakePixelPerfect();
        Sprite_title.MakePixelPerfect();
    }
    public void OnBtnCloseClick()
    {
        // The slide-out starts only while the panel is active in the hierarchy. Otherwise nothing
        // happens, including the state change in OnCloseFinished.
        if (gameObject.activeInHierarchy)
        {
            Global.GUIMgr.UIAddUDOutEffect(gameObject, 800f, 0.3f, 0.1f, new EventDelegate(OnCloseFinished));
        }
    }

    public void OnBtnGetClick()
    {
        if (Global.DataMgr.UserData.IsCanShowGetSurpriseReward())
        {
            // The gift is ordered as purchase order 0.
            AndroidPurchaseManager.Instance.Purchase_Order(0);
        }
        else
        {
            Global.ShowOkDialog("今日惊喜礼包已领取,请明日再来", "提示信息", false, "确认", null);
        }
    }
    private void OnCloseFinished()
    {
        Global.CurState = GameState.Gaming;
        Global.GUIMgr.ClosePanelView("Tips_SurpriseForm");
    }
}

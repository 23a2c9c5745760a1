/*
 * Drives the main menu. OnEnable slides the menu parts in. OnUIInFinished then opens guides, sets
 * the gift timer text, shows the surprise gift button when allowed and enables challenge mode once
 * CurMaxSceneLevelID exceeds 14. Button clicks go through OnBtnClick, which dispatches on the
 * pressed button's name. Either start button sets IsNormalMode and slides the menu out, and the
 * end of that animation opens hero selection. btn_other toggles a small fan of help, team info and
 * share buttons.
 */
using UnityEngine;
using System.Collections;

using ProtoBuf;
using ProtoBuf.Meta;
public class MainForm : MonoBehaviour
{
    Transform m_Tran = null;

    UIButton btn_mail;
    UIButton btn_rank;
    UIButton btn_setting;

    public UILabel TimeLabel;
    public Transform go_others;
    public Transform go_name;
    public Transform go_Label;
    public UIButton btn_start_challange;
    public UIButton btn_start_normal;
    public UIButton btn_shop;
    public UIButton btn_other;
    public UIButton btn_share;
    public UIButton btn_teamInfo;
    public UIButton btn_help;
    public UIButton btn_SurpriseGift;
    /// <summary>
    /// True while the help, team info and share buttons are fanned out from btn_other.
    /// </summary>
    bool m_IsOpenOut;
    void Awake()
    {
        m_Tran = transform;
        Transform temp = null;
        // OnEnable, OnDisable and UIMoveOut expect all three of these buttons to be found.
        temp = m_Tran.FindChild("btn_mail");
        if (temp != null)
        {
            btn_mail = temp.GetComponent<UIButton>();
        }

        temp = m_Tran.FindChild("btn_rank");
        if (temp != null)
        {
            btn_rank = temp.GetComponent<UIButton>();
        }
        temp = m_Tran.FindChild("btn_setting");
        if (temp != null)
        {
            btn_setting = temp.GetComponent<UIButton>();
        }
    }

    void Start()
    {

    }

    public void UpdateGiftTimeShow(int temp = 0)
    {
        // Does nothing while the form is inactive or TimeLabel is unset. An argument of -1 goes
        // straight to TimeController; any other value, including the default 0, is replaced by
        // LimitGiftGetCounts.
        if (this.gameObject.activeInHierarchy)
        {
            if (TimeLabel != null)
            {
                if (temp == -1)
                {
                    TimeController.Instance.UpdateStartTime(TimeLabel, -1);
                }
                else
                {
                    TimeController.Instance.UpdateStartTime(TimeLabel, Global.DataMgr.UserData.LimitGiftGetCounts);
                }

            }
        }
    }

    void OnEnable()
    {
        // The slide-ins are staggered. Only go_name's tween carries a callback, OnUIInFinished,
        // which sets the guides and button states.
        Global.GUIMgr.UIAddLRInEffect(btn_start_normal.gameObject, 500f, 0.3f, 0.15f, true, null);
        Global.GUIMgr.UIAddLRInEffect(btn_start_challange.gameObject, 500f, 0.3f, 0.2f, true, null);
        Global.GUIMgr.UIAddLRInEffect(go_others.gameObject, 170f, 0.3f, 0.1f, true, null);
        Global.GUIMgr.UIAddLRInEffect(btn_shop.gameObject, -170f, 0.3f, 0.1f, false, null);

        Global.GUIMgr.UIAddUDInEffect(btn_setting.gameObject, -175f, 0.3f, 0.1f, true);
        Global.GUIMgr.UIAddUDInEffect(btn_mail.gameObject, -175f, 0.3f, 0.15f, true);
        Global.GUIMgr.UIAddUDInEffect(btn_rank.gameObject, -175f, 0.3f, 0.2f, true);
        Global.GUIMgr.UIAddUDInEffect(go_name.gameObject, -400f, 0.3f, 0.3f, true, new EventDelegate(OnUIInFinished));
    }
    void OnDisable()
    {
        // Returns the animated parts to fixed offsets before the next OnEnable. Start buttons go
        // to x -500, top buttons to y 600, shop to x 400, name to y 625 and the other group to x
        // -400.
        btn_start_normal.transform.localPosition = new Vector3(-500, btn_start_normal.transform.localPosition.y, 0);
        btn_start_challange.transform.localPosition = new Vector3(-500, btn_start_challange.transform.localPosition.y, 0);
        btn_setting.transform.localPosition = new Vector3(btn_setting.transform.localPosition.x, 600f, 0);
        btn_mail.transform.localPosition = new Vector3(btn_mail.transform.localPosition.x, 600f, 0);
        btn_rank.transform.localPosition = new Vector3(btn_rank.transform.localPosition.x, 600f, 0);
        btn_shop.transform.localPosition = new Vector3(400, btn_shop.transform.localPosition.y, 0);
        go_name.transform.localPosition = new Vector3(go_name.transform.localPosition.x, 625f, 0);
        go_others.localPosition = new Vector3(-400, go_others.localPosition.y, 0);
    }

    void Update()
    {

    }


    void OnUIInFinished()
    {

        Global.GuideMgr.OpenGuide(GuideState.OpenNormalMode, btn_start_normal.transform);
        // Challenge mode unlocks once the furthest open scene id is over 14. The same test
        // drives the guide and the button state below.
        if (Global.DataMgr.UserData.CurMaxSceneLevelID > 14)
        {
            Global.GuideMgr.OpenGuide(GuideState.OpenChallengeMode, btn_start_challange.transform);
        }

        // Passed -1, so TimeController receives -1 rather than the gift count.
        UpdateGiftTimeShow(-1);

        if (Global.DataMgr.UserData.IsCanShowGetSurpriseReward())
        {
            btn_SurpriseGift.gameObject.SetActive(true);
        }
        else
        {
            btn_SurpriseGift.gameObject.SetActive(false);
        }

        // Below the threshold the challenge button is disabled and go_Label is shown instead.
        if (Global.DataMgr.UserData.CurMaxSceneLevelID > 14)
        {
            btn_start_challange.isEnabled = true;
            go_Label.gameObject.SetActive(false);
        }
        else
        {
            btn_start_challange.isEnabled = false;
            go_Label.gameObject.SetActive(true);
        }
    }

    void WaitLoading()
    {
        // The coroutine runs on Main.Instance, so it keeps going even if this form is deactivated.
        // Deactivation would stop coroutines started here. It closes the loading tips after one
        // second.
        Main.Instance.StartCoroutine(WaitTime(1));
    }

    IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        Global.GUIMgr.ClosePanelView("Tips_LoadingForm");
    }




    #region 按钮事件
    public void OnBtnClick()
    {
        // Every button routes here and is told apart by its GameObject name, so renaming a button
        // in the scene detaches its branch. btn_share has an empty branch.
        string temp =UIButton.current.name;
        Debug.Log(temp + ":Click");

        if (temp == "btn_start_challange")
        {
            OnBtnStartChallangeClick();
        }
        else if (temp == "btn_start_normal")
        {
            OnBtnStartNormalClick();
        }
        else if (temp == "btn_rank")
        {
            Global.GUIMgr.OpenPanelView("Tips_RankForm", string.Empty);
        }
        else if (temp == "btn_setting")
        {
            Global.GUIMgr.OpenPanelView("Tips_SettingForm", string.Empty);
        }
        else if (temp == "btn_mail")
        {
            // Opens an external page in the system browser.
            Application.OpenURL("http://203.0.113.10:8080/activity");
        }
        else if (temp == "btn_shop")
        {
            Global.GUIMgr.OpenShop((int)ShopType.ShopStone);
        }
        else if (temp == "btn_other")
        {
            OnBtnOtherClick();
        }
        else if (temp == "btn_share")
        {

        }
        else if (temp == "btn_teamInfo")
        {
            // Shows an about dialog with a close button.
            Global.ShowOkDialog("全民爆三国\n开 发 商:sample studio  \n联系方式:                    \nQQ:10000000           \nE-mail:contact@studio.example", "关于", false, "关闭");
        }
        else if (temp == "btn_help")
        {
            Global.GUIMgr.OpenPanelView("Tips_HelpForm", string.Empty);
        }
        else if (temp == "btn_gift1")
        {
            // The two gift buttons open the pay form with ids 6 and 1.
            Global.GUIMgr.UpdatePayForm(6);
        }
        else if (temp == "btn_gift2")
        {
            Global.GUIMgr.UpdatePayForm(1);
        }
    }

    void OnBtnStartChallangeClick()
    {
        Global.GuideMgr.CloseGuide(GuideState.OpenChallengeMode, btn_start_challange.transform);
        // The two start buttons differ only in IsNormalMode and the guide step they close; both
        // then run UIMoveOut.
        Global.CharacterMgr.IsNormalMode = false;
        UIMoveOut();
    }

    void OnBtnStartNormalClick()
    {
        Global.GuideMgr.CloseGuide(GuideState.OpenNormalMode, btn_start_normal.transform);
        Global.CharacterMgr.IsNormalMode = true;	
        UIMoveOut();
    }

    void UIMoveOut()
    {
        Global.GUIMgr.UIAddLROutEffect(btn_start_normal.gameObject, 500f, 0.2f, 0.1f, null);
        Global.GUIMgr.UIAddLROutEffect(btn_start_challange.gameObject, 500f, 0.2f, 0.15f, null);
        Global.GUIMgr.UIAddUDOutEffect(btn_setting.gameObject, 200f, 0.3f, 0.1f, null);
        Global.GUIMgr.UIAddUDOutEffect(btn_mail.gameObject, 200f, 0.3f, 0.15f, null);
        Global.GUIMgr.UIAddUDOutEffect(btn_rank.gameObject, 200f, 0.3f, 0.2f, null);
        // Only go_name's slide-out carries OnUIOutFinished, which opens HeroSelectForm.
        Global.GUIMgr.UIAddUDOutEffect(go_name.gameObject, 400f, 0.3f, 0.25f, new EventDelegate(OnUIOutFinished));

    }
    public void OnUIOutFinished()
    {
        Global.GUIMgr.OpenPanelView("HeroSelectForm", string.Empty);
    }

    void OnBtnOtherClick()
    {
        // btn_other is disabled for 0.2 s, the length of the position tweens, so a second click
        // cannot start the opposite tween midway. FinishedCallback re-enables it.
        btn_other.isEnabled = false;
        Invoke("FinishedCallback", 0.2f);
        m_IsOpenOut = !m_IsOpenOut;

        // On opening, the buttons are activated before tweening so they are visible while moving.
        // On closing they stay active until FinishedCallback hides them after the tween.
        if (m_IsOpenOut)
        {
            btn_help.gameObject.SetActive(m_IsOpenOut);
            btn_teamInfo.gameObject.SetActive(m_IsOpenOut);
            btn_share.gameObject.SetActive(m_IsOpenOut);
        }

        Vector3 temp = btn_help.transform.localPosition;
        // Offsets are relative to the current position. Opening moves help 100 right, team info
        // 100 up, and share 70 right and 70 up. Closing moves them back by the same amounts, while
        // alpha fades to 1 or 0 in 0.1 s.
        TweenPosition.Begin(btn_help.gameObject, 0.2f, new Vector3(temp.x + (m_IsOpenOut ? 100 : -100), temp.y, 0));
        TweenAlpha.Begin(btn_help.gameObject, 0.1f, m_IsOpenOut ? 1 : 0);

        temp = btn_teamInfo.transform.localPosition;
        TweenPosition.Begin(btn_teamInfo.gameObject, 0.2f, new Vector3(temp.x, temp.y + (m_IsOpenOut ? 100 : -100), 0));
        TweenAlpha.Begin(btn_teamInfo.gameObject, 0.1f, m_IsOpenOut ? 1 : 0);

        temp = btn_share.transform.localPosition;
        TweenPosition.Begin(btn_share.gameObject, 0.2f, new Vector3(temp.x + (m_IsOpenOut ? 70 : -70), temp.y + (m_IsOpenOut ? 70 : -70), 0));
        TweenAlpha.Begin(btn_share.gameObject, 0.1f, m_IsOpenOut ? 1 : 0);
    }

    void FinishedCallback()
    {
        btn_other.isEnabled = true;
        if (!m_IsOpenOut)
        {
            btn_help.gameObject.SetActive(m_IsOpenOut);
            btn_teamInfo.gameObject.SetActive(m_IsOpenOut);
            btn_share.gameObject.SetActive(m_IsOpenOut);
        }
    }




    #endregion
}

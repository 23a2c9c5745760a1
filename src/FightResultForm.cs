/*
 * Runs the end-of-fight screen. On enable it sets GameRestart, slides its panels in and greys the
 * stars; when the right panel lands, OnUIComeFinished branches on the result stored earlier by
 * UpdateInitShow. A win pops in the earned stars one by one, repeats a celebration effect and
 * opens two return guides; a loss opens a pay form. Either branch then sets stage 1, and Update
 * counts gold, kills and score up in that order, one counter a frame, advancing m_NumRollingState
 * as each reaches its total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightResultForm : MonoBehaviour {
    public UILabel Label_FinalScore, Label_FinalGold, Label_FinalKilled;
	public UILabel Label_LvShow, Label_GiftTime;
    public UIButton btn_returnselect, btn_home, btn_selectHero;
    public Transform go_bgRotate;
    public UISprite Sprite_BGFace, SPrite_BtnWord, Sprite_FightResultWord,Sprite_SceneLv;
    public UISprite[] Sprite_StarList;

    Transform m_Tran;
    Transform go_right, go_panel, go_headPic;

    /// <summary>
    /// OnStartEffect posts before it compares, so five effects appear before the repeat is
    /// cancelled.
    /// </summary>
    int effectCount = 0;
    /// <summary>
    /// Stage 0 is idle, 1 gold, 2 kills, 3 score, and 4 or more means every counter is done.
    /// </summary>
    int m_NumRollingState = 0;//数字滚动状态
    /// <summary>
    /// Floats so that fractional per-frame steps add up.
    /// </summary>
    float curScore = 0, curGold = 0, curKilled = 0, curKilledBoss = 0;
    /// <summary>
    /// Each counter sets this to its total times the frame time, so a count takes about one second
    /// whatever the total.
    /// </summary>
    float rollingSpeed = 0;
    bool m_IsWin = false;

    RUserData curUserData;

    /// <summary>
    /// Stars whose pop-in has yet to finish; OnScaleFinished counts it down.
    /// </summary>
    int m_StarNumIndex = 0;//星星 索引
    /// <summary>
    /// go_headPic is looked up only inside go_panel, so it stays null when go_panel is missing.
    /// </summary>
    void Awake()
    {
        m_Tran = transform;

        Transform tT = null;
        tT = m_Tran.FindChild("go_right");
        if (tT != null)
        {
            go_right = tT;
        }
        tT = m_Tran.FindChild("go_panel");
        if (tT != null)
        {
            go_panel = tT;
            go_headPic = go_panel.FindChild("bg_head");
        }
    }

	void Start () {
	}

    /// <summary>
    /// Driven by InvokeRepeating: puts a game-end effect at a random point, x a multiple of 20 and
    /// y a multiple of 40, and the fifth call cancels the repeat.
    /// </summary>
    void OnStartEffect()
    {
        int x = Global.RandomRange(-10, 10) * 20;
        int y = Global.RandomRange(5, 10) * 40;
        Global.GUIMgr.AddEffect2UITop((int)GameEffectId.UIGameEnd, new Point(x, y));
        //#5~10 ,#-10~10
        if (effectCount++ > 3)
        {
            CancelInvoke("OnStartEffect");
            effectCount = 0;
        }
    }

    //计时领取 奖励
    public void UpdateGiftTimeShow( int temp = 0)
    {
        // Acts only while the screen is active. Passing -1 hands TimeController -1; any other
        // value hands it the user's limited-gift count.
        if (gameObject.activeInHierarchy && Label_GiftTime != null)
        {
            //clean
            if (temp == -1)
            {
                TimeController.Instance.UpdateStartTime(Label_GiftTime, -1);
            }
            else
            {
                TimeController.Instance.UpdateStartTime(Label_GiftTime, Global.DataMgr.UserData.LimitGiftGetCounts);
            }
               
        }
    }
   
	/// <summary>
	/// The level reads outer - inner, such as 2 - 5. Only go_right's slide carries a callback, so
	/// OnUIComeFinished runs when that panel lands.
	/// </summary>
	void OnEnable()
    {
		UpdateGiftTimeShow(-1);//清空 存储值

        curUserData = Global.DataMgr.UserData;
        Label_LvShow.text = String.Format("{0} - {1}",curUserData.CurOutSceneLevel, curUserData.CurInnerSceneLevel);
        Sprite_SceneLv.spriteName = String.Format("ui_word_scene{0}", curUserData.CurOutSceneLevel);
        Global.CurState = GameState.GameRestart;
        Global.GUIMgr.UIAddUDInEffect(go_panel.gameObject, -900, 0.3f, 0.1f, true, null);
        Global.GUIMgr.UIAddUDInEffect(go_headPic.gameObject, 300, 0.2f, 0.15f, false, null);
        Global.GUIMgr.UIAddLRInEffect(btn_home.gameObject, 170, 0.3f, 0.3f, true);
        Global.GUIMgr.UIAddLRInEffect(btn_selectHero.gameObject, -170, 0.3f, 0.3f, true);
        Global.GUIMgr.UIAddLRInEffect(go_right.gameObject, -600, 0.3f, 0.3f, false, new EventDelegate(OnUIComeFinished));

        for (int i = 0; i < Sprite_StarList.Length; i++ )
        {
            Sprite_StarList[i].color = Color.gray;
        }
	}

	/// <summary>
	/// On a win the return button stays disabled while stars remain to pop in; an assessment of 0
	/// enables it at once, since no star tween will call back.
	/// </summary>
	void OnUIComeFinished()
	{
		if (m_IsWin)
		{
            btn_returnselect.isEnabled = curUserData.CurLevelAssess <= 0;
            StartCoroutine("UpdateStarShow", curUserData.CurLevelAssess);
            //等待星星bling bling 
            m_StarNumIndex = curUserData.CurLevelAssess;
            InvokeRepeating("OnStartEffect", 0.4f, 0.8f);
            Global.AudioMgr.PlayEOM(15, true);
            //执行多条新手指引
            Global.GuideMgr.OpenGuide(GuideState.ReturnMap12, btn_returnselect.transform);
            Global.GuideMgr.OpenGuide(GuideState.ReturnMap13, btn_returnselect.transform);
        }
        else
		{
            btn_returnselect.isEnabled = true;
            Global.GUIMgr.UpdatePayForm(1);
            Global.AudioMgr.PlayEOM(17, true);
		}
		m_NumRollingState = 1;
	}

	/// <summary>
	/// Puts the panels back at their off-screen start, so the next slide-in runs from the same
	/// place, and stops the counting.
	/// </summary>
	void OnDisable()
	{
        //回归正常位置
        btn_home.transform.localPosition = new Vector3( -400, btn_home.transform.localPosition.y, 0);
        btn_selectHero.transform.localPosition = new Vector3( 400, btn_selectHero.transform.localPosition.y, 0);
        go_right.transform.localPosition = new Vector3( 600, go_right.transform.localPosition.y, 0);
        go_headPic.transform.localPosition = new Vector3( 0, 0, 0);
        go_panel.transform.localPosition = new Vector3( go_panel.transform.localPosition.x, 800, 0);

        CancelInvoke();
        // Counting stops with the screen; the next showing starts it again from nothing once its
        // panels have arrived.
        m_NumRollingState = 0;
        curScore = curGold = curKilled = 0;
    }

    /// <summary>
    /// Must run before the panels finish sliding in, because OnUIComeFinished reads the stored
    /// result. The rotating background shows only on a win.
    /// </summary>
    public void UpdateInitShow(bool isWin)
    {
        m_IsWin = isWin;
        if (isWin)
        {
            Sprite_BGFace.spriteName = "ui_head_girl_smile";
            Sprite_FightResultWord.spriteName = "ui_word_fight_win";
            SPrite_BtnWord.spriteName = "ui_word_next_scene";
        }
        else
        {
            Sprite_BGFace.spriteName = "ui_head_girl_cry";
            Sprite_FightResultWord.spriteName = "ui_word_fight_lose";
            SPrite_BtnWord.spriteName = "ui_word_playAgain";
        }
        go_bgRotate.gameObject.SetActive(isWin);

        Sprite_BGFace.MakePixelPerfect();
        Sprite_FightResultWord.MakePixelPerfect();
        SPrite_BtnWord.MakePixelPerfect();
        Label_FinalScore.text = "0";
        Label_FinalGold.text = "0";
        Label_FinalKilled.text = "0";
    }

    /// <summary>
    /// Every half second it pops in and whitens each star up to assess, growing it from 20 to
    /// normal size, and leaves the rest grey; with assess 2, stars 0 and 1 light up and star 2
    /// stays grey.
    /// </summary>
    IEnumerator UpdateStarShow(int assess)
    {
        if (assess == 0)
            yield break;
        for (int i = 0; i < 3; i++)
        {
            if (assess >= i+1)
            {
                TweenScale tScale =  Global.GUIMgr.AddTweenScale(Sprite_StarList[i].gameObject, new Point(20,20), new Point(1,1), 0.3f, 0.1f);
                tScale.enabled = true;
                EventDelegate.Add(tScale.onFinished, new EventDelegate(OnScaleFinished));
                Sprite_StarList[i].color = Color.white;
            }
            else
            {
                Sprite_StarList[i].color = Color.gray;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Unhooks itself from the tween that called it, so a reused tween won't call it twice. After
    /// the last star, it enables the return button and opens the reward tips once the newbie guide
    /// id is above 15.
    /// </summary>
    void OnScaleFinished()
    {
        Global.AudioMgr.PlayEOM(21, false);
        Global.CameraEffectMgr.StartUICameraShakeEffect(20, 20, 0.1f);
        EventDelegate.Remove(UITweener.current.onFinished, OnScaleFinished);
        if (--m_StarNumIndex <= 0)
        {
            btn_returnselect.isEnabled = true;
            if (Global.DataMgr.UserData.CurNewbieGuideID > 15)
                Global.GUIMgr.OpenPanelView("Tips_FightRewardForm");
        }
    }

    /// <summary>
    /// At 60 frames a second, a total of 300 rises by about 5 a frame; a total of 0 finishes on the
    /// first frame. On reaching the total it writes the exact value, moves to the next stage and
    /// resets the running value.
    /// </summary>
    void SetScoreLabel()
    {
        rollingSpeed = curUserData.FinalScore * RealTime.deltaTime;
        curScore += rollingSpeed;
        if (curScore < curUserData.FinalScore)
        {
            Label_FinalScore.text = curScore.ToString("f0");
        }
        else
        {
            Label_FinalScore.text = curUserData.FinalScore.ToString();
            m_NumRollingState += 1;
            curScore = 0;
        }
    }
    /// <summary>
    /// Gold stage, using the same scheme as the score counter.
    /// </summary>
    void SetGoldLabel()
    {
        rollingSpeed = curUserData.FinalGold * RealTime.deltaTime;
        curGold += rollingSpeed;
        if (curGold < curUserData.FinalGold)
        {
            Label_FinalGold.text = curGold.ToString("f0");
        }
        else
        {
            Label_FinalGold.text = curUserData.FinalGold.ToString();
            m_NumRollingState += 1;
            curGold = 0;
        }
    }
    /// <summary>
    /// Kill stage, using the same scheme as the score counter.
    /// </summary>
    void SetKilledLabel()
    {
        rollingSpeed = curUserData.KilledNum * RealTime.deltaTime;
        curKilled += rollingSpeed;
        if (curKilled < curUserData.KilledNum)
        {
            Label_FinalKilled.text = curKilled.ToString("f0");
        }
        else
        {
            Label_FinalKilled.text = curUserData.KilledNum.ToString();
            m_NumRollingState += 1;
            curKilled = 0;
        }
    }

    #region
    void Update () {
        switch (m_NumRollingState)
        {
            case 1:
                SetGoldLabel();
                break;
            case 2:
                SetKilledLabel();
                break;
            case 3:
                SetScoreLabel();
                break;
               }

    }
    #endregion
    #region OnButtonClick
    public void OnGoHomeClick()
	{
		Debug.Log(UIButton.current.name + ":Click");
		Global.GUIMgr.OpenPanelView("MainForm");
		Global.CurState = GameState.GameClearData;
	}
    //返回关卡选择界面
    public void OnReturnSelectSceneClick()
    {
        // The two return guides were opened only on a win, so only a win closes them.
        Debug.Log(UIButton.current.name + ":Click");
        if (m_IsWin)
        {
            //关闭提示标志
            Global.GuideMgr.CloseGuide(GuideState.ReturnMap12, btn_returnselect.transform);
            Global.GuideMgr.CloseGuide(GuideState.ReturnMap13, btn_returnselect.transform);
        }
        Global.GUIMgr.OpenPanelView("HeroSelectForm");
        Global.CurState = GameState.GameClearData;
    }
    /// <summary>
    /// Only sets GameClearData; no panel is opened here.
    /// </summary>
    public void OnGameAgainClick()
	{
		Debug.Log(UIButton.current.name + ":Click");
		Global.CurState = GameState.GameClearData;
	}
	/// <summary>
	/// Yielding 10 waits a single frame before entering the fight.
	/// </summary>
	IEnumerator PreStartFight()
	{
		yield return 10;
        Main.Instance.EnterFightGame();
	}
    public void OnShareWeiBoClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
    }
    public void OnShareWeiXinClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
    }
    public void OnGiftClick()
    {
        //pay
        Global.GUIMgr.UpdatePayForm(1);
    }

    #endregion
}

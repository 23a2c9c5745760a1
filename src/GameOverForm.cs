/*
 * Runs the game-over screen. OnEnable sets the game state to GameRestart and slides the panel,
 * head picture, home button and right column in. The right column's tween calls OnUIComeFinished,
 * which stores the fight result, shows or hides the new-record badge, starts the celebration
 * effects and clears the scene and character managers. Setting m_NumRollingState to 1 then lets
 * Update count the score, gold, kills and boss kills up one after another. The buttons switch
 * panels and set the state to GameClearData.
 */
using UnityEngine;

using ProtoBuf;
using ProtoBuf.Meta;

public class GameOverForm : MonoBehaviour
{
    public UILabel Label_FinalScore;
    public UILabel Label_FinalGold;
    public UILabel Label_FinalKilled;
    public UILabel Label_FinalKilledBoss;

    public UILabel[] Labels_KilledLevel;
    public Transform go_newRecord;

    Transform m_Tran = null;
    UIButton btn_home;

    Transform go_right;
    Transform go_panel;
    Transform go_headPic;
    /// <summary>
    /// Counts the celebration effects spawned by OnStartEffect. It is reset to 0 when the repeat is
    /// cancelled, so a later showing starts over.
    /// </summary>
    int effectCount = 0;
    //记录数值显示阶段
    int m_NumRollingState = 0;

    /// <summary>
    /// Running values shown during the roll-up. Each is set back to 0 once its label reaches the
    /// final value. rollingSpeed is shared scratch space for the per-frame step.
    /// </summary>
    float curScore = 0;
    float curGold = 0;
    float curKilled = 0;
    float curKilledBoss = 0;

    float rollingSpeed = 0;
    void Awake()
    {
        m_Tran = this.transform;
        Transform temp = null;
        // OnEnable and OnDisable expect btn_home, go_right, go_panel and go_headPic all to have
        // been found here.
        temp = m_Tran.FindChild("btn_home");
        if (temp != null)
        {
            btn_home = temp.GetComponent<UIButton>();
        }

        temp = m_Tran.FindChild("go_right");
        if (temp != null)
        {
            go_right = temp;
        }
        temp = m_Tran.FindChild("go_panel");
        if (temp != null)
        {
            go_panel = temp;
            go_headPic = go_panel.FindChild("bg_head");
        }
    }



    // Use this for initialization
    void Start()
    {


    }

    void OnStartEffect()
    {
        // Positions are multiples of 20 across and 40 up; for example, draws of 3 and 7 give the
        // point (60, 280).
        int randomX = Global.RandomRange(-10, 10) * 20;
        int randomY = Global.RandomRange(5, 10) * 40;

        Global.GUIMgr.AddEffect2UITop((int)GameEffectId.UIGameEnd, new Point(randomX, randomY));
        // The post-increment compares the old count, so the effect is added five times (counts 0
        // to 4) before the fifth call cancels the repeat and resets the counter.
        if (effectCount++ > 3)
        {
            CancelInvoke("OnStartEffect");
            effectCount = 0;
        }
    }

    void OnEnable()
    {
        Global.CurState = GameState.GameRestart;

        Global.GUIMgr.UIAddUDInEffect(go_panel.gameObject, -800f, 0.3f, 0.1f, true);
        Global.GUIMgr.UIAddUDInEffect(go_headPic.gameObject, 260f, 0.2f, 0.3f, false);

        Global.GUIMgr.UIAddLRInEffect(btn_home.gameObject, 170f, 0.3f, 0.3f, true, null);
        // Only this tween carries a callback, so the result handling begins from the right
        // column's slide-in.
        Global.GUIMgr.UIAddLRInEffect(go_right.gameObject, -600f, 0.3f, 0.3f, false, new EventDelegate(OnUIComeFinished));
    }

    void OnUIComeFinished()
    {
        InvokeRepeating("OnStartEffect", 0.4f, 0.8f);
        Global.AudioMgr.PlayEOM((ushort)SoundEffects.DoomsDay, true, false);
        // The fight result is stored before UpdateInitShow reads IsNewRecord and arms the roll-up.
        UpdateUserData();
        UpdateInitShow();
        Global.SceneMgr.CleanScene();
        Global.CharacterMgr.CleanAll();//角色管理
        Global.MainPlayerMgr.CleanAll();
    }

    void UpdateUserData()
    {
        Global.DataMgr.UserData.UpdateFightResultData(1, false);
    }

    public void UpdateInitShow()
    {
        m_NumRollingState = 1;
        if (Global.DataMgr.UserData.IsNewRecord)
        {//是新纪录，则显示New
            go_newRecord.gameObject.SetActive(true);
        }
        else
        {
            go_newRecord.gameObject.SetActive(false);
        }

    }
    void SetScoreLabel()
    {
        // The step is the final value times the frame time, so any total takes about one second: a
        // score of 500 at 0.02 s per frame rises by 10 a frame and ends after 50 frames. A final
        // value of 0 fails the comparison at once, shows 0 and moves on.
        rollingSpeed = Global.DataMgr.UserData.FinalScore * RealTime.deltaTime;
        curScore += rollingSpeed;
        if (curScore < Global.DataMgr.UserData.FinalScore)
        {
            Label_FinalScore.text = curScore.ToString("f0");
        }
        else
        {
            Label_FinalScore.text = Global.DataMgr.UserData.FinalScore.ToString();

            m_NumRollingState++;
            curScore = 0;
        }
    }
    void SetGoldLabel()
    {
        rollingSpeed = Global.DataMgr.UserData.FinalGold * RealTime.deltaTime;
        curGold += rollingSpeed;
        if (curGold < Global.DataMgr.UserData.FinalGold)
        {
            Label_FinalGold.text = curGold.ToString("f0");
        }
        else
        {
            Label_FinalGold.text = Global.DataMgr.UserData.FinalGold.ToString();
            m_NumRollingState++;
            curGold = 0;
        }
    }
    void SetKilledLabel()
    {

        rollingSpeed = Global.DataMgr.UserData.KilledNum * RealTime.deltaTime;
        curKilled += rollingSpeed;

        if (curKilled < Global.DataMgr.UserData.KilledNum)
        {
            Label_FinalKilled.text = curKilled.ToString("f0");
        }
        else
        {
            Label_FinalKilled.text = Global.DataMgr.UserData.KilledNum.ToString();
            m_NumRollingState++;
            curKilled = 0;
        }
    }
    void SetKilledBossLabel()
    {

        rollingSpeed = Global.DataMgr.UserData.KilledBossNum * RealTime.deltaTime;
        curKilledBoss += rollingSpeed;

        if (curKilledBoss < Global.DataMgr.UserData.KilledBossNum)
        {
            Label_FinalKilledBoss.text = curKilledBoss.ToString("f0");
        }
        else
        {
            Label_FinalKilledBoss.text = Global.DataMgr.UserData.KilledBossNum.ToString();
            // The last stage returns to 0, which Update treats as idle.
            m_NumRollingState = 0;
            curKilledBoss = 0;
        }
        SetKilledLevelLabel();
    }

    void SetKilledLevelLabel()
    {
        // Expects Labels_KilledLevel and KillLevelNums each to hold at least BossLv_NumEnd
        // entries.
        for (int i = 0; i < (int)MonsterLvEnum.BossLv_NumEnd; i++)
        {
            Labels_KilledLevel[i].text = Global.DataMgr.UserData.KillLevelNums[i].ToString();

        }
    }
    void Update()
    {
        // Stages: 0 idle, 1 score, 2 gold, 3 kills, 4 boss kills. Each setter advances the stage
        // when its label reaches the target.
        switch (m_NumRollingState)
        {
            case 1:
                {
                    SetScoreLabel();
                }
                break;
            case 2:
                {
                    SetGoldLabel();
                }
                break;
            case 3:
                {
                    SetKilledLabel();
                }
                break;
            case 4:
                {
                    SetKilledBossLabel();
                }
                break;
            default:
                break;
        }

    }
    void OnDisable()
    {
        // Puts the animated parts back at fixed offsets before the next OnEnable runs its tweens.
        btn_home.transform.localPosition = new Vector3(-400, btn_home.transform.localPosition.y, 0);
        go_right.transform.localPosition = new Vector3(600, go_right.transform.localPosition.y, 0);
        go_headPic.transform.localPosition = Vector3.zero;
        go_panel.transform.localPosition = new Vector3(go_panel.transform.localPosition.x, 800f, 0);
    }


    /// <summary>
    /// Going home and playing again differ only in the panel opened; both set the state to
    /// GameClearData.
    /// </summary>
    public void OnGoHomeClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
        Global.GUIMgr.OpenPanelView("MainForm", string.Empty);

        Global.CurState = GameState.GameClearData;
    }

    public void OnGameAgainClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
        Global.GUIMgr.OpenPanelView("HeroSelectForm", string.Empty);
        Global.CurState = GameState.GameClearData;
    }

    public void OnShareWeiBoClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
    }

    public void OnShareWeiXinClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
    }



}

/*
 * Runs the level-select screen. Each time it is enabled it slides its widgets in, shows gold and
 * diamond counts, unlocks outer-scene buttons up to the player's furthest progress, and lists the
 * inner levels of the stored current outer scene with lock state, stars and an "outer-inner"
 * label. Level IDs are treated as outer*10+inner throughout. Outer-scene buttons only change what
 * is displayed, while entering a level writes its ID into user data and hands off to the fight or
 * item-select screen.
 */
using UnityEngine;
using System.Collections.Generic;

//关卡选择界面
public class SelectSceneLvForm : MonoBehaviour
{
    private Transform m_Tran;
    public UIButton btn_back;
    public UIButton btn_next;
    public UIButton btn_guide1;
    public UIButton btn_guide2;
    public UIButton btn_guide3;
    public Transform go_gold;
    public Transform go_diamond;
    public Transform go_bgShow;
    public Transform go_panel;
    public Transform go_tagSelect;
    private UILabel Label_gold;
    private UILabel Label_diamond;
    public UILabel[] Label_SceneIDList;
    public UISprite[] Sprite_Star1List;
    public UISprite[] Sprite_Star2List;
    public UISprite[] Sprite_Star3List;
    public UISprite[] SPrite_BgList;
    public UISprite[] Sprite_LockList;
    public UISprite Sprite_SceneLvNo;
    public UISprite Sprite_SceneLvName;
    private UISprite[] Sprite_SceneNameList;
    private Transform[] go_ShadowList;
    private List<SceneLevel> SceneLvList;
    private int m_CurOutLevel;
    private int m_CurInnerLevel;
    private bool isAwaked;
    private int MaxBigScene;

    /// <summary>
    /// Awake and OnEnable both go through AwakeInit behind the isAwaked flag, so widget lookup runs
    /// once whichever callback fires first.
    /// </summary>
    void Awake()
    {
        if (!isAwaked)
        {
            AwakeInit();
        }
    }

    void AwakeInit()
    {
        m_Tran = transform;
        if (go_diamond != null)
        {
            Label_diamond = go_diamond.FindChild("numLabel").GetComponent<UILabel>();
        }
        if (go_gold != null)
        {
            Label_gold = go_gold.FindChild("numLabel").GetComponent<UILabel>();
        }
        Sprite_SceneNameList = new UISprite[ConstPreference.MAX_SCENE_ROUND];
        go_ShadowList = new Transform[ConstPreference.MAX_SCENE_ROUND];
        if (go_bgShow != null)
        {
            // Child objects are named with 1-based suffixes (scenelv1, shadow1, ...) while the
            // arrays are 0-based; every shadow starts hidden except the first.
            for (int i = 0; i < ConstPreference.MAX_SCENE_ROUND; i++)
            {
                Sprite_SceneNameList[i] = go_bgShow.FindChild("scenelv" + (i + 1)).GetComponent<UISprite>();
                go_ShadowList[i] = go_bgShow.FindChild("shadow" + (i + 1));
                go_ShadowList[i].gameObject.SetActive(false);
            }
            go_ShadowList[0].gameObject.SetActive(true);
        }
        isAwaked = true;
    }

    void Start()
    {

    }

    void OnEnable()
    {
        if (!isAwaked)
        {
            AwakeInit();
        }
        Global.GUIMgr.UIAddLRInEffect(btn_back.gameObject, 170f, 0.3f, 0.2f, true, null);
        // Only the panel's entry effect carries a completion callback, so guides open after the
        // level list has finished sliding in.
        Global.GUIMgr.UIAddLRInEffect(go_panel.gameObject, -800f, 0.3f, 0.2f, false, new EventDelegate(OnUIFinished));
        Global.GUIMgr.UIAddLRInEffect(go_gold.gameObject, 435f, 0.3f, 0.1f, true, null);
        Global.GUIMgr.UIAddLRInEffect(go_diamond.gameObject, -435f, 0.3f, 0.1f, false, null);
        go_panel.gameObject.SetActive(true);
        // Each showing re-reads user data: UpdateBgShow sets MaxBigScene, which the outer-scene
        // click handler checks, and UpdateSceneListData resets the displayed outer scene to the
        // stored current level.
        UpdateTopShow();
        UpdateBgShow();
        UpdateSceneListData();
    }

    void OnUIFinished()
    {
        Global.GuideMgr.OpenGuide(GuideState.Scene11, btn_guide1.transform);
        // The second and third guides are offered only once the furthest level ID reaches 12 or
        // 13, which are inner levels 2 and 3 of outer scene 1.
        if (Global.DataMgr.UserData.CurMaxSceneLevelID >= 12)
        {
            Global.GuideMgr.OpenGuide(GuideState.Scene12, btn_guide2.transform);
        }
        if (Global.DataMgr.UserData.CurMaxSceneLevelID >= 13)
        {
            Global.GuideMgr.OpenGuide(GuideState.Scene13, btn_guide3.transform);
        }
    }

    void OnDisable()
    {
        // Puts the animated widgets back at fixed x offsets, keeping y, so the next OnEnable
        // slides them in from the same place.
        btn_back.transform.localPosition = new Vector3(-400f, btn_back.transform.localPosition.y, 0);
        go_panel.localPosition = new Vector3(800f, go_panel.localPosition.y, 0);
        go_gold.localPosition = new Vector3(-500f, go_gold.localPosition.y, 0);
        go_diamond.localPosition = new Vector3(500f, go_diamond.localPosition.y, 0);
    }

    void UpdateBgShow()
    {
        int maxLevelId = Global.DataMgr.UserData.CurMaxSceneLevelID;
        // The tens digit of the furthest level ID is the number of unlocked outer scenes: ID 23
        // gives floor(2.3) = 2 and 2 % 10 = 2, so buttons 0 and 1 are enabled and the rest are
        // disabled with their shadow shown.
        MaxBigScene = Mathf.FloorToInt(maxLevelId * 0.1f) % 10;
        for (int i = 0; i < ConstPreference.MAX_SCENE_ROUND; i++)
        {
            if (i < MaxBigScene)
            {
                Sprite_SceneNameList[i].GetComponent<UIButton>().isEnabled = true;
                Sprite_SceneNameList[i].color = Color.white;
                go_ShadowList[i].gameObject.SetActive(false);
            }
            else
            {
                Sprite_SceneNameList[i].GetComponent<UIButton>().isEnabled = false;
                go_ShadowList[i].gameObject.SetActive(true);
            }
        }
    }

    public void UpdateInnerSceneLvShow(int outLevel)
    {
        UpdateTitleShow(outLevel);
        SceneLvList = Global.DataMgr.UserData.GetSceneLevelListByBigId(outLevel);
        // Expects the returned list to hold at least MAX_SCENE_ROUND entries; a _State of 0 is
        // drawn as locked, with the lock icon shown and the background grayed.
        for (int i = 0; i < ConstPreference.MAX_SCENE_ROUND; i++)
        {
            if (SceneLvList[i]._State == 0)
            {
                Sprite_LockList[i].enabled = true;
                SPrite_BgList[i].color = Color.gray;
            }
            else
            {
                Sprite_LockList[i].enabled = false;
                SPrite_BgList[i].color = Color.white;
            }
            UpdateStarShow(i, SceneLvList[i]._LevelAssess);
            Label_SceneIDList[i].text = string.Format("{0}-{1}", SceneLvList[i]._OutLevel, SceneLvList[i]._InnerLevel);
        }
        // The marker follows m_CurOutLevel, not the outLevel argument, and both callers here set
        // m_CurOutLevel before calling. It appears only on the outer scene stored as current, 15
        // units below the slot of the current inner level, whose 1-based number minus one gives
        // the index.
        if (m_CurOutLevel == Global.DataMgr.UserData.CurOutSceneLevel)
        {
            go_tagSelect.gameObject.SetActive(true);
            Vector3 pos = SPrite_BgList[m_CurInnerLevel - 1].transform.position;
            go_tagSelect.position = new Vector3(pos.x, pos.y - 15f, pos.z);
        }
        else
        {
            go_tagSelect.gameObject.SetActive(false);
        }
    }

    void UpdateTitleShow(int outLevel)
    {
        Sprite_SceneLvNo.spriteName = string.Format("ui_word_scene{0}", outLevel);
        Sprite_SceneLvName.spriteName = string.Format("ui_word_sceneName{0}", outLevel);
        Sprite_SceneLvNo.MakePixelPerfect();
        Sprite_SceneLvName.MakePixelPerfect();
    }

    void UpdateStarShow(int index, int value)
    {
        // Stars light up by threshold: a value of 2 whitens stars 1 and 2 and leaves star 3 gray,
        // and 0 or less leaves all three gray.
        Sprite_Star1List[index].color = value >= 1 ? Color.white : Color.gray;
        Sprite_Star2List[index].color = value >= 2 ? Color.white : Color.gray;
        Sprite_Star3List[index].color = value >= 3 ? Color.white : Color.gray;
    }

    void UpdateSceneListData()
    {
        m_CurOutLevel = Global.DataMgr.UserData.CurSceneLevel._OutLevel;
        m_CurInnerLevel = Global.DataMgr.UserData.CurSceneLevel._InnerLevel;
        UpdateInnerSceneLvShow(m_CurOutLevel);
    }

    public void UpdateTopShow()
    {
        if (Label_gold != null)
        {
            Label_gold.text = Global.DataMgr.UserData.Gold.ToString();
        }
        if (Label_diamond != null)
        {
            Label_diamond.text = Global.DataMgr.UserData.Diamond.ToString();
        }
    }

    public void OnGoldAddClick()
    {
        Global.GUIMgr.OpenShop(0);
    }

    public void OnDiamondAddClick()
    {
        Global.GUIMgr.OpenShop((int)ShopType.ShopStone);
    }

    public void OnBtnCloseClick()
    {
        go_panel.gameObject.SetActive(false);
    }

    public void OnBtnNextBigSceneClick()
    {
        // Selects the first inner level of the next outer scene: from outer scene 2 this passes
        // 3*10+1 = 31. It then re-reads the selection from user data to redraw.
        Global.DataMgr.UserData.ChangeCurSelectSceneLevel((m_CurOutLevel + 1) * 10 + 1);
        UpdateSceneListData();
    }

    public void OnBigSceneSelectClick()
    {
        string btnName = UIButton.current.name;
        // The index is the last character of the button name, so only names ending in a single
        // digit parse. A name ending in 3 gives 3, which is refused when only two outer scenes are
        // unlocked.
        int bigIndex = int.Parse(btnName.Substring(btnName.Length - 1));
        if (bigIndex > MaxBigScene)
        {
            Debug.Log("暂未开启");
            Global.ShowOkDialog("通关前置关卡可解锁", "暂未开启", false, "确认", null);
            return;
        }
        m_CurOutLevel = bigIndex;
        UpdateInnerSceneLvShow(m_CurOutLevel);
        go_panel.gameObject.SetActive(true);
    }

    public void OnBtnBackClick()
    {
        Global.GUIMgr.OpenPanelView("HeroSelectForm", string.Empty);
    }

    public void OnBtnEnterClick()
    {
        Debug.Log(UIButton.current.name);
        string btnName = UIButton.current.name;
        // Uses the same last-digit parsing as the outer buttons. A level is enterable when
        // outer*10+inner does not exceed the furthest level ID: outer 1, inner 3 gives 13 and is
        // refused while the furthest is 12.
        int innerIndex = int.Parse(btnName.Substring(btnName.Length - 1));
        Debug.Log(Global.DataMgr.UserData.CurSceneLevelID);
        if (m_CurOutLevel * 10 + innerIndex > Global.DataMgr.UserData.CurMaxSceneLevelID)
        {
            Debug.Log("暂未开启");
            Global.ShowOkDialog("通关前置关卡可解锁", "暂未开启", false, "确认", null);
            return;
        }
        m_CurInnerLevel = innerIndex;
        Global.DataMgr.UserData.CurSceneLevelID = m_CurOutLevel * 10 + m_CurInnerLevel;
        // While the first guide can still open, the chosen level goes straight into the fight;
        // otherwise the later guides are closed and the item-select screen opens instead.
        if (Global.GuideMgr.IsCanOpen(GuideState.Scene11))
        {
            Global.GuideMgr.CloseGuide(GuideState.Scene11, btn_guide1.transform);
            Main.Instance.EnterFightGame();
        }
        else
        {
            Global.GuideMgr.CloseGuide(GuideState.Scene12, btn_guide2.transform);
            Global.GuideMgr.CloseGuide(GuideState.Scene13, btn_guide3.transform);
            Global.GUIMgr.OpenPanelView("ItemSelectForm", string.Empty);
        }
    }
}

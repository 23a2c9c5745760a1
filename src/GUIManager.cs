/*
 * Keeps one shared manager for the game's UI forms: it lazily loads a common font and four atlases
 * from Resources, creates form prefabs and registers each one in UIFormList under its name. Forms
 * whose names start with "Tips" are instantiated and parented to the tips layer; all others are
 * spawned from the "GUI" pool and parented to the UI layer. Opening a non-Tips form hides every
 * other registered form, while Tips forms open on top without hiding anything. Typed accessors
 * cache each form's component so game code can push data into it, and the tween helpers slide or
 * fade UI objects. InitGUI must run before any form call, because it creates UIFormList and
 * fetches both layers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameServer.Pack;

public class GUIManager
{
    /// <summary>
    /// Created on the first Instance read. DeleteMgr sets it back to null, so the next read builds
    /// a fresh manager whose UIFormList stays null until InitGUI runs again.
    /// </summary>
    private static GUIManager m_Instance = null;
    /// <summary>
    /// The font and atlas fields stay null until their property is first read. A failed load leaves
    /// the field null, so the load is tried again on the next read.
    /// </summary>
    private UIFont m_CommonFont = null;
    private UIAtlas m_CommonAtlas = null;
    private UIAtlas m_HeroPicAtlas = null;
    private UIAtlas m_FightAtlas = null;
    private UIAtlas m_ItemAtlas = null;
    //panel dictionary
    public Dictionary<string, MGObject> UIFormList = null;

    //display layer
    public Layer m_UILayer = null;
    public Layer m_UITipsLayer = null;

    private float m_loadingPercent = 0f;
    /// <summary>
    /// Form components cached by the private properties below. Each is filled on the first read
    /// after its form has been registered in UIFormList.
    /// </summary>
    private Tips_StrenghForm m_StrenghForm = null;
    private Tips_ShopForm m_ShopForm = null;
    private SelectItemForm m_SelectItemForm = null;
    private SelectHeroForm m_SelectHeroForm = null;
    private FightForm m_FightForm = null;
    /// <summary>
    /// Order matters: PreLoadGUI opens these from last to first, so MainForm at index 0 is opened
    /// last. Any name starting with "Tips" goes to the tips layer.
    /// </summary>
    public string[] FormNameList = new string[]
        {
            "MainForm",
            "FightForm",
            "GameOverForm",
            "HeroSelectForm",
            "ItemSelectForm",
            "Tips_ComfirmForm",
            "Tips_DailyRewardForm", 
            "Tips_PauseForm", 
            "Tips_ReliveForm", 
            "Tips_SettingForm",
            "Tips_ShopForm",
        }; 

    //singleton pattern
    private GUIManager()
    { }
	
    public static GUIManager Instance
    {
        get
        {
            if (null == m_Instance)
            {
                m_Instance = new GUIManager();
            }
            return m_Instance;
        }
    }

    public UIFont CommonFont
    {
        get
        {
            if (m_CommonFont == null)
            {
                // The "as" cast turns a missing or mistyped asset into null, which the null check
                // above retries on the next access.
                m_CommonFont = Resources.Load("Font/commonFont", typeof(UIFont)) as UIFont;
            }
            return m_CommonFont;
        }
    }

    public UIAtlas CommonAtlas
    {
        get
        {
            if (m_CommonAtlas == null)
            {
                m_CommonAtlas = Resources.Load("Atlas/UICommonAtlas", typeof(UIAtlas)) as UIAtlas;
            }
            return m_CommonAtlas;
        }
    }

    public UIAtlas HeroPicAtlas
    {
        get
        {
            if (m_HeroPicAtlas == null)
            {
                m_HeroPicAtlas = Resources.Load("Atlas/UIHeroPicAtlas", typeof(UIAtlas)) as UIAtlas;
            }
            return m_HeroPicAtlas;
        }
    }

    public UIAtlas FightAtlas
    {
        get
        {
            if (m_FightAtlas == null)
            {
                m_FightAtlas = Resources.Load("Atlas/UIFightAtlas", typeof(UIAtlas)) as UIAtlas;
            }
            return m_FightAtlas;
        }
    }

    public UIAtlas ItemAtlas
    {
        get
        {
            if (m_ItemAtlas == null)
            {
                m_ItemAtlas = Resources.Load("Atlas/UIItemAtlas", typeof(UIAtlas)) as UIAtlas;
            }
            return m_ItemAtlas;
        }
    }
    /// <summary>
    /// 删除资源管理器
    /// </summary>
    public static void DeleteMgr()
    {
        // Only empties the form dictionary before dropping the instance. The form GameObjects
        // themselves are not destroyed or despawned here.
        if (m_Instance != null)
        {
            //清空数据
            m_Instance.ClearMgr();
            //置空
            m_Instance = null;
        }
    }
    /// <summary>
    /// 清空数据
    /// </summary>
    public void ClearMgr()
    {
        // Requires InitGUI to have run, since InitGUI is what creates UIFormList.
        UIFormList.Clear();
    }
    private void AddObjToUIMgr(string name, UnityEngine.GameObject obj)
    {
        // A name that is already registered is ignored, so the first registration wins. A null
        // object is not registered, so a later OpenPanelView for that name will try to create it
        // again.
        if (!UIFormList.ContainsKey(name))
        {
            if (obj == null)
            {
                return;
            }
            MGObject onGUI = new MGObject();
            onGUI.DisplayObject = obj;
            // The name prefix alone decides the parent layer: "Tips_ShopForm" goes under
            // m_UITipsLayer and "MainForm" under m_UILayer.
            if (name.StartsWith("Tips"))
            {
                m_UITipsLayer.AddAsChild(onGUI);
            }
            else
            {
                m_UILayer.AddAsChild(onGUI);
            }
            UIFormList.Add(name, onGUI);
        }
    }

    public void InitGUI()
    {
        // Replaces the dictionary, so calling InitGUI a second time forgets every form registered
        // before.
        UIFormList = new Dictionary<string, MGObject>();
        m_UILayer = Global.LayerMgr.GetLayer(LayerType.UI_LAYER);
        m_UITipsLayer = Global.LayerMgr.GetLayer(LayerType.UITIPS_LAYER);
        // All three forms get created and registered. Each non-Tips open hides the others, so only
        // MainForm, opened last, is left visible.
        this.OpenPanelView("ItemSelectForm");
        this.OpenPanelView("HeroSelectForm");
        this.OpenPanelView("MainForm");

    }

    /// <summary>
    /// 预加载,返回进度
    /// </summary>
    public float PreLoadGUI()
    {
        // Reading each property forces its atlas to load now rather than on first use. The value
        // is assigned back to the same field.
        m_ItemAtlas = ItemAtlas;
        m_CommonAtlas = CommonAtlas;
        m_HeroPicAtlas = HeroPicAtlas;
        m_FightAtlas = FightAtlas;
        //创建UI
        for (int i = (FormNameList.Length - 1); i >= 0; i--)
        {
            // Every form is created here. The non-Tips forms open last and each hides the rest,
            // so only MainForm, opened last of all, stays shown.
            this.OpenPanelView(FormNameList[i]);
        }
        return m_loadingPercent;
    }

    /// <summary>
    /// The path is glued between "Prefabs/GUI/" and the form name without a separator. For example,
    /// path "Sub/" with "MainForm" loads "Prefabs/GUI/Sub/MainForm", so a non-empty path needs its
    /// trailing slash.
    /// </summary>
    private UnityEngine.GameObject CreateForm(string formName, string path = "")
    {
        UnityEngine.GameObject go = null;
        //路径
        string loadPath = ("Prefabs/GUI/" + path) + formName;
        // Loaded as a Transform because the pool spawns from a Transform. The Tips branch loads
        // the same path again as a GameObject.
        UnityEngine.Transform form = Resources.Load(loadPath, typeof(UnityEngine.Transform)) as UnityEngine.Transform;
        if (formName.StartsWith("Tips"))
        {
            go = UnityEngine.Object.Instantiate(Resources.Load(loadPath, typeof(UnityEngine.GameObject))) as UnityEngine.GameObject;
        }
        else
        {
            go = PathologicalGames.PoolManager.Pools["GUI"].Spawn(form).gameObject;
        }
        // Registration and layer parenting happen here, right after creation.
        this.AddObjToUIMgr(formName, go);
        return go;
    }

    /// <summary>
    /// An existing form is re-activated and a missing one is created. Either way, a non-Tips form
    /// then hides every other registered form, Tips forms included.
    /// </summary>
    public void OpenPanelView(string formName, string path = "")
    {
        if (!UIFormList.ContainsKey(formName))
        {
            this.CreateForm(formName, path);
        }
        else
        {
            this.MakeFormVisiable(formName);
        }
        if(formName.StartsWith("Tips"))
        {
            
        }
        else
        {
            
            //关闭其他UI
            this.CloseAllButThis(formName);
        }
    }

    /// <summary>
    /// Unknown names are ignored, so closing a form that was never opened is a no-op.
    /// </summary>
    public void ClosePanelView(string formName)
    {
        if (!UIFormList.ContainsKey(formName))
        {
            return;
        }
        else
        {
            this.MakeFormHidden(formName);
        }
    }

    /// <summary>
    /// Iterating Keys while hiding forms is allowed here, because MakeFormHidden only toggles
    /// SetActive and never adds or removes dictionary entries.
    /// </summary>
    public void CloseAllButThis(string formName)
    {
        foreach (string key in UIFormList.Keys)
        {
            if (key == formName)
            {
                continue;
            }
            this.ClosePanelView(key);
        }
    }

    public void CloseAllButThis(string[] formNameList)
    {
        // Set when the current key appears in formNameList, then reset before the next key, so it
        // only ever describes one key at a time.
        bool hasUI = false;
        foreach (string key in UIFormList.Keys)
        {
            for (int i = 0; i < formNameList.Length; i++)
            {
                if (key == formNameList[i])
                {
                    hasUI = true;
                    break;
                }
            }
            if (hasUI)
            {
                hasUI = false;
            }
            else
            {
                this.ClosePanelView(key);
            }
        }
    }

    /// <summary>
    /// No-op when the name is unregistered or its display object is null.
    /// </summary>
    public void MakeFormHidden(string formName)
    {
        MGObject onGUI = null;
        if (!UIFormList.TryGetValue(formName, out onGUI))
        {
            return;
        }
        if (onGUI.DisplayObject == null)
        {
            return;
        }
        onGUI.DisplayObject.SetActive(false);
    }

    /// <summary>
    /// Mirror of MakeFormHidden: no-op when the name is unregistered or its display object is null.
    /// </summary>
    public void MakeFormVisiable(string formName)
    {
        MGObject onGUI = null;
        if (!UIFormList.TryGetValue(formName, out onGUI))
        {
            return;
        }
        if (onGUI.DisplayObject == null)
        {
            return;
        }
        onGUI.DisplayObject.SetActive(true);
    }

    /// <summary>
    /// sourceStr must be non-null. With departNum 0, no newlines are inserted and only the line
    /// count is computed, assuming 35 characters per line.
    /// </summary>
    public int DepartStringPerLine(UILabel targetLabel = null, string sourceStr = null, int departNum = 10)
    {
        int lines = 0;
        if (departNum == 0)
        {
            lines = Mathf.CeilToInt(sourceStr.Length * 1.0f / 35);
           
        }
        else
        {
            // Example: a 25-character string with departNum 10 gives CeilToInt(2.5) = 3 lines.
            // Newlines are then inserted at 10 and at 21, where 10*2 plus 1 skips the newline
            // already inserted, giving lines of 10, 10 and 5 characters.
            lines = Mathf.CeilToInt(sourceStr.Length * 1.0f / departNum);
            for (int i = 1; i < lines; i++)
            {
                sourceStr = sourceStr.Insert(departNum * i + (i - 1), "\n");
            }
        }
        if (targetLabel != null)
        {
            // Each line gets 25 units of label height, so 3 lines make a height of 75.
            targetLabel.height = lines * 25;
            targetLabel.text = sourceStr;
        }
        return lines;
        
    }

    public void UpdateGiftTimeShow()
    {
        // Both MainForm and FightResultForm must already be registered, because the dictionary
        // indexer is used with no existence check.
        MGObject onGUI = UIFormList["MainForm"];
        MainForm formSript = onGUI.DisplayObject.GetComponent<MainForm>();
        formSript.UpdateGiftTimeShow();

        onGUI = UIFormList["FightResultForm"];
        FightResultForm resultFormSript = onGUI.DisplayObject.GetComponent<FightResultForm>();
        resultFormSript.UpdateGiftTimeShow();
    }

    public void UpdateDailyRewardForm(int rIndex)
    {
        // Opening first guarantees the form exists before the indexer lookup below, and the open
        // also brings it to the front.
        this.OpenPanelView("Tips_DailyRewardForm");
        MGObject onGUI = UIFormList["Tips_DailyRewardForm"];
        Tips_DailyRewardForm formScript = onGUI.DisplayObject.GetComponent<Tips_DailyRewardForm>();
        formScript.UpdateRewardIndex(rIndex);
    }

    public void UpdatePayForm(int stateIndex)
    {
        // For stateIndex 6, the surprise form opens only when user data allows it. Any other value
        // opens the pay form and passes the index on.
        if (stateIndex == 6)
        {
            if (Global.DataMgr.UserData.IsCanShowGetSurpriseReward())
            {
                this.OpenPanelView("Tips_SurpriseForm");
            }
        }
        else
        {
            this.OpenPanelView("Tips_PayForm");
            MGObject onGUI = UIFormList["Tips_PayForm"];
            Tips_PayForm formScript = onGUI.DisplayObject.GetComponent<Tips_PayForm>();
            formScript.UpdatePayFormShow(stateIndex);
        }
    }

    public void ClosePayForm()
    {
        // All three Tips forms must already be registered. Each is closed through its form
        // script's close-button handler rather than by hiding it directly.
        MGObject onGUI = UIFormList["Tips_PayForm"];
        Tips_PayForm formScript = onGUI.DisplayObject.GetComponent<Tips_PayForm>();
        formScript.OnBtnCloseClick();

        onGUI = UIFormList["Tips_SurpriseForm"];
        Tips_SurpriseForm rSurpriseScript = onGUI.DisplayObject.GetComponent<Tips_SurpriseForm>();
        rSurpriseScript.OnBtnCloseClick();

        onGUI = UIFormList["Tips_FightRewardForm"];
        Tips_SurpriseForm rFightRewardScript = onGUI.DisplayObject.GetComponent<Tips_SurpriseForm>();
        rFightRewardScript.OnBtnCloseClick();
    }

    public void UpdateMailForm(RspNoticePack rspNoticePack)
    {
        // Opens the form first so it exists, then pushes the notice data into its script.
        this.OpenPanelView("Tips_MailForm");
        MGObject onGUI = UIFormList["Tips_MailForm"];
        Tips_MailForm formScript = onGUI.DisplayObject.GetComponent<Tips_MailForm>();
        formScript.UpdateNoticeData(rspNoticePack);
    }

    public void UpdateRankingForm(RspRankingPack rankingData)
    {
        // Opens the form first so it exists, then pushes the ranking data into its script.
        this.OpenPanelView("Tips_RankForm");
        MGObject onGUI = UIFormList["Tips_RankForm"];
        Tips_RankForm formScript = onGUI.DisplayObject.GetComponent<Tips_RankForm>();
        formScript.UpdateAllData(rankingData);
    }

    public void OpenFightResult(bool isWin)
    {
        // FightResultForm is not in FormNameList, so the first call here creates it through
        // OpenPanelView. Being non-Tips, it then hides every other form.
        this.OpenPanelView("FightResultForm");
        MGObject onGUI = UIFormList["FightResultForm"];
        FightResultForm formScript = onGUI.DisplayObject.GetComponent<FightResultForm>();
        formScript.UpdateInitShow(isWin);
    }

    /// <summary>
    /// Each of these refreshes only if its form exists and is currently active.
    /// </summary>
    public void UpdateAllTopShow()
    {
        this.UpdateHeroFormTopShow();
        this.UpdateItemFormTopShow();
        this.UpdateShopFormTopShow();
    }

    public void OpenResultForm()
    {
        Global.AudioMgr.PlayBGM(10, 1);
        // In normal mode the result screen shows as a loss; in any other mode GameOverForm opens
        // instead.
        if (Global.CharacterMgr.IsNormalMode)
        {
            this.OpenFightResult(false);
        }
        else
        {
            this.OpenPanelView("GameOverForm");
        }
        
    }
    #region Tips_StrenghForm
    private Tips_StrenghForm StrenghForm
    {
        get
        {
            // Stays null until the form has been registered. After that, the component is looked
            // up once and reused.
            if (m_StrenghForm == null && UIFormList.ContainsKey("Tips_StrenghForm"))
            {
                m_StrenghForm = UIFormList["Tips_StrenghForm"].DisplayObject.GetComponent<Tips_StrenghForm>();
            }
            return m_StrenghForm;
        }
    }

    public void OpenEquipStrengh(ushort heroId)
    {
        // The open must come first: before it, the property can still return null.
        this.OpenPanelView("Tips_StrenghForm");
        StrenghForm.UpdateDataShow(heroId);
    }

    public void UpdateStrenghForm(ushort heroId)
    {
        if(StrenghForm == null)
        {
            return;
        }
        StrenghForm.UpdateDataShow(heroId);
    }
    #endregion
    #region Tips_ShopForm
    private Tips_ShopForm ShopForm
    {
        get
        {
            if (m_ShopForm == null && UIFormList.ContainsKey("Tips_ShopForm"))
            {
                m_ShopForm = UIFormList["Tips_ShopForm"].DisplayObject.GetComponent<Tips_ShopForm>();
            }
            return m_ShopForm;
        }
    }

    public void OpenShop(int page)
    {
        this.OpenPanelView("Tips_ShopForm");
        // Guards against the case where the open failed to create the form.
        if (ShopForm == null)
        {
            return;
        }
        ShopForm.UpdatePagesShow(page);
    }

    public void UpdateShopFormTopShow()
    {
        // The activeInHierarchy check skips refreshing a shop that exists but is currently hidden.
        if (ShopForm != null && ShopForm.gameObject.activeInHierarchy)
        {
            ShopForm.UpdateTopShow();
        }
    }
    #endregion
    #region SelectItemForm
    private SelectItemForm SelectItemForm
    {
        get
        {
            if (m_SelectItemForm == null && UIFormList.ContainsKey("ItemSelectForm"))
            {
                m_SelectItemForm = UIFormList["ItemSelectForm"].DisplayObject.GetComponent<SelectItemForm>();
            }
            return m_SelectItemForm;
        }
    }
    public void UpdateItemFormTopShow()
    {
        if (SelectItemForm != null && SelectItemForm.gameObject.activeInHierarchy)
        {
            SelectItemForm.UpdateTopShow();
        }
    }
    public void UpdateItemFormStateShow()
    {
        if (SelectItemForm != null && SelectItemForm.gameObject.activeInHierarchy)
        {
            SelectItemForm.UpdateCurGetState();
            // The boom count is read from user data at call time, not cached.
            SelectItemForm.UpdateBoomNumShow(Global.DataMgr.UserData.RealBoomNum);
        }
    }
    #endregion
    #region SelectHeroForm
    private SelectHeroForm SelectHeroForm
    {
        get
        {
            if (m_SelectHeroForm == null && UIFormList.ContainsKey("HeroSelectForm"))
            {
                m_SelectHeroForm = UIFormList["HeroSelectForm"].DisplayObject.GetComponent<SelectHeroForm>();
            }
            return m_SelectHeroForm;
        }
    }
    public void UpdateHeroFormTopShow()
    {
        if (SelectHeroForm != null && SelectHeroForm.gameObject.activeInHierarchy)
        {
            SelectHeroForm.UpdateTopShow();
        }
    }

    public void UpdateSelectHeroForm()
    {
        // Quietly does nothing if the hero select form was never created. The two hero update
        // methods below guard the same way.
        if (SelectHeroForm == null)
        {
            return;
        }
        SelectHeroForm.UpdateDataShow();
    }

    public void UpdateBuyOrLvUpHero(int id)
    {
        if (SelectHeroForm == null)
        {
            return;
        }
        SelectHeroForm.UpdateBuyOrLvUpHero(id);
    }

    public void UpdateRemoveHero(int id)
    {
        if (SelectHeroForm == null)
        {
            return;
        }
        SelectHeroForm.UpdateRemoveHero(id);
    }
    #endregion
    #region FightForm
    private FightForm FightForm
    {
        get
        {
            if (m_FightForm == null && UIFormList.ContainsKey("FightForm"))
            {
                m_FightForm = UIFormList["FightForm"].DisplayObject.GetComponent<FightForm>();
            }
            return m_FightForm;
        }
    }
    public bool IsFightingState()
    {
        if (FightForm == null)
        {
            return false;
        }
        // True only while the fight form exists and its object is active in the hierarchy, so a
        // hidden fight form reports false.
        return UIFormList["FightForm"].DisplayObject.activeInHierarchy;
    }
    public void UpdateFightFormTopShow()
    {
        if (FightForm == null)
        {
            return;
        }
        // Score and gold are read fresh from user data on every call.
        FightForm.UpdateScore(Global.DataMgr.UserData.CurScore);
        FightForm.UpdateGold(Global.DataMgr.UserData.CurFightGold);
    }

    public void UpdateFightFormBtnEnable(bool isEnable)
    {
        // Assumes the fight form has already been created, as there is no null check here or in
        // the next method.
        FightForm.UpdateBtnsEnable(isEnable);
    }


    public void UpdateFightFormGuideState(int index)
    {
        FightForm.OnFightGuideStart(index);

    }

    public void UpdateFightFormHeroHead(int selectIndex)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.UpdateHeroHeadCover(selectIndex);
    }

    public void UpdateFightFormHeroHP(float  hpPercent)
    {
        if (FightForm == null)
        {
            return;
        }
        // The percentage goes to the hero slot of the player's current role index.
        FightForm.UpdateHeroHP(Global.MainPlayerMgr.CurRoleIndex, hpPercent);
    }

    public void InitFightFormAllHeroHP()
    {
        if (FightForm == null)
        {
            return;
        }
        // Resets hero slots 0, 1 and 2 to full, with 1 meaning 100 percent.
        FightForm.UpdateHeroHP(0, 1);
        FightForm.UpdateHeroHP(1, 1);
        FightForm.UpdateHeroHP(2, 1);
    }

    public void UpdateFightFormBossHP(float hpPercent)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.UpdateBossHP(hpPercent);
    }

    public void UpdateFightFormBossName(ushort id)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.UpdateBossName(id);
    }

    public void UpdateFightFormSkillPercent(float skillCDPercent)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.UpdateBtnSkillCDPercent(skillCDPercent);
    }

    public void AddMonsterHPBar2Target(Monster monster)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.AddMonsterHPBar2Target(monster);
    }

    public void AddSorceEffect(Point monsterScreenPos, int scoreValue)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.AddSorceEffect(monsterScreenPos, scoreValue);
    }

    public void AddBossKillEffect(Point bossScreenPos, int level)
    {
        if (FightForm == null)
        {
            return;
        }
        // Boss kill effects are suppressed in normal mode.
        if (Global.CharacterMgr.IsNormalMode)
        {
            return;
        }
        FightForm.AddBossKillEffect(bossScreenPos, level);
    }

    public void AddEffect2FightForm(ushort id, float DestoryTime = 0.0f)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.AddUIEffect(id, DestoryTime);
    }

    public void AddUseItemEffect2FightForm(ushort effID)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.AddUseItemUIEffect(effID);
    }

    public void AddCombEffect2FightForm()
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.AddUICOMBEffect();
    }

    public void AddSkillEffect2FightForm(ushort id, float DestoryTime = 0.0f,ushort HeroID = 0)
    {
        if (FightForm == null)
        {
            return;
        }
        FightForm.AddSkillUIEffect(id, DestoryTime,HeroID);
    }
    #endregion
    public void AddEffect2UITop(ushort id, Point screenPoint)
    {
        UnityEngine.GameObject go = null;
        //路径
        string effName = string.Format("E{0:D4}", id);
        string loadPath = ("Prefabs/GUI/" + effName);
        go = UnityEngine.Object.Instantiate(Resources.Load(loadPath)) as UnityEngine.GameObject;

        SpriteObject sObj = new SpriteObject();
        sObj.DisplayObject = go;

        Effect pComponet = go.GetComponent<Effect>();
        if (pComponet != null)
        {
            // Setting the sorting layer name keeps the effect drawn on the same top UI layer it is
            // parented to.
            pComponet.SortingLayerName = LayerType.UI_TOP_LAYER.ToString();
        }

        Global.LayerMgr.GetLayer(LayerType.UI_TOP_LAYER).AddAsChild(sObj);
        // The position is set after parenting, so the point is read as a position local to the top
        // UI layer.
        sObj.DisplayObject.transform.localPosition = new UnityEngine.Vector3(screenPoint.x, screenPoint.y, 0);
    }
  
    /// <summary>
    /// 屏幕物体移动动画
    /// </summary>
    public TweenPosition AddTweenPostion(UnityEngine.GameObject target, Point pFrom = null, Point pTo = null, float fDuration = 0.5f, float fDelay = 0.1f)
    {
        TweenPosition   tp = null;
        // Every call adds another TweenPosition to the target. The slide helpers chain two of
        // them, and FinishedCallback later strips them all.
        tp = target.AddComponent<TweenPosition>();
        if (pFrom == null || pTo == null)
        {
            return null;
        }
        tp.from = new UnityEngine.Vector3(pFrom.x, pFrom.y, 0.0f);
        tp.to = new UnityEngine.Vector3(pTo.x, pTo.y, 0.0f);
        tp.duration = fDuration;
        tp.delay = fDelay;

        // Ease-in-out from 0 to 1 over the normalized duration.
        tp.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        return tp;
    }
    /// <summary>
    /// 淡入淡出
    /// </summary>
    public TweenAlpha AddTweenAlpha(UnityEngine.GameObject target, float pFrom = 0, float pTo = 1, float fDuration = 0.5f, float fDelay = 0.1f)
    {
        TweenAlpha ta = null;
        // If the target already has a TweenAlpha, that one is returned unchanged and the new from,
        // to, duration and delay values are ignored.
        TweenAlpha old = target.GetComponent<TweenAlpha>();
        if(old != null)
        {
            return old;
        }
        ta = target.AddComponent<TweenAlpha>();
        ta.from = pFrom;
        ta.to = pTo;
        ta.duration = fDuration;
        ta.delay = fDelay;

        ta.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        return ta;
    }


    /// <summary>
    /// 缩放
    /// </summary>
    public TweenScale AddTweenScale(UnityEngine.GameObject target, Point pFrom = null, Point pTo = null, float fDuration = 0.5f, float fDelay = 0.1f)
    {
        TweenScale ts = null;
        TweenScale old =  target.GetComponent<TweenScale>();
        if(old != null)
        {
            // Any previous TweenScale is destroyed so the new one is the only scale tween on the
            // target.
            UnityEngine.Object.Destroy(old);
        }
        ts = target.AddComponent<TweenScale>();
        if (pFrom == null || pTo == null)
        {
            return null;
        }
        // Only x and y come from the points; the z scale is set to 0 at both ends.
        ts.from = new UnityEngine.Vector3(pFrom.x, pFrom.y, 0);
        ts.to = new UnityEngine.Vector3(pTo.x, pTo.y, 0);
        ts.duration = fDuration;
        ts.delay = fDelay;

        ts.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        ts.enabled = true;

        return ts;
    }


    /// <summary>
    /// 屏幕上下动界面动画
    /// </summary>
    public void UIAddUDInEffect(UnityEngine.GameObject target, float targetY = 0, float fDuration = 0.3f, float fDelay = 0.1f, bool isDropIn = true, EventDelegate OnFinished = null)
    {
        if (target == null)
        {
            return;
        }
        // Example: startY 0, targetY 0 and isDropIn true first move to -50 over fDuration, then
        // settle back to 0 over 0.1s. With isDropIn false, the overshoot goes to +50 instead.
        int upOrDown = isDropIn ? 1 : -1;
        float startX = target.transform.localPosition.x;
        float startY = target.transform.localPosition.y;
        //移动
        Global.GUIMgr.AddTweenPostion(target, new Point(startX, startY), new Point(startX, startY + targetY - upOrDown * 50), fDuration, fDelay);
        //归位
        TweenPosition tp = Global.GUIMgr.AddTweenPostion(target, new Point(startX, startY + targetY - upOrDown * 50), new Point(startX, startY + targetY), 0.1f, fDelay + fDuration);
        // Only the second, settling tween gets callbacks, so they fire after the whole motion
        // ends. The cleanup is added before the caller's OnFinished.
        EventDelegate.Add(tp.onFinished, FinishedCallback);
        if (OnFinished == null)
        {
            return;
        }
        EventDelegate.Add(tp.onFinished, OnFinished);
    }

    public void UIAddUDOutEffect(UnityEngine.GameObject target, float targetY = 600, float fDuration = 0.3f, float fDelay = 0.1f, EventDelegate OnFinished = null)
    {
        if (target == null)
        {
            return;
        }

        float startX = target.transform.localPosition.x;
        float startY = target.transform.localPosition.y;
        //移动
        TweenPosition tp = Global.GUIMgr.AddTweenPostion(target, new Point(startX, startY), new Point(startX, startY + targetY), fDuration, fDelay);

        EventDelegate.Add(tp.onFinished, FinishedCallback);
        if (OnFinished == null)
        {
            return;
        }
        EventDelegate.Add(tp.onFinished, OnFinished);
    }

    /// <summary>
    /// 屏幕左右动界面动画
    /// </summary>
    public void UIAddLRInEffect(UnityEngine.GameObject target, float targetX = 0, float fDuration = 0.3f, float fDelay = 0.1f, bool isLeftIn = true, EventDelegate OnFinished = null)
    {
        if (target == null)
        {
            return;
        }
        // Example: startX 0, targetX 0 and isLeftIn true overshoot to +50 and then settle at 0.
        // With isLeftIn false, the overshoot goes to -50.
        int leftOrRight = isLeftIn ? 1 : -1;
        float startX = target.transform.localPosition.x;
        float startY = target.transform.localPosition.y;
        //移动
        Global.GUIMgr.AddTweenPostion(target, new Point(startX, startY), new Point(startX + targetX + leftOrRight * 50, startY), fDuration, fDelay);
        //归位
        TweenPosition tp = Global.GUIMgr.AddTweenPostion(target, new Point(startX + targetX + leftOrRight * 50, startY), new Point(startX + targetX, startY), 0.1f, fDelay + fDuration);
        
        EventDelegate.Add(tp.onFinished, FinishedCallback);
        if (OnFinished == null)
        {
            return;
        }
        EventDelegate.Add(tp.onFinished, OnFinished);
    }

    public void UIAddLROutEffect(UnityEngine.GameObject target, float targetX = 600, float fDuration = 0.3f, float fDelay = 0.1f, EventDelegate OnFinished = null)
    {
        if(target == null)
        {
            return;
        }
        float startX = target.transform.localPosition.x;
        float startY = target.transform.localPosition.y;
        // One straight tween that moves the target by targetX, with no overshoot step.
        TweenPosition tp = Global.GUIMgr.AddTweenPostion(target, new Point(startX, startY), new Point(startX + targetX, startY), fDuration, fDelay);

        EventDelegate.Add(tp.onFinished, FinishedCallback);
        if (OnFinished == null)
        {
            return;
        }
        EventDelegate.Add(tp.onFinished, OnFinished);
    }

    void FinishedCallback()
    {
        // UITweener.current is the tween whose onFinished is firing. Every TweenPosition on its
        // object is disabled and destroyed, so repeated slides do not pile up tween components.
        TweenPosition[] tps = UITweener.current.gameObject.GetComponents<TweenPosition>();
        for(int i = 0; i < tps.Length; i++)
        {
            tps[i].enabled = false;
            UnityEngine.Object.Destroy(tps[i]);
        }
    }
}

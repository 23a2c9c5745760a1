/*
 * Drives the hero selection screen. It spawns one pooled page per hero from the data manager's
 * hero list into a centred scroll grid, shows up to three in-use heroes as head icons beside a
 * count label, and mirrors the gold and diamond totals. Hero IDs are 1-based, so hero id N is
 * looked up as HeroInfoList[N-1] throughout. OnEnable plays entry effects and queues tutorial
 * guide steps, and OnDisable moves the same widgets back to their starting offsets so the effects
 * can replay. The public Update methods re-read the shared user data and refresh pages or
 * counters.
 */
using UnityEngine;
using System.Collections;

public class SelectHeroForm : MonoBehaviour {

    private Transform m_Tran;

    private UIButton btn_back;
    private UIButton btn_next;
    private Transform go_gold;
    private Transform go_diamond;
    private Transform go_scroll;
    private Transform grid_Trans;
    private Transform go_HeroHeadPic;
    private HeroItemPageInfo[] HeroInfoList;
    public UISprite[] Sprite_SelectedHero;


    private UILabel Label_Selected;
    private UILabel Label_gold;
    private UILabel Label_diamond;


    private UIScrollView m_ScrollView;
    private UIGrid grid;
    private UICenterOnChild centerControl;

    private RUserData curUserData;

    /// <summary>
    /// Caches child widgets by name. A missing child is skipped and its field stays null, and the
    /// null checks in UpdateDataShow and UpdateTopShow rely on that. The gold and diamond labels
    /// are found under each container's Label_num child.
    /// </summary>
    void Awake()
    {
        m_Tran = transform;
        Transform tempTran = null;
        tempTran = m_Tran.FindChild("btn_back");
        if (tempTran != null)
        {
            btn_back = tempTran.GetComponent<UIButton>();
        }
        tempTran = m_Tran.FindChild("btn_next");
        if (tempTran != null)
        {
            btn_next = tempTran.GetComponent<UIButton>();
        }
        tempTran = m_Tran.FindChild("Label_Selected");
        if (tempTran != null)
        {
            Label_Selected = tempTran.GetComponent<UILabel>();
        }
        go_HeroHeadPic= m_Tran.FindChild("go_SelectedList");
        tempTran = m_Tran.FindChild("go_diamond");
        if (tempTran != null)
        {
            go_diamond = tempTran;
            Label_diamond = tempTran.FindChild("Label_num").GetComponent<UILabel>();
        }
        tempTran = m_Tran.FindChild("go_gold");
        if (tempTran != null)
        {
            go_gold = tempTran;
            Label_gold = tempTran.FindChild("Label_num").GetComponent<UILabel>();
        }
        tempTran = m_Tran.FindChild("go_scroll");
        if (tempTran != null)
        {
            go_scroll = tempTran;
            // The grid and the centring component are searched beneath the scroll view, so both
            // stay null if there is no scroll view.
            m_ScrollView = tempTran.GetComponentInChildren<UIScrollView>();
            if (m_ScrollView != null)
            {
                grid = m_ScrollView.GetComponentInChildren<UIGrid>();
                centerControl = m_ScrollView.GetComponentInChildren<UICenterOnChild>();
            }
        }


    }

    /// <summary>
    /// InitScrollView has no yield before its loop, so StartCoroutine runs the whole spawn loop at
    /// once. HeroInfoList is therefore filled before UpdateDataShow runs.
    /// </summary>
    void Start () {

        StartCoroutine(InitScrollView());

        UpdateDataShow();
    }
    /// <summary>
    /// On first activation this runs before Start, so it must not index HeroInfoList directly. The
    /// MoveCenter coroutines wait a frame first, and by then Start has built the pages. curUserData
    /// is set here because UpdateTopShow reads it.
    /// </summary>
    void OnEnable()
    {
        curUserData = Global.DataMgr.UserData;

        Global.GUIMgr.UIAddLRInEffect(btn_back.gameObject, 170f, 0.3f, 0.2f, true);
        Global.GUIMgr.UIAddLRInEffect(btn_next.gameObject, -170f, 0.3f, 0.2f, false);

        Global.GUIMgr.UIAddLRInEffect(go_gold.gameObject, 435f, 0.3f, 0.1f, true);
        Global.GUIMgr.UIAddLRInEffect(go_diamond.gameObject, -435f, 0.3f, 0.1f, false);
        Global.GUIMgr.UIAddLRInEffect(go_scroll.gameObject, -600f, 0.3f, 0.1f, false);

        Global.GUIMgr.UIAddUDInEffect(go_HeroHeadPic.gameObject, 200f, 0.3f, 0.2f, false);
        Global.GUIMgr.UIAddUDInEffect(Sprite_SelectedHero[0].gameObject, 200f, 0.3f, 0.3f, false);
        Global.GUIMgr.UIAddUDInEffect(Sprite_SelectedHero[1].gameObject, 200f, 0.3f, 0.35f, false);
        // Only the last head sprite's effect carries OnUIInFinished as its finish callback. That
        // callback opens the pending guide steps once the entry effects end.
        Global.GUIMgr.UIAddUDInEffect(Sprite_SelectedHero[2].gameObject, 200f, 0.3f, 0.4f, false, new EventDelegate(OnUIInFinished));

        // The CancelHeroSelect step centres the fourth page (index 3). The OpenStrenghEquip step
        // centres the page of the third in-use hero, e.g. in-use IDs [1,2,5] centre
        // HeroInfoList[4].
        if (Global.GuideMgr.IsCanOpen(GuideState.CancelHeroSelect))
        {
            StartCoroutine(MoveCenter(3));
        }
        if (Global.GuideMgr.IsCanOpen(GuideState.OpenStrenghEquip))
        {
            StartCoroutine(MoveCenter(curUserData._InUseHeroIDList[2]-1));
        }

        UpdateTopShow();

    }

    /// <summary>
    /// Waits one frame, then re-enables scrolling and the target page's two buttons, which
    /// OnBtnCancelSelectClick may have disabled, and centres that page. After 0.4 s it opens the
    /// OpenStrenghEquip guide on the third in-use hero's button, whatever index was passed.
    /// </summary>
    private IEnumerator MoveCenter(int index)
    {
        yield return 1;
        if (centerControl != null && centerControl.enabled)
        {
            m_ScrollView.enabled = true;
            HeroInfoList[index].Btn_StrenghEquip.isEnabled = true;
            HeroInfoList[index].Btn_lvlup.isEnabled = true;
            centerControl.CenterOn(HeroInfoList[index].transform);

        }
        yield return new WaitForSeconds(0.4f);
        Global.GuideMgr.OpenGuide(GuideState.OpenStrenghEquip, HeroInfoList[curUserData._InUseHeroIDList[2] - 1].Btn_StrenghEquip.transform);

    }

    /// <summary>
    /// Opens four guide steps: three are anchored to the next button and one to the first head
    /// sprite.
    /// </summary>
    void OnUIInFinished()
    {
        Global.GuideMgr.OpenGuide(GuideState.OpenSelectScene1, btn_next.transform);
        Global.GuideMgr.OpenGuide(GuideState.CancelHeroSelect, Sprite_SelectedHero[0].transform);
        Global.GuideMgr.OpenGuide(GuideState.OpenSelectScene2, btn_next.transform);
        Global.GuideMgr.OpenGuide(GuideState.Next2SelectItem, btn_next.transform);

    }

    /// <summary>
    /// Moves each animated widget back to its starting offset, keeping the other coordinate.
    /// Buttons, currency boxes and the scroll area move horizontally; the head list and icons move
    /// vertically. This lets the OnEnable effects replay from the same place.
    /// </summary>
    void OnDisable()
    {
        btn_back.transform.localPosition = new Vector3(-400f, btn_back.transform.localPosition.y, 0);
        btn_next.transform.localPosition = new Vector3(400f, btn_next.transform.localPosition.y, 0);
        go_gold.localPosition = new Vector3(-500f, go_gold.localPosition.y, 0);
        go_diamond.localPosition = new Vector3(500f, go_diamond.localPosition.y, 0);
        go_scroll.localPosition = new Vector3(600f, go_scroll.localPosition.y, 0);
        go_HeroHeadPic.localPosition = new Vector3(go_HeroHeadPic.localPosition.x, -620f, 0);
        Sprite_SelectedHero[0].transform.localPosition = new Vector3(Sprite_SelectedHero[0].transform.localPosition.x, -200, 0);
        Sprite_SelectedHero[1].transform.localPosition = new Vector3(Sprite_SelectedHero[1].transform.localPosition.x, -200, 0);
        Sprite_SelectedHero[2].transform.localPosition = new Vector3(Sprite_SelectedHero[2].transform.localPosition.x, -200, 0);
    }



    /// <summary>
    /// Loads the page prefab and spawns one instance from the "GUI" pool per HeroDataList entry, so
    /// HeroInfoList[i] matches HeroDataList[i]. Each page is parented to the grid at zero local
    /// position. Centring on the first page needs at least one hero in the list.
    /// </summary>
    IEnumerator InitScrollView()
    {
        string pPath = "Prefabs/GUI/HeroItemPage";
        ArrayList HeroList = Global.DataMgr.HeroDataList;
        HeroInfoList = new HeroItemPageInfo[HeroList.Count];
        for (int i = 0; i < HeroList.Count; i++)
        {
            Transform trans = Resources.Load(pPath, typeof(Transform)) as Transform;
            GameObject tempObj = PathologicalGames.PoolManager.Pools["GUI"].Spawn(trans).gameObject;

            RHeroData tempData = (RHeroData)HeroList[i];
            // Giving each page the scroll view lets a drag on the page scroll the list.
            tempObj.GetComponent<UIDragScrollView>().scrollView = m_ScrollView;

            HeroInfoList[i] = tempObj.GetComponent<HeroItemPageInfo>();
            HeroInfoList[i].UpdateDataShow(tempData);

            tempObj.transform.parent = grid.transform;
            tempObj.transform.localPosition = Vector3.zero;
        }

        if (centerControl.enabled == true)
        {
            centerControl.CenterOn(HeroInfoList[0].transform);
        }

        yield return null;
    }


    /// <summary>
    /// Re-reads the user data and colours the counter green at three or more in-use heroes, red
    /// below that. It writes the count as count/3, e.g. two heroes give a red "2/3".
    /// </summary>
    public void UpdateDataShow()
    {

        curUserData = Global.DataMgr.UserData;
        if (Label_Selected != null)
        {
            if (curUserData._InUseHeroIDList.Count >= 3)
            {
                Label_Selected.color = Color.green;
            }
            else
            {
                Label_Selected.color = Color.red;
            }
            // Pops the counter to 1.5x over 0.2 s; OnScaleFinished then shrinks it back to 1x over
            // 0.1 s.
            TweenScale tempTweenScale = TweenScale.Begin(Label_Selected.gameObject, 0.2f, Vector3.one * 1.5f);
            EventDelegate.Add(tempTweenScale.onFinished, new EventDelegate(OnScaleFinished));
            Label_Selected.text = curUserData._InUseHeroIDList.Count + "/3";
        }
        UpdateSelectedHeroShow();

    }

    /// <summary>
    /// Fills the three head slots in order: slot i shows "ui_select_head{id}" for the i-th in-use
    /// hero, e.g. id 5 gives "ui_select_head5". Slots past the in-use count are hidden.
    /// Sprite_SelectedHero must hold at least three sprites.
    /// </summary>
    void UpdateSelectedHeroShow()
    {
        for (int i = 0; i < 3; i++)
        {
            Sprite_SelectedHero[i].atlas = Global.GUIMgr.FightAtlas;
            if (i < curUserData._InUseHeroIDList.Count)
            {
                Sprite_SelectedHero[i].enabled = true;
                Sprite_SelectedHero[i].spriteName = string.Format("ui_select_head{0}", curUserData._InUseHeroIDList[i]);
            }
            else
            {
                Sprite_SelectedHero[i].enabled = false;
            }
            Sprite_SelectedHero[i].MakePixelPerfect();
        }
    }

    /// <summary>
    /// Uses curUserData, so OnEnable or UpdateDataShow must have set it first.
    /// </summary>
    public void UpdateTopShow()
    {
        if (Label_gold != null)
        {
            Label_gold.text = curUserData.Gold.ToString();
        }
        if (Label_diamond != null)
        {
            Label_diamond.text = curUserData.Diamond.ToString();
        }
        Global.GuideMgr.OpenGuide(GuideState.OpenSelectScene3, btn_next.transform);
        
    }

    void OnScaleFinished()
    {
        TweenScale.Begin(Label_Selected.gameObject, 0.1f, Vector3.one);
    }

    public void OnGoldAddClick()
    {
        Global.GUIMgr.OpenShop(0);
    }
    public void OnDiamondAddClick()
    {
        Global.GUIMgr.OpenShop((int)ShopType.ShopStone);
    }
	
    /// <summary>
    /// Loops to ConstPreference.MAX_HERO_NUM rather than HeroInfoList.Length, so at least that many
    /// pages must have been spawned.
    /// </summary>
    public void UpdateAllView()
    {
        for (int i = 0; i < ConstPreference.MAX_HERO_NUM; i++)
        {
            HeroInfoList[i].UpdateAllView();
        }
        
    }

    /// <summary>
    /// An id above -1 refreshes just that hero's page, e.g. id 3 refreshes HeroInfoList[2]. The
    /// default -1 refreshes every page up to MAX_HERO_NUM.
    /// </summary>
    public void UpdateBuyOrLvUpHero(int id=-1)
    {
        if (id > -1)
        {
            HeroInfoList[id-1].UpdateBuyOrLvUpHero();
        }
        else
        {
            for (int i = 0; i < ConstPreference.MAX_HERO_NUM; i++)
            {
                HeroInfoList[i].UpdateBuyOrLvUpHero();
            }
        }
        
    }
    /// <summary>
    /// Only ids above -1 do anything; the default -1 refreshes nothing.
    /// </summary>
    public void UpdateRemoveHero(int id=-1)
    {
        if (id > -1)
        {
            HeroInfoList[id-1].UpdateRemoveHero();
        }
    }

    /// <summary>
    /// Refreshes the page of every in-use hero, then the counter and head icons through
    /// UpdateDataShow.
    /// </summary>
    public void UpdateSelectHero()
    {
        for (int i = 0; i < curUserData._InUseHeroIDList.Count; i++)
        {
            HeroInfoList[curUserData._InUseHeroIDList[i]-1].UpdateSelectHero();
        }
        UpdateDataShow();
        
    }

    public void OnBtnBackClick()
    {
        Global.GUIMgr.OpenPanelView("MainForm");

    }

    /// <summary>
    /// The clicked slot comes from the last character of the button name, e.g. a name ending in 2
    /// gives idx 1, so only single-digit suffixes work. Slots past the in-use count are ignored.
    /// The hero is removed only while the slot's sprite is visible, and its page is refreshed
    /// either way.
    /// </summary>
    public void OnBtnCancelSelectClick()
    {
        string name = UIButton.current.name;
        int idx = int.Parse(name.Substring(name.Length-1, 1))-1;

        if (idx >= curUserData._InUseHeroIDList.Count)
            return;
        
        int tempHeroId = curUserData._InUseHeroIDList[idx];
        if (UIButton.current.transform.GetComponent<UISprite>().enabled)
        {
            Global.DataMgr.UserData.RemoveHeroInUseByIdx(idx);
        }

        HeroInfoList[tempHeroId-1].UpdateSelectHero();

        Global.GuideMgr.CloseGuide(GuideState.CancelHeroSelect, Sprite_SelectedHero[0].transform);
        Global.GuideMgr.OpenGuide(GuideState.ClickSelectHero, HeroInfoList[3].transform);

        // While the ClickSelectHero guide can open, scrolling and the fourth page's buttons are
        // locked. OnBtnNextClick and MoveCenter turn them back on.
        if (Global.GuideMgr.IsCanOpen(GuideState.ClickSelectHero))
        {
            m_ScrollView.enabled = false;
            HeroInfoList[3].Btn_StrenghEquip.isEnabled = false;
            HeroInfoList[3].Btn_lvlup.isEnabled = false;
        }

        UpdateSelectHero();

    }

    /// <summary>
    /// Moving on needs exactly three in-use heroes; otherwise an OK dialog is shown. IsNormalMode
    /// picks the next panel. CurState is set to GameClearData in both cases.
    /// </summary>
    public void OnBtnNextClick()
    {
        if (Global.DataMgr.UserData._InUseHeroIDList.Count == 3)
        {

            Global.GuideMgr.CloseGuide(GuideState.OpenSelectScene1, UIButton.current.transform);
            Global.GuideMgr.CloseGuide(GuideState.OpenSelectScene2, UIButton.current.transform);
            Global.GuideMgr.CloseGuide(GuideState.OpenSelectScene3, UIButton.current.transform);
            Global.GuideMgr.CloseGuide(GuideState.Next2SelectItem, UIButton.current.transform);
            // Undoes the lock that OnBtnCancelSelectClick sets on scrolling and the fourth page's
            // buttons.
            m_ScrollView.enabled = true;
            HeroInfoList[3].Btn_StrenghEquip.isEnabled = true;
            HeroInfoList[3].Btn_lvlup.isEnabled = true;
            if (Global.CharacterMgr.IsNormalMode)
            {
                Global.GUIMgr.OpenPanelView("SelectSceneLvForm");
            }
            else
            {
                Global.GUIMgr.OpenPanelView("ItemSelectForm");
            }

            
        }
        else
        {
            Global.ShowOkDialog("上阵英雄未达3人,请选择添加上阵英雄", "确认", false, "确认", null);
        }
        Global.CurState = GameState.GameClearData;
    }
}

/*
 * Equipment-strengthening list for one hero, shown as a centred scroll view of item rows named
 * item0, item1 and so on. Awake caches each row's name, description, picture and the cost widgets
 * under its "btn_strengh{i}" button, all in arrays indexed by row number, and parks the rows
 * off-screen. OnEnable slides the panel and rows in with a stagger, and the last row's slide opens
 * the strengthen guide. UpdateDataShow fills the rows from the hero's equipment list. Drag
 * handling keeps the centred row away from both ends. A strengthen click passes a 1-based item
 * number to the user data and moves the guide on to the close button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tips_StrenghForm : MonoBehaviour
{

    public UIButton btn_close;

    private Transform m_Tran;
    private UInt16 m_CurHeroId;

    private Transform go_panel;
    private Transform go_scrollView;
    private Transform grid_Trans;
    private Transform[] ItemChildren;

    private UIScrollView m_ScrollView;
    private UICenterOnChild centerControl;
    private UIGrid grid;

    private UILabel[] Labels_name;
    private UILabel[] Labels_Introduction;
    private UILabel[] Labels_Cost;
    private UISprite[] Sprites_ItemPic;
    private UISprite[] Sprite_MoneyPic;

    private ArrayList m_ItemList;

    #region init
    // Use this for initialization
    void Awake()
    {
        m_Tran = transform;

        Transform transTemp = null;
        transTemp = m_Tran.FindChild("go_panel");
        if (transTemp != null)
        {
            go_panel = transTemp;
        }

        transTemp = m_Tran.FindChild("go_itemList");
        if (transTemp != null)
        {
            go_scrollView = transTemp;
            m_ScrollView = transTemp.GetComponentInChildren<UIScrollView>();

            grid = m_ScrollView.GetComponentInChildren<UIGrid>();
            grid_Trans = grid.transform;
            // All arrays are sized by the grid's child count and filled by row name. The children
            // must therefore be named item0 through item(n-1), or the lookups below come back
            // null.
            ItemChildren = new Transform[grid_Trans.childCount];
            Labels_name = new UILabel[grid_Trans.childCount];
            Labels_Introduction = new UILabel[grid_Trans.childCount];
            Labels_Cost = new UILabel[grid_Trans.childCount];
            Sprite_MoneyPic = new UISprite[grid_Trans.childCount];
            Sprites_ItemPic = new UISprite[grid_Trans.childCount];

            for (int i = 0; i < grid_Trans.childCount; i++)
            {
                ItemChildren[i] = grid_Trans.FindChild("item" + i);
                if (ItemChildren[i] != null)
                {
                    Labels_name[i] = ItemChildren[i].FindChild("Label_name").GetComponent<UILabel>();
                    Labels_Introduction[i] = ItemChildren[i].FindChild("Label_Introduction").GetComponent<UILabel>();
                    Sprites_ItemPic[i] = ItemChildren[i].FindChild("item_pic").GetComponent<UISprite>();
                    Transform tempTrans = ItemChildren[i].FindChild("btn_strengh" + i);
                    Sprite_MoneyPic[i] = tempTrans.FindChild("money_pic").GetComponent<UISprite>();
                    Labels_Cost[i] = tempTrans.FindChild("Label_cost").GetComponent<UILabel>();
                }
                // Every row starts at x 800 so the staggered slide-in in OnEnable begins
                // off-screen.
                ItemChildren[i].localPosition = new Vector3(800f, ItemChildren[i].localPosition.y, 0);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        if (m_ScrollView != null)
        {
            m_ScrollView.onDragFinished += OnScrollDragFinished;
            centerControl = m_ScrollView.GetComponentInChildren<UICenterOnChild>();
            // Starting on item2 needs at least three rows. It also matches the rule in
            // OnScrollDragFinished that rows 0 and 1 are never left centred.
            if (centerControl.enabled)
            {
                centerControl.CenterOn(ItemChildren[2]);
            }
        }
    }

    void OnEnable()
    {
        Global.GUIMgr.UIAddLRInEffect(go_panel.gameObject, -800f, 0.3f, 0.1f, false, null);
        Global.GUIMgr.UIAddLRInEffect(go_scrollView.gameObject, -800f, 0.3f, 0.1f, false, null);
        for (int i = 0; i < grid_Trans.childCount; i++)
        {
            //在最后一个item上添加回调事件
            if (i == grid_Trans.childCount - 1)
            {
                // The fourth argument grows by 0.05 per row. With five rows, it runs 0.15, 0.20,
                // 0.25, 0.30 and 0.35. Only the last row carries the finish callback.
                Global.GUIMgr.UIAddLRInEffect(ItemChildren[i].gameObject, -800f, 0.3f, 0.15f + 0.05f * i, false, new EventDelegate(OnUIFinished));
            }
            else
            {
                Global.GUIMgr.UIAddLRInEffect(ItemChildren[i].gameObject, -800f, 0.3f, 0.15f + 0.05f * i, false, null);
            }
        }
    }

    private void OnUIFinished()
    {
        // The guide is pointed at the first row's strengthen button.
        Global.GuideMgr.OpenGuide(GuideState.StrenghEquip, ItemChildren[0].FindChild("btn_strengh0"));
    }

    void OnDisable()
    {
        go_panel.localPosition = new Vector3(800f, go_panel.localPosition.y, 0);
        go_scrollView.localPosition = new Vector3(800f, go_scrollView.localPosition.y, 0);
        for (int i = 0; i < grid_Trans.childCount; i++)
        {
            ItemChildren[i].localPosition = new Vector3(800f, ItemChildren[i].localPosition.y, 0);
        }
    }
    #endregion

    public void UpdateDataShow(UInt16 heroId)
    {
        m_CurHeroId = heroId;
        List<Equipment> EquipList = Global.DataMgr.UserData.GetEquipListByHeroID(heroId);
        for (int i = 0; i < ItemChildren.Length; i++)
        {
            UIButton StrenghBtn = ItemChildren[i].FindChild("btn_strengh" + i).GetComponent<UIButton>();
            // EquipList is indexed by row, so it needs at least as many entries as there are rows.
            // A row whose level has reached the maximum gets its button disabled.
            if (EquipList[i]._Level >= ConstPreference.Max_Equip_Lv)
            {
                StrenghBtn.isEnabled = false;
            }
            else
            {
                StrenghBtn.isEnabled = true;
            }

            string tempstr = string.Empty;
            if (EquipList[i]._Level > 0)
            {
                // Level 3 on an item named "Sword" shows "Sword[00ff00] +3". The bracketed hex is
                // an NGUI colour tag, so the suffix is drawn in green. Level 0 adds nothing.
                tempstr = string.Format("[{0}] +{1}", "00ff00", EquipList[i]._Level);
            }
            Labels_name[i].text = EquipList[i]._Name + tempstr;
            Labels_Introduction[i].text = EquipList[i].Introduction;
            // The description height is reset to a fixed 28 each time the text is replaced.
            Labels_Introduction[i].height = 28;
            Labels_Cost[i].text = EquipList[i]._CurCost.ToString();

            // Money type 0 shows the gold icon, and every other value shows the diamond icon.
            Sprite_MoneyPic[i].spriteName = EquipList[i]._CurMoneyType == 0 ? "ui_gold" : "ui_diamond";

            Sprites_ItemPic[i].atlas = Global.GUIMgr.ItemAtlas;
            //闪电战卡牌的节点名 和 装备界面的装备链表名是对应 
            Sprites_ItemPic[i].spriteName = string.Format("{0}", heroId * 10 + i + 1);
            Sprites_ItemPic[i].MakePixelPerfect();

        }
    }

    private void OnScrollDragFinished()
    {
        if (centerControl == null || !centerControl.enabled)
        {
            return;
        }
        string temp = centerControl.centeredObject.name;
        // Everything after the four-letter "item" prefix is parsed, so multi-digit rows work. For
        // example, "item10" gives 10.
        int index = int.Parse(temp.Substring(4, temp.Length - 4));
        //前两个
        if (index == 0 || index == 1)
        {
            centerControl.CenterOn(ItemChildren[2]);
        }
        //后两个
        if (index == ItemChildren.Length - 1 || index == ItemChildren.Length - 2)
        {
            // With six rows, centring row 4 or 5 snaps back to item3, and rows 0 or 1 snap to
            // item2. Both checks run, so with four or fewer rows one snap can be overridden by the
            // other.
            centerControl.CenterOn(ItemChildren[ItemChildren.Length - 3]);
        }
    }

    public void OnBtnCloseClick()
    {

        Global.GuideMgr.CloseGuide(GuideState.CloseEquip, UIButton.current.transform);
        Global.GUIMgr.UpdateHeroFormTopShow();
        Global.GUIMgr.ClosePanelView("Tips_StrenghForm");
    }

    public void OnEquipStrenghClick()
    {
        string temp = UIButton.current.name;
        // Only the last character of the button name is read. For example, "btn_strengh2" gives
        // row 2, which is sent as item 3.
        int index = int.Parse(temp.Substring(temp.Length - 1));
        Debug.Log(temp + ":Click" + index);
        //第1个 ATK index：0 item_idex：1 以此类推
        Global.DataMgr.UserData.OnStrenghEquip(m_CurHeroId, index + 1);
        Global.GuideMgr.CloseGuide(GuideState.StrenghEquip, UIButton.current.transform);
        // Guide order: the strengthen step closes here, and the close-equipment step then opens on
        // btn_close. OnBtnCloseClick finishes that second step.
        Global.GuideMgr.OpenGuide(GuideState.CloseEquip, btn_close.transform);
    }
}

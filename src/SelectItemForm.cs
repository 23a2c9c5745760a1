/*
 * Shows purchasable items in a centred scroll grid, and its next button enters the fight. Awake
 * maps grid children named item0..itemN-1 into parallel widget arrays indexed by that number. The
 * belong-type-1 item list fills children from item1 on, so list entry k appears in child k+1 and
 * item0 gets no item data. Child 2 is priced in diamonds and shows the boom count, while the
 * others are priced in gold. UpdateCurGetState syncs buy buttons with the owned item list and
 * builds the item-effect summary shown in Label_State.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectItemForm : MonoBehaviour {

    private Transform m_Tran;

    private UIButton btn_back;
    private UIButton btn_next;
    private Transform go_gold;
    private Transform go_diamond;
    private Transform go_panel;
    private Transform go_scrollView;
    private Transform grid_Trans;
    private Transform[] ItemChildren;
    public UILabel Label_Gold;
    public UILabel Label_Diamond;
    public UILabel Label_State;
    public UISprite Sprite_TipsBg;

    private UIScrollView m_ScrollView;
    private UICenterOnChild centerControl;
    private UIGrid grid;
    private UILabel[] Labels_name;
    private UILabel[] Labels_Introduction;
    private UILabel[] Labels_Cost;
    private UILabel[] Labels_nums;
    private UIButton[] Btns_Purchase;
    private UISprite[] Sprites_ItemPic;

    private ArrayList m_ItemList;
	

    /// <summary>
    /// Every array has one slot per grid child, and child i is found by the name "item"+i, so the
    /// children must be named item0, item1 and so on without gaps. Each row is moved to x = 800 so
    /// its entry effect starts from there.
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
        tempTran = m_Tran.FindChild("go_diamond");
        if (tempTran != null)
        {
            go_diamond = tempTran;
        }
        tempTran = m_Tran.FindChild("go_gold");
        if (tempTran != null)
        {
            go_gold = tempTran;
        }
        tempTran = m_Tran.FindChild("go_panel");
        if (tempTran != null)
        {
            go_panel = tempTran;
        }
        tempTran = m_Tran.FindChild("go_itemList");
        if (tempTran != null)
        {
            go_scrollView = tempTran;
            m_ScrollView = tempTran.GetComponentInChildren<UIScrollView>();
            grid = m_ScrollView.GetComponentInChildren<UIGrid>();
            grid_Trans = grid.transform;
            ItemChildren = new Transform[grid_Trans.childCount];
            Labels_name = new UILabel[grid_Trans.childCount];
            Btns_Purchase = new UIButton[grid_Trans.childCount];
            Labels_nums = new UILabel[grid_Trans.childCount];
            Labels_Introduction = new UILabel[grid_Trans.childCount];
            Labels_Cost = new UILabel[grid_Trans.childCount];
            Sprites_ItemPic = new UISprite[grid_Trans.childCount];
            for (int i = 0; i < grid_Trans.childCount; i++)
            {
                ItemChildren[i] = grid_Trans.FindChild("item" + i);
                if (ItemChildren[i] != null)
                {
                    Btns_Purchase[i] = ItemChildren[i].GetComponentInChildren<UIButton>();
                    Labels_name[i] = ItemChildren[i].FindChild("Label_name").GetComponent<UILabel>();
                    Labels_nums[i] = ItemChildren[i].FindChild("Label_num").GetComponent<UILabel>();
                    Labels_Introduction[i] = ItemChildren[i].FindChild("Label_Introduction").GetComponent<UILabel>();
                    Labels_Cost[i] = ItemChildren[i].FindChild("Label_cost").GetComponent<UILabel>();
                    Sprites_ItemPic[i] = ItemChildren[i].FindChild("item_pic").GetComponent<UISprite>();
                }
                ItemChildren[i].localPosition = new Vector3(800f, ItemChildren[i].localPosition.y, 0);
            }
        }
    }
    /// <summary>
    /// Runs after the first OnEnable. Centring starts on item2, and OnScrollDragFinished keeps it
    /// away from the ends. m_ItemList is loaded before UpdateDataShow because that method indexes
    /// it.
    /// </summary>
    void Start () {

        if (m_ScrollView != null)
        {
            m_ScrollView.onDragFinished += OnScrollDragFinished;

            centerControl = m_ScrollView.GetComponentInChildren<UICenterOnChild>();
            if (centerControl.enabled == true)
            {
                centerControl.CenterOn(ItemChildren[2]);
            }
        }

        m_ItemList = Global.DataMgr.GetItemDataByBelongType(1);

        UpdateDataShow();

    }

    /// <summary>
    /// Item rows enter with delays that grow by 0.05 per row from 0.15, e.g. item3 gets 0.3. On
    /// first activation m_ItemList is still null when UpdateCurGetState runs, so its button loop is
    /// skipped. The list is then loaded here, and list entry i drives button i+1.
    /// </summary>
    void OnEnable()
    {
        Global.GUIMgr.UIAddLRInEffect(go_gold.gameObject, 335f, 0.3f, 0.1f, true);
        Global.GUIMgr.UIAddLRInEffect(btn_back.gameObject, 170f, 0.3f, 0.2f, true, new EventDelegate(OnUIFinished));
        Global.GUIMgr.UIAddLRInEffect(go_diamond.gameObject, -335f, 0.3f, 0.1f, false);
        Global.GUIMgr.UIAddLRInEffect(btn_next.gameObject, -170f, 0.3f, 0.2f, false);
        Global.GUIMgr.UIAddLRInEffect(go_panel.gameObject, -800f, 0.3f, 0.1f, false);
        Global.GUIMgr.UIAddLRInEffect(go_scrollView.gameObject, -800f, 0.3f, 0.1f, false);

        for (int i = 0; i < grid_Trans.childCount; i++)
        {
            Global.GUIMgr.UIAddLRInEffect(ItemChildren[i].gameObject, -800f, 0.3f, 0.15f + 0.05f * i, false);
        }

        UpdateCurGetState();
        m_ItemList = Global.DataMgr.GetItemDataByBelongType(1);
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            UpdateBtnState(i + 1, ((RItemData)m_ItemList[i])._ID);
        }

        UpdateTopShow();

    }

    /// <summary>
    /// This is the back button's effect callback; it opens both fight-entry guide steps on the next
    /// button.
    /// </summary>
    void OnUIFinished()
    {
        Global.GuideMgr.OpenGuide(GuideState.EnterFight1, btn_next.transform);
        Global.GuideMgr.OpenGuide(GuideState.EnterFight2, btn_next.transform);

    }

    /// <summary>
    /// Returns every animated widget and item row to its starting x, keeping y, so the OnEnable
    /// effects replay from the same place.
    /// </summary>
    void OnDisable()
    {
        btn_back.transform.localPosition = new Vector3(-400f, btn_back.transform.localPosition.y, 0);
        btn_next.transform.localPosition = new Vector3(400f, btn_next.transform.localPosition.y, 0);
        go_gold.localPosition = new Vector3(-400f, go_gold.localPosition.y, 0);
        go_diamond.localPosition = new Vector3(400f, go_diamond.localPosition.y, 0);
        go_panel.localPosition = new Vector3(800f, go_panel.localPosition.y, 0);
        go_scrollView.localPosition = new Vector3(800f, go_scrollView.localPosition.y, 0);
        for (int i = 0; i < grid_Trans.childCount; i++)
        {
            ItemChildren[i].localPosition = new Vector3(800f, ItemChildren[i].localPosition.y, 0);
        }

    }


    /// <summary>
    /// Starts at child 1 and hides children past the list length, e.g. 3 items with 6 children show
    /// item1..item3 and hide item4 and item5. Every number label is hidden here, and UpdateTopShow
    /// at the end turns child 2's label back on with the boom count.
    /// </summary>
    void UpdateDataShow()
    {
        UpdateCurGetState();
        for (int i = 1; i < ItemChildren.Length; i++)
        {
            RItemData temp;
            if (i-1 < m_ItemList.Count)
            {
                ItemChildren[i].gameObject.SetActive(true);
                temp = m_ItemList[i-1] as RItemData;
            }
            else
            {
                temp = null;
                ItemChildren[i].gameObject.SetActive(false);
            }
            
            if (temp == null)
                continue;
            Labels_name[i].text = temp._Name;
            UpdateBtnState(i, temp._ID);

            Labels_nums[i].gameObject.SetActive(false);
            Global.GUIMgr.DepartStringPerLine(Labels_Introduction[i], temp._Introduction, 8);
            if (i == 2)
            {
                Labels_Cost[i].text = temp._DiamondCost.ToString();
            }
            else
            {
                Labels_Cost[i].text = temp._GoldCost.ToString();
            }
            Sprites_ItemPic[i].atlas = Global.GUIMgr.FightAtlas;
            // The picture id is padded to four digits, e.g. 7 gives "Item0007".
            Sprites_ItemPic[i].spriteName = string.Format("Item{0:D4}", temp._PicID);
            Sprites_ItemPic[i].MakePixelPerfect();
        }
        UpdateTopShow();
        // Re-lays out the grid after children were shown or hidden.
        grid.Reposition();
    }

    /// <summary>
    /// Always writes to child 2's number label, the diamond-priced slot.
    /// </summary>
    public void UpdateBoomNumShow(int num)
    {
        Labels_nums[2].gameObject.SetActive(true);
        Labels_nums[2].text = num.ToString();
    }


    /// <summary>
    /// Hidden when the owned list is null or holds only item 2001. Of the bonus items
    /// listed, only the largest value counts, e.g. owning 2100 (20) and 2104 (100) gives 100.
    /// </summary>
    public void UpdateCurGetState()
    {
        // A bought item disables its buy button at once (m_ItemList is null before the first Start).
        for (int i = 0; m_ItemList != null && i < m_ItemList.Count; i++)
        {
            UpdateBtnState(i + 1, ((RItemData)m_ItemList[i])._ID);
        }
        List<ushort> list = Global.DataMgr.UserData._OwnItemIDList;
        if (list == null || ((list.Count == 1) && (list[0] == 2001)))
        {

            Label_State.gameObject.SetActive(false);

            return;
        }
        else
        {
            Label_State.gameObject.SetActive(true);
        }

        int collectSeconds = 0;
        int maxCollectSeconds = 0;
        string resultStr = string.Empty;
        // Item 2004 replaces resultStr with the second tip text. Each other listed ID sets
        // collectSeconds. An unlisted ID keeps the previous value, which cannot raise the maximum.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == 2004)
                resultStr = ConstString.TIPS_ITEM_EFFECT[1];
            else
            {
                if (list[i] == 2013)
                {
                    collectSeconds = 50;
                }
                else if (list[i] == 2100)
                {
                    collectSeconds = 20;
                }
                else if (list[i] == 2101)
                {
                    collectSeconds = 40;
                }
                else if (list[i] == 2102)
                {
                    collectSeconds = 50;
                }
                else if (list[i] == 2103)
                {
                    collectSeconds = 60;
                }
                else if (list[i] == 2104)
                {
                    collectSeconds = 100;
                }
                else if (list[i] == 2105)
                {
                    collectSeconds = 150;
                }
                else if (list[i] == 2106)
                {
                    collectSeconds = 200;
                }
                if (maxCollectSeconds < collectSeconds)
                {
                    maxCollectSeconds = collectSeconds;
                }
            }
        }

        // The bonus line is appended after any 2004 text. When neither applies, a lone "\n" stands
        // in.
        if (maxCollectSeconds > 0)
        {
            resultStr += string.Format(ConstString.TIPS_ITEM_EFFECT[0], maxCollectSeconds);
        }
        else
        {
            if (resultStr == string.Empty)
                resultStr += "\n";
        }
        // Drops the final character, so the lone "\n" becomes an empty string.
        resultStr = resultStr.Substring(0, resultStr.Length - 1);
        int lineNum = Global.GUIMgr.DepartStringPerLine(Label_State, resultStr, 0);
        // The background grows 40 per wrapped line, e.g. two lines give a height of 80.
        Sprite_TipsBg.height = lineNum * 40;
        

    }

    /// <summary>
    /// Strips the "item" prefix from the centred child's name to get its index, e.g. "item1" gives
    /// 1. Indices 0 and 1 snap to item2, and the last two snap to the third from last. With 6
    /// children, item4 or item5 snaps to item3, which keeps centring within 2..Length-3.
    /// </summary>
    void OnScrollDragFinished()
    {
        if (centerControl == null || centerControl.enabled == false)
            return;
        string tempName = centerControl.centeredObject.name;
        int tempIdx = int.Parse(tempName.Substring(4, tempName.Length - 4));

        if (tempIdx == 0 || tempIdx == 1)
        {
            centerControl.CenterOn(ItemChildren[2].transform);
        }

        if (tempIdx == ItemChildren.Length - 1 || tempIdx == ItemChildren.Length - 2)
        {
            centerControl.CenterOn(ItemChildren[ItemChildren.Length - 3].transform);
        }
    }

    /// <summary>
    /// Reads the totals straight from the user data, then refreshes the boom count on child 2.
    /// </summary>
    public void UpdateTopShow()
    {
        int gold = Global.DataMgr.UserData.Gold;
        int diamond = Global.DataMgr.UserData.Diamond;
        Label_Gold.text = gold.ToString();
        Label_Diamond.text = diamond.ToString();
        UpdateBoomNumShow(Global.DataMgr.UserData.RealBoomNum);
    }

    /// <summary>
    /// btnIdx is a child index, not a list index. Item 2001 stays purchasable whether owned or not;
    /// any other owned item disables its button.
    /// </summary>
    public void UpdateBtnState(int btnIdx, ushort itemId)
    {

        if (itemId == 2001)
        {
            Btns_Purchase[btnIdx].isEnabled = true;
            return;
        }

        if (Global.DataMgr.UserData._OwnItemIDList.Contains(itemId))
        {
            Btns_Purchase[btnIdx].isEnabled = false;
        }
        else
        {
            Btns_Purchase[btnIdx].isEnabled = true;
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
	
    /// <summary>
    /// In normal mode this returns to the scene-level form, otherwise to the hero selection form.
    /// </summary>
    public void OnBtnBackClick()
    {
        Debug.Log(UIButton.current.name+":Click");
        if (Global.CharacterMgr.IsNormalMode)
        {
            Global.GUIMgr.OpenPanelView("SelectSceneLvForm");
        }
        else
        {
            Global.GUIMgr.OpenPanelView("HeroSelectForm");
        }

    }

    /// <summary>
    /// Closes both fight-entry guide steps before the fight starts.
    /// </summary>
    public void OnBtnNextClick()
    {
        Global.GuideMgr.CloseGuide(GuideState.EnterFight1, btn_next.transform);
        Global.GuideMgr.CloseGuide(GuideState.EnterFight2, btn_next.transform);
        Main.Instance.EnterFightGame();

    }

    /// <summary>
    /// The slot comes from the last character of the clicked button's parent name, e.g. "item2"
    /// gives 2. Slot 2 is checked against currency 1 and the others against currency 0, matching
    /// the diamond and gold costs UpdateDataShow wrote. The cost is parsed back from that label,
    /// and the slot index, not the item ID, goes to OnPurchaseItem.
    /// </summary>
    public void OnItemPurchaseClick()
    {

        Transform temp = UIButton.current.transform.parent;

        int idx = int.Parse(temp.name.Substring(temp.name.Length - 1));
        Debug.Log(temp.name+":Click"+idx);

        if (Global.DataMgr.UserData.IsEnougyMoney(idx == 2 ? 1 : 0, int.Parse(Labels_Cost[idx].text)))
        {
            Global.DataMgr.UserData.OnPurchaseItem(idx);
        }
    }

    public void OnBtnFreeClick()
    {
        Global.GUIMgr.UpdatePayForm(5);
    }
}

/*
 * Shop screen with three pages of goods (gold, diamond and free), a gold/diamond balance header, a
 * back button and an NPC figure. On enable, each part slides in from off-screen and the balances
 * are refreshed. The back button slides them out again and closes the panel when the back button's
 * own slide finishes. Page switching goes through UpdatePagesShow, which stores the page number
 * and then syncs both the list visibility and the page toggles. Purchase handlers read the item
 * number from the last character of the clicked button's parent name. Gold and free goods go to
 * the game server, and diamond goods go to the Android purchase manager.
 */
using System.Collections;
using UnityEngine;

public class Tips_ShopForm : MonoBehaviour
{
    public UILabel Label_Gold;
    public UILabel Label_Diamond;
    private Transform m_Tran;

    private UIButton btn_back;
    private Transform go_gold;
    private Transform go_diamond;
    private Transform go_panel;
    private Transform go_inner;

    private Transform go_goldList;
    private Transform go_diamondList;
    private Transform go_freeList;
    private Transform[] go_AllList;
    public UIToggle[] ToggleBtn_List;

    public Transform go_npc;

    private UILabel[] Labels_name;
    private UILabel[] Labels_Introduction;
    private UILabel[] Labels_Cost;

    private ArrayList m_ItemList;
    private int m_curPageNum;

    #region init
    // Use this for initialization
    void Awake()
    {
        m_Tran = transform;

        Transform transTemp = null;
        transTemp = m_Tran.FindChild("btn_back");
        if (transTemp != null)
        {
            btn_back = transTemp.GetComponent<UIButton>();
        }

        transTemp = m_Tran.FindChild("go_inner");
        if (transTemp != null)
        {
            go_inner = transTemp;
        }

        transTemp = m_Tran.FindChild("go_diamond");
        if (transTemp != null)
        {
            go_diamond = transTemp;
        }

        transTemp = m_Tran.FindChild("go_gold");
        if (transTemp != null)
        {
            go_gold = transTemp;
        }

        transTemp = m_Tran.FindChild("go_panel");
        if (transTemp != null)
        {
            go_panel = transTemp;
        }

        // go_inner is dereferenced without a check, so the three lists are expected under it.
        transTemp = go_inner.FindChild("go_goldList");
        if (transTemp != null)
        {
            go_goldList = transTemp;
        }
        transTemp = go_inner.FindChild("go_diamondList");
        if (transTemp != null)
        {
            go_diamondList = transTemp;
        }
        transTemp = go_inner.FindChild("go_freeList");
        if (transTemp != null)
        {
            go_freeList = transTemp;
        }

        // The array order fixes page numbers: 0 is gold, 1 is diamond and 2 is free.
        // UpdatePagesShow and the toggles index by these numbers.
        go_AllList = new Transform[3];
        go_AllList[0] = go_goldList;
        go_AllList[1] = go_diamondList;
        go_AllList[2] = go_freeList;
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        // Each part gets its own offset, and only the gold and back entries pass true as the fifth
        // argument.
        Global.GUIMgr.UIAddLRInEffect(go_gold.gameObject, 335f, 0.3f, 0.1f, true, null);
        Global.GUIMgr.UIAddLRInEffect(btn_back.gameObject, 170f, 0.3f, 0.2f, true, null);
        Global.GUIMgr.UIAddLRInEffect(go_diamond.gameObject, -335f, 0.3f, 0.1f, false, null);
        Global.GUIMgr.UIAddLRInEffect(go_panel.gameObject, -800f, 0.3f, 0.1f, false, null);

        Global.GUIMgr.UIAddLRInEffect(go_inner.gameObject, -800f, 0.3f, 0.1f, false, null);
        Global.GUIMgr.UIAddUDInEffect(go_npc.gameObject, 450f, 0.3f, 0.1f, false, null);

        UpdateTopShow();
    }

    /// <summary>
    /// Each part is parked at the same spot OnBtnBackClick animates it toward: back and gold at x
    /// -400, diamond at x 400, panel and inner at x 800, and the NPC at y -800. The next enable
    /// then slides in from there.
    /// </summary>
    void OnDisable()
    {
        btn_back.transform.localPosition = new Vector3(-400f, btn_back.transform.localPosition.y, 0);
        go_gold.localPosition = new Vector3(-400f, go_gold.localPosition.y, 0);
        go_diamond.localPosition = new Vector3(400f, go_diamond.localPosition.y, 0);
        go_panel.localPosition = new Vector3(800f, go_panel.localPosition.y, 0);
        go_inner.localPosition = new Vector3(800f, go_inner.localPosition.y, 0);
        go_npc.localPosition = new Vector3(go_npc.localPosition.x, -800f, 0);
    }
    #endregion

    public void UpdateTopShow()
    {
        int CurGold = Global.DataMgr.UserData.Gold;
        int CurDiamond = Global.DataMgr.UserData.Diamond;
        Label_Gold.text = CurGold.ToString();
        Label_Diamond.text = CurDiamond.ToString();
    }

    public void OnGoldPerchaseClick()
    {
        Transform trans = UIButton.current.transform.parent;
        // Only the final character is parsed, so the parent name must end in a digit. For example,
        // "item3" gives 3, and "item12" would give 2.
        int index = int.Parse(trans.name.Substring(trans.name.Length - 1));

        //网关服没宕机
        if (Global.NetworkMgr.IsConnectServer())
        {
             Global.NetworkMgr.Send_ShopPurchase((ushort)ConstPreference.ShopItemData_TypeEnum.GoldReward,index,Global.DataMgr.UserData.Recv_OnShopPerchase);
        }
        else
        {
            // With no server connection, a result carrying the error code is built locally and fed
            // to the same handler the server reply uses. The purchase UI then follows one response
            // path either way.
            ActionResult result = new ActionResult();
            result["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Global.DataMgr.UserData.Recv_OnShopPerchase(result);
        }
    }
    public void OnDiamonderchaseClick()
    {
        Transform trans = UIButton.current.transform.parent;
        int index = int.Parse(trans.name.Substring(trans.name.Length - 1));
        // The order number is the slot index plus 6. For example, the slot ending in "2" orders 8.
        AndroidPurchaseManager.Instance.Purchase_Order(index+6);
    }

    public void OnFreePerchaseClick()
    {
        Transform trans = UIButton.current.transform.parent;
        // The free-reward slot uses the same last-digit naming rule as the gold slots.
        int index = int.Parse(trans.name.Substring(trans.name.Length - 1));
        //网关服没宕机
        if (Global.NetworkMgr.IsConnectServer())
        {
            // The free-reward request has the same shape as the gold one; only the shop type
            // differs.
            Global.NetworkMgr.Send_ShopPurchase((ushort)ConstPreference.ShopItemData_TypeEnum.FreeReward, index,Global.DataMgr.UserData.Recv_OnShopPerchase);
        }
        else
        {
            ActionResult result = new ActionResult();
            result["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
            Global.DataMgr.UserData.Recv_OnShopPerchase(result);
        }
    }
    public void OnGoldAddClick()
    {
        // Page 0 is the gold list in go_AllList.
        UpdatePagesShow(0);
    }
    public void OnDiamondAddClick()
    {
        // The page number comes from the ShopStone value and indexes go_AllList and the toggles
        // like any other page.
        UpdatePagesShow((int)ShopType.ShopStone);
        Debug.Log(UIButton.current.name + ":Click");
    }

    public void OnBtnGift5Click()
    {
        Global.GUIMgr.UpdatePayForm(5);
    }

    public void OnBtnBackClick()
    {
        // Only the back button's slide carries a finish callback, so the panel is closed when that
        // effect completes. The other parts have no callback.
        Global.GUIMgr.UIAddLRInEffect(btn_back.gameObject, -400f, 0.3f, 0.2f, true, new EventDelegate(OnShopUIOutFinished));
        Global.GUIMgr.UIAddLRInEffect(go_gold.gameObject, -400f, 0.3f, 0.1f, true, null);
        Global.GUIMgr.UIAddLRInEffect(go_diamond.gameObject, 400f, 0.3f, 0.1f, false, null);
        Global.GUIMgr.UIAddLRInEffect(go_panel.gameObject, 800f, 0.3f, 0.1f, false, null);
        Global.GUIMgr.UIAddLRInEffect(go_inner.gameObject, 800f, 0.3f, 0.1f, false, null);
        Global.GUIMgr.UIAddUDOutEffect(go_npc.gameObject, -800f, 0.3f, 0.1f, null);
    }

    private void OnShopUIOutFinished()
    {
        Global.GUIMgr.ClosePanelView("Tips_ShopForm");
    }

    public void OnToggleChangeClick()
    {
        UIToggle ThisToggle = UIToggle.current;
        // Only the toggle that is switching on triggers a page change, so a toggle switching off
        // in the same group is ignored. The page is the last character of its name. For example, a
        // toggle ending in "2" shows the free list.
        if (ThisToggle.value)
        {
            UpdatePagesShow(int.Parse(ThisToggle.name.Substring(ThisToggle.name.Length - 1)));
        }
    }

    public void UpdatePagesShow(int page)
    {
        m_curPageNum = page;
        UpdatePagesVisible();
        // Visibility is applied before the toggles are set. Setting a toggle's value can fire
        // OnToggleChangeClick again for the same page.
        UPdatePageBtnsVisible();
    }

    private void UPdatePageBtnsVisible()
    {
        if (ToggleBtn_List == null)
        {
            return;
        }
        // The count is fixed at 3, so ToggleBtn_List needs at least three entries. For example,
        // page 1 switches toggle 1 on and toggles 0 and 2 off.
        for (int i = 0; i < 3; i++)
        {
            if (i == m_curPageNum)
            {
                ToggleBtn_List[i].value = true;
            }
            else
            {
                ToggleBtn_List[i].value = false;
            }
        }
    }

    public void UpdatePagesVisible()
    {
        for (int i = 0; i < go_AllList.Length; i++)
        {
            // Exactly one list is active when the page is 0 to 2. Any other page number hides all
            // three lists.
            if (i == m_curPageNum)
            {
                go_AllList[i].gameObject.SetActive(true);
            }
            else
            {
                go_AllList[i].gameObject.SetActive(false);
            }
        }
    }

}

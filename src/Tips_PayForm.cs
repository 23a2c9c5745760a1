/*
 * Purchase offer panel. UpdatePayFormShow sets texts and pictures for offer states 1 to 5 and
 * stores the state, which OnBtnGetClick passes as the purchase order number. Closing slides the
 * panel out, then OnCloseFinished closes it, sets the game back to Gaming and, during a fight with
 * no successful payment, opens the result form.
 */
using UnityEngine;

public class Tips_PayForm : MonoBehaviour {

	Transform m_Tran;

	public UILabel Label_Flag;
	public UILabel Label_Item_Show;
	public UILabel Label_Details;
	public UILabel Label_GoldNum;
	public UILabel Label_DiamondNum;
	public UILabel Label_BoomNum;
	public UISprite Sprite_Center_Item;
	public UISprite Sprite_title;
	public Transform go_List;

	int m_FormState;

	void Awake()
	{
		m_Tran = transform; 
	}

	void Start () 
	{

	}

	void OnEnable()
	{
        Global.GUIMgr.UIAddUDInEffect(gameObject,-800f,0.3f,0.1f,true,null);
		Label_Details.gameObject.SetActive(false);
	}

	void OnDisable()
	{
		m_Tran.localPosition = new Vector3(m_Tran.localPosition.x , 800 , 0.0f);
	}

	public void UpdatePayFormShow(int state)
	{
		m_FormState = state;
		// Both extras start hidden; states 1 and 5 show the item list, and only state 5 shows the
		// details text. Any other state keeps the earlier texts and sprites.
		Label_Details.gameObject.SetActive(false);
		go_List.gameObject.SetActive(false);
		switch(state)
		{
			case 1:
				go_List.gameObject.SetActive(true);
				Label_GoldNum.text = "X30000";
				Label_BoomNum.text = "X3";
				Label_DiamondNum.text = "X50";

				Label_Flag.text = "超值礼包,你值得拥有!";
				Label_Item_Show.text = "限时礼包X1";
				Sprite_Center_Item.spriteName = "ui_goldBox";
			    Sprite_title.spriteName = "ui_title_timeLimitReward";
				break;
			case 2:
				Label_Flag.text = "巨额金币等你来拿!";
				Label_Item_Show.text = "金币X50000";
				Sprite_Center_Item.spriteName = "ui_big_gold";
				Sprite_title.spriteName = "ui_title_getGold";
				break;
			case 3:
				Label_Flag.text = "巨额钻石等你来拿!";
				Label_Item_Show.text = "钻石X350";
				Sprite_Center_Item.spriteName = "ui_big_diamond";
				Sprite_title.spriteName = "ui_title_getDiamond";
				break;
			case 4:
				// States 4 and 5 pause the game while the offer is open; closing always resumes
				// it.
				Global.CurState = GameState.GamePause;
				Label_Flag.text = "大火雷在手,boss休想走!";
				Label_Item_Show.text = "火雷X10";
				Sprite_Center_Item.spriteName = "Item2001";
				Sprite_title.spriteName = "ui_title_getBoom";
				break;
			case 5:
				Global.CurState = GameState.GamePause;
				go_List.gameObject.SetActive(true);
				Label_GoldNum.text = "X30000";
				Label_BoomNum.text = "X10";
				Label_DiamondNum.text = "X200";
				Label_Details.gameObject.SetActive(true);
				Label_Flag.text = "土豪专属,贵族体验!";
				Label_Item_Show.text = "至尊土豪金礼包X1";
				Label_Details.text = "购买至尊土豪金礼包,秒变高富帅\n享受非一般的游戏体验!";
				Sprite_Center_Item.spriteName = "ui_goldBox";
				Sprite_title.spriteName = "ui_title_goldGift";
				break;
		}

		// Resizes after the sprite change so each picture takes its own size.
		Sprite_Center_Item.MakePixelPerfect();
		Sprite_title.MakePixelPerfect();
	}

	public void OnBtnCloseClick()
	{
		if(gameObject.activeInHierarchy)
		{
		       Global.GUIMgr.UIAddUDOutEffect(gameObject,800f,0.3f,0.1f,new EventDelegate(OnCloseFinished));
		}
	}

	public void OnBtnGetClick()
	{
		AndroidPurchaseManager.Instance.Purchase_Order(m_FormState);
	}

	void OnCloseFinished()
	{
		Global.GUIMgr.ClosePanelView("Tips_PayForm");
		// Set even when the offer did not pause the game.
		Global.CurState = GameState.Gaming;

		if(Global.GUIMgr.IsFightingState() && !AndroidPurchaseManager.Instance.IsPaySuccessed)
			Global.GUIMgr.OpenResultForm();

	}
}

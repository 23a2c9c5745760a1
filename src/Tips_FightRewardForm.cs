/*
 * Runs a pick-one-card reward panel. On enable it draws one random reward from each of six reward
 * tables, adds their gold into m_TotalCost and turns every card face down. A card click flips that
 * card and calls UpdateDataShow, which fills all card faces, swaps so the clicked card shows the
 * cheapest reward, and requests that reward from the server. The reply handler opens a dialog
 * whose OK flips every card and shows the buy-all offer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Tips_FightRewardForm : MonoBehaviour {
	
	Transform m_Tran;
	Transform m_bgTrans;
	public Transform go_GetAllReward;
	public UILabel Label_TxtShow;

	int m_CurDayIndex;
	/// <summary>
	/// Card index of the cheapest reward, set in UpdateDataShow and read by the reply handler and
	/// the buy-all offer.
	/// </summary>
	int m_CurMinIndex;
	/// <summary>
	/// Sum of the gold of all six drawn rewards, reset in OnEnable before ChooseShowData adds to
	/// it.
	/// </summary>
	int m_TotalCost;
	Transform[] go_List;
	GameObject[] go_BtnCardBack;
	UILabel[] Labels_count;
	UISprite[] Sprites_ItemPic;
	ArrayList m_ItemList;

	List<FightRewardData> m_RewardDataList;

	void Awake()
	{
		m_Tran = transform;
		m_bgTrans = m_Tran.FindChild("bg");

		Transform tempTran = null;
		tempTran = m_Tran.FindChild("go_List");
		if(tempTran != null)
		{
			// The arrays are sized by child count, but each slot is filled by looking up the child
			// named card1, card2 and so on, not by child order; a slot whose name is absent stays
			// null.
			go_List = new Transform[tempTran.childCount];
			go_BtnCardBack = new GameObject[tempTran.childCount];
			Labels_count = new UILabel[tempTran.childCount];
			Sprites_ItemPic = new UISprite[tempTran.childCount];
			for(int i = 0 ; i < tempTran.childCount ;i ++)
			{
				go_List[i] = tempTran.FindChild("card" + (i+1));
				if(go_List[i] != null)
				{
					go_BtnCardBack[i] = go_List[i].FindChild("btn_cardback").gameObject;
					go_BtnCardBack[i].GetComponent<BoxCollider>().enabled = true;
					Labels_count[i] = go_List[i].FindChild("Label_count").GetComponent<UILabel>();
					Sprites_ItemPic[i] = go_List[i].FindChild("item_pic").GetComponent<UISprite>();
				}
			}
		}
	}
	
	void OnEnable()
	{
		Global.GUIMgr.UIAddUDInEffect(gameObject,-1000f,0.3f,0.1f,true,null);
		if(m_bgTrans != null)
			m_bgTrans.gameObject.SetActive(true);

		// Hides the buy-all button; passing false skips the saving calculation, which needs a
		// picked card.
		UpdateBtnVisiable(false);

		Label_TxtShow.text = "请选择一张卡片点击！";
		// Must be zeroed before ChooseShowData adds to it, or totals would pile up across
		// openings.
		m_TotalCost = 0;

		ChooseShowData();

		InitCard();
	}
	
	void Start () 
	{
		
	}
	
	void OnDisable()
	{
		m_Tran.localPosition = new Vector3(m_Tran.localPosition.x,1000,0f);
	}

	void InitCard()
	{
		for(int i = 0 ; i < go_List.Length ; i ++)
		{
			go_List[i].transform.localEulerAngles = new Vector3(0 , 180 , 0);
			go_BtnCardBack[i].SetActive(true);
			go_BtnCardBack[i].GetComponent<UIButton>().defaultColor = Color.white;

			// Runs once per card and enables every back collider each time, which ends the same as
			// one call after the loop.
			UpdateAllCardBoxCollider(true);
		}
	}

	void ChooseShowData()
	{
		m_RewardDataList = new List<FightRewardData>();
		for(int i = 0 ; i < 6 ; i ++)
		{
			m_ItemList = Global.DataMgr.GetRewardDataByType((ushort)(ERewardType.RT_DAY_1 + i));
			// Int Random.Range excludes the upper bound, so ran is a valid index into a non-empty
			// table; m_RewardDataList ends with six entries in table order.
			int ran = Random.Range(0, m_ItemList.Count);
			RRewardData rewardData = m_ItemList[ran] as RRewardData;

			FightRewardData data = new FightRewardData();
			data.id = rewardData._ID;
			data.cost = rewardData._GoldNum;
			data.picID = rewardData._ItemID;

			m_TotalCost += rewardData._GoldNum;

			m_RewardDataList.Add(data);
		}
	}

	void UpdateDataShow(int index)
	{
		FightRewardData tempData;
		// Only a cost below 1000 can become the minimum, and ties keep the earlier card. Cards
		// index m_RewardDataList directly, so there must be no more than six cards.
		int minTmp = 1000;
		for(int i = 0 ; i < go_List.Length ; i ++)
		{
			tempData = m_RewardDataList[i];
			if(tempData == null)
				continue;

			if(tempData.picID > 0)
			{
				Sprites_ItemPic[i].atlas = Global.GUIMgr.ItemAtlas;
				Sprites_ItemPic[i].spriteName = string.Format("Item{0:D4}" , tempData.picID);
				Sprites_ItemPic[i].MakePixelPerfect();
			}

			if(tempData.cost > 0)
			{
				if(minTmp > tempData.cost)
				{
					minTmp = tempData.cost;
					m_CurMinIndex = i;
				}
				Labels_count[i].text = tempData.cost.ToString();
			}
		}

		// Swaps the faces of the clicked card and the cheapest card so the clicked card shows the
		// cheapest reward. Example: costs 500, 200, 800 and a click on card 0 give m_CurMinIndex
		// 1; card 0 then shows 200 with card 1's picture, and card 1 shows 500.
		if(m_CurMinIndex != index)
		{
			if(m_RewardDataList[m_CurMinIndex].picID > 0)
			{
				Sprites_ItemPic[index].spriteName = string.Format("Item{0:D4}" , m_RewardDataList[m_CurMinIndex].picID);
				Sprites_ItemPic[index].MakePixelPerfect();
			}
			if(m_RewardDataList[index].picID > 0)
			{
				Sprites_ItemPic[m_CurMinIndex].spriteName = string.Format("Item{0:D4}" , m_RewardDataList[index].picID);
				Sprites_ItemPic[m_CurMinIndex].MakePixelPerfect();
			}

			Labels_count[index].text = m_RewardDataList[m_CurMinIndex].cost.ToString();
			Labels_count[m_CurMinIndex].text = m_RewardDataList[index].cost.ToString();
		}

		// Offline, a result carrying the error code is built here and passed to the same handler,
		// which then shows the network error dialog.
		if(Global.NetworkMgr.IsConnectServer())
			Global.NetworkMgr.Send_GetFightReward(m_RewardDataList[m_CurMinIndex].id, Recv_OnGetFightReward);
		else
		{
			ActionResult tmp = new ActionResult();
			tmp["resultStatus"] = ConstPreference.ActionData_ErrorCode.ToString();
			Recv_OnGetFightReward(tmp);
		}
	}

	public void OnGetRewardClick()
	{
		Debug.Log(UIButton.current.name + ":Click");
		// FightRewardGold is set by UpdateBtnVisiable before this button is shown.
		AndroidPurchaseManager.Instance.Purchase_Order(12);
	}
	
	public void OnBtnCloseClick()
	{
		if(gameObject.activeInHierarchy)
		{
		        // The panel closes only after the slide-out finishes, through OnCloseFinished.
		        Global.GUIMgr.UIAddUDOutEffect(gameObject,1000f,0.3f,0.1f,new EventDelegate(OnCloseFinished));
		}
	}

	void Recv_OnGetFightReward(ActionResult result)
	{
		int resultState = int.Parse(result["resultStatus"]);
		// An error shows no gold dialog.
		if(resultState != 0)
		{
			if(resultState == ConstPreference.ActionData_ErrorCode)
				Main.Instance.StartCoroutine(Global.NetworkMgr.ShowNetErrorDialog());
			
			Debug.Log(result["resultStatus"] + ":" + result["errorInfo"]);
			return;
		}
		string content = null;
		// Reports the cheapest reward's gold, which after the swap is what the clicked card shows.
		content = string.Format("获得{0}+{1}" , "金币" , m_RewardDataList[m_CurMinIndex].cost);
		// Started by name so it can take the string argument; the 0.5 s wait matches the flip time
		// in RotateCard.
		StartCoroutine("DelayShowDialog" , content);
	}

	IEnumerator DelayShowDialog(string content)
	{
		yield return new WaitForSeconds(0.5f);
		// OK calls OnBtnComform, which flips every card and shows the buy-all offer.
		Global.ShowOkDialog(content , "领取成功" , true , "确认" , OnBtnComform);

	}

	public void OnCloseFinished()
	{
		Global.GUIMgr.ClosePanelView("Tips_FightRewardForm");
	}

	public void OnCardClick()
	{
		string name = UIButton.current.transform.parent.name;
		// The last character of the parent's name is a one-based card digit: card3 gives index 2.
		// Only single-digit names map this way.
		int index = int.Parse(name.Substring(name.Length-1 , 1)) - 1;

		// Flipping first also disables every back collider, so a second card can't be picked.
		RotateCard(index,true);
		UpdateDataShow(index);
	}

	void UpdateBtnVisiable(bool isShow)
	{
		go_GetAllReward.gameObject.SetActive(isShow);
		if(isShow)
		{
			// The saving is the gold of the cards not received. Example: a total of 9000 with a
			// cheapest card of 1500 gives 7500, shown with 7500 / 1500 = 5 after F0 rounding.
			int saveGold = m_TotalCost - m_RewardDataList[m_CurMinIndex].cost;
			AndroidPurchaseManager.Instance.FightRewardGold = saveGold;
			Label_TxtShow.color = ConstPreference.UI_YELLOW;
			Label_TxtShow.text = string.Format("其余奖励合计[ff0000]{0}[-]金币,价值[ff0000]{1}[-]元.现在只需[ff0000]{2}[-]元即可获取全部！" , saveGold , (saveGold/1500.0f).ToString("F0") , 30);
		}
	}
	
	void RotateCard(int index,bool is2Front = true)
	{
		float animTime = 0.5f;
		// Front is 0° about Y, back is 180°.
		TweenRotation.Begin(go_List[index].gameObject,animTime,Quaternion.Euler(new Vector3(0,is2Front?0:180,0)));
		StartCoroutine("OnRotationHalf", index);
		// Colliders turn off on a flip to the front and on for a flip to the back.
		UpdateAllCardBoxCollider(!is2Front);
	}

	IEnumerator OnRotationHalf(int index)
	{
		// Halfway through the 0.5 s flip the back cover is hidden, so the face shows for the rest
		// of the turn.
		yield return new WaitForSeconds(0.25f);
		go_BtnCardBack[index].SetActive(false);
	}

	void OnBtnComform()
	{
		UpdateBtnVisiable(true);
		// Flips every card, including the one already face up, which tweens to the angle it
		// already has.
		for(int i = 0 ; i < go_List.Length ; i ++)
			RotateCard(i);

	}

	void UpdateAllCardBoxCollider(bool isEnable)
	{
		for(int i = 0 ; i < go_BtnCardBack.Length ; i ++)
			go_BtnCardBack[i].GetComponent<BoxCollider>().enabled = isEnable ;
	}


}

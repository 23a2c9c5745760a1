/*
 * Shows one hero card on the hero-selection screen. UpdateDataShow stores the hero record and
 * refreshes the whole card. That covers the in-use badge and cover from the user's selection slots
 * and the buy or level-up cost from ownership and level. It also covers stat lines that add
 * equipment bonuses to level data, plus the name, picture, intro and gift text. Clicking the card
 * adds or removes the hero from use, then refreshes this card and the parent SelectHeroForm and
 * advances the guide. The more button flips the card between its faces with a half-second
 * rotation.
 */
using UnityEngine;

public class HeroItemPageInfo : MonoBehaviour 
{
	Transform m_Tran;

	public Transform go_front;
	public Transform go_back;
	public Transform go_cover;
	public Transform go_Lock;
	public Transform go_heroCover;
	public UILabel Label_Atk;
	public UILabel Label_Speed;
	public UILabel Label_Magic;
	public UILabel Label_HP;

	public UILabel Label_Level;

	public UILabel LabelB_Intro;
	public UILabel LabelB_Gift;

	public UILabel LabelF_Cost;
	public UILabel LabelF_Type;

	public UILabel Label_SelectOrBuy;

	public UISprite Sprite_HeroPic;
	public UISprite SPrite_Type;
	public UISprite SpriteF_Name;
	public UISprite SpriteB_Name;

	public UISprite Sprite_Selected;

	public UIButton Btn_StrenghEquip;
	public UIButton Btn_lvlup;

	/// <summary>
	/// True while the front face is shown. It is flipped before the rotation starts, so
	/// OnRotationHalf reads the new side.
	/// </summary>
	bool m_IsFrontPage = true;

	public bool IsOwn = false;
	public ushort m_CurHeroId;
	int m_selectedIndex;

	RHeroData m_CurHeroData = null;
	void Awake()
	{
		m_Tran = this.transform;
	}

	void Start () 
	{
		
	}

	void OnEnable()
	{
		
	}

	void OnDisable()
	{


	}



	public void UpdateDataShow(RHeroData heroData)
	{
		m_CurHeroData = heroData;
		m_CurHeroId = heroData._ID;
		UpdateAllView ();
	}






	public void UpdateAllView()
	{
		
		UpdateSelectHero();
		UpdateBuyOrLvUpHero();
		UpdateFrontPageShow();
		UpdateBackPageShow();
	}


	public void UpdateSelectHero () 
	{
		m_selectedIndex = Global.DataMgr.UserData.GetHeroInUseIdx(m_CurHeroId);
		// GetHeroInUseIdx returns the selection slot, or a negative value when the hero is not in use.
		// The slot also picks the badge sprite.
		UpdateSelectedTag (m_selectedIndex>-1 ? true : false);
	}

	//取消英雄战斗
	public void UpdateRemoveHero()
	{
		UpdateSelectedTag (false);
	}



	public void UpdateBuyOrLvUpHero()
	{
		IsOwn = Global.DataMgr.UserData.IsHeroOwner (m_CurHeroId);
		UpdateHeroCostShow(IsOwn);
	}

	void UpdateHeroCostShow(bool tIsOwn)
	{
		int lv = Global.DataMgr.UserData.GetHeroLevel(m_CurHeroId);
		RLvUpData tUpData = Global.DataMgr.GetHeroLvUpData (m_CurHeroId, lv);
		UpdateHeroTotalDataShow(tUpData, Global.DataMgr.UserData.GetAllEquipAdditionalData(m_CurHeroId));

		if (tIsOwn)
		{
			
			// Levels are stored from zero, so a stored 0 is shown as 1.
			Label_Level.text = (lv + 1).ToString ();
			LabelF_Type.text = "升级" ;
	
			// At the top level the upgrade button is disabled and the cost reads 0 in gold.
			if (lv == ConstPreference.MAX_HERO_POWERLV) {
                LabelF_Type.text = "满级";
				Btn_lvlup.isEnabled = false;
				SPrite_Type.spriteName = "ui_gold";
				LabelF_Cost.text = 0.ToString();
			} else {
				Btn_lvlup.isEnabled = true;
				// Money type 0 shows the gold icon; any other value shows the diamond icon.
				SPrite_Type.spriteName = tUpData._MoneyType == 0? "ui_gold": "ui_diamond";
				LabelF_Cost.text = tUpData._Cost.ToString ();
			}

		} else 
		{
			
			RHeroData tData = Global.DataMgr.GetHeroDataByID(m_CurHeroId);
			LabelF_Type.text = "购买" ;
			SPrite_Type.spriteName = tData._PurchaseType == 0? "ui_gold": "ui_diamond";
			LabelF_Cost.text = tData._Cost.ToString();
		}


		// Equipment strengthening is enabled only for owned heroes; unowned heroes also get the
		// lock and cover overlays.
		Btn_StrenghEquip.isEnabled = tIsOwn;

		go_Lock.gameObject.SetActive (!tIsOwn);
		go_heroCover.gameObject.SetActive(!tIsOwn);
	}

	void UpdateHeroTotalDataShow(RLvUpData heroData, Equipment allEquipData)
	{
		string temp=null;
		if (heroData == null) {
						// When no level-up row exists for this level, the row at MAX_HERO_POWERLV
						// supplies the base stats.
						heroData = Global.DataMgr.GetHeroLvUpData (m_CurHeroId, ConstPreference.MAX_HERO_POWERLV);
				}
        // Each stat shows the base value in the colour 40321E and appends the equipment bonus in
        // red only when it is positive. For example, base 120 with a bonus of 15 gives [40321E]120
        // [ff0000]+15.
        temp = string.Format("[40321E]{0}", heroData._AdditionAtk);
		if (allEquipData._CurAtkAddition > 0) 
		{
            temp += string.Format("  [ff0000]+{0}", allEquipData._CurAtkAddition);
		}
		Label_Atk.text = temp;

        temp = string.Format("[40321E]{0}", heroData._AdditionSpeed);
		if (allEquipData._CurSpeedAddition > 0) 
		{
            temp += string.Format("  [ff0000]+{0}", allEquipData._CurSpeedAddition);
		}
		Label_Speed.text = temp;

        temp = string.Format("[40321E]{0}", heroData._AdditionMagic);
		if (allEquipData._CurMagicAddition > 0) 
		{
            temp += string.Format("  [ff0000]+{0}", allEquipData._CurMagicAddition);
		}
		Label_Magic.text = temp;

        temp = string.Format("[40321E]{0}", heroData._AdditionHP);
		if (allEquipData._CurHpAddition > 0) 
		{
            temp += string.Format("  [ff0000]+{0}", allEquipData._CurHpAddition);
		}
		Label_HP.text = temp;

	}

    void UpdateSelectedTag(bool isSelected)
	{
		 
		if (!isSelected) 
		{
            Sprite_Selected.gameObject.SetActive(false);

        } else
        {
			// Slot 0 uses sprite ui_select1, slot 1 uses ui_select2, and so on; MakePixelPerfect
			// resizes the sprite to the new image.
			Sprite_Selected.spriteName = string.Format ("ui_select{0}", m_selectedIndex + 1);
			Sprite_Selected.MakePixelPerfect ();
			Sprite_Selected.gameObject.SetActive (true);
		
		}


		// go_cover holds the selection state that OnClick reads, so it always tracks isSelected;
		// this check only skips a redundant SetActive.
		if (go_cover.gameObject.activeSelf == isSelected) 
		{
			return;
		}
		go_cover.gameObject.SetActive (isSelected);

    }


	void UpdateFrontPageShow ()
	{
		// Names and pictures share the _PicID key padded to three digits; for example, 7 becomes
		// ui_name_007 and ui_hero007.
		SpriteF_Name.spriteName = string.Format ("ui_name_{0:D3}", m_CurHeroData._PicID);
		Sprite_HeroPic.atlas = Global.GUIMgr.HeroPicAtlas;
		Sprite_HeroPic.spriteName = string.Format ("ui_hero{0:D3}",m_CurHeroData._PicID);
		UpdateBuyOrLvUpHero ();
	}

	void UpdateBackPageShow()
	{
		SpriteB_Name.spriteName = string.Format ("ui_name_{0:D3}", m_CurHeroData._PicID);
		Global.GUIMgr.DepartStringPerLine (LabelB_Intro, m_CurHeroData._Introduction, 12);
		Global.GUIMgr.DepartStringPerLine (LabelB_Gift, m_CurHeroData._GiftInfo, 12);

	}
	#region 按钮事件
    public void OnClick()
    {
		// An active cover means the hero is already in use, so the click removes it; otherwise the
		// click adds it.
		bool isSelected = go_cover.gameObject.activeInHierarchy;

        Global.AudioMgr.PlayEOM((ushort)SoundEffects.SelectHero, true, false);
		if(isSelected)//point to remove hero
		{
			Global.DataMgr.UserData.RemoveHeroInUse(m_CurHeroId);
		}
		else//point to add hero
		{

			Global.DataMgr.UserData.AddHeroInUse(m_CurHeroId);
		}
        // Expects the card to sit under a SelectHeroForm. That form refreshes before this card,
        // then the guide moves from the hero-click step to its next-button step.
        SelectHeroForm tHeroForm = NGUITools.FindInParents<SelectHeroForm>(m_Tran);
		tHeroForm.UpdateSelectHero ();
		UpdateSelectHero ();
		Global.GuideMgr.CloseGuide (GuideState.ClickSelectHero, m_Tran);
		Global.GuideMgr.OpenGuide (GuideState.OpenSelectScene2, tHeroForm.transform.FindChild ("btn_next"));
    }


	public void OnBtnLvUpClick()
	{
		Global.DataMgr.UserData.HeroLvChange (m_CurHeroId);
		
	}

	public void OnBtnAddPower()
	{
		Global.GUIMgr.OpenEquipStrengh (m_CurHeroId);
		Global.GuideMgr.CloseGuide (GuideState.OpenStrenghEquip, UIButton.current.transform);
	}

	public void OnBtnMoreClick()
	{
		Global.AudioMgr.PlayEOM((ushort)SoundEffects.SelectHero, true, false);
		Debug.Log(UIButton.current.name + ":Click");
		m_IsFrontPage = !m_IsFrontPage;
		float time = 0.5f;
		// The card turns about y to 0 degrees for the front or 180 for the back over 0.5 s. Faces
		// swap at 0.25 s, when the card is edge-on at 90 degrees.
		TweenRotation.Begin (m_Tran.gameObject, time, Quaternion.Euler (new Vector3 (0, 180 * (m_IsFrontPage ? 0 : 1), 0)));
		Invoke ("OnRotationHalf", time * 0.5f);
	}

	void OnRotationHalf()
	{
		// The label gets the same 180-degree turn as the card, which cancels it, so the label does
		// not read mirrored on the back.
		Label_SelectOrBuy.transform.localRotation =  Quaternion.Euler (0, 180 * (m_IsFrontPage ? 0 : 1), 0);

		go_front.gameObject.SetActive(m_IsFrontPage);
		go_back.gameObject.SetActive(!m_IsFrontPage);
	}
	#endregion
}

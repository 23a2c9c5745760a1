/*
 * Drives the in-fight HUD: score and gold labels, bomb count, hero heads and HP bars, boss HP and
 * name, and the cooldown covers of the change-hero and skill buttons, all read from the Global
 * managers. Score and gold roll toward new totals in coroutines run on Main.Instance, with
 * m_lastScore and m_lastGold holding the newest target. Transient effects are loaded from
 * Prefabs/GUI and parented under EffectListParent. Update polls the player manager each frame to
 * draw the covers. The change-hero, skill and bomb handlers close their pending guide and set the
 * state back to Gaming one frame later through WaitOneFlame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FightForm : MonoBehaviour
{
    #region InitPose_UI
    public UILabel Label_Score;
	public UILabel Label_Gold;
	public UILabel Label_BoomNum;
	public UISlider Slider_BossHP;

	public UIButton Btn_ChangeHero;
	public UIButton Btn_Skill;
	public UIButton Btn_Boom;
    public UIButton Btn_gift;

    public UISprite[] Sprites_HP = new UISprite[3];
    public UISprite[] Sprites_Head = new UISprite[3];
    public UISprite[] Sprites_HeadCover = new UISprite[3];
    public UISprite Sprite_ChangeHeroCover;
    public UISprite Sprite_BoomCover;
    public UISprite Sprite_SkillCover;
    public UISprite Sprite_SkillPic;
    public UISprite Sprite_Bossname;

    public Transform EffectListParent;
	#endregion
	private float m_TimeNow = 0;
	/// <summary>
	/// Time.time of the last hero change; Update measures the change-hero cooldown from it.
	/// </summary>
	private float m_LastTime = 0;
	private float m_LastSkillTime = 0;
    /// <summary>
    /// Used by Update as the length in seconds of the change-hero cooldown: with 1, a change at
    /// Time.time 10.0 frees the button once Time.time passes 11.0.
    /// </summary>
    private float m_CDTime = 1;//技能cd默认1秒
    private float m_SkillCDTime = 1;//技能CD
    /// <summary>
    /// Target of the newest score roll, not necessarily what the label shows yet; UpdateScore
    /// compares against it and a running roll stops once it changes.
    /// </summary>
    private int m_lastScore;
    /// <summary>
    /// Same role as m_lastScore, for the gold roll.
    /// </summary>
    private int m_lastGold;
    /// <summary>
    /// Reset to 1 when no combo object exists under EffectListParent, so the first hit of a new
    /// chain is counted but not shown.
    /// </summary>
    private int m_CurCombNum = 1;//当前连击数
    /// <summary>
    /// Local copy of the bomb count, taken from user data in UpdateInitShow and lowered on each
    /// use; the bomb button decides from this copy whether to use a bomb or open the pay form.
    /// </summary>
    private int m_CurShowBoomNum = 0;//显示炸弹
    #region MonoFunc
    void Start()
	{
	}

	/// <summary>
	/// Runs each time the form is shown. It resets the score and gold labels, and the values they
	/// roll from, to 0 before the live values start rolling again.
	/// </summary>
	void OnEnable()
	{
        m_lastScore = 0;
        m_lastGold = 0;
        UpdateLabelScore(0);
        UpdateLabelGold(0);
        UpdateInitShow();
	}

    /// <summary>
    /// Redraws the fight's opening state: hero heads with full HP bars, a boss HP of 2 (out of
    /// range, so UpdateBossHPShow hides the slider), the bomb count from user data, the current
    /// hero's skill icon when there is a hero, and the gift button according to whether the
    /// surprise reward can be shown.
    /// </summary>
    public void UpdateInitShow()
    {
        UpdateHeroShow();
        UpdateBossHP(2);
        m_CurShowBoomNum = Global.DataMgr.UserData.BoomNum;
        UpdateBoomNum(m_CurShowBoomNum);


        if (Global.MainPlayerMgr.CurHero != null) UpdateSkillPic(Global.MainPlayerMgr.CurHero.ID);
        if (Global.DataMgr.UserData.IsCanShowGetSurpriseReward())
            Btn_gift.gameObject.SetActive(true);
        else
            Btn_gift.gameObject.SetActive(false);
    }

    /// <summary>
    /// Index 1, 2 or 3 points a guide at the change-hero, bomb or skill button. The game is paused
    /// when any of the three guides can open, even if it is not the one for this index; the
    /// matching button handler later closes the guide and resumes play through WaitOneFlame.
    /// </summary>
    public void OnFightGuideStart(int index)
    {
        if (Global.GuideMgr.IsCanOpen(GuideState.FightChangeHero)
                     || Global.GuideMgr.IsCanOpen(GuideState.FightBoom)
                     || Global.GuideMgr.IsCanOpen(GuideState.FightUseSkill))
        {
            Global.CurState = GameState.GamePause;
            if (index == 1)
                Global.GuideMgr.OpenGuide(GuideState.FightChangeHero, Btn_ChangeHero.transform);
            else if (index == 2)
                Global.GuideMgr.OpenGuide(GuideState.FightBoom, Btn_Boom.transform);
            else if (index == 3)
                Global.GuideMgr.OpenGuide(GuideState.FightUseSkill, Btn_Skill.transform);
        }
    }

    /// <summary>
    /// Because the coroutine runs on Main.Instance rather than on this form, it keeps running while
    /// this form is disabled.
    /// </summary>
    public void UpdateScore(int curScore)
    {
        if (curScore == m_lastScore)
            return;
        Main.Instance.StartCoroutine(UpdateScoreShow(curScore));
    }

    /// <summary>
    /// The score label counts up in steps of 10, about one step per frame, and ends on the score.
    /// Example: going from 0 to 25 gives splitFrame 60/25 = 2 and shows 0, 10, 20, 25.
    /// </summary>
    IEnumerator UpdateScoreShow(int curScore)
    {
        // Integer division, so a gain above 60 gives 0; the loop then never yields and reaches the
        // end within a single frame.
        int splitFrame = 60 / (curScore - m_lastScore);
        int lastScore = m_lastScore;
        // The target is stored at once: a later call measures from it, and this roll stops as soon
        // as a later one has taken over.
        m_lastScore = curScore;
        for (int i = lastScore; i <= curScore && m_lastScore == curScore; i += 10)
        {
            UpdateLabelScore(i);
            // In a Unity coroutine, yielding an int waits exactly one frame, so splitFrame only
            // decides whether to wait, not for how long.
            if (splitFrame > 0)
                yield return splitFrame;
        }
        // Stepping by 10 can stop short of the total, as the 20 before 25 does, so the roll that
        // still owns the target writes the exact value; a roll that was overtaken leaves the label
        // to the newer one.
        if (m_lastScore == curScore)
            UpdateLabelScore(curScore);
        yield return null;
    }

    void UpdateLabelScore(int num)
    {
        Label_Score.text = num.ToString();
    }

    public void UpdateGold(int curGold)
    {
        if (curGold == m_lastGold)
            return;
        Main.Instance.StartCoroutine(UpdateGoldShow(curGold));
    }

    /// <summary>
    /// Same scheme as the score roll, but in steps of 1, so an uninterrupted count up always ends
    /// on curGold and needs no final write. From 0 to 3, splitFrame is 20 and the label shows 0, 1,
    /// 2, 3 on four frames.
    /// </summary>
    IEnumerator UpdateGoldShow(int curGold)
    {
        int splitFrame = 60 / (curGold - m_lastGold);
        int lastGold = m_lastGold;
        m_lastGold = curGold;
        for (int i = lastGold; i <= curGold && m_lastGold == curGold; i++)
        {
            UpdateLabelGold(i);
            if (splitFrame > 0)
                yield return splitFrame;
        }
        yield return null;
    }

    void UpdateLabelGold(int num)
    {
        Label_Gold.text = num.ToString();
    }

    /// <summary>
    /// Switches the bomb, change-hero and skill buttons together; the gift button is left as it is.
    /// </summary>
    public void UpdateBtnsEnable(bool isEnable)
    {
        Btn_Boom.isEnabled = isEnable;
        Btn_ChangeHero.isEnabled = isEnable;
        Btn_Skill.isEnabled = isEnable;
    }

    /// <summary>
    /// At zero or below, the cover goes over the bomb button and the count label is hidden.
    /// </summary>
    public void UpdateBoomNum(int num)
    {
        if (num <= 0)
        {
            Sprite_BoomCover.gameObject.SetActive(true);
            Label_BoomNum.gameObject.SetActive(false);
        }
        else
        {
            Sprite_BoomCover.gameObject.SetActive(false);
            Label_BoomNum.gameObject.SetActive(true);
            Label_BoomNum.text = num.ToString();
        }
    }

    
    #region HeroUpdateFunc



    /// <summary>
    /// Heads are set only when the in-use hero list is not empty, and it must then hold at least
    /// three ids, since slots 0 to 2 are read by index. Every HP bar is reset to full.
    /// </summary>
    public void UpdateHeroShow()
    {
        RUserData userData = Global.DataMgr.UserData;
        for (int i = 0; i < 3; ++i)
        {
            if (userData._InUseHeroIDList.Count > 0)
                UpdateHeroHeadIcon(i, userData._InUseHeroIDList[i]);
            UpdateHeroHP(i, 1);
        }
    }

    /// <summary>
    /// The sprite name pads the id to three digits, so id 7 gives ui_head_007; MakePixelPerfect
    /// then sizes the sprite to its image.
    /// </summary>
    public void UpdateHeroHeadIcon(int index, ushort id)
    {
        Sprites_Head[index].atlas = Global.GUIMgr.FightAtlas;
        string spriteName = string.Format("ui_head_{0:D3}", id);
        Sprites_Head[index].spriteName = spriteName;

        Sprites_Head[index].MakePixelPerfect();
    }

    /// <summary>
    /// Also hides the slot's head cover. Above 0 the bar is colored by the share left: below 0.3
    /// red, from 0.3 to 0.6 yellow, above 0.6 green, so 0.3 is yellow and 0.61 green. At 0 or below
    /// the color stays as it was.
    /// </summary>
    public void UpdateHeroHP(int index, float HPpercent)
    {
        Sprites_HP[index].fillAmount = HPpercent;
        Sprites_HeadCover[index].gameObject.SetActive(false);
        if (HPpercent <= 0)
        {
        }
        else
        {
            //顶上血条显示
            if (HPpercent < 0.3f)
                Sprites_HP[index].color = Color.red;
            else if (HPpercent <= 0.6f)
                Sprites_HP[index].color = Color.yellow;
            else
                Sprites_HP[index].color = Color.green;
        }
    }

    /// <summary>
    /// Covers every head except the selected slot, so a selectIndex outside 0 to 2 covers all
    /// three. CurHero must not be null here because its id is read for the skill icon.
    /// </summary>
    public void UpdateHeroHeadCover(int selectIndex)
    {
        if (Sprites_HeadCover == null)
            return;
        for (int i = 0; i < 3; i++)
        {
            if (i == selectIndex)
                Sprites_HeadCover[i].gameObject.SetActive(false);
            else
                Sprites_HeadCover[i].gameObject.SetActive(true);
        }
        UpdateSkillPic(Global.MainPlayerMgr.CurHero.ID);
    }

    /// <summary>
    /// No padding on the id: hero 2 gives btn_skill2.
    /// </summary>
    public void UpdateSkillPic(ushort heroID = 1)
    {
        if (Sprite_SkillPic == null)
            return;
        Sprite_SkillPic.spriteName = string.Format("btn_skill{0}", heroID);
    }
    #endregion

    #region Boss

    /// <summary>
    /// The slider shows only for a share in (0, 1]; zero, negatives and values above 1, such as the
    /// 2 used at fight start, hide it.
    /// </summary>
    public void UpdateBossHPShow(float HPpercent)
    {
        if (Slider_BossHP == null)
            return;
        bool isActive = false;
        if (HPpercent <= 0 || HPpercent > 1f)
            isActive = false;
        else
            isActive = true;
        Slider_BossHP.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Visibility is set before the value, so an out-of-range share is still passed to the slider
    /// while it is hidden.
    /// </summary>
    public void UpdateBossHP(float HPpercent)
    {
        if (Slider_BossHP == null)
            return;
        UpdateBossHPShow(HPpercent);
        Slider_BossHP.value = HPpercent;
    }

   
    /// <summary>
    /// The id is padded to four digits, so id 12 gives ui_bossName0012.
    /// </summary>
    public void UpdateBossName(ushort id)
    {
        if (Sprite_Bossname == null)
            return;
        Sprite_Bossname.spriteName = string.Format("ui_bossName{0:D4}", id);
        Sprite_Bossname.MakePixelPerfect();
    }

    /// <summary>
    /// Each call creates a separate bar from E9001, so calling twice for one monster gives it two
    /// bars.
    /// </summary>
    public void AddMonsterHPBar2Target(Monster target)
    {
        GameObject hpBarObj = Instantiate(Resources.Load("Prefabs/GUI/E9001", typeof(GameObject))) as GameObject;
        HPBarFollow HPFeffect = hpBarObj.GetComponent<HPBarFollow>();
        HPFeffect.targetMonster = target;
        hpBarObj.transform.parent = EffectListParent;
    }
    #endregion

    

    /// <summary>
    /// The combo count depends on whether an E9004 copy is still under EffectListParent: if it is,
    /// the count rises; if not, a new one is made and the count restarts at 1. A count of 1 keeps
    /// the object hidden, so the counter first appears on the next hit, showing 2. Every call swaps
    /// in a fresh Effect with DestoryTime set to destoryTime and replays the pop-in scale from half
    /// to full size.
    /// </summary>
    public void AddUICOMBEffect(float destoryTime = 2f)
    {
        //查找是否已经有combo? 
        GameObject comboObj = null;
        // Unity names an instantiated copy after its prefab with (Clone) appended, and
        // Transform.FindChild also finds inactive children, so the hidden first copy is found on
        // the next hit.
        Transform tempTran = EffectListParent.FindChild("E9004(Clone)");
        if(tempTran!=null)
        {
            comboObj= tempTran.gameObject;
            m_CurCombNum++;
        }
        else
        {
            m_CurCombNum = 1;
            comboObj = Instantiate(Resources.Load("Prefabs/GUI/E9004", typeof(GameObject))) as GameObject;
            comboObj.transform.parent = EffectListParent;
            comboObj.transform.localPosition = new Vector3(-200, 300, 0);
        }
        if (m_CurCombNum > 1)
            comboObj.SetActive(true);
        else
            comboObj.SetActive(false);

        Effect effect = comboObj.GetComponent<Effect>();
        // Destroy only takes effect at the end of the frame, so the component returned by
        // AddComponent is kept and configured instead of being looked up again.
        Destroy(effect);
        effect = comboObj.AddComponent<Effect>();
        effect.IsOpenAlphaChange = false;
        effect.DestoryTime = destoryTime;

        Global.GUIMgr.AddTweenScale(comboObj, new Point(0.5f * Vector2.one), new Point(Vector2.one), 0.2f, 0.1f);

        UILabel comboNumLabel = comboObj.GetComponentInChildren<UILabel>();
        if (comboNumLabel == null)
            return;
        comboNumLabel.text = m_CurCombNum.ToString();
    }

    /// <summary>
    /// Shows +scoreValue from E9002. With a null position the label keeps the prefab's own
    /// position; otherwise it is set 40 units above the point, so (100, 50) becomes (100, 90).
    /// </summary>
    public void AddSorceEffect(Point targetScreenPos, int scoreValue = 0)
    {
        GameObject SorceObj = Instantiate(Resources.Load("Prefabs/GUI/E9002", typeof(GameObject))) as GameObject;
        UILabel numLabel = SorceObj.GetComponent<UILabel>();
        numLabel.text = string.Format("+{0}", scoreValue);
        SorceObj.transform.parent = EffectListParent;

        if (targetScreenPos == null)
            return;

        Vector3 tempVec= new Vector3(targetScreenPos.x, targetScreenPos.y, 0);
        tempVec.y += 40;
        SorceObj.transform.localPosition = tempVec;
    }
    /// <summary>
    /// A levelValue of 3 gives perfect with two S letters, 2 cool with one S, 1 great A, and any
    /// other value good B; the third word is shown only for 3. With a non-null point, the banner
    /// sits 80 units above it and is moved up by 100 through iTween over 3 seconds after a 0.5
    /// second delay.
    /// </summary>
    public void AddBossKillEffect(Point targetScreenPos, int levelValue = 0)//0代表最低，最高的代表分数最高
    {
        GameObject BossKillObj = Instantiate(Resources.Load("Prefabs/GUI/E9005", typeof(GameObject))) as GameObject;
        UISprite word1Sprite = BossKillObj.transform.FindChild("word1").GetComponent<UISprite>();
        UISprite word2Sprite = BossKillObj.transform.FindChild("word2").GetComponent<UISprite>();
        UISprite word3Sprite = BossKillObj.transform.FindChild("word3").GetComponent<UISprite>();
        if(levelValue == 3)
        {
            word1Sprite.spriteName = "ui_perfect"; word1Sprite.MakePixelPerfect();
            word2Sprite.spriteName = "ui_S";
            word3Sprite.spriteName = "ui_S";
            word3Sprite.enabled = true;
        }
        else if(levelValue == 2)
        {
            word1Sprite.spriteName = "ui_cool"; word1Sprite.MakePixelPerfect();
            word2Sprite.spriteName = "ui_S";
            word3Sprite.enabled = false;
        }
        else if(levelValue == 1)
        {
            word1Sprite.spriteName = "ui_great"; word1Sprite.MakePixelPerfect();
            word2Sprite.spriteName = "ui_A";
            word3Sprite.enabled = false;
        }
        else
        {
            word1Sprite.spriteName = "ui_good"; word1Sprite.MakePixelPerfect();
            word2Sprite.spriteName = "ui_B";
            word3Sprite.enabled = false;
        }

        BossKillObj.transform.parent = EffectListParent;

        if (targetScreenPos == null)
            return;

        Vector3 tempVec = new Vector3(targetScreenPos.x, targetScreenPos.y, 0);
        tempVec.y += 80;
        BossKillObj.transform.localPosition = tempVec;

        iTween.MoveAdd(BossKillObj, iTween.Hash("y", 100f, "time", 3f, "delay", 0.5f, "isloacl", true));
    }
    /// <summary>
    /// The prefab name is E plus the id padded to four digits, so 9003 gives E9003. A DestoryTime
    /// of 0, or a prefab without an Effect, leaves the prefab's own value.
    /// </summary>
    public void AddUIEffect(ushort id,float DestoryTime = 0f)
    {
        string effectName = string.Format("E{0:D4}", id);
        GameObject effectObj = Instantiate(Resources.Load("Prefabs/GUI/" + effectName, typeof(GameObject))) as GameObject;
        effectObj.transform.parent = EffectListParent;
        effectObj.transform.localPosition = Vector3.zero;

        Effect effect = effectObj.GetComponent<Effect>();
        if (effect == null || DestoryTime == 0)
            return;
        effect.DestoryTime = DestoryTime;
    }

    /// <summary>
    /// Places an E9008 banner 100 units above the main player's screen position, keeping the
    /// prefab's z. Effect ids 2, 4, 7, 8 and 9 pick names 0 to 4 of ItemEffectNameList and a
    /// matching color for both labels' effect color and the sprite tint; any other id changes no
    /// color and gives both labels a null text.
    /// </summary>
    public void AddUseItemUIEffect(int effID)
    {
        GameObject effectObj = Instantiate(Resources.Load("Prefabs/GUI/E9008", typeof(GameObject))) as GameObject;
        effectObj.transform.parent = EffectListParent;
        Vector3 pos = effectObj.transform.localPosition;
        effectObj.transform.localPosition = new Vector3(Global.MainPlayerMgr.MainPlayer.ScreenPos.x, Global.MainPlayerMgr.MainPlayer.ScreenPos.y + 100, pos.z);

        UILabel wordLabel = effectObj.transform.FindChild("word").GetComponent<UILabel>();
        UILabel label = effectObj.GetComponentInChildren<UILabel>();
        UISprite wordSprite = effectObj.GetComponentInChildren<UISprite>();

        string name = null;
        if (effID == 2)
        {
            name = ConstString.ItemEffectNameList[0];
            label.effectColor = ConstPreference.UI_YELLOW;
            wordLabel.effectColor = ConstPreference.UI_YELLOW;
            wordSprite.color = ConstPreference.UI_YELLOW;
        }
        else if (effID == 4)
        {
            name = ConstString.ItemEffectNameList[1];
            label.effectColor = ConstPreference.UI_GREEN;
            wordLabel.effectColor = ConstPreference.UI_GREEN;
            wordSprite.color = ConstPreference.UI_GREEN;
        }
        else if (effID == 7)
        {
            name = ConstString.ItemEffectNameList[2];
            label.effectColor = ConstPreference.UI_ICEBOOM_COLOR;
            wordLabel.effectColor = ConstPreference.UI_ICEBOOM_COLOR;
            wordSprite.color = ConstPreference.UI_ICEBOOM_COLOR;
        }
        else if (effID == 8)
        {
            name = ConstString.ItemEffectNameList[3];
            label.effectColor = ConstPreference.UI_THUNDERBOOM_COLOR;
            wordLabel.effectColor = ConstPreference.UI_THUNDERBOOM_COLOR;
            wordSprite.color = ConstPreference.UI_THUNDERBOOM_COLOR;
        }
        else if (effID == 9)
        {
            name = ConstString.ItemEffectNameList[4];
            label.effectColor = ConstPreference.UI_FIREBOOM_COLOR;
            wordLabel.effectColor = ConstPreference.UI_FIREBOOM_COLOR;
            wordSprite.color = ConstPreference.UI_FIREBOOM_COLOR;
        }
        label.text = name;
        wordLabel.text = name;
    }

    /// <summary>
    /// Like AddUIEffect, but a HeroID above 0 also sets the skill name from SKILL_NAME at HeroID -
    /// 1 (hero 1 reads entry 0) and the heroPic sprite to ui_select_head plus the id.
    /// </summary>
    public void AddSkillUIEffect(ushort id, float DestoryTime = 0f, ushort HeroID = 1)
    {
        string effectName = string.Format("E{0:D4}", id);
        GameObject effectObj = Instantiate(Resources.Load("Prefabs/GUI/" + effectName, typeof(GameObject))) as GameObject;
        effectObj.transform.parent = EffectListParent;
        effectObj.transform.localPosition = Vector3.zero;

        Effect effect = effectObj.GetComponent<Effect>();
        if(HeroID > 0)
        {
            UILabel skillNameLabel = effectObj.GetComponentInChildren<UILabel>();
            skillNameLabel.text = ConstString.SKILL_NAME[HeroID- 1];
            UISprite heroSprite = effectObj.transform.FindChild("heroPic").GetComponent<UISprite>();
            heroSprite.spriteName = string.Format("ui_select_head{0}", HeroID);
        }

        if (effect == null || DestoryTime == 0)
            return;
        effect.DestoryTime = DestoryTime;
    }

    #region updateSkill
    /// <summary>
    /// Fills the cover with the share of cooldown still left: 0.25 of the way through leaves 0.75
    /// covered. Hiding the cover is left to Update.
    /// </summary>
    void UpdateBtnCDPercent(float percent)
    {
        if (Sprite_ChangeHeroCover != null)
        {
            Sprite_ChangeHeroCover.gameObject.SetActive(true);
            Sprite_ChangeHeroCover.fillAmount = 1 - percent;
        }
    }

    /// <summary>
    /// Unlike the change-hero cover, this one hides itself once the share reaches 1.
    /// </summary>
    public void UpdateBtnSkillCDPercent(float percent)
    {
        if (Sprite_SkillCover != null)
        {
            if (percent >= 1)
            {
                Sprite_SkillCover.gameObject.SetActive(false);
            }
            else
            {
                Sprite_SkillCover.gameObject.SetActive(true);
                Sprite_SkillCover.fillAmount = 1 - percent;
            }
        }
    }
    #endregion
    /// <summary>
    /// With m_CDTime 1 and a change at 10.0, a frame at 10.5 leaves the cover half filled, and the
    /// first frame after 11.0 clears IsCDing and hides it. The skill cover follows the current
    /// hero's own cooldown share, so CurHero must not be null on any frame.
    /// </summary>
    void Update()
	{
		if (Global.MainPlayerMgr.IsCDing)
		{
			m_TimeNow = Time.time;
			float usedTime = m_TimeNow - m_LastTime;
			UpdateBtnCDPercent(usedTime / m_CDTime);
			if (usedTime > m_CDTime)
			{
				Global.MainPlayerMgr.IsCDing = false;
				Sprite_ChangeHeroCover.gameObject.SetActive(false);
			}
		}
        else
			Sprite_ChangeHeroCover.gameObject.SetActive(false);

		
		if (Global.MainPlayerMgr.CurHero.IsSkillCDing)
		{
			UpdateBtnSkillCDPercent(Global.MainPlayerMgr.CurHero.CurSkillCDPercent);
		}
        else
			Sprite_SkillCover.gameObject.SetActive(false);
	}
	#endregion
	#region OnButtonClick
	/// <summary>
	/// Toggles pause: if already paused it only sets Gaming and opens no panel, otherwise it pauses
	/// and opens the pause tips.
	/// </summary>
	public void OnBtnPauseClick()
	{
		Debug.Log(UIButton.current.name + ":Click");
		if (Global.CurState == GameState.GamePause)
			Global.CurState = GameState.Gaming;
		else
		{
			Global.CurState = GameState.GamePause;
			Global.GUIMgr.OpenPanelView("Tips_PauseForm");
		}
	}
    public void OnBtnReliveClick()
    {
        Debug.Log(UIButton.current.name + ":Click");
        Global.GUIMgr.OpenPanelView("Tips_ReliveForm");
        Global.CurState = GameState.GamePause;
    }
        /// <summary>
        /// The guide step runs first, so the guide is closed even when the change is then refused.
        /// The change is refused during the cooldown or when CheckDeadNum returns 2 or more.
        /// </summary>
        public void OnBtnChangeHeroClick()
	{

        if (Global.GuideMgr.IsCanOpen(GuideState.FightChangeHero))
        {
            Global.GuideMgr.CloseGuide(GuideState.FightChangeHero, Btn_ChangeHero.transform);
            StartCoroutine("WaitOneFlame");
        }

        if (Global.MainPlayerMgr.IsCDing || Global.MainPlayerMgr.CheckDeadNum() >= 2)
            return;
        Global.EffectMgr.AddEffect2Target(3138, Global.MainPlayerMgr.CurMainPlayerObj, 0.5f, LayerType.EFFECT_LAYER);
        //清除特殊子弹
        Global.MainPlayerMgr.CurHero.SpecialBulletEmitterClean();
        // Must follow the bullet cleanup, since CurHero is the outgoing hero only until this call;
        // the skill icon below then shows the new hero.
        Global.MainPlayerMgr.ChangeHero();
		Global.MainPlayerMgr.IsCDing = true;
		UpdateSkillPic(Global.MainPlayerMgr.CurHero.ID);
		m_LastTime = Time.time;//CD
							   

    }

    /// <summary>
    /// The skill fires only while the current hero is not cooling down, the same flag that Update
    /// uses to show the cover.
    /// </summary>
    public void OnBtnSkillClick()
    {

        if (Global.GuideMgr.IsCanOpen(GuideState.FightUseSkill))
        {
            Global.GuideMgr.CloseGuide(GuideState.FightUseSkill, Btn_Skill.transform);
            StartCoroutine("WaitOneFlame");
        }

        Hero mainHero = Global.MainPlayerMgr.CurHero;
        if (!mainHero.IsSkillCDing)
            mainHero.UseNormalSkill();
    }

    /// <summary>
    /// Goes by the local count, not user data: at zero it opens pay form 4; otherwise it spends a
    /// bomb through user data and redraws the count one lower, so 1 becomes 0 and brings up the
    /// cover.
    /// </summary>
    public void OnBtnBoomClick()
    {
        if (Global.GuideMgr.IsCanOpen(GuideState.FightBoom))
        {
            Global.GuideMgr.CloseGuide(GuideState.FightBoom, Btn_Boom.transform);
            StartCoroutine("WaitOneFlame");
        }

        if (m_CurShowBoomNum <= 0)
        {
            //弹出购买tips
            Global.GUIMgr.UpdatePayForm(4);
        }
        else
        {
            Global.DataMgr.UserData.UseBoomItem();
            UpdateBoomNum(--m_CurShowBoomNum);
        }
    }

    /// <summary>
    /// Started by name from the guide-closing handlers, so the state is set to Gaming on the frame
    /// after the click; yielding 1 waits one frame.
    /// </summary>
    IEnumerator WaitOneFlame()
    {
        yield return 1;
        Global.CurState = GameState.Gaming;
    }
    public void OnBtnGiftClick()
    {
        Global.GUIMgr.UpdatePayForm(6);
    }
    #endregion
}

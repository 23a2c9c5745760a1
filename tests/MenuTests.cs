/*
 * Drives the pre-fight menus of the shared running game through their form scripts and clicks,
 * then checks the user data, labels and dialogs that result. Tests reach a screen through Open,
 * which closes any tips, puts the newbie guide past its end and forces normal mode, so no guide
 * mask covers the buttons. Each test then sets gold, diamonds, lineup or levels directly on User
 * before clicking. The game lives on across tests, so several tests put back the stage, lineup,
 * guide or money values that later tests rely on.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The menus before the fight: hero select, level-ups, equipment, item select, stage select.
/// </summary>
[Collection("Game")]
public class MenuTests : GameTests
{
    /// <summary>
    /// The collection's one GameFixture is handed on to the base class.
    /// </summary>
    public MenuTests(GameFixture game) : base(game)
    {
    }

    /// <summary>Opens a menu form afresh (its OnEnable runs) with the newbie guide out of the way.</summary>
    static void Open(string formName)
    {
        CloseTips();
        // One past the last guide step is the value the guide keeps once it is over, so no step
        // opens when the form slides in.
        User.CurNewbieGuideID = ConstPreference.MAX_NEWBIEGUIDE_ID + 1;
        Global.CharacterMgr.IsNormalMode = true;
        Global.GUIMgr.OpenPanelView("MainForm");
        Global.GUIMgr.OpenPanelView(formName);
        // The one-second wait lets the form's slide-in finish before anything is clicked or read.
        Host.Wait(1);
    }

    static HeroItemPageInfo Card(int heroId)
    {
        // The id is appended after a fixed "00", so only one-digit ids match the three-digit clone
        // names: 5 gives "HeroItemPage(Clone)005", while 12 would give "0012".
        return Form("HeroSelectForm").transform.Find("go_scroll/ScrollView/Grid/HeroItemPage(Clone)00" + heroId).GetComponent<HeroItemPageInfo>();
    }

    static string Dialog()
    {
        // Returns null both when the confirm form has never been created and when it is hidden, so
        // Assert.Null(Dialog()) means no dialog is showing.
        return Form("Tips_ComfirmForm") != null && Form("Tips_ComfirmForm").activeSelf ? Text("Tips_ComfirmForm", "Label_Center") : null;
    }

    static void SetHeroLevel(ushort heroId, int level)
    {
        // Writes the level straight into the owned-level list at the hero's index, bypassing gold;
        // the card shows the level plus one, so level 0 reads "1".
        User._OwnHeroLvList[User.GetHeroIdx(heroId)] = (ushort)level;
        Script<SelectHeroForm>("HeroSelectForm").UpdateBuyOrLvUpHero(heroId);
    }

    static void SetLineUp(params ushort[] heroIds)
    {
        User._InUseHeroIDList.Clear();
        User._InUseHeroIDList.AddRange(heroIds);
        // The lineup list is changed in place, so both refreshes are needed for the cards and the
        // selected-hero header to match it.
        Script<SelectHeroForm>("HeroSelectForm").UpdateAllView();
        Script<SelectHeroForm>("HeroSelectForm").UpdateDataShow();
    }

    [Fact]
    public void HeroNotOwnedIsBoughtFromItsCard()
    {
        Open("HeroSelectForm");
        // The hero leaves the lineup before it stops being owned, then its card is refreshed into
        // the buy state.
        User.RemoveHeroInUse(5);
        User.RemoveOwnHero(5);
        Script<SelectHeroForm>("HeroSelectForm").UpdateBuyOrLvUpHero(5);
        User.Gold = 100000;
        Assert.Equal("购买", Card(5).LabelF_Type.text);
        Assert.True(Card(5).go_Lock.gameObject.activeSelf);

        Click("HeroItemPage(Clone)005");
        Assert.Equal("购买英雄将消耗金币50000,是否确认购买?", Dialog());
        // The dialog slides out before it calls back.
        Click("Tips_ComfirmForm(Clone)/Btn_Confirm");
        Host.Wait(1);

        Assert.True(User.IsHeroOwner(5));
        // 100000 gold minus the 50000 price shown in the dialog.
        Assert.Equal(50000, User.Gold);
        Assert.Equal("50000", Text("HeroSelectForm", "go_gold/Label_num"));
        Assert.False(Card(5).go_Lock.gameObject.activeSelf);
        Assert.Equal("升级", Card(5).LabelF_Type.text);
        Assert.Equal("1", Card(5).Label_Level.text);
        Assert.True(Card(5).Btn_StrenghEquip.isEnabled);
    }

    [Fact]
    public void LevelUpSpendsTheLevelCostAndRaisesTheLevel()
    {
        Open("HeroSelectForm");
        SetHeroLevel(2, 0);
        User.Gold = 100000;
        Assert.Equal("1", Card(2).Label_Level.text);

        Click("HeroItemPage(Clone)002/go_front/Btn_lvlup");
        Host.Wait(0.2f);

        Assert.Equal(1, User.GetHeroLevel(2));
        Assert.Equal("2", Card(2).Label_Level.text);
        // The cost taken is the level-0 entry of the table, and the card then offers the level-1
        // cost for the next step.
        Assert.Equal(100000 - Global.DataMgr.GetHeroLvUpData(2, 0)._Cost, User.Gold);
        Assert.Equal(Global.DataMgr.GetHeroLvUpData(2, 1)._Cost.ToString(), Card(2).LabelF_Cost.text);
    }

    [Fact]
    public void LevelUpStopsAtTheMaximum()
    {
        Open("HeroSelectForm");
        // One below the maximum, so a single click reaches it; the label then reads the maximum
        // plus one.
        SetHeroLevel(3, ConstPreference.MAX_HERO_POWERLV - 1);
        User.Gold = 100000;

        // The last level is reached from the card.
        Click("HeroItemPage(Clone)003/go_front/Btn_lvlup");
        Host.Wait(0.2f);
        Assert.Equal(ConstPreference.MAX_HERO_POWERLV, User.GetHeroLevel(3));
        Assert.Equal((ConstPreference.MAX_HERO_POWERLV + 1).ToString(), Card(3).Label_Level.text);
        Assert.Equal("满级", Card(3).LabelF_Type.text);
        Assert.False(Card(3).Btn_lvlup.isEnabled);

        // No further level: it says so and takes nothing.
        int gold = User.Gold;
        // Called directly because the card's button is already disabled at the maximum.
        User.HeroLvChange(3);
        Host.Wait(0.2f);
        Assert.Equal("无法升级，已达到最大等级", Dialog());
        Assert.Equal(ConstPreference.MAX_HERO_POWERLV, User.GetHeroLevel(3));
        Assert.Equal(gold, User.Gold);
        CloseTips();
    }

    [Fact]
    public void LineUpOfThreeEvictsTheFirstAndNextNeedsThree()
    {
        Open("HeroSelectForm");
        SelectHeroForm form = Script<SelectHeroForm>("HeroSelectForm");
        SetLineUp(1, 2, 3);

        // A fourth hero pushes out the oldest.
        Click("HeroItemPage(Clone)004");
        Assert.Equal(new ushort[] { 2, 3, 4 }, User._InUseHeroIDList.ToArray());
        Assert.Equal("3/3", Text("HeroSelectForm", "Label_Selected"));
        Assert.Equal("ui_select_head4", form.Sprite_SelectedHero[2].spriteName);
        Assert.False(Card(1).Sprite_Selected.gameObject.activeSelf);
        Assert.Equal("ui_select3", Card(4).Sprite_Selected.spriteName);

        // A selected card leaves on a click.
        Click("HeroItemPage(Clone)002");
        // Removing 2 leaves 3, 4, and the emptied third slot's sprite is turned off.
        Assert.Equal(new ushort[] { 3, 4 }, User._InUseHeroIDList.ToArray());
        Assert.Equal("2/3", Text("HeroSelectForm", "Label_Selected"));
        Assert.False(form.Sprite_SelectedHero[2].enabled);

        // Only two in line, so next shows the shortage dialog and the form stays open.
        Click("HeroSelectForm(Clone)001/btn_next");
        Assert.Equal("上阵英雄未达3人,请选择添加上阵英雄", Dialog());
        Assert.True(Form("HeroSelectForm").activeSelf);

        // With three, next goes on to stage select.
        CloseTips();
        // Adding 1 makes three again: 3, 4, 1.
        Click("HeroItemPage(Clone)001");
        Click("HeroSelectForm(Clone)001/btn_next");
        Assert.True(Form("SelectSceneLvForm").activeSelf);
        Open("HeroSelectForm");
        // Puts the lineup back to 1, 2, 3 for later tests.
        SetLineUp(1, 2, 3);
    }

    [Fact]
    public void CardBackShowsIntroAndGift()
    {
        Open("HeroSelectForm");
        // Btn_More flips the card between front and back; the half-second wait covers the flip.
        Click("HeroItemPage(Clone)006/Btn_More");
        Host.Wait(0.5f);
        RHeroData hero = Global.DataMgr.GetHeroDataByID(6);
        Assert.True(Card(6).go_back.gameObject.activeSelf);
        Assert.False(Card(6).go_front.gameObject.activeSelf);
        // Line breaks are stripped because the label wraps text that the table holds on one line.
        Assert.Equal(hero._Introduction, Card(6).LabelB_Intro.text.Replace("\n", ""));
        Assert.Equal(hero._GiftInfo, Card(6).LabelB_Gift.text.Replace("\n", ""));
        Click("HeroItemPage(Clone)006/Btn_More");
        Host.Wait(0.5f);
        Assert.True(Card(6).go_front.gameObject.activeSelf);
    }

    [Fact]
    public void StrengthenRaisesTheSlotAndTheHeroStats()
    {
        Open("HeroSelectForm");
        Equipment atk = User.GetEquipByHeroID(1, 1);
        int level = atk._Level;
        // At the maximum equipment level the slot could not be raised, so the test would mean
        // nothing.
        Assert.True(level < ConstPreference.Max_Equip_Lv);
        User.Gold = 100000;

        Click("HeroItemPage(Clone)001/go_front/Btn_StrenghEquip");
        Assert.True(Form("Tips_StrenghForm").activeSelf);
        const string slot = "go_itemList/ScrollView/Grid/item0/";
        string cost = Text("Tips_StrenghForm", slot + "btn_strengh0/Label_cost");
        // The first slot's shown cost must match this equipment's current cost.
        Assert.Equal(atk._CurCost.ToString(), cost);

        Click("btn_strengh0");
        Host.Wait(0.2f);

        Assert.Equal(level + 1, atk._Level);
        // The gold taken equals the cost shown before the click, and the cost label changes for
        // the next level.
        Assert.Equal(100000 - int.Parse(cost), User.Gold);
        Assert.EndsWith("+" + (level + 1), Text("Tips_StrenghForm", slot + "Label_name"));
        Assert.NotEqual(cost, Text("Tips_StrenghForm", slot + "btn_strengh0/Label_cost"));
        Assert.Contains("+" + atk._CurAtkAddition, Card(1).Label_Atk.text);

        Click("Tips_StrenghForm(Clone)/btn_close");
        Assert.False(Form("Tips_StrenghForm").activeSelf);
        Assert.True(Form("HeroSelectForm").activeSelf);
    }

    [Fact]
    public void ItemSelectShowsTheTableAndBuysThroughTheServer()
    {
        // Item 2004 is removed so slot 3 can be bought, and item 2001 is made owned for the bomb
        // checks below.
        User.RemoveOwnItem(2004);
        if (!User._OwnItemIDList.Contains(2001)) User.AddOwnItem(2001);
        Open("ItemSelectForm");
        // Each opening slides the list in at its own height, not at the state panel's.
        Assert.Equal(60f, Form("ItemSelectForm").transform.Find("go_itemList").localPosition.y);
        System.Collections.ArrayList items = Global.DataMgr.GetItemDataByBelongType(1);
        // Slots are named from item1 up, matching table rows 0 up; slot 2 is priced in diamonds,
        // the rest in gold.
        for (int i = 1; i <= items.Count; i++)
        {
            RItemData item = (RItemData)items[i - 1];
            string slot = "go_itemList/ScrollView/Grid/item" + i + "/";
            Assert.Equal(item._Name, Text("ItemSelectForm", slot + "Label_name"));
            Assert.Equal(item._Introduction, Text("ItemSelectForm", slot + "Label_Introduction").Replace("\n", ""));
            Assert.Equal((i == 2 ? item._DiamondCost : item._GoldCost).ToString(), Text("ItemSelectForm", slot + "Label_cost"));
        }
        User.Gold = 100000;
        User.Diamond = 100;

        Click("btn_buy3");
        Host.Wait(0.2f);
        Assert.Contains((ushort)2004, User._OwnItemIDList);
        // 100000 less 5000 for slot 3.
        Assert.Equal(95000, User.Gold);
        // A bought item cannot be bought again, and its effect text joins the state panel.
        Assert.False(Form("ItemSelectForm").transform.Find("go_itemList/ScrollView/Grid/item3/btn_buy3").GetComponent<UIButton>().isEnabled);
        Assert.Contains(ConstString.TIPS_ITEM_EFFECT[1].Trim(), Text("ItemSelectForm", "go_panel/Label_State"));

        // The owned bomb item adds a bomb instead, and stays for sale.
        int booms = User.RealBoomNum;
        Click("btn_buy2");
        Host.Wait(0.2f);
        Assert.Equal(booms + 1, User.RealBoomNum);
        // The bomb purchase costs 10 diamonds: 100 becomes 90.
        Assert.Equal(90, User.Diamond);
        Assert.Equal((booms + 1).ToString(), Text("ItemSelectForm", "go_itemList/ScrollView/Grid/item2/Label_num"));
        Assert.True(Form("ItemSelectForm").transform.Find("go_itemList/ScrollView/Grid/item2/btn_buy2").GetComponent<UIButton>().isEnabled);

        Click("ItemSelectForm(Clone)001/btn_back");
        Assert.True(Form("SelectSceneLvForm").activeSelf);
    }

    [Fact]
    public void MoneyIsCheckedByItsTypeAndShortageOffersTheExchange()
    {
        User.RemoveOwnItem(2013);
        Open("ItemSelectForm");
        // No gold but 100 diamonds: slot 2 still succeeds, slot 4 does not.
        User.Gold = 0;
        User.Diamond = 100;

        // Slot 2 is paid in diamonds, so no gold is needed.
        Click("btn_buy2");
        Host.Wait(0.2f);
        Assert.Null(Dialog());
        Assert.Equal(90, User.Diamond);

        Click("btn_buy4");
        Host.Wait(0.2f);
        Assert.Equal("您的金币不足,是否前往兑换?", Dialog());
        // The gold shortage leaves the item unowned and the gold unchanged.
        Assert.DoesNotContain((ushort)2013, User._OwnItemIDList);
        Assert.Equal(0, User.Gold);

        CloseTips();
        User.Gold = 100000;
        User.Diamond = 0;
        Click("btn_buy2");
        Host.Wait(0.2f);
        // With gold but no diamonds, the diamond shortage dialog shows and nothing is spent.
        Assert.Equal("您的钻石不足,是否前往兑换?", Dialog());
        Assert.Equal(0, User.Diamond);
        CloseTips();
        // Diamonds are left high, not restored, for later tests.
        User.Diamond = 99999;
    }

    [Fact]
    public void StageSelectOpensByTheFurthestStage()
    {
        int max = User.CurMaxSceneLevelID;
        // Furthest stage 1-2, current 1-1, and the first stage rated 2 stars.
        User.CurMaxSceneLevelID = 12;
        User.CurSceneLevelID = 11;
        User._SceneLvList[0]._LevelAssess = 2;
        Open("SelectSceneLvForm");
        SelectSceneLvForm form = Script<SelectSceneLvForm>("SelectSceneLvForm");

        Assert.True(Form("SelectSceneLvForm").transform.Find("go_bgShow/scenelv1").GetComponent<UIButton>().isEnabled);
        // Chapter 2's button stays disabled while the furthest stage is in chapter 1.
        Assert.False(Form("SelectSceneLvForm").transform.Find("go_bgShow/scenelv2").GetComponent<UIButton>().isEnabled);
        Assert.Equal("1-3", form.Label_SceneIDList[2].text);
        Assert.False(form.Sprite_LockList[1].enabled);
        Assert.True(form.Sprite_LockList[2].enabled);
        // A rating of 2 lights the second star white and leaves the third gray.
        Assert.Equal(Color.white, form.Sprite_Star2List[0].color);
        Assert.Equal(Color.gray, form.Sprite_Star3List[0].color);

        // Stage 1-3 is past the furthest stage, so it shows the locked dialog and the form stays
        // open.
        Click("btn_stage3");
        Assert.Equal("通关前置关卡可解锁", Dialog());
        Assert.True(Form("SelectSceneLvForm").activeSelf);

        CloseTips();
        Click("btn_stage2");
        // Choosing 1-2 sets the current stage and moves on to item select.
        Assert.Equal(12, User.CurSceneLevelID);
        Assert.True(Form("ItemSelectForm").activeSelf);

        // Rating, furthest stage and current stage are put back for later tests.
        User._SceneLvList[0]._LevelAssess = 0;
        User.CurMaxSceneLevelID = max;
        User.CurSceneLevelID = 11;
    }

    [Fact]
    public void StageIdRollsOverToTheNextChapter()
    {
        int max = User.CurMaxSceneLevelID;
        // Setting 16 reads back as 21, chapter 2 stage 1, and also lifts the furthest stage to 21.
        User.CurSceneLevelID = 16;
        Assert.Equal(21, User.CurSceneLevelID);
        Assert.Equal(2, User.CurOutSceneLevel);
        Assert.Equal(1, User.CurInnerSceneLevel);
        Assert.Equal(21, User.CurMaxSceneLevelID);

        // Chapter 2 is open and shown.
        Open("SelectSceneLvForm");
        Assert.True(Form("SelectSceneLvForm").transform.Find("go_bgShow/scenelv2").GetComponent<UIButton>().isEnabled);
        Assert.Equal("2-1", Script<SelectSceneLvForm>("SelectSceneLvForm").Label_SceneIDList[0].text);
        Assert.False(Script<SelectSceneLvForm>("SelectSceneLvForm").Sprite_LockList[0].enabled);

        // The furthest stage is restored, and the current stage is set back to 1-1.
        User.CurMaxSceneLevelID = max;
        User.CurSceneLevelID = 11;
        Global.GUIMgr.OpenPanelView("MainForm");
        Host.Wait(1);
    }

    [Fact]
    public void NextOnItemSelectAndStageOneOneInTheGuideEnterTheFight()
    {
        // The same flow runs twice: next on item select with the guide over, and stage 1-1 while
        // its guide step holds.
        foreach (string button in new[] { "ItemSelectForm(Clone)001/btn_next", "btn_stage1" })
        {
            CloseTips();
            // While the first stage's guide step holds, stage 1-1 skips item select.
            User.CurNewbieGuideID = button == "btn_stage1" ? (int)GuideState.Scene11 : ConstPreference.MAX_NEWBIEGUIDE_ID + 1;
            Global.CharacterMgr.IsNormalMode = true;
            Global.GUIMgr.OpenPanelView("MainForm");
            Global.GUIMgr.OpenPanelView(button == "btn_stage1" ? "SelectSceneLvForm" : "ItemSelectForm");
            Host.Wait(1);
            // The state is cleared first, so GameStart can only come from the click.
            Global.CurState = GameState.DoNothing;
            // Host.Click returns whether the button was found and clicked; the button name is the
            // failure message.
            Assert.True(Host.Click(button), button);
            Assert.Equal(GameState.GameStart, Global.CurState);

            // Restarting and stepping once leaves the fight before the menus are reopened.
            Global.CurState = GameState.GameRestart;
            Host.Step();
            CloseTips();
            Global.GUIMgr.OpenPanelView("MainForm");
            Host.Wait(1);
        }
        // The guide is left over for the tests that follow.
        User.CurNewbieGuideID = ConstPreference.MAX_NEWBIEGUIDE_ID + 1;
    }
}

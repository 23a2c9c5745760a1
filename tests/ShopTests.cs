/*
 * Drives the shop, pay, gift, reward, settings, help and save flows through clicks on the running
 * UI, and checks the User model, label text and PlayerPrefs. Helpers reset shared state between
 * tests. ToMainMenu clears pop-ups, the game state and the time scale. SetMoney writes balances on
 * the client. NewPlayer resets the server record and logs in. Reply builds the ActionResult that
 * Recv_OnShopPerchase and Recv_OnGiftGet take, with the shop or gift type in "userId" and the item
 * in "index". Host.AnswerPaid is switched on only inside try/finally, so a failing assertion
 * cannot leave later purchases answered as paid.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shop, billing, pay and gift screens, rewards, settings, help and saving. The billing
/// stand-in answers paid only inside a test's own try/finally.
/// </summary>
[Collection("Game")]
public class ShopTests : GameTests
{
    public ShopTests(GameFixture game) : base(game)
    {
    }

    /// <summary>Main menu with no pop-up, and no pay screen's pause left behind.</summary>
    static void ToMainMenu()
    {
        CloseTips();
        // The pay form's states 4 and 5 set GamePause, and closing the form sets Gaming. Resetting
        // CurState and timeScale here means the next test starts from DoNothing at normal speed.
        Global.CurState = GameState.DoNothing;
        Time.timeScale = 1;
        Global.GUIMgr.OpenPanelView("MainForm");
        Host.Wait(1);
    }

    static void SetMoney(int gold, int diamond, int boom = 0)
    {
        // Only the local User fields change and nothing is sent, so a later Login replaces these
        // values with the server's record.
        User.Gold = gold;
        User.Diamond = diamond;
        User.BoomNum = boom;
    }

    static ActionResult Reply(int type, int index)
    {
        ActionResult result = new ActionResult();
        // Every field is stored as a string. The callers below pass the shop type or 0 as the
        // first argument and the item within it as the second.
        result["resultStatus"] = "0";
        result["userId"] = type.ToString();
        result["index"] = index.ToString();
        return result;
    }

    static bool Active(string form, string path)
    {
        // activeInHierarchy counts a child as hidden when it or any parent is inactive. A path
        // that Find cannot resolve throws instead of returning false.
        return Form(form).transform.Find(path).gameObject.activeInHierarchy;
    }

    /// <summary>A fresh server record, then the guide set and a login, as a new player's next start.</summary>
    static void NewPlayer(int guideId)
    {
        Global.NetworkMgr.Send_DeleteUserById(0, null);
        // The guide ID is sent after the delete and before Login, so the login reads the fresh
        // record with that guide step already set.
        Global.NetworkMgr.Send_UpdateGuideID(guideId, null);
        Host.Step();
        Login();
    }

    [Fact]
    public void ShopBuysGoldWithDiamondsAndGivesFreeDiamondsThroughServer()
    {
        ToMainMenu();
        // Worked: gold pack 1 turns 1000 gold and 100 diamonds into 33000 and 70, so it gives
        // 32000 gold for 30 diamonds. Free pack 2 then adds 20 diamonds, for 90.
        Global.NetworkMgr.Send_UpdateMoney(0, 0, 1000, null);
        Global.NetworkMgr.Send_UpdateMoney(0, 1, 100, null);
        Host.Step();
        Login();
        CloseTips();
        Click("btn_shop");
        Host.Wait(1);
        Assert.True(Active("Tips_ShopForm", "go_inner/go_diamondList"));
        Click("toggle_gold0");
        Assert.True(Active("Tips_ShopForm", "go_inner/go_goldList"));
        Assert.False(Active("Tips_ShopForm", "go_inner/go_diamondList"));
        Click("btn_buyGold1");
        Host.Step();
        Assert.Equal(33000, User.Gold);
        Assert.Equal(70, User.Diamond);
        Assert.Equal("33000", Text("Tips_ShopForm", "go_gold/Label_num"));
        Assert.Equal("70", Text("Tips_ShopForm", "go_diamond/Label_num"));
        Click("toggle_free2");
        Click("btn_getFree2");
        Host.Step();
        Assert.Equal(90, User.Diamond);
        // The server keeps them for the next start.
        Login();
        Assert.Equal(33000, User.Gold);
        Assert.Equal(90, User.Diamond);
        Click("Tips_ShopForm(Clone)/btn_back");
        Host.Wait(1);
        Assert.False(Form("Tips_ShopForm").activeSelf);
    }

    [Fact]
    public void UnpaidAnswerGrantsNothing()
    {
        ToMainMenu();
        SetMoney(1000, 100, 1);
        Global.GUIMgr.OpenShop((int)ShopType.ShopStone);
        Click("btn_buyDiamond3");
        // AnswerPaid is off here, so both the diamond pack and gift 2 come back unpaid, and gold,
        // diamonds and booms keep the values SetMoney wrote.
        Host.Step(3);
        Assert.False(AndroidPurchaseManager.Instance.IsPaySuccessed);
        Click("btn_gift2");
        Click("Tips_PayForm(Clone)/btn_get");
        Host.Step(3);
        Assert.Equal(1000, User.Gold);
        Assert.Equal(100, User.Diamond);
        Assert.Equal(1, User.RealBoomNum);
        ToMainMenu();
    }

    [Fact]
    public void PaidAnswerGrantsWhatThePackHolds()
    {
        ToMainMenu();
        SetMoney(0, 0);
        Host.AnswerPaid = true;
        try
        {
            // Shop diamond pack 3 is order 9: 350 diamonds.
            Global.GUIMgr.OpenShop((int)ShopType.ShopStone);
            Click("btn_buyDiamond3");
            // Four steps give the purchase request and its paid answer time to return before the
            // balance is read.
            Host.Step(4);
            Assert.True(AndroidPurchaseManager.Instance.IsPaySuccessed);
            Assert.Equal(350, User.Diamond);
            Assert.Equal("350", Text("Tips_ShopForm", "go_diamond/Label_num"));
            // The shop's gift 5: 30000 gold, 200 diamonds, 10 booms.
            Click("btn_gift5");
            Click("Tips_PayForm(Clone)/btn_get");
            Host.Step(4);
            Assert.Equal(30000, User.Gold);
            // Worked: the 350 from the diamond pack plus the gift's 200 makes 550.
            Assert.Equal(550, User.Diamond);
            Assert.Equal(10, User.RealBoomNum);
            // Above nine booms a second pack still adds its ten.
            Click("btn_gift5");
            Click("Tips_PayForm(Clone)/btn_get");
            Host.Step(4);
            // The second gift 5 takes booms from 10 to 20.
            Assert.Equal(20, User.RealBoomNum);
        }
        finally
        {
            Host.AnswerPaid = false;
        }
        ToMainMenu();
    }

    [Fact]
    public void PayFormShowsEachStateAndCloses()
    {
        ToMainMenu();
        // The state number picks the expected label at state - 1. Only states 1 and 5 show the
        // list, only state 5 shows the details, and states 4 and 5 pause the game.
        string[] items = { "限时礼包X1", "金币X50000", "钻石X350", "火雷X10", "至尊土豪金礼包X1" };
        for (int state = 1; state <= 5; state++)
        {
            Global.GUIMgr.UpdatePayForm(state);
            Host.Wait(0.5f);
            Assert.Equal(items[state - 1], Text("Tips_PayForm", "Label_Item_Show"));
            Assert.Equal(state == 1 || state == 5, Active("Tips_PayForm", "go_List"));
            Assert.Equal(state == 5, Active("Tips_PayForm", "Label_Details"));
            Assert.Equal(state >= 4 ? GameState.GamePause : GameState.DoNothing, Global.CurState);
        }
        // After the loop the form still holds state 5, whose list shows 200 diamonds.
        Assert.Equal("X200", Text("Tips_PayForm", "go_List/Label_DiamondNum"));
        Click("Tips_PayForm(Clone)/btn_close");
        Host.Wait(1);
        Assert.False(Form("Tips_PayForm").activeSelf);
        // Closing the form sets Gaming even when it was opened from the menu, which is why
        // ToMainMenu runs next.
        Assert.Equal(GameState.Gaming, Global.CurState);
        ToMainMenu();
    }

    [Fact]
    public void SurpriseGiftOnceADayAndThreeInAll()
    {
        ToMainMenu();
        NewPlayer(0);
        SetMoney(0, 0);
        // Starting from 2 claims, the label reads "2/3" and one paid claim reaches the cap of 3.
        User.GetSurpriseRewardTimes = 2;
        Click("btn_gift1");
        Host.Wait(0.5f);
        Assert.True(Form("Tips_SurpriseForm").activeSelf);
        Assert.Equal("超值感恩回馈!", Text("Tips_SurpriseForm", "Label_Flag"));
        Assert.Equal("2/3", Text("Tips_SurpriseForm", "Label_ItemTimes"));
        Host.AnswerPaid = true;
        try
        {
            Click("Tips_SurpriseForm(Clone)/btn_get");
            Host.Step(4);
        }
        finally
        {
            Host.AnswerPaid = false;
        }
        // One surprise gift pays 10000 gold, 20 diamonds and 5 booms from zero.
        Assert.Equal(10000, User.Gold);
        Assert.Equal(20, User.Diamond);
        Assert.Equal(5, User.RealBoomNum);
        Assert.Equal(3, User.GetSurpriseRewardTimes);
        // Taken today: a second try only tells so.
        Click("Tips_SurpriseForm(Clone)/btn_get");
        Assert.Equal("今日惊喜礼包已领取,请明日再来", Text("Tips_ComfirmForm", "Label_Center"));
        Assert.Equal(10000, User.Gold);
        CloseTips();
        // UpdatePayForm(6) is the surprise form's entry point. After today's claim it leaves the
        // form closed.
        Global.GUIMgr.UpdatePayForm(6);
        Assert.False(Form("Tips_SurpriseForm").activeSelf);
        // Another day: open again below three, never at three.
        NewPlayer(0);
        User.GetSurpriseRewardTimes = 3;
        Global.GUIMgr.UpdatePayForm(6);
        Assert.False(Form("Tips_SurpriseForm").activeSelf);
        User.GetSurpriseRewardTimes = 2;
        Global.GUIMgr.UpdatePayForm(6);
        Assert.True(Form("Tips_SurpriseForm").activeSelf);
        Click("Tips_SurpriseForm(Clone)/btn_close");
        Host.Wait(1);
        Assert.False(Form("Tips_SurpriseForm").activeSelf);
        ToMainMenu();
    }

    [Fact]
    public void FightRewardFlipsTheCheapestCardAndOffersTheRest()
    {
        ToMainMenu();
        Login();
        // Gold is read before the reward, because the flipped card's gold reaches the client only
        // through the next Login.
        int gold = User.Gold;
        // FightResultForm's call once the last star of a won stage lands.
        Global.GUIMgr.OpenPanelView("Tips_FightRewardForm");
        Host.Wait(0.5f);
        Assert.Equal("请选择一张卡片点击！", Text("Tips_FightRewardForm", "Label_TxtShow"));
        Assert.False(Active("Tips_FightRewardForm", "go_GetAllReward"));
        Click("Tips_FightRewardForm(Clone)/go_List/card3/btn_cardback");
        // Only one card is picked: a second click, while the first flips, does nothing.
        Host.Wait(0.1f);
        // The 0.1 s wait puts this click while card 3 is still flipping.
        Host.Click("Tips_FightRewardForm(Clone)/go_List/card1/btn_cardback");
        Host.Wait(1.5f);
        // Reads the six card costs. Card 3, at index 2, must hold the smallest. Example: costs
        // 200, 300, 100, 250, 400 and 150 pay 100 and leave 1300 on offer.
        int[] costs = Enumerable.Range(1, 6).Select(i => int.Parse(Text("Tips_FightRewardForm", "go_List/card" + i + "/Label_count"))).ToArray();
        Assert.Equal(costs.Min(), costs[2]);
        Assert.Contains("获得金币+" + costs.Min(), Text("Tips_ComfirmForm", "Label_Center"));
        // The server pays it once: the next login brings the gold.
        Login();
        Assert.Equal(gold + costs.Min(), User.Gold);
        Click("Tips_ComfirmForm(Clone)/Btn_Confirm");
        Host.Wait(1);
        int rest = costs.Sum() - costs.Min();
        Assert.True(Active("Tips_FightRewardForm", "go_GetAllReward"));
        Assert.Contains("[ff0000]" + rest + "[-]金币", Text("Tips_FightRewardForm", "Label_TxtShow"));
        // FightRewardGold holds the amount still on offer. GiftPacksGrantByIndex shows gift 12
        // paying exactly this value.
        Assert.Equal(rest, AndroidPurchaseManager.Instance.FightRewardGold);
        Click("Tips_FightRewardForm(Clone)/btn_close");
        Host.Wait(1);
        Assert.False(Form("Tips_FightRewardForm").activeSelf);
    }

    [Fact]
    public void DailyRewardOpensAfterGuideAndClaimAddsIt()
    {
        ToMainMenu();
        // With the guide past its last step, the login opens the daily reward form straight away.
        NewPlayer(ConstPreference.MAX_NEWBIEGUIDE_ID + 1);
        Host.Wait(0.5f);
        Tips_DailyRewardForm form = Script<Tips_DailyRewardForm>("Tips_DailyRewardForm");
        Assert.True(form.gameObject.activeSelf);
        Assert.Equal("1000", Text("Tips_DailyRewardForm", "go_List/day1/Label_count"));
        Assert.Equal("30", Text("Tips_DailyRewardForm", "go_List/day5/Label_count"));
        // On a first claim the highlight sits over day 1, whose reward is 1000 gold. Day 5 is
        // listed at 30.
        Assert.Equal(form.transform.Find("go_List/day1").localPosition.x, form.effectTrans.localPosition.x);
        int gold = User.Gold;
        Click("Tips_DailyRewardForm(Clone)/btn_get");
        Host.Wait(1);
        Assert.Equal(gold + 1000, User.Gold);
        Assert.True(User.IsGetTodayReward);
        Assert.Equal("领取成功", Text("Tips_ComfirmForm", "Label_Title"));
        Assert.Contains("获得金币+1000", Text("Tips_ComfirmForm", "Label_Center"));
        // It closes once slid out, so it slides in again next time.
        Assert.False(form.gameObject.activeSelf);
        Login();
        Assert.Equal(gold + 1000, User.Gold);
        CloseTips();
        // Opened again, the form slides back to y 0, covers day 1 and moves the highlight to day
        // 2. A second claim only tells that the reward is taken and changes no gold.
        Global.GUIMgr.UpdateDailyRewardForm(1);
        Host.Wait(1);
        Assert.Equal(0f, form.transform.localPosition.y, 1);
        Assert.True(form.transform.Find("go_List/day1/pic_cover").gameObject.activeSelf);
        Assert.Equal(form.transform.Find("go_List/day2").localPosition.x, form.effectTrans.localPosition.x);
        Click("Tips_DailyRewardForm(Clone)/btn_get");
        Host.Wait(1);
        Assert.Contains("今日登陆奖励已领取", Text("Tips_ComfirmForm", "Label_Center"));
        Assert.Equal(gold + 1000, User.Gold);
        ToMainMenu();
    }

    [Fact]
    public void SettingsSwitchBgmAndPlotAndSaveOnClose()
    {
        ToMainMenu();
        Click("btn_setting");
        Host.Wait(1);
        Assert.Equal("1.0.0", Text("Tips_SettingForm", "settingData/Label_Version"));
        Assert.Equal("已开启", Text("Tips_SettingForm", "settingData/checkbox_BGM/Label_BGM"));
        Assert.Equal("开", Text("Tips_SettingForm", "settingData/Label_Plot"));
        Click("checkbox_BGM");
        Click("btn_plot");
        // The slider is set directly rather than clicked. Its 0.3 is saved as the whole number 30
        // under Setting.Volume.
        Form("Tips_SettingForm").transform.Find("settingData/slider_volume").GetComponent<UISlider>().value = 0.3f;
        Assert.Equal("已关闭", Text("Tips_SettingForm", "settingData/checkbox_BGM/Label_BGM"));
        Assert.Equal("关", Text("Tips_SettingForm", "settingData/Label_Plot"));
        Click("Tips_SettingForm(Clone)/btn_close");
        Host.Wait(1);
        Assert.False(Form("Tips_SettingForm").activeSelf);
        // The three settings reach PlayerPrefs only when the form closes: BGM 0 for off,
        // plot-closed 1, volume 30.
        Assert.Equal(0, PlayerPrefs.GetInt("Setting.IsOpenBGM", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("Setting.IsPlotClose", -1));
        Assert.Equal(30, PlayerPrefs.GetInt("Setting.Volume", -1));
        // While off, PlayBGM starts nothing (the default BGM given a clip, as the sounds are absent).
        AudioSource bgm = Global.AudioMgr.CurBGM;
        bgm.clip = new AudioClip { name = "bgm010" };
        Global.AudioMgr.PlayDefaultBGM();
        Assert.False(bgm.isPlaying);
        // With the plot off, a fight's plot dialog is skipped.
        Global.PlotMgr.OpenPlotDialog();
        Assert.False(Global.CharacterMgr.IsPlotLock);
        Click("btn_setting");
        Host.Wait(1);
        Click("checkbox_BGM");
        Click("btn_plot");
        Click("Tips_SettingForm(Clone)/btn_close");
        Host.Wait(1);
        // The second toggle turns BGM back on, so PlayDefaultBGM now plays the assigned clip.
        Assert.Equal(1, PlayerPrefs.GetInt("Setting.IsOpenBGM", -1));
        Global.AudioMgr.PlayDefaultBGM();
        Assert.True(bgm.isPlaying);
        // Stopping the music and clearing the clip restores the BGM source for later tests.
        Global.AudioMgr.StopBGM();
        bgm.clip = null;
    }

    [Fact]
    public void HelpAboutFoldOutAndMail()
    {
        ToMainMenu();
        Click("btn_other");
        Host.Wait(0.5f);
        Assert.True(Active("MainForm", "go_others/btn_help"));
        Click("btn_help");
        Host.Wait(1);
        Assert.True(Form("Tips_HelpForm").activeSelf);
        Click("Tips_HelpForm(Clone)/btn_close");
        Assert.False(Form("Tips_HelpForm").activeSelf);
        Click("btn_teamInfo");
        Host.Wait(1);
        Assert.Equal("关于", Text("Tips_ComfirmForm", "Label_Title"));
        Assert.Contains("联系方式", Text("Tips_ComfirmForm", "Label_Center"));
        Click("Tips_ComfirmForm(Clone)/Btn_Confirm");
        Host.Wait(1);
        Assert.False(Form("Tips_ComfirmForm").activeSelf);
        // A second click on btn_other folds the menu back and hides btn_help.
        Click("btn_other");
        Host.Wait(0.5f);
        Assert.False(Active("MainForm", "go_others/btn_help"));
        // The activity address is printed, nothing fetched.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured for the mail click and restored in finally, even if Click
        // throws.
        Console.SetOut(output);
        try
        {
            Click("btn_mail");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OpenURL: http://203.0.113.10:8080/activity", output.ToString());
    }

    [Fact]
    public void ProgressSavedOnQuitPauseAndEscapeIsReadAtNextStart()
    {
        ToMainMenu();
        User.Gold = 4321;
        // Holding Escape for one 1/60 s frame is enough to write gold to PlayerPrefs.
        Host.HoldKey(KeyCode.Escape, 1f / 60);
        Assert.Equal(4321, PlayerPrefs.GetInt("UserGold"));
        // Sent to the background: saved to the file at once, so a killed game keeps it.
        User.Gold = 4322;
        Host.Pause();
        // The prefs file stores one key and value per line, separated by a tab.
        Assert.Contains("UserGold\t4322", File.ReadAllLines("PlayerPrefs.prefs"));
        int heroLv = User._OwnHeroLvList[0];
        int stageState = User._SceneLvList[4]._State;
        int equipLv = User._EquipList[0]._Level;
        User.Gold = 4323;
        User._OwnHeroLvList[0] = 3;
        User._SceneLvList[4]._State = 2;
        User._EquipList[0]._Level = 2;
        try
        {
            Host.Quit();
            // A new RUserData loads what Quit saved, so its fields show what the next start would
            // read.
            RUserData next = new RUserData();
            Assert.Equal(4323, next.Gold);
            Assert.Equal(User._OwnHeroIDList, next._OwnHeroIDList);
            Assert.Equal(3, next.GetHeroLevel(User._OwnHeroIDList[0]));
            Assert.Equal(2, next._SceneLvList[4]._State);
            Assert.Equal(2, next._EquipList[0]._Level);
        }
        finally
        {
            // The finally puts back hero level, stage state and equip level and saves them, so
            // later tests start from the earlier progress.
            User._OwnHeroLvList[0] = (ushort)heroLv;
            User._SceneLvList[4]._State = stageState;
            User._EquipList[0]._Level = equipLv;
            User.SaveData();
        }
    }

    [Fact]
    public void ShopIndexesOutOfRangeGrantNothing()
    {
        ToMainMenu();
        SetMoney(0, 5);
        // Each pair sits one past an end of its shop's range: -1 and 6 for types 1 and 2, and -1
        // and 3 for type 3.
        int[][] wrong = { new[] { 1, -1 }, new[] { 1, 6 }, new[] { 2, -1 }, new[] { 2, 6 }, new[] { 3, -1 }, new[] { 3, 3 } };
        foreach (int[] shop in wrong)
        {
            User.Recv_OnShopPerchase(Reply(shop[0], shop[1]));
        }
        Assert.Equal(0, User.Gold);
        Assert.Equal(5, User.Diamond);
        // Too few diamonds: nothing bought, the dialog offers the diamond shop.
        User.Recv_OnShopPerchase(Reply(1, 0));
        Assert.Equal(0, User.Gold);
        Assert.Equal(5, User.Diamond);
        Assert.Equal("您的钻石不足,是否前往兑换?", Text("Tips_ComfirmForm", "Label_Center"));
        CloseTips();
    }

    [Fact]
    public void GiftPacksGrantByIndex()
    {
        ToMainMenu();
        // Setting 777 lets the row for gift 12 show that it pays FightRewardGold.
        AndroidPurchaseManager.Instance.FightRewardGold = 777;
        // gold, diamonds, booms of gifts 1 to 13.
        int[][] packs =
        {
            new[] { 30000, 50, 3 }, new[] { 60000, 0, 0 }, new[] { 0, 350, 0 }, new[] { 0, 0, 10 }, new[] { 30000, 200, 10 },
            new[] { 0, 10, 0 }, new[] { 0, 65, 0 }, new[] { 0, 135, 0 }, new[] { 0, 350, 0 }, new[] { 0, 820, 0 }, new[] { 0, 1600, 0 },
            new[] { 777, 0, 0 }, new[] { 0, 0, 0 },
        };
        for (int i = 0; i < packs.Length; i++)
        {
            // Zeroing the balances before each gift makes every row the amount that one gift adds.
            // Gift 13 adds nothing, and gifts 3 and 9 both give 350 diamonds.
            SetMoney(0, 0);
            User.Recv_OnGiftGet(Reply(0, i + 1));
            Assert.Equal(packs[i], new[] { User.Gold, User.Diamond, User.RealBoomNum });
        }
    }
}

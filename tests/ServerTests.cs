/*
 * Runs the game against a live server through the shared fixture. Each test seeds or reads server
 * state with NetworkMgr sends, lets the host process them with Host.Step or Host.Wait, and then
 * checks both the User model and the labels on screen. Login reloads the server's record, so a
 * second Login after spending shows whether the server charged what the client deducted. The last
 * test stops the server and restarts it in a finally block, so later tests in the "Game"
 * collection still find it running.
 */
using GameServer.Pack;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ServerTests : GameTests
{
    public ServerTests(GameFixture game) : base(game)
    {
    }

    [Fact]
    public void LoginAppliesServerUserRecordThatChargesWhatTheGameSpends()
    {
        // Deleting user 0 first means the balances set next and checked after login come from a
        // fresh record, not from progress left by earlier tests.
        Global.NetworkMgr.Send_DeleteUserById(0, null);
        Global.NetworkMgr.Send_UpdateMoney(0, 0, 123456, null);
        Global.NetworkMgr.Send_UpdateMoney(0, 1, 678, null);
        // One host step lets the queued sends reach the server before Login reads the record.
        Host.Step();
        Login();
        Assert.Equal(123456, User.Gold);
        Assert.Equal(678, User.Diamond);
        CloseTips();
        // Moving the guide past its last step before the hero screen opens keeps guide steps out
        // of the clicks below.
        User.CurNewbieGuideID = ConstPreference.MAX_NEWBIEGUIDE_ID + 1;
        Global.GUIMgr.OpenPanelView("HeroSelectForm");
        Host.Wait(1);
        Assert.Equal("123456", Text("HeroSelectForm", "go_gold/Label_num"));
        Assert.Equal("678", Text("HeroSelectForm", "go_diamond/Label_num"));

        // A level-up, a hero for diamonds, a strengthen and an item, each taken by the game.
        Click("HeroItemPage(Clone)001/go_front/Btn_lvlup");
        Host.Wait(0.2f);
        Click("HeroItemPage(Clone)007");
        Click("Tips_ComfirmForm(Clone)/Btn_Confirm");
        Host.Wait(1);
        Click("HeroItemPage(Clone)001/go_front/Btn_StrenghEquip");
        Click("btn_strengh0");
        Host.Wait(0.2f);
        Click("Tips_StrenghForm(Clone)/btn_close");
        // Removing item 2004 first lets the later Contains check show that the purchase on buy
        // button 3 added it and that the server kept it.
        User.RemoveOwnItem(2004);
        Global.GUIMgr.OpenPanelView("ItemSelectForm");
        Host.Wait(1);
        Click("btn_buy3");
        Host.Wait(0.2f);
        int gold = User.Gold;
        int diamond = User.Diamond;
        // Worked: the three gold costs take 123456 down to 115456. The hero bought for diamonds
        // takes 300 of the 678, leaving 378.
        Assert.Equal(123456 - 2000 - 1000 - 5000, gold);
        Assert.Equal(678 - 300, diamond);

        // The server's record agrees: a new login changes nothing.
        Login();
        Assert.Equal(gold, User.Gold);
        Assert.Equal(diamond, User.Diamond);
        // After the second login, these values come only from the server's record.
        Assert.Equal(1, User.GetHeroLevel(1));
        Assert.True(User.IsHeroOwner(7));
        Assert.Equal(1, User.GetEquipByHeroID(1, 1)._Level);
        Assert.Contains((ushort)2004, User._OwnItemIDList);
        Global.GUIMgr.OpenPanelView("MainForm");
        Host.Wait(1);
    }

    [Fact]
    public void RankFormListsServerScoresAndOwnRank()
    {
        CloseTips();
        // 900 outranks 500, so "rival" fills the first row and the 500 entry is reported as the
        // player's own rank 2.
        Global.NetworkMgr.Send_UpdateRank("rival", 900, null);
        Global.NetworkMgr.Send_UpdateRank("1001", 500, null);
        Host.Step();
        Click("btn_rank");
        Host.Wait(1);
        Tips_RankForm rank = Script<Tips_RankForm>("Tips_RankForm");
        Assert.True(rank.gameObject.activeSelf);
        Assert.Equal("rival", rank.Labels_UserName[0].text);
        Assert.Equal("900", rank.Labels_Score[0].text);
        Assert.Equal("500", rank.Labels_Score[1].text);
        Assert.Equal("2", rank.Label_MyRank.text);
        Assert.Equal("500", rank.Label_MyScore.text);
        CloseTips();
    }

    [Fact]
    public void MailFormShowsServerNotices()
    {
        // The response opens the mail form. The server's list fills rows 0 to 2 and leaves row 3
        // hidden.
        Global.DataMgr.UserData.Send_GetNoticeList();
        Host.Wait(1);
        Tips_MailForm mail = Script<Tips_MailForm>("Tips_MailForm");
        Assert.True(mail.gameObject.activeSelf);
        Assert.Equal("欢迎来到游戏", mail.Labels_Title[0].text);
        Assert.True(mail.Go_MailParent[2].gameObject.activeSelf);
        Assert.False(mail.Go_MailParent[3].gameObject.activeSelf);
        // A full page of six, then five: the sixth row goes.
        RspNoticePack page = new RspNoticePack();
        for (int i = 0; i < 6; i++)
        {
            page.NoticeDataList.Add(new NoticeData { Title = "notice" + i, Content = "text" });
        }
        // UpdateNoticeData is called here with a hand-built pack, without the server, to check
        // that rows beyond the list's count are hidden again.
        mail.UpdateNoticeData(page);
        Assert.True(mail.Go_MailParent[5].gameObject.activeSelf);
        page.NoticeDataList.RemoveAt(5);
        mail.UpdateNoticeData(page);
        Assert.False(mail.Go_MailParent[5].gameObject.activeSelf);
        CloseTips();
    }

    [Fact]
    public void StoppedServerShowsNetworkErrorDialog()
    {
        CloseTips();
        // StopServer makes the sends fail. The finally restarts the server and closes the dialog
        // even when an assertion throws.
        m_Game.StopServer();
        try
        {
            // The first send finds the server gone; the next action shows the game's dialog.
            Global.DataMgr.UserData.Send_GetNoticeList();
            // The step lets the failed first send be handled before the second send is made.
            Host.Step();
            Global.DataMgr.UserData.Send_GetNoticeList();
            Host.Wait(1);
            Tips_ComfirmForm dialog = Script<Tips_ComfirmForm>("Tips_ComfirmForm");
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("服务器错误", dialog.Label_Title.text);
        }
        finally
        {
            m_Game.StartServer();
            CloseTips();
        }
    }
}

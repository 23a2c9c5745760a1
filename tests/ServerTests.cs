using UnityEngine;
using Xunit;

[Collection("Game")]
public class ServerTests : GameTests
{
    public ServerTests(GameFixture game) : base(game)
    {
    }

    [Fact]
    public void LoginAppliesServerUserRecord()
    {
        Global.NetworkMgr.Send_UpdateMoney(0, 0, 12345, null);
        Global.NetworkMgr.Send_UpdateMoney(0, 1, 678, null);
        Host.Step();
        Global.NetworkMgr.Send_Login();
        Host.Step(3);
        Assert.Equal(12345, Global.DataMgr.UserData.Gold);
        Assert.Equal(678, Global.DataMgr.UserData.Diamond);
        Global.GUIMgr.OpenPanelView("HeroSelectForm");
        Host.Step();
        Assert.Equal("12345", Text("HeroSelectForm", "go_gold/Label_num"));
        Assert.Equal("678", Text("HeroSelectForm", "go_diamond/Label_num"));
        Global.GUIMgr.OpenPanelView("MainForm");
        Host.Wait(1);
    }

    [Fact]
    public void RankFormListsServerScoresAndOwnRank()
    {
        CloseTips();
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
        Global.DataMgr.UserData.Send_GetNoticeList();
        Host.Wait(1);
        Tips_MailForm mail = Script<Tips_MailForm>("Tips_MailForm");
        Assert.True(mail.gameObject.activeSelf);
        Assert.Equal("欢迎来到游戏", mail.Labels_Title[0].text);
        Assert.True(mail.Go_MailParent[2].gameObject.activeSelf);
        Assert.False(mail.Go_MailParent[3].gameObject.activeSelf);
        CloseTips();
    }

    [Fact]
    public void StoppedServerShowsNetworkErrorDialog()
    {
        CloseTips();
        m_Game.StopServer();
        try
        {
            // The first send finds the server gone; the next action shows the game's dialog.
            Global.DataMgr.UserData.Send_GetNoticeList();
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

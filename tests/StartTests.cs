using UnityEngine;
using Xunit;

[Collection("Game")]
public class StartTests : GameTests
{
    public StartTests(GameFixture game) : base(game)
    {
    }

    [Fact]
    public void StartOpensMainFormWithFirstGuideStep()
    {
        Assert.True(Form("MainForm").activeSelf);
        Assert.False(Form("HeroSelectForm").activeSelf);
        Assert.False(Form("ItemSelectForm").activeSelf);
        Assert.False(Script<MainForm>("MainForm").btn_start_challange.isEnabled);
        // The first guide step masks the normal-mode button.
        Assert.Equal("Tips_MaskGuide(Clone)", m_Game.StartNormalButtonParent);
        // The limited-gift countdown ticks down.
        Assert.Equal("02:00:00", m_Game.StartGiftTime);
        Host.Wait(3);
        Assert.NotEqual("02:00:00", Script<MainForm>("MainForm").TimeLabel.text);
        // Hero select holds one card per hero of the table once shown.
        Global.GUIMgr.OpenPanelView("HeroSelectForm");
        Host.Step(2);
        Assert.Equal(Global.DataMgr.HeroDataList.Count, Form("HeroSelectForm").GetComponentsInChildren<HeroItemPageInfo>().Length);
        Global.GUIMgr.OpenPanelView("MainForm");
        Host.Wait(1);
    }
}

using System.Linq;
using GameServer.Pack;
using UnityEngine;
using Xunit;

/// <summary>
/// The newbie guide: one masked button per step, each close moving to the next step and telling
/// the server, from the first start to the challenge mode.
/// </summary>
[Collection("Game")]
public class GuideTests : GameTests
{
    public GuideTests(GameFixture game) : base(game)
    {
    }

    static Transform Find(string formName, string name)
    {
        return Form(formName).GetComponentsInChildren<Transform>().First(t => t.name == name);
    }

    static int ServerGuideID()
    {
        int id = -1;
        Global.NetworkMgr.Send_GetUserData(r => id = NetworkManager.ReadPack<RspUserPack>(r)._CurNewbieGuideID);
        Host.Step();
        return id;
    }

    static int Masks()
    {
        return Global.GUIMgr.UIFormList.Values.Sum(f => f.DisplayObject.GetComponentsInChildren<Tips_MaskGuide>(true).Length);
    }

    static int MasksAbove(Transform target)
    {
        int masks = 0;
        for (Transform t = target.parent; t != null; t = t.parent)
        {
            masks += t.GetComponent<Tips_MaskGuide>() != null ? 1 : 0;
        }
        return masks;
    }

    /// <summary>Takes away the masks that other tests left on the screens, their targets put back.</summary>
    static void ClearMasks()
    {
        foreach (Tips_MaskGuide mask in Global.GUIMgr.UIFormList.Values.SelectMany(f => f.DisplayObject.GetComponentsInChildren<Tips_MaskGuide>(true)))
        {
            foreach (Transform target in mask.GetComponentsInChildren<Transform>(true).Where(t => t.parent == mask.transform && t.name != "light" && t.name != "go_Dialog").ToList())
            {
                target.parent = mask.transform.parent;
            }
            Object.Destroy(mask.gameObject);
        }
    }

    /// <summary>
    /// Shows the form again, so that its slide-in opens its guide steps. First, as at the start,
    /// the forms that hold steps open and hide in one frame, keeping their slide-ins for later.
    /// </summary>
    static void Reopen(string formName)
    {
        CloseTips();
        ClearMasks();
        Global.GUIMgr.ClosePanelView(formName);
        Global.GUIMgr.OpenPanelView("ItemSelectForm");
        Global.GUIMgr.OpenPanelView("HeroSelectForm");
        Global.GUIMgr.OpenPanelView("MainForm");
        Global.GUIMgr.OpenPanelView(formName);
        Host.Wait(1.5f);
    }

    /// <summary>
    /// The target must sit under the one mask, which shows the step's text; a click on it closes
    /// that mask, moves to the next step and reports it to the server.
    /// </summary>
    static void Walk(Transform target, GuideState step)
    {
        Assert.Equal((int)step, User.CurNewbieGuideID);
        Transform mask = target.parent;
        Tips_MaskGuide guide = mask.GetComponent<Tips_MaskGuide>();
        Assert.NotNull(guide);
        Assert.Equal(1, MasksAbove(target));
        Assert.Equal(ConstString.NEWBIE_GUIDE_CONTENTS[(int)step], guide.Label_intro.text.Replace("\n", ""));
        // As Host.Click does, on this very object: names and paths may be ambiguous under masks.
        Assert.True(target.gameObject.activeInHierarchy);
        target.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        Host.Step();
        Assert.NotSame(mask, target.parent);
        Assert.Equal(0, MasksAbove(target));
        Assert.Equal((int)step + 1, User.CurNewbieGuideID);
        Assert.Equal((int)step + 1, ServerGuideID());
    }

    static void FightHint(Transform button, GuideState step)
    {
        for (int i = 0; i < 60 && button.parent.GetComponent<Tips_MaskGuide>() == null; i++)
        {
            Host.Wait(0.5f);
        }
        Assert.Equal(GameState.GamePause, Global.CurState);
        Walk(button, step);
        Assert.Equal(GameState.Gaming, Global.CurState);
    }

    static void SetLineUp(params ushort[] heroIds)
    {
        User._InUseHeroIDList.Clear();
        User._InUseHeroIDList.AddRange(heroIds);
    }

    [Fact]
    public void FreshStartWalkAdvancesEachStepToTheFightHints()
    {
        SetLineUp(1, 2, 3);
        User.CurNewbieGuideID = (int)GuideState.OpenNormalMode;
        Reopen("MainForm");
        try
        {
            Walk(Script<MainForm>("MainForm").btn_start_normal.transform, GuideState.OpenNormalMode);
            Host.Wait(2);
            Walk(Find("HeroSelectForm", "btn_next"), GuideState.OpenSelectScene1);
            Host.Wait(1.5f);
            // Stage 1-1 goes straight into the fight.
            Walk(Script<SelectSceneLvForm>("SelectSceneLvForm").btn_guide1.transform, GuideState.Scene11);
            Assert.Equal(11, User.CurSceneLevelID);
            // The next waves of 1-1 pause the fight on the hero change, bomb and skill hints.
            FightForm fight = Script<FightForm>("FightForm");
            FightHint(fight.Btn_ChangeHero.transform, GuideState.FightChangeHero);
            FightHint(fight.Btn_Boom.transform, GuideState.FightBoom);
            FightHint(fight.Btn_Skill.transform, GuideState.FightUseSkill);
        }
        finally
        {
            CloseTips();
            Global.GUIMgr.OpenPanelView("MainForm");
            Global.CurState = GameState.GameRestart;
            User.CurNewbieGuideID = ConstPreference.MAX_NEWBIEGUIDE_ID + 1;
            Host.Wait(1);
        }
    }

    [Fact]
    public void StepsChainedInOneScreenOpenTheNextOne()
    {
        User.Gold = 999999;
        SetLineUp(1, 2, 3);
        Global.CharacterMgr.IsNormalMode = true;
        User.CurNewbieGuideID = (int)GuideState.CancelHeroSelect;
        Reopen("HeroSelectForm");
        try
        {
            SelectHeroForm heroForm = Script<SelectHeroForm>("HeroSelectForm");
            heroForm.UpdateAllView();
            // Taking out the first hero points at the fourth card, with scrolling locked.
            Walk(heroForm.Sprite_SelectedHero[0].transform, GuideState.CancelHeroSelect);
            Assert.False(Find("HeroSelectForm", "ScrollView").GetComponent<UIScrollView>().enabled);
            Walk(Find("HeroSelectForm", "HeroItemPage(Clone)004"), GuideState.ClickSelectHero);
            Assert.Equal(new ushort[] { 2, 3, 4 }, User._InUseHeroIDList);
            Walk(Find("HeroSelectForm", "btn_next"), GuideState.OpenSelectScene2);
            // The fourth card's buttons, locked by the step before, are unlocked again.
            Assert.True(heroForm.GetComponentsInChildren<HeroItemPageInfo>(true).First(p => p.name == "HeroItemPage(Clone)004").Btn_lvlup.isEnabled);

            // The strengthen steps: the third hero's card, the pop-up's first slot, its close
            // button, then back on hero select to go on.
            User.CurNewbieGuideID = (int)GuideState.OpenStrenghEquip;
            Reopen("HeroSelectForm");
            Walk(Find("HeroSelectForm", "HeroItemPage(Clone)004").Find("go_front").GetComponentsInChildren<UIButton>().First(b => b.name == "Btn_StrenghEquip").transform, GuideState.OpenStrenghEquip);
            Host.Wait(1.5f);
            Walk(Find("Tips_StrenghForm", "btn_strengh0"), GuideState.StrenghEquip);
            Walk(Find("Tips_StrenghForm", "btn_close"), GuideState.CloseEquip);
            Assert.False(Form("Tips_StrenghForm").activeSelf);
            Walk(Find("HeroSelectForm", "btn_next"), GuideState.OpenSelectScene3);
        }
        finally
        {
            User.CurNewbieGuideID = ConstPreference.MAX_NEWBIEGUIDE_ID + 1;
            CloseTips();
            Global.GUIMgr.OpenPanelView("MainForm");
            Host.Wait(1);
        }
    }

    [Fact]
    public void LastStepEndsTheGuideAndNoMaskShowsAfter()
    {
        int maxScene = User.CurMaxSceneLevelID;
        SetLineUp(1, 2, 3);
        User.CurMaxSceneLevelID = 15;
        User.CurNewbieGuideID = (int)GuideState.OpenChallengeMode;
        Reopen("MainForm");
        try
        {
            Walk(Script<MainForm>("MainForm").btn_start_challange.transform, GuideState.OpenChallengeMode);
            Host.Wait(2);
            Walk(Find("HeroSelectForm", "btn_next"), GuideState.Next2SelectItem);
            Assert.True(User.IsNewGuideOver);
            Assert.True(Form("ItemSelectForm").activeSelf);

            // Over: no mask is left, the screens that held steps show none, and their buttons
            // move it no more.
            Assert.Equal(0, Masks());
            Reopen("MainForm");
            Reopen("HeroSelectForm");
            Assert.Equal(0, Masks());
            Click("btn_next");
            Assert.Equal(ConstPreference.MAX_NEWBIEGUIDE_ID + 1, User.CurNewbieGuideID);
            Assert.Equal(ConstPreference.MAX_NEWBIEGUIDE_ID + 1, ServerGuideID());
        }
        finally
        {
            User.CurMaxSceneLevelID = maxScene;
            Global.CharacterMgr.IsNormalMode = true;
            CloseTips();
            Global.GUIMgr.OpenPanelView("MainForm");
            Host.Wait(1);
        }
    }
}

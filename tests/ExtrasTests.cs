using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The fight's extras: drops and items, the bomb, skill, hero change, pause and gift buttons,
/// relive, the plot and the challenge mode.
/// </summary>
[Collection("Game")]
public class ExtrasTests : GameTests
{
    const string HUD = "FightForm(Clone)001/";

    public ExtrasTests(GameFixture game) : base(game)
    {
    }

    static FightForm Fight => Script<FightForm>("FightForm");
    static Hero CurHero => Global.MainPlayerMgr.CurHero;
    static List<T> InLayer<T>(LayerType layer) where T : SpriteObject =>
        Global.LayerMgr.GetLayer(layer).ObjectList.OfType<T>().Where(o => o.IsLive).ToList();

    static Monster AddMonster(int id, float x = 0, float y = 300)
    {
        Monster monster = new Monster((ushort)id);
        Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).Add(ref monster);
        monster.SetLocalPoint(new Point(x, y));
        return monster;
    }

    [Fact]
    public void PlotPlaysTheStageLinesBeforeTheFlyInUnlessSwitchedOff()
    {
        int maxStage = User.CurMaxSceneLevelID;
        try
        {
            // A passed stage plays its plot too: the first line comes in on the right, the
            // waves and the fly-in wait.
            Global.DataMgr.SettingData.IsPlotClose = 0;
            User.CurMaxSceneLevelID = Math.Max(maxStage, 12);
            StartFight(9, 11);
            Tips_PlotDialogForm plot = Script<Tips_PlotDialogForm>("Tips_PlotDialogForm");
            Assert.True(Shown("Tips_PlotDialogForm") && Global.CharacterMgr.IsPlotLock);
            Host.Wait(3);
            Assert.Equal(ConstString.PlotSpeakerNameList[0], plot.Label_Right_Speaker.text);
            Assert.Equal(Global.DataMgr.GetPlotGroupBySceneId(11, 1)[0]._SpeakContent, plot.Label_Right_Speak.text.Replace("\n", ""));
            Assert.Empty(InLayer<Monster>(LayerType.NPC_LAYER));
            Assert.False(CurHero.DisplayObject.activeSelf);

            // Next shows the second line, the first hero's, on the left; after the last one the
            // dialog closes and the player flies in.
            Click("Tips_PlotDialogForm(Clone)/btn_next");
            Assert.Equal(ConstString.PlotSpeakerNameList[User._InUseHeroIDList[0]], plot.Label_Left_Speaker.text);
            Click("Tips_PlotDialogForm(Clone)/btn_next");
            Host.Step();
            Assert.False(Shown("Tips_PlotDialogForm") || Global.CharacterMgr.IsPlotLock);
            FlyIn();
            LeaveFight();

            // Pass ends the plot at once; with the plot off in the settings none shows.
            StartFight();
            Click("Tips_PlotDialogForm(Clone)/btn_pass");
            Host.Step();
            Assert.False(Shown("Tips_PlotDialogForm"));
            FlyIn();
            LeaveFight();
            Global.DataMgr.SettingData.IsPlotClose = 1;
            StartFight();
            Assert.False(Shown("Tips_PlotDialogForm"));
            FlyIn();
        }
        finally
        {
            Global.DataMgr.SettingData.IsPlotClose = 0;
            User.CurMaxSceneLevelID = maxStage;
            LeaveFight();
        }
    }

    [Fact]
    public void DropsFollowTheGroupsAccumulatedChancesAndTheCollectorPullsThemIn()
    {
        User.AddOwnItem(2004);
        User.AddOwnItem(2013);
        StartFight();
        FlyIn();
        try
        {
            // Items bought before the fight are used at its start.
            Assert.Empty(User._OwnItemIDList.Where(id => id != 2001));
            Assert.InRange(User.GoldAddition, 1.1f, 1.9f);
            Assert.True(MainPlayerManager.IsOpenItemCollector);

            // The treasure soldier drops five coins; the collector pulls them in from across the
            // screen, each adding its gold and the stage's level to the score.
            Global.CharacterMgr.CleanAll();
            Global.MainPlayerMgr.HeroEmitterSwitch(false);
            int gold = User.CurFightGold, score = User.CurScore;
            Monster monster = AddMonster(1035, 200);
            Host.Step();
            monster.HP = 0;
            Host.Wait(0.2f);
            Assert.Equal(5, InLayer<Item>(LayerType.CHARACTER_BULLET_LAYER).Count(i => i.ID == 1003));
            Assert.True(WaitFor(() => InLayer<Item>(LayerType.CHARACTER_BULLET_LAYER).Count == 0, 5));
            Assert.Equal(gold + 50, User.CurFightGold);
            Assert.Equal(score + 15 * Global.CharacterMgr.GetSceneLevelParam(), User.CurScore);

            // Each entry of group 1 is rolled against the sum of the chances so far (32 by the
            // last): a kill drops the items of one entry, or none.
            ArrayList group = Global.DataMgr.GetDropListByGroupID(1);
            ArrayList layer = Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).ObjectList;
#pragma warning disable 618
            UnityEngine.Random.seed = 1;
#pragma warning restore 618
            for (int kill = 0; kill < 20; kill++)
            {
                int before = layer.Count;
                for (IEnumerator drop = AddMonster(1001).CreateDrapItem(); drop.MoveNext();)
                {
                }
                List<ushort> items = layer.OfType<Item>().Skip(before).Select(i => i.ID).ToList();
                RDropData entry = group.Cast<RDropData>().FirstOrDefault(d => items.Count > 0 && d._itemsID[0] == items[0]);
                Assert.Equal(entry == null ? Enumerable.Empty<ushort>() : Enumerable.Repeat(entry._itemsID[0], entry._itemsNum[0]), items);
            }

            // Over a few thousand kills each item the group lists drops in at least one kill in a
            // hundred, so that a few stages of play bring every one of them.
            Dictionary<ushort, int> drops = group.Cast<RDropData>().ToDictionary(d => d._itemsID[0], d => 0);
            Monster dropper = AddMonster(1001);
            for (int kill = 0; kill < 3000; kill++)
            {
                Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).RemoveAll();
                for (IEnumerator drop = dropper.CreateDrapItem(); drop.MoveNext();)
                {
                }
                foreach (Item item in layer.OfType<Item>().Take(1))
                {
                    drops[item.ID]++;
                }
            }
            Assert.All(drops, drop => Assert.True(drop.Value >= 30, drop.Key + " dropped " + drop.Value + " times"));
        }
        finally
        {
            User.GoldAddition = 1f;
            MainPlayerManager.IsOpenItemCollector = false;
            LeaveFight();
        }
    }

    [Fact]
    public void ItemEffectsFollowTheirIds()
    {
        StartFight();
        FlyIn();
        try
        {
            Global.CharacterMgr.CleanAll();
            Hero hero = CurHero;
            // The collector is on for its seconds.
            Global.EffectMgr.AddItemEffectByID(1004);
            Host.Step();
            Assert.True(MainPlayerManager.IsOpenItemCollector);
            Host.Wait(10.5f);
            Assert.False(MainPlayerManager.IsOpenItemCollector);
            // Every pick scores the stage's level; coins add gold, diamonds diamonds.
            int param = Global.CharacterMgr.GetSceneLevelParam(), score = User.CurScore, gold = User.CurFightGold, diamond = User.Diamond;
            Global.EffectMgr.AddItemEffectByID(1003);
            Global.EffectMgr.AddItemEffectByID(1010);
            Assert.Equal(new[] { score + 2 * param, gold + 10, diamond + 1 }, new[] { User.CurScore, User.CurFightGold, User.Diamond });
            // The potion heals 300 up to full, the shield covers the hero.
            hero.HP = hero.MaxHP - 500;
            Global.EffectMgr.AddItemEffectByID(1001);
            Assert.Equal(hero.MaxHP - 200, hero.HP);
            Global.EffectMgr.AddItemEffectByID(1002);
            Assert.Equal(ConstString.TAG_TYPE_Shield, hero.DisplayObject.transform.Find("E3107(Clone)").tag);
            // Ice, frost, thunder and fire add special emitters 1004, 1001, 1003, 1002; the
            // rocket fires the hero's top emitter group.
            ushort[] emitters = { 1004, 1001, 1003, 1002 };
            for (int i = 0; i < 4; i++)
            {
                Global.EffectMgr.AddItemEffectByID(1005 + i);
                Assert.NotNull(hero.DisplayObject.transform.Find("sgroup_" + emitters[i]));
            }
            Global.EffectMgr.AddItemEffectByID(1009);
            Host.Step();
            Assert.NotNull(hero.DisplayObject.transform.Find("group_" + ((hero.ID + 9) * 10 + 9)));
            // Each pet item brings two pets of its kind.
            for (int i = 0; i < 4; i++)
            {
                Global.EffectMgr.AddItemEffectByID(1011 + i);
                Assert.Equal(new[] { i + 1, i + 1 }, InLayer<Pet>(LayerType.CHARACTER_LAYER).Select(p => (int)p.ID));
            }
            // Gold and score multipliers of 1.2 to 1.8; the bomb kills every monster.
            Global.EffectMgr.AddItemEffectByID(1015);
            Global.EffectMgr.AddItemEffectByID(1016);
            Assert.Contains(Mathf.RoundToInt(User.GoldAddition * 10), new[] { 12, 14, 16, 18 });
            Assert.Contains(Mathf.RoundToInt(User.ScoreAddition * 10), new[] { 12, 14, 16, 18 });
            AddMonster(1001);
            AddMonster(1002, 100);
            Global.EffectMgr.AddItemEffectByID(2001);
            Assert.Empty(InLayer<Monster>(LayerType.NPC_LAYER));
        }
        finally
        {
            User.GoldAddition = 1f;
            User.ScoreAddition = 1f;
            LeaveFight();
        }
    }

    [Fact]
    public void BoomClearsTheScreenCountsDownAndAtZeroOffersBombs()
    {
        StartFight(2);
        FlyIn();
        try
        {
            AddMonster(1001, -100);
            AddMonster(1003, 100);
            Click(HUD + "Btn_Boom");
            Assert.Empty(InLayer<Monster>(LayerType.NPC_LAYER));
            Assert.Equal(1, User.BoomNum);
            Assert.Equal("1", Fight.Label_BoomNum.text);
            // At zero the count hides under the cover and a click offers the bomb pack.
            Click(HUD + "Btn_Boom");
            Assert.True(!Fight.Label_BoomNum.gameObject.activeSelf && Fight.Sprite_BoomCover.gameObject.activeSelf);
            Click(HUD + "Btn_Boom");
            Assert.Equal("火雷X10", Text("Tips_PayForm", "Label_Item_Show"));
            Assert.Equal(GameState.GamePause, Global.CurState);
            Assert.Equal(0, User.BoomNum);
            // The gift button shows while today's surprise gift can still be taken.
            Assert.Equal(User.IsCanShowGetSurpriseReward(), Fight.Btn_gift.gameObject.activeSelf);
        }
        finally
        {
            LeaveFight();
        }
    }

    [Fact]
    public void SkillFiresTheHeroEmitterAndCoversTheButtonUntilCooledDown()
    {
        StartFight();
        FlyIn();
        try
        {
            Hero hero = CurHero;
            string group = "sgroup_" + (2000 + hero.ID);
            Click(HUD + "Btn_Skill");
            Assert.NotNull(hero.DisplayObject.transform.Find(group));
            Assert.Equal(ConstString.SKILL_NAME[hero.ID - 1], Fight.EffectListParent.Find("E9007(Clone)/Label_name").GetComponent<UILabel>().text);
            Assert.True(Fight.Sprite_SkillCover.gameObject.activeSelf && Fight.Sprite_SkillCover.fillAmount > 0.9f);
            // While it cools down another click fires nothing.
            Host.Wait(1);
            Click(HUD + "Btn_Skill");
            Assert.Single(hero.DisplayObject.GetComponentsInChildren<Transform>().Where(t => t.name == group));
            Host.Wait(Global.DataMgr.GetHeroDataByID(hero.ID).SkillCD);
            Assert.False(hero.IsSkillCDing || Fight.Sprite_SkillCover.gameObject.activeSelf);
        }
        finally
        {
            LeaveFight();
        }
    }

    [Fact]
    public void ChangeHeroMovesTheHeadSkipsDeadHeroesAndCoolsDown()
    {
        StartFight();
        FlyIn();
        try
        {
            Hero first = CurHero;
            Click(HUD + "Btn_ChangeHero");
            Hero second = CurHero;
            Assert.True(second != first && second.DisplayObject.activeSelf && !first.DisplayObject.activeSelf);
            Assert.True(Fight.Sprites_HeadCover[0].gameObject.activeSelf && !Fight.Sprites_HeadCover[1].gameObject.activeSelf);
            Assert.Equal("btn_skill" + second.ID, Fight.Sprite_SkillPic.spriteName);
            Assert.True(Fight.Sprite_ChangeHeroCover.gameObject.activeSelf);
            Click(HUD + "Btn_ChangeHero");
            Assert.Same(second, CurHero);
            Host.Wait(1.1f);
            Assert.False(Fight.Sprite_ChangeHeroCover.gameObject.activeSelf);

            // The first hero falls (the third takes over): the change skips it.
            first.HP = 0;
            Assert.Equal(2, Global.MainPlayerMgr.CurRoleIndex);
            Click(HUD + "Btn_ChangeHero");
            Assert.Same(second, CurHero);
            // With two down the last one stays.
            Host.Wait(1.1f);
            second.HP = 0;
            Hero last = CurHero;
            Click(HUD + "Btn_ChangeHero");
            Assert.True(last == CurHero && last.IsLive);
        }
        finally
        {
            LeaveFight();
        }
    }

    [Fact]
    public void PauseCountsThreeTwoOneAndResumesAndExitGoesHome()
    {
        StartFight();
        FlyIn();
        try
        {
            Click(HUD + "Btn_Pause");
            Assert.True(Shown("Tips_PauseForm") && Time.timeScale == 0f);
            UISprite count = Script<Tips_PauseForm>("Tips_PauseForm").ui_TimeCount;
            Click("Tips_PauseForm(Clone)/btn_goon");
            List<string> counts = new List<string> { count.spriteName };
            Host.Wait(1.5f);
            counts.Add(count.spriteName);
            Host.Wait(1);
            counts.Add(count.spriteName);
            Assert.Equal(new[] { "count_3", "count_2", "count_1" }, counts);
            Assert.Equal(GameState.GamePause, Global.CurState);
            Assert.True(WaitFor(() => !Shown("Tips_PauseForm"), 1));
            Host.Step();
            Assert.True(Global.CurState == GameState.Gaming && Time.timeScale == 1f);

            Click(HUD + "Btn_Pause");
            Click("Tips_PauseForm(Clone)/btn_exit");
            Assert.True(Shown("MainForm") && !Shown("FightForm") && !Shown("Tips_PauseForm"));
            Assert.Empty(Global.LayerMgr.GetLayer(LayerType.CHARACTER_LAYER).ObjectList);
            Assert.Equal(GameState.DoNothing, Global.CurState);
        }
        finally
        {
            LeaveFight();
        }
    }

    [Fact]
    public void ReliveNeedsEightDiamondsElseOffersTheExchange()
    {
        int diamonds = User.Diamond;
        StartFight();
        FlyIn();
        try
        {
            // Eight diamonds: all heroes back at full life, shielded, the diamonds spent.
            User.Diamond = 8;
            AllHeroesFall();
            Click("Tips_ReliveForm(Clone)/btn_relive");
            Host.Step();
            Assert.True(CurHero.IsLive && CurHero.HP == CurHero.MaxHP && Global.CurState == GameState.Gaming);
            Assert.NotNull(CurHero.DisplayObject.transform.Find("E3107(Clone)"));
            Assert.Equal(0, User.Diamond);
            LeaveFight();

            // Seven: no relive, the exchange is offered; refusing it ends the fight.
            StartFight();
            FlyIn();
            User.Diamond = 7;
            AllHeroesFall();
            Click("Tips_ReliveForm(Clone)/btn_relive");
            Assert.False(Shown("Tips_ReliveForm"));
            Assert.Equal("您的钻石不足,是否前往兑换?", Text("Tips_ComfirmForm", "Label_Center"));
            Host.Step();
            Assert.False(CurHero.IsLive);
            Assert.Equal(7, User.Diamond);
            Click("Tips_ComfirmForm(Clone)/Btn_Cancel");
            Assert.True(WaitFor(() => Shown("FightResultForm"), 1));
            Assert.Equal("ui_word_fight_lose", Script<FightResultForm>("FightResultForm").Sprite_FightResultWord.spriteName);
        }
        finally
        {
            User.Diamond = diamonds;
            LeaveFight();
        }
    }

    /// <summary>From the main menu through hero and item select into a challenge fight.</summary>
    static void EnterChallenge()
    {
        Click("btn_start_challange");
        Host.Wait(1);
        Click("HeroSelectForm(Clone)001/btn_next");
        Assert.True(Shown("ItemSelectForm"));
        Click("ItemSelectForm(Clone)001/btn_next");
        Assert.True(WaitFor(() => !Shown("Tips_LoadingForm"), 3));
        Assert.False(Shown("Tips_PlotDialogForm"));
        FlyIn();
    }

    /// <summary>The heroes fall; closing the relive opens the game over, given time to roll.</summary>
    static GameOverForm ChallengeOver()
    {
        AllHeroesFall();
        Click("Tips_ReliveForm(Clone)/btn_close");
        Assert.True(WaitFor(() => Shown("GameOverForm"), 1));
        Host.Wait(6);
        return Script<GameOverForm>("GameOverForm");
    }

    [Fact]
    public void ChallengeModeRunsHarderRoundsThenGameOverRollsAndRanksTheScore()
    {
        int maxStage = User.CurMaxSceneLevelID;
        try
        {
            // Open past stage 1-4: item select then the fight, no stage select, no plot.
            CloseTips();
            User.CurNewbieGuideID = ConstPreference.MAX_NEWBIEGUIDE_ID + 1;
            User.CurMaxSceneLevelID = Math.Max(maxStage, 15);
            User.MaxScore = 0;
            Global.GUIMgr.OpenPanelView("MainForm");
            Host.Wait(1);
            Assert.True(Script<MainForm>("MainForm").btn_start_challange.isEnabled);
            EnterChallenge();
            Assert.Equal(1, Global.CharacterMgr.LoopRound);

            // The round's boss dies: the next round starts, its kills score double.
            Boss boss = new Boss(9001);
            Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).Add(ref boss);
            boss.HP = 0;
            Assert.Equal(new[] { 2, 2, 1 }, new[] { Global.CharacterMgr.LoopRound, Global.CharacterMgr.GetSceneLevelParam(), User.KilledBossNum });
            int score = User.CurScore;
            AddMonster(1001).HP = 0;
            Assert.Equal(score + 20, User.CurScore);

            // Game over rolls the totals and the boss kills per level, marks the record and
            // sends the score to the rank.
            User.CurScore += 100000;
            GameOverForm over = ChallengeOver();
            Assert.Equal(new[] { User.FinalScore, User.FinalGold, User.KilledNum, 1 }.Select(n => n.ToString()),
                new[] { over.Label_FinalScore, over.Label_FinalGold, over.Label_FinalKilled, over.Label_FinalKilledBoss }.Select(l => l.text));
            Assert.Equal(User.KillLevelNums.Select(n => n.ToString()), over.Labels_KilledLevel.Select(l => l.text));
            Assert.True(over.go_newRecord.gameObject.activeSelf);
            string final = User.FinalScore.ToString();
            Click("GameOverForm(Clone)001/btn_home");
            Assert.True(Shown("MainForm"));
            Host.Wait(1);
            Click("btn_rank");
            Host.Wait(1);
            Assert.Equal(final, Script<Tips_RankForm>("Tips_RankForm").Label_MyScore.text);
            CloseTips();

            // Again goes back to the challenge's hero select.
            EnterChallenge();
            ChallengeOver();
            Click("GameOverForm(Clone)001/go_right/btn_again");
            Assert.True(Shown("HeroSelectForm") && User.CurScore == 0);
        }
        finally
        {
            User.CurMaxSceneLevelID = maxStage;
            LeaveFight();
        }
    }
}

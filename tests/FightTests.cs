using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The normal-mode fight: waves, boss, hits and the win or loss result.
/// </summary>
[Collection("Game")]
public class FightTests : GameTests
{
    public FightTests(GameFixture game) : base(game)
    {
    }

    static List<Monster> Monsters()
    {
        return Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).ObjectList.OfType<Monster>().Where(m => m.IsLive).ToList();
    }

    static SceneLevel Stage(int id)
    {
        return User.GetSceneLevelListByBigId(id / 10).First(s => s._ID == id);
    }

    /// <summary>Enters the furthest open stage, flies in and returns the stage id.</summary>
    static int EnterFight()
    {
        StartFight();
        FlyIn();
        return User.CurSceneLevelID;
    }

    [Fact]
    public void WonStageRunsWavesThenBossAndUnlocksNextStage()
    {
        int stage = EnterFight();
        try
        {
            RSceneLevelData data = Global.DataMgr.GetSceneLevelDataByID(stage);
            int gold = User.Gold;
            // A picked-up 炮倍 raises this fight's gold.
            Global.EffectMgr.AddItemEffectByID(1015);
            // The scene, its sky and four clouds scroll; the current hero shoots with its emitter
            // group and moves with the keys up to the border.
            Assert.IsType<Scene>(Global.LayerMgr.GetLayer(LayerType.FARER_SCENE_LAYER).ObjectList[0]);
            Assert.Equal(5, Global.LayerMgr.GetLayer(LayerType.MIDDLE_SCENE_LAYER).ObjectList.Count);
            float sceneY = Global.SceneMgr.BGScene.DisplayObject.transform.localPosition.y;
            Host.HoldKey(KeyCode.D, 2);
            Assert.NotEqual(sceneY, Global.SceneMgr.BGScene.DisplayObject.transform.localPosition.y);
            Assert.InRange(Global.MainPlayerMgr.CurMainPlayerObj.transform.position.x, 290f, 296f);
            Assert.NotEmpty(Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).ObjectList.OfType<Bullet>());
            Hero hero = Global.MainPlayerMgr.CurHero;
            Assert.NotNull(hero.DisplayObject.transform.Find("group_" + Math.Min((hero.ID + 9) * 10 + hero.PowerLevel + User.PowerLvlAddition, (hero.ID + 9) * 10 + 9)));

            // Each wave brings its group's monsters, the last one the stage's boss; bombs clear
            // crowded screens and five take the boss down.
            List<int> expected = data._MonsterEmitterIDs.Select(g => (int)((RMonsterEmitterData)Global.DataMgr.GetMonsterEmitterGroup(g)[0])._MonsterID).ToList();
            expected[expected.Count - 1] = data._BossID;
            List<int> seen = new List<int>();
            float lastBoom = 0f;
            bool bossBar = false;
            for (int i = 0; i < 240 && !Shown("FightResultForm"); i++)
            {
                Host.Wait(0.25f);
                List<Monster> monsters = Monsters();
                seen.AddRange(monsters.Select(m => (int)m.ID).Where(id => !seen.Contains(id)));
                bool boss = monsters.Any(m => m is Boss);
                if (Global.CurState == GameState.Gaming && (boss || monsters.Count >= 4 && User.BoomNum > 5 && Time.time - lastBoom > 2f))
                {
                    Click("FightForm(Clone)001/Btn_Boom");
                    lastBoom = Time.time;
                }
                bossBar |= boss && Script<FightForm>("FightForm").Slider_BossHP.gameObject.activeSelf;
            }
            Assert.Equal(expected, seen.Where(id => id != 8002).ToList());
            Assert.True(bossBar);

            // The boss's death sends the player off; the result shows the win and the server's
            // answer passes the stage, rates it by the kill ratio and opens the next one.
            Assert.True(Shown("FightResultForm"));
            Host.Step(2);
            FightResultForm result = Script<FightResultForm>("FightResultForm");
            Assert.Equal("ui_word_fight_win", result.Sprite_FightResultWord.spriteName);
            Assert.Empty(Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).ObjectList);
            int kills = User.KilledNum, max = Global.CharacterMgr.CurSceneMaxMonsterNum;
            int stars = kills * 10 >= max * 8 ? 3 : kills * 10 >= max * 7 ? 2 : kills * 10 >= max * 6 ? 1 : 0;
            Assert.True(kills > 0);
            Assert.Equal(2, Stage(stage)._State);
            Assert.Equal(stars, Stage(stage).LevelAssess);
            Assert.Equal(stars, User.CurLevelAssess);
            Assert.Equal(stage % 10 == 5 ? stage + 6 : stage + 1, User.CurSceneLevelID);
            Assert.Equal(User.CurSceneLevelID, User.CurMaxSceneLevelID);
            Assert.Equal(1, Stage(User.CurSceneLevelID)._State);
            Assert.Equal(gold + User.FinalGold, User.Gold);

            // Gold, kills and score roll up, the earned stars light up.
            Host.Wait(5);
            Assert.Equal(User.FinalGold.ToString(), result.Label_FinalGold.text);
            Assert.Equal(kills.ToString(), result.Label_FinalKilled.text);
            Assert.Equal(User.FinalScore.ToString(), result.Label_FinalScore.text);
            Assert.Equal(stars, result.Sprite_StarList.Count(s => s.color == Color.white));

            // The next-stage button opens once the stars are shown; back to the map, the counters
            // are reset.
            Assert.True(result.btn_returnselect.isEnabled);
            CloseTips();
            Click("FightResultForm(Clone)001/go_right/btn_returnselect");
            Host.Step();
            Assert.True(Shown("HeroSelectForm"));
            Assert.Equal(0, User.CurScore);
            Assert.Equal(0, User.KilledNum);
            Assert.Equal(0, Global.CharacterMgr.CurSceneMaxMonsterNum);

            // The bonus ends with its fight: the next fight's gold is paid as picked up.
            StartFight();
            FlyIn();
            Global.EffectMgr.AddItemEffectByID(1003);
            Assert.Equal(User.CurFightGold, User.FinalGold);
        }
        finally
        {
            LeaveFight();
        }
    }

    [Fact]
    public void LostFightOffersReliveThenShowsLostResult()
    {
        int stage = EnterFight();
        try
        {
            int maxStage = User.CurMaxSceneLevelID;
            User.Diamond = 100;
            // Each fallen hero hands over to the next; with all three down the one relive is offered.
            AllHeroesFall();
            Assert.True(Shown("Tips_ReliveForm"));
            Assert.Equal(GameState.GamePause, Global.CurState);
            Assert.Equal("1", Script<Tips_ReliveForm>("Tips_ReliveForm").Label_ReliveTime.text);

            Click("Tips_ReliveForm(Clone)/btn_relive");
            Host.Step();
            Assert.Equal(GameState.Gaming, Global.CurState);
            Assert.True(Global.MainPlayerMgr.CurHero.IsLive);
            Assert.Equal(Global.MainPlayerMgr.CurHero.MaxHP, Global.MainPlayerMgr.CurHero.HP);
            Assert.Equal(0, Global.CharacterMgr.CurSceneReliveTime);
            Assert.Equal(92, User.Diamond);

            // With no relive left the next defeat goes straight to the lost result, the fight is
            // cleared away and time runs again.
            AllHeroesFall();
            Assert.False(Shown("Tips_ReliveForm"));
            Assert.True(Shown("FightResultForm"));
            Assert.Equal("ui_word_fight_lose", Script<FightResultForm>("FightResultForm").Sprite_FightResultWord.spriteName);
            Host.Step();
            Assert.Empty(Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).ObjectList);
            Assert.Empty(Global.LayerMgr.GetLayer(LayerType.FARER_SCENE_LAYER).ObjectList);
            Assert.Equal(1f, Time.timeScale);
            Assert.NotEqual(2, Stage(stage)._State);
            Assert.Equal(maxStage, User.CurMaxSceneLevelID);
            Click("FightResultForm(Clone)001/btn_home");
            Assert.True(Shown("MainForm"));
        }
        finally
        {
            LeaveFight();
        }
    }

    /// <summary>The server's answer to a stage fight's result.</summary>
    static ActionResult StageReply(bool won)
    {
        ActionResult result = new ActionResult();
        result["resultStatus"] = "0";
        result["fightType"] = "0";
        result["fightResult"] = won ? "1" : "0";
        return result;
    }

    [Fact]
    public void StarsComeFromKillRatioOnlyOnWin()
    {
        int played = User.CurSceneLevelID;
        try
        {
            // Kills of 10 monsters -> stars: 60% one, 70% two, 80% three.
            int[,] cases = { { 5, 0 }, { 6, 1 }, { 7, 2 }, { 8, 3 }, { 10, 3 } };
            for (int i = 0; i < cases.GetLength(0); i++)
            {
                User.CurSceneLevelID = 11;
                User.CurFightGold = 0;
                User.KilledNum = cases[i, 0];
                Global.CharacterMgr.CurSceneMaxMonsterNum = 10;
                User.Recv_NextSceneLevel(StageReply(true));
                Assert.Equal(cases[i, 1], User.CurLevelAssess);
                Assert.Equal(12, User.CurSceneLevelID);
            }
            // A lost fight rates nothing and stays on its stage.
            User.CurSceneLevelID = 11;
            User.Recv_NextSceneLevel(StageReply(false));
            Assert.Equal(0, User.CurLevelAssess);
            Assert.Equal(11, User.CurSceneLevelID);
        }
        finally
        {
            User.CurSceneLevelID = played;
            LeaveFight();
        }
    }

    [Fact]
    public void FollowingBulletsHitAndKillScoreByStageLevel()
    {
        EnterFight();
        try
        {
            Global.CharacterMgr.CleanAll();
            Global.MainPlayerMgr.HeroEmitterSwitch(false);
            Host.Step();
            int score = User.CurScore, kills = User.KilledNum;
            Monster monster = new Monster(1001);
            Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).Add(ref monster);
            monster.SetLocalPoint(new Point(150, 200));
            Global.GUIMgr.AddMonsterHPBar2Target(monster);
            HPBarFollow bar = Form("FightForm").GetComponentInChildren<HPBarFollow>();

            // Bullets fired from below the player turn to the nearest monster, as the hero's
            // homing bullets do; each hit scores 10, the kill 10 times the stage's level.
            int hits = 0;
            while (monster.IsLive && hits < 10)
            {
                Bullet bullet = new Bullet(9, SpriteType.PlayerBullet);
                bullet.UpdateAddition(1f);
                bullet.SetScreenPoint(new Point(0, -300));
                bullet.IsAlwaysTurnToTarget = true;
                bullet.FollowTarget = Global.CharacterMgr.GetNearestMonsterObj();
                Global.LayerMgr.GetLayer(LayerType.CHARACTER_BULLET_LAYER).Add(ref bullet);
                int hp = monster.HP;
                Assert.True(WaitFor(() => !bullet.IsLive, 2));
                Assert.True(monster.HP < hp);
                hits++;
                if (monster.IsLive)
                {
                    Host.Step();
                    Assert.Equal(monster.HPpercent, bar.HpSlider.value);
                }
            }
            Assert.False(monster.IsLive);
            Assert.Equal(score + 10 * hits + 10 * Global.CharacterMgr.GetSceneLevelParam(), User.CurScore);
            Assert.Equal(kills + 1, User.KilledNum);
            Host.Step();
            Assert.True(bar == null);
            // The score label rolls up to the score.
            Host.Wait(1);
            Assert.Equal(User.CurScore.ToString(), Script<FightForm>("FightForm").Label_Score.text);
            // Each spent bullet lets go of its pooled object, so the object's hits reach only the
            // bullet that holds it now.
            Bullet next = new Bullet(9, SpriteType.PlayerBullet);
            Delegate handlers = (Delegate)typeof(EventDispatcher).GetField("TriggerEnter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(next.DisplayObject.GetComponent<EventDispatcher>());
            Assert.Single(handlers.GetInvocationList());
            next.DestoryObject();
        }
        finally
        {
            LeaveFight();
        }
    }

    [Fact]
    public void HudScoreEndsOnTheScoreNotTheLastTen()
    {
        EnterFight();
        try
        {
            Global.CurState = GameState.GamePause;
            User.CurScore = 925;
            Host.Step(10);
            Assert.Equal("925", Script<FightForm>("FightForm").Label_Score.text);
        }
        finally
        {
            LeaveFight();
        }
    }

    [Fact]
    public void WinningTheLastStageShowsTheResultAndStaysOnIt()
    {
        int maxStage = User.CurMaxSceneLevelID;
        User.CurMaxSceneLevelID = ConstPreference.Max_OutSceneLevel * 10 + ConstPreference.Max_InnerSceneLevel;
        int stage = EnterFight();
        try
        {
            // The player's fly-out after the boss reports the win; with no kills it earns no star,
            // and the next-stage button opens with the screen.
            User.KilledNum = 0;
            User.UpdateFightResultData(0, true);
            Assert.True(WaitFor(() => Shown("FightResultForm"), 1));
            Assert.Equal(stage, User.CurSceneLevelID);
            Host.Wait(1);
            Assert.True(Script<FightResultForm>("FightResultForm").btn_returnselect.isEnabled);
        }
        finally
        {
            User.CurMaxSceneLevelID = maxStage;
            LeaveFight();
        }
    }

    [Fact]
    public void HitsHurtTheHeroAndItsDeathBringsTheNextOne()
    {
        EnterFight();
        try
        {
            Global.CharacterMgr.CleanAll();
            // The fly-in shield wears off first.
            Host.Wait(1.5f);
            Hero hero = Global.MainPlayerMgr.CurHero;
            int heroIndex = Global.MainPlayerMgr.CurRoleIndex, hp = hero.HP;
            Point at = Global.MainPlayerMgr.MainPlayer.ScreenPos;

            // A monster bullet takes a hundredth of its attack.
            Bullet bullet = new Bullet(501, SpriteType.MonsterBullet);
            Global.LayerMgr.GetLayer(LayerType.NPC_BULLET_LAYER).Add(ref bullet);
            bullet.SetScreenPoint(at);
            Host.Step();
            Assert.False(bullet.IsLive);
            Assert.Equal(hp - Global.DataMgr.GetBulletDataByID(501)._Atk / 100, hero.HP);
            Assert.Equal(hero.HPpercent, Script<FightForm>("FightForm").Sprites_HP[heroIndex].fillAmount);

            // A missile takes 80% of the hero's life: the second one kills it and the next hero
            // takes over, shielded, behind the main player's collider that stops bullets harmlessly.
            int left = hero.HP;
            for (int i = 0; i < 2; i++)
            {
                Monster missile = new Monster(8002);
                missile.SpriteType = SpriteType.Missile;
                Global.LayerMgr.GetLayer(LayerType.NPC_LAYER).Add(ref missile);
                missile.SetScreenPoint(at);
                Host.Wait(0.2f);
                if (i == 0)
                {
                    Assert.Equal(left - Mathf.FloorToInt(hero.MaxHP * 0.8f), hero.HP);
                }
            }
            Assert.False(hero.IsLive);
            Hero next = Global.MainPlayerMgr.CurHero;
            Assert.NotSame(hero, next);
            Assert.True(next.IsLive && next.DisplayObject.activeSelf && !hero.DisplayObject.activeSelf);
            Assert.True(Global.MainPlayerMgr.MainPlayer.ColliderEnable);
            Assert.False(next.ColliderEnable);
            bullet = new Bullet(501, SpriteType.MonsterBullet);
            Global.LayerMgr.GetLayer(LayerType.NPC_BULLET_LAYER).Add(ref bullet);
            bullet.SetScreenPoint(at);
            Host.Step();
            Assert.False(bullet.IsLive);
            Assert.Equal(next.MaxHP, next.HP);
            Assert.Equal(GameState.Gaming, Global.CurState);
        }
        finally
        {
            LeaveFight();
        }
    }
}

/*
 * Helpers that the game tests share. They look forms up by name in the GUI manager's form list,
 * click through Host and step frames. StartFight and then FlyIn bring a normal fight to the Gaming
 * state. LeaveFight returns to the main screen by setting the restart state and then the
 * clear-data state, one frame apart. All state lives in Global and the user data, so what one test
 * leaves behind, the next one sees.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared helpers of the game tests: forms by name, labels by path, frames.
/// </summary>
public abstract class GameTests
{
    protected readonly GameFixture m_Game;

    protected GameTests(GameFixture game)
    {
        m_Game = game;
    }

    protected static RUserData User
    {
        get { return Global.DataMgr.UserData; }
    }

    protected static bool Shown(string formName)
    {
        GameObject form = Form(formName);
        return form != null && form.activeSelf;
    }

    protected static GameObject Form(string name)
    {
        // Returns null for a form that was never opened, so Shown is false for it; Script and Text
        // would throw on it.
        return Global.GUIMgr.UIFormList.ContainsKey(name) ? Global.GUIMgr.UIFormList[name].DisplayObject : null;
    }

    protected static T Script<T>(string formName) where T : Component
    {
        return Form(formName).GetComponent<T>();
    }

    protected static string Text(string formName, string path)
    {
        return Form(formName).transform.Find(path).GetComponent<UILabel>().text;
    }

    protected static void Click(string nameOrPath)
    {
        // Fails the test when Host finds no active object, then steps one frame so the click's
        // effects show.
        Assert.True(Host.Click(nameOrPath), "no active object " + nameOrPath);
        Host.Step();
    }

    /// <summary>Logs in again: the server's record replaces the local one.</summary>
    protected static void Login()
    {
        Global.NetworkMgr.Send_Login();
        Host.Step(3);
    }

    /// <summary>Closes the pop-ups so that the next test starts on a plain screen.</summary>
    protected static void CloseTips()
    {
        foreach (string name in Global.GUIMgr.UIFormList.Keys.Where(n => n.StartsWith("Tips")).ToList())
        {
            Global.GUIMgr.ClosePanelView(name);
        }
    }

    protected static bool WaitFor(Func<bool> done, float seconds)
    {
        // Counts frames at 60 per second, so 2 seconds allows at most 120 steps; the final done()
        // call lets a condition met on the last frame count.
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            Host.Step();
        }
        return done();
    }

    /// <summary>Starts a normal fight (the furthest stage unless given), the guide past its end.</summary>
    protected static void StartFight(int boom = 9, int stage = 0)
    {
        CloseTips();
        // An id past the maximum puts the newbie guide behind the player.
        User.CurNewbieGuideID = ConstPreference.MAX_NEWBIEGUIDE_ID + 1;
        User.BoomNum = boom;
        Global.CharacterMgr.IsNormalMode = true;
        Global.CharacterMgr.OnRestart();
        // A stage of 0 picks the furthest open stage.
        User.ChangeCurSelectSceneLevel(stage > 0 ? stage : User.CurMaxSceneLevelID);
        Main.Instance.EnterFightGame();
        Assert.True(WaitFor(() => !Shown("Tips_LoadingForm"), 3));
    }

    /// <summary>Passes the plot if one shows, waits for the fly-in and closes the gift pop-up.</summary>
    protected static void FlyIn()
    {
        if (Shown("Tips_PlotDialogForm"))
        {
            Click("Tips_PlotDialogForm(Clone)/btn_pass");
        }
        // Waits up to 6 seconds for the hero to move freely with the main player settled at y =
        // -300.
        Assert.True(WaitFor(() => Global.MainPlayerMgr.CurHero.MoveEnable
            && Mathf.Abs(Global.MainPlayerMgr.CurMainPlayerObj.transform.localPosition.y + 300f) < 0.01f, 6));
        Host.Step();
        if (Shown("Tips_SurpriseForm"))
        {
            Click("Tips_SurpriseForm(Clone)/btn_close");
            WaitFor(() => Global.CurState == GameState.Gaming, 2);
        }
        Assert.Equal(GameState.Gaming, Global.CurState);
    }

    protected static void LeaveFight()
    {
        CloseTips();
        Global.CharacterMgr.IsNormalMode = true;
        Global.GUIMgr.OpenPanelView("MainForm");
        Global.CurState = GameState.GameRestart;
        Host.Step();
        // Each state needs its own frame to be handled.
        Global.CurState = GameState.GameClearData;
        Host.Step();
    }

    protected static void AllHeroesFall()
    {
        for (int i = 0; i < 3; i++)
        {
            // Reads CurHero afresh each time and steps only after all three are zeroed.
            Global.MainPlayerMgr.CurHero.HP = 0;
        }
        Host.Step();
    }
}

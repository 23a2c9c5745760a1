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
        Assert.True(Host.Click(nameOrPath), "no active object " + nameOrPath);
        Host.Step();
    }

    /// <summary>Closes the pop-ups so that the next test starts on a plain screen.</summary>
    protected static void CloseTips()
    {
        foreach (string name in Global.GUIMgr.UIFormList.Keys.Where(n => n.StartsWith("Tips")).ToList())
        {
            Global.GUIMgr.ClosePanelView(name);
        }
    }
}

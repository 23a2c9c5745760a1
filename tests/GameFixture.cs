using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One started game per process, shared by every test: the server stand-in runs as a child
/// process and the player's start scene is built once, from no saved data.
/// </summary>
public class GameFixture : IDisposable
{
    Process m_Server;

    /// <summary>What the screen held right after the start: the guided button's parent and the gift time.</summary>
    public readonly string StartNormalButtonParent;
    public readonly string StartGiftTime;

    public GameFixture()
    {
        if (Environment.GetEnvironmentVariable("GAME_SERVER_HOST") == null)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
        }
        File.Delete("PlayerPrefs.prefs");
        StartServer();
        Player.BuildStartScene();
        Host.Wait(2);
        MainForm main = Global.GUIMgr.UIFormList["MainForm"].DisplayObject.GetComponent<MainForm>();
        StartNormalButtonParent = main.btn_start_normal.transform.parent.name;
        StartGiftTime = main.TimeLabel.text;
    }

    public void StartServer([CallerFilePath] string testsFile = "")
    {
        string project = Path.Combine(Path.GetDirectoryName(testsFile), "..", "stubs", "GameServer");
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "run --project " + project);
        info.RedirectStandardOutput = true;
        m_Server = Process.Start(info);
        m_Server.BeginOutputReadLine();
        for (int i = 0; i < 300 && !IsListening(); i++)
        {
            Thread.Sleep(100);
        }
    }

    public void StopServer()
    {
        m_Server.Kill(true);
        m_Server.WaitForExit();
    }

    static bool IsListening()
    {
        try
        {
            using (TcpClient client = new TcpClient(Environment.GetEnvironmentVariable("GAME_SERVER_HOST"), 8036)) { return true; }
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        StopServer();
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

// Stand-in of the Unity player: builds the start scene ("Main" with the game's start components),
// runs frames and executes the host's commands, read from standard input or from a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Player
{
    static readonly Dictionary<string, KeyCode> s_Keys = new Dictionary<string, KeyCode>
    {
        { "a", KeyCode.A }, { "d", KeyCode.D }, { "w", KeyCode.W }, { "s", KeyCode.S },
        { "escape", KeyCode.Escape }, { "menu", KeyCode.Menu },
    };

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        BuildStartScene();
        Host.Step();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
            if (!Execute(line)) return;
        Host.Quit();
    }

    // The start scene: one GameObject "Main" holding the game's start components.
    public static GameObject BuildStartScene()
    {
        var main = new GameObject("Main");
        main.AddComponent<Main>();
        main.AddComponent<FPS>();
        main.AddComponent<TimeController>();
        main.AddComponent<AndroidPurchaseManager>();
        return main;
    }

    // Runs one command; false after quit.
    public static bool Execute(string line)
    {
        string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "click":
                if (!Host.Click(arg)) Console.WriteLine("not found or collider off: " + arg);
                Host.Step();
                break;
            case "key":
                string[] k = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (k.Length == 2 && s_Keys.TryGetValue(k[0], out KeyCode key)) Host.HoldKey(key, Seconds(k[1]));
                else Console.WriteLine("usage: key a|d|w|s|escape|menu SECONDS");
                break;
            case "wait":
                Host.Wait(Seconds(arg));
                break;
            case "show":
                Show();
                break;
            case "pause":
                Host.Pause();
                break;
            case "quit":
                Host.Quit();
                return false;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                break;
        }
        return true;
    }

    static float Seconds(string s)
    {
        return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : 0f;
    }

    // The screen: labels and buttons under the UI root, then how full each scene layer is.
    static void Show()
    {
        Transform ui = Global.UIRoot.transform;
        foreach (Transform t in ui.GetComponentsInChildren<Transform>())
        {
            UILabel label = t.GetComponent<UILabel>();
            if (label != null && label.enabled) Console.WriteLine("label  " + PathFrom(ui, t) + ": " + label.text);
            UIButton button = t.GetComponent<UIButton>();
            if (button != null) Console.WriteLine("button " + PathFrom(ui, t) + (button.isEnabled ? "" : " (disabled)"));
        }
        foreach (Transform layer in Global.MainCamera.transform)
            Console.WriteLine("layer  " + layer.name + ": " + (layer.GetComponentsInChildren<Transform>().Length - (layer.gameObject.activeInHierarchy ? 1 : 0)));
    }

    static string PathFrom(Transform root, Transform t)
    {
        string path = t.name;
        for (Transform p = t.parent; p != null && p != root; p = p.parent) path = p.name + "/" + path;
        return path;
    }
}

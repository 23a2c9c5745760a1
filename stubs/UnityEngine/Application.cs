// Stand-in of Unity's Application, Screen, SystemInfo, Debug, LayerMask and UnityException.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool runInBackground;

        // Prints the address; nothing is fetched.
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }

        // The stand-in's screen stays 640x960.
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the same string on every machine, where Unity's value is different for each
        /// device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "stand-in-device-0001"; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class LayerMask
    {
        // Unity's built-in layers and the project's user layers.
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GUI", "MaskGUI" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}

// Stand-in of Unity's Time: fixed frames of 1/60 s, scaled by timeScale; real time advances unscaled.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        internal static double s_Time, s_Realtime;

        public static float timeScale = 1f;
        public static float deltaTime { get { return Step * timeScale; } }
        public static float unscaledDeltaTime { get { return Step; } }
        public static float time { get { return (float)s_Time; } }
        public static float realtimeSinceStartup { get { return (float)s_Realtime; } }

        internal static void Advance()
        {
            s_Time += (double)Step * timeScale;
            s_Realtime += Step;
        }
    }
}

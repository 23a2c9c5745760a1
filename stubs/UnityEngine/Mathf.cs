// Stand-in of Unity's Mathf and Random.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from seed 0, so every run draws the same numbers, where Unity seeds its generator
        /// differently at each start.
        /// </summary>
        static System.Random s_Rng = new System.Random(0);
        static int s_Seed;

        [Obsolete("Use Random.InitState")]
        public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }

        // The int form excludes max; the float form includes it.
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }
    }
}

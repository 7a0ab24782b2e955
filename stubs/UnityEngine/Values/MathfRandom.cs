// Stand-in for the Unity engine's Mathf and Random: float helpers, and one seedable generator
// (Range: int max-exclusive, float inclusive).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
    }

    public static class Random
    {
        static System.Random rng_ = new System.Random();

        /// <summary>
        /// Seeds drive System.Random here, so a seed gives a different sequence than the same seed
        /// gives in Unity.
        /// </summary>
        public static void InitState(int seed) { rng_ = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value { get { return (float)(rng_.Next() / (double)(int.MaxValue - 1)); } }

        public static int Range(int min, int max) { return min < max ? rng_.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}

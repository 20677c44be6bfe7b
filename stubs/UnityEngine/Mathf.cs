// Stand-in for Unity's Mathf and Random (headless).
using System;

namespace UnityEngine
{
    /// <summary>Float maths helpers (Unity's Mathf).</summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Exp(float p) { return (float)Math.Exp(p); }
        public static float Log(float f, float p) { return (float)Math.Log(f, p); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    /// <summary>
    /// Random numbers (Unity's Random). Headless runs start from a fixed seed, so that a command
    /// script plays the same way each time.
    /// </summary>
    public static class Random
    {
        private static System.Random s_Random = new System.Random(0);

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Random.NextDouble() * Math.PI * 2, radius = Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}

// Stand-in for Unity's Color (headless).
using System;

namespace UnityEngine
{
    /// <summary>An RGBA colour with components from 0 to 1 (Unity's Color).</summary>
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
    }
}

// Stand-in for Unity's Rect, Bounds and Ray (headless).
using System;

namespace UnityEngine
{
    /// <summary>A 2D rectangle's size (Unity's Rect).</summary>
    [Serializable]
    public struct Rect
    {
        public float width;
        public float height;

        public Vector2 size { get { return new Vector2(width, height); } }
    }

    /// <summary>An axis-aligned box's size (Unity's Bounds).</summary>
    public struct Bounds
    {
        public Vector3 size;
    }

    /// <summary>A ray by origin and direction (Unity's Ray).</summary>
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }
}

// Stand-in for Unity's Rect, Bounds and Ray (headless).
using System;

namespace UnityEngine
{
    /// <summary>A 2D rectangle by position and size (Unity's Rect).</summary>
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 size { get { return new Vector2(width, height); } }
    }

    /// <summary>An axis-aligned box by centre and size (Unity's Bounds).</summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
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

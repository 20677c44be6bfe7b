// Stand-in for Unity's 2D physics (headless): circle and box colliders, triggers and queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>A 2D collider; its shape follows the transform's position, z angle and lossy scale.</summary>
    public abstract class Collider2D : Behaviour
    {
        [SerializeField]
        private bool m_IsTrigger;
        [SerializeField]
        private Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>The shape in world space now.</summary>
        internal abstract Physics2D.Shape WorldShape();
    }

    /// <summary>A circle collider; the radius is scaled by the larger of the lossy x and y scales.</summary>
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField]
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override Physics2D.Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return Physics2D.Shape.Box(transform.TransformPoint(offset), Vector2.zero, 0, r);
        }
    }

    /// <summary>A box collider, turned with the transform's z angle and scaled by its lossy scale.</summary>
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 m_Size = new Vector2(1, 1);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Physics2D.Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector2 half = new Vector2(m_Size.x * Math.Abs(s.x), m_Size.y * Math.Abs(s.y)) * 0.5f;
            return Physics2D.Shape.Box(transform.TransformPoint(offset), half, transform.eulerAngles.z, 0);
        }
    }

    /// <summary>A hit of a 2D query; true when something was hit.</summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    /// <summary>
    /// 2D physics: each frame with time running, every overlapping pair of active colliders of
    /// which one is a trigger gets OnTriggerEnter2D, then OnTriggerStay2D while it lasts, then
    /// OnTriggerExit2D (colliders on one object or on an object and its descendants never pair).
    /// Queries include triggers; a cast with a zero direction or a tiny distance is an overlap
    /// at its origin.
    /// </summary>
    public static class Physics2D
    {
        private static Dictionary<(int, int), (Collider2D, Collider2D)> s_Touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        #region Shapes

        /// <summary>
        /// A world shape: an oriented box of half size `half` rounded by `radius` (a circle is a
        /// box of zero size).
        /// </summary>
        internal struct Shape
        {
            internal Vector2 center;
            internal Vector2 half;
            internal float radius;
            internal Vector2 axisX;
            internal Vector2 axisY;

            internal static Shape Box(Vector2 center, Vector2 half, float angleDeg, float radius)
            {
                float a = angleDeg * Mathf.Deg2Rad;
                Shape s = new Shape();
                s.center = center;
                s.half = half;
                s.radius = radius;
                s.axisX = new Vector2((float)Math.Cos(a), (float)Math.Sin(a));
                s.axisY = new Vector2(-s.axisX.y, s.axisX.x);
                return s;
            }

            /// <summary>Half the width of the shape's axis-aligned bounds.</summary>
            internal float ExtentX
            {
                get { return half.x * Math.Abs(axisX.x) + half.y * Math.Abs(axisY.x) + radius; }
            }

            private float Project(Vector2 axis)
            {
                return half.x * Math.Abs(Vector2.Dot(axisX, axis)) + half.y * Math.Abs(Vector2.Dot(axisY, axis));
            }

            /// <summary>The point of the box (radius not counted) nearest to p.</summary>
            private Vector2 Closest(Vector2 p)
            {
                Vector2 d = p - center;
                float x = Mathf.Clamp(Vector2.Dot(d, axisX), -half.x, half.x);
                float y = Mathf.Clamp(Vector2.Dot(d, axisY), -half.y, half.y);
                return center + axisX * x + axisY * y;
            }

            /// <summary>
            /// Where a ray (unit direction) first enters this box grown by `grow` on every side (a
            /// circle: its centre grown to that radius), or -1 if it never does.
            /// </summary>
            internal float Entry(Vector2 origin, Vector2 dir, float grow)
            {
                Vector2 o = new Vector2(Vector2.Dot(origin - center, axisX), Vector2.Dot(origin - center, axisY));
                Vector2 d = new Vector2(Vector2.Dot(dir, axisX), Vector2.Dot(dir, axisY));
                if (half == Vector2.zero)
                {
                    float b = Vector2.Dot(o, d), disc = b * b - (o.sqrMagnitude - grow * grow);
                    return disc < 0 || -b + Math.Sqrt(disc) < 0 ? -1 : Math.Max(0, -b - (float)Math.Sqrt(disc));
                }
                float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
                for (int i = 0; i < 2; i++)
                {
                    float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, ext = (i == 0 ? half.x : half.y) + grow;
                    if (Math.Abs(di) < 1e-9f)
                    {
                        if (Math.Abs(oi) > ext)
                        {
                            return -1;
                        }
                        continue;
                    }
                    float t1 = (-ext - oi) / di, t2 = (ext - oi) / di;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                }
                return tMin > tMax || tMax < 0 ? -1 : Math.Max(0, tMin);
            }

            internal bool Overlaps(Shape o)
            {
                bool aRound = half == Vector2.zero, bRound = o.half == Vector2.zero;
                if (aRound || bRound)
                {
                    // A circle against anything: the distance from its centre to the other box (a point
                    // inside it counts).
                    Shape circle = aRound ? this : o, other = aRound ? o : this;
                    float r = circle.radius + other.radius;
                    float sq = (circle.center - other.Closest(circle.center)).sqrMagnitude;
                    return sq < r * r || sq == 0;
                }
                // Two boxes: separating axes.
                Vector2 d = o.center - center;
                foreach (Vector2 axis in new[] { axisX, axisY, o.axisX, o.axisY })
                {
                    if (Math.Abs(Vector2.Dot(d, axis)) >= Project(axis) + o.Project(axis) + radius + o.radius)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        #endregion

        #region Queries

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (RaycastHit2D hit in Cast(Shape.Box(point, Vector2.zero, 0, radius), Vector2.zero, 0))
            {
                list.Add(hit.collider);
            }
            return list.ToArray();
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity)
        {
            return Cast(Shape.Box(origin, Vector2.zero, 0, radius), direction, distance).ToArray();
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction)
        {
            return Cast(Shape.Box(origin, size * 0.5f, angle, 0), direction, Mathf.Infinity).ToArray();
        }

        /// <summary>The first collider along the ray; with a zero direction, the one under the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            List<RaycastHit2D> hits = Cast(Shape.Box(origin, Vector2.zero, 0, 0), direction, Mathf.Infinity);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>
        /// The colliders that the shape touches along its path, nearest first (those it overlaps
        /// at its origin come first). A zero direction is an overlap test at the origin. Along a
        /// path the moving shape counts as its bounding circle, so a box cast is a little generous.
        /// </summary>
        private static List<RaycastHit2D> Cast(Shape shape, Vector2 direction, float distance)
        {
            Vector2 dir = direction.normalized;
            float length = dir == Vector2.zero ? 0 : distance;
            float reach = shape.radius + shape.half.magnitude;
            List<(float, RaycastHit2D)> hits = new List<(float, RaycastHit2D)>();
            foreach ((Collider2D collider, Shape other) in LiveShapes())
            {
                float t = shape.Overlaps(other) ? 0 : length > 0 ? other.Entry(shape.center, dir, reach + other.radius) : -1;
                if (t >= 0 && t <= length)
                {
                    hits.Add((t, new RaycastHit2D { collider = collider }));
                }
            }
            List<RaycastHit2D> sorted = new List<RaycastHit2D>();
            foreach ((float, RaycastHit2D) hit in hits.OrderBy(h => h.Item1))
            {
                sorted.Add(hit.Item2);
            }
            return sorted;
        }

        #endregion

        #region Triggers

        private static List<(Collider2D, Shape)> LiveShapes()
        {
            List<(Collider2D, Shape)> list = new List<(Collider2D, Shape)>();
            foreach (Collider2D c in Scene.Components<Collider2D>())
            {
                if (c.m_Live)
                {
                    list.Add((c, c.WorldShape()));
                }
            }
            return list;
        }

        /// <summary>One physics step: trigger messages for the pairs that start, go on and end.</summary>
        internal static void Step()
        {
            List<(Collider2D, Shape)> shapes = LiveShapes();
            shapes.Sort((a, b) => (a.Item2.center.x - a.Item2.ExtentX).CompareTo(b.Item2.center.x - b.Item2.ExtentX));
            Dictionary<(int, int), (Collider2D, Collider2D)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                (Collider2D a, Shape sa) = shapes[i];
                float maxX = sa.center.x + sa.ExtentX;
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    (Collider2D b, Shape sb) = shapes[j];
                    if (sb.center.x - sb.ExtentX > maxX)
                    {
                        break;
                    }
                    if ((a.isTrigger || b.isTrigger) && !Related(a.transform, b.transform) && sa.Overlaps(sb))
                    {
                        bool ordered = a.GetInstanceID() < b.GetInstanceID();
                        touching[ordered ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID())] = ordered ? (a, b) : (b, a);
                    }
                }
            }
            Dictionary<(int, int), (Collider2D, Collider2D)> before = s_Touching;
            s_Touching = touching;
            foreach (var pair in before)
            {
                if (!touching.ContainsKey(pair.Key))
                {
                    Send("OnTriggerExit2D", pair.Value.Item1, pair.Value.Item2);
                }
            }
            foreach (var pair in touching)
            {
                Send(before.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair.Value.Item1, pair.Value.Item2);
            }
        }

        private static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parent)
            {
                if (t == b)
                {
                    return true;
                }
            }
            for (Transform t = b; t != null; t = t.parent)
            {
                if (t == a)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Sends the message to the scripts of each side (disabled ones too, as Unity does).</summary>
        private static void Send(string message, Collider2D a, Collider2D b)
        {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
            {
                if (!self || !self.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in self.GetComponents<MonoBehaviour>())
                {
                    if (mb.m_Awoken && self.gameObject.activeInHierarchy)
                    {
                        Messages.Send(mb, message, other);
                    }
                }
            }
        }

        #endregion
    }
}

// Stand-in for DOTween's tweens (Tween, Tweener, Sequence, eases, loops and settings), headless.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>A callback that a tween fires.</summary>
    public delegate void TweenCallback();

    /// <summary>The eases that the game uses; OutQuad is DOTween's default.</summary>
    public enum Ease
    {
        OutQuad,
        OutCubic,
        OutBack,
        InBack,
        InOutCirc,
        OutElastic
    }

    /// <summary>How a looping tween starts its next loop.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// A running animation. Stepped by DOTween's own MonoBehaviour (or by the sequence that holds
    /// it) in scaled time; killed silently when its target has been destroyed.
    /// </summary>
    public abstract class Tween
    {
        #region Fields
        internal object m_Target;
        internal float m_Delay;
        internal float m_Elapsed;
        internal Ease m_Ease = Ease.OutQuad;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal TweenCallback m_OnUpdate;
        internal TweenCallback m_OnComplete;
        internal bool m_Active = true;
        internal bool m_Paused;
        internal bool m_Nested;
        #endregion

        /// <summary>True while the tween is alive (not complete, not killed) and not paused.</summary>
        public bool IsPlaying()
        {
            return m_Active && !m_Paused;
        }

        /// <summary>Kills the tween; with complete, it first jumps to its end and fires OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!m_Active)
            {
                return;
            }
            m_Active = false;
            if (complete)
            {
                Complete();
                m_OnComplete?.Invoke();
            }
        }

        /// <summary>Time from start to end, delay and loops included.</summary>
        internal abstract float FullDuration { get; }

        /// <summary>Advances the tween; false once it has finished.</summary>
        protected abstract bool Advance(float dt);

        /// <summary>Sets the end state (no callbacks).</summary>
        protected abstract void Complete();

        internal bool Tick(float dt)
        {
            if (!m_Active)
            {
                return false;
            }
            if (m_Target is UnityEngine.Object obj && obj == null)
            {
                m_Active = false;
                return false;
            }
            return m_Paused || Advance(dt);
        }

        /// <summary>Fires OnUpdate, then on the last step OnComplete.</summary>
        protected bool Finish(bool done)
        {
            m_OnUpdate?.Invoke();
            if (done && m_Active)
            {
                m_Active = false;
                m_OnComplete?.Invoke();
            }
            return !done;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutCubic:
                    return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2
                        : (MathF.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1)
                    {
                        return t <= 0 ? 0 : 1;
                    }
                    return MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * 2 * MathF.PI / 0.3f) + 1;
                default:
                    return t * (2 - t);
            }
        }
    }

    /// <summary>A tween of one value from its start (read when it starts) to an end value.</summary>
    public class Tweener : Tween
    {
        private readonly float m_Duration;
        private readonly Func<Action<float>> m_Begin;
        private Action<float> m_Apply;

        /// <param name="begin">Reads the start value and returns what sets the value at a progress (0 start, 1 end).</param>
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            m_Target = target;
            m_Duration = duration;
            m_Begin = begin;
            DOTweenComponent.Add(this);
        }

        internal override float FullDuration
        {
            get { return m_Delay + m_Duration * Math.Max(m_Loops, 1); }
        }

        protected override bool Advance(float dt)
        {
            m_Elapsed += dt;
            float t = m_Elapsed - m_Delay;
            if (t < 0)
            {
                return true;
            }
            if (m_Apply == null)
            {
                m_Apply = m_Begin();
            }
            // A frame's worth of float rounding must not cost a tween an extra frame.
            bool done = m_Loops >= 0 && t >= m_Duration * m_Loops - 1e-4f;
            int loop = done ? m_Loops - 1 : (m_Duration > 0 ? (int)(t / m_Duration) : 0);
            float p = done || m_Duration <= 0 ? 1 : (t - loop * m_Duration) / m_Duration;
            Apply(p, loop);
            return Finish(done);
        }

        protected override void Complete()
        {
            if (m_Apply == null)
            {
                m_Apply = m_Begin();
            }
            Apply(1, Math.Max(m_Loops, 1) - 1);
        }

        private void Apply(float p, int loop)
        {
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1 - p;
            }
            m_Apply(Evaluate(m_Ease, p));
        }
    }

    /// <summary>Tweens placed on one timeline: Append after the end, Join beside the last one placed.</summary>
    public class Sequence : Tween
    {
        private readonly List<KeyValuePair<Tween, float>> m_Entries = new List<KeyValuePair<Tween, float>>();
        private float m_LastStart;
        private float m_Duration;

        internal Sequence()
        {
            DOTweenComponent.Add(this);
        }

        internal override float FullDuration
        {
            get { return m_Duration; }
        }

        /// <summary>Places the tween after everything placed so far.</summary>
        public Sequence Append(Tween t)
        {
            return Insert(t, m_Duration);
        }

        /// <summary>Places the tween at the start of the last one placed.</summary>
        public Sequence Join(Tween t)
        {
            return Insert(t, m_LastStart);
        }

        private Sequence Insert(Tween t, float start)
        {
            t.m_Nested = true;
            m_Entries.Add(new KeyValuePair<Tween, float>(t, start));
            m_LastStart = start;
            m_Duration = Math.Max(m_Duration, start + t.FullDuration);
            return this;
        }

        protected override bool Advance(float dt)
        {
            m_Elapsed += dt;
            bool running = false;
            foreach (KeyValuePair<Tween, float> entry in m_Entries)
            {
                float local = m_Elapsed - entry.Value;
                if (local >= 0)
                {
                    entry.Key.Tick(Math.Min(dt, local));
                }
                running |= entry.Key.m_Active;
            }
            return Finish(!running);
        }

        protected override void Complete()
        {
            foreach (KeyValuePair<Tween, float> entry in m_Entries)
            {
                entry.Key.Kill(true);
            }
        }
    }

    /// <summary>DOTween's chained settings.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        /// <summary>Loops in all (-1 for ever).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_Loops = loops;
            t.m_LoopType = loopType;
            return t;
        }

        /// <summary>Seconds before the tween starts (and reads its start value).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }
}

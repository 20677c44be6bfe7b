// Stand-in for DOTween's static entry point and its updating component, headless.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>DOTween's static entry point.</summary>
    public static class DOTween
    {
        /// <summary>Tweens a value reached through a getter and a setter.</summary>
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float start = getter();
                return p => setter(start + (endValue - start) * p);
            });
        }

        /// <summary>A new empty sequence.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    /// <summary>
    /// Steps every live tween once a frame by Time.deltaTime. Made on first use, on a GameObject of
    /// its own that survives scene loads.
    /// </summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent s_Instance;
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<DOTweenComponent>();
            }
            s_Tweens.Add(t);
        }

        /// <summary>Kills the live tweens (not those inside a sequence) whose target is this one.</summary>
        internal static void Kill(object target, bool complete)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Nested && ReferenceEquals(t.m_Target, target))
                {
                    t.Kill(complete);
                }
            }
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Nested)
                {
                    t.Tick(dt);
                }
            }
            s_Tweens.RemoveAll(t => !t.m_Active || t.m_Nested);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Extension methods of the framework for engine objects, ints and strings.
    /// </summary>
    public static class FrameworkExtensions
    {
        /// <summary>
        /// Calls <paramref name="action"/> after <paramref name="delay"/> seconds of real (unscaled)
        /// time, so also while the game's time is slowed or frozen, as a coroutine of
        /// <paramref name="behaviour"/> (so not while it is inactive or destroyed).
        /// </summary>
        public static void CallWithDelay(this MonoBehaviour behaviour, Action action, float delay)
        {
            behaviour.StartCoroutine(DelayRoutine(action, delay));
        }

        private static IEnumerator DelayRoutine(Action action, float delay)
        {
            float end = Time.unscaledTime + delay;
            while (Time.unscaledTime < end)
            {
                yield return null;
            }
            action();
        }

        /// <summary>The direct children, in order.</summary>
        public static List<Transform> GetChildTrsList(this Transform transform)
        {
            List<Transform> list = new List<Transform>(transform.childCount);
            for (int i = 0; i < transform.childCount; i++)
            {
                list.Add(transform.GetChild(i));
            }
            return list;
        }

        /// <summary>The component of the child at <paramref name="name"/> (a path), or null.</summary>
        public static T Find<T>(this Transform transform, string name) where T : Component
        {
            Transform child = transform.Find(name);
            return child == null ? null : child.GetComponent<T>();
        }

        public static T AddMissingComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }

        public static RectTransform rectTransform(this Component component)
        {
            return component.transform as RectTransform;
        }

        /// <summary>Seconds as "mm:ss".</summary>
        public static string FormatTime(this int seconds)
        {
            return DateFormatHelper.FormatTime(seconds);
        }

        /// <summary>The member of enum <typeparamref name="T"/> with this name.</summary>
        public static T GetStringEnum<T>(this string name)
        {
            return (T)Enum.Parse(typeof(T), name);
        }
    }
}

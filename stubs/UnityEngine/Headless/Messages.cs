// Stand-in for Unity's message dispatch (headless): script methods found by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Headless
{
    /// <summary>
    /// Finds a message method (Update, OnTriggerEnter2D, ...) by name as Unity does: from the most
    /// derived type upward, any visibility, the first with the right number of parameters; it is
    /// invoked virtually. An exception is logged and the caller goes on, as in Unity.
    /// </summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo Find(Type type, string message, int argCount)
        {
            var key = (type, message, argCount);
            if (s_Cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Cache[key] = found;
            return found;
        }
    }
}

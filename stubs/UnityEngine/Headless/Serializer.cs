// Stand-in for Unity's serialization (headless): serialized fields, type lookup and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Headless
{
    /// <summary>
    /// What Unity serializes: public or [SerializeField] instance fields (not static, readonly or
    /// [NonSerialized]) of a serializable type: primitives, enums, strings, engine objects,
    /// [Serializable] plain classes and structs, and one-dimensional arrays or lists of those.
    /// </summary>
    internal static class Serializer
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        #region Fields

        /// <summary>The serialized fields of a type, base class fields first.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            if (type.BaseType != null && type.BaseType != typeof(object))
            {
                list.AddRange(Fields(type.BaseType));
            }
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                {
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        private static bool IsSerializable(Type t)
        {
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            return t == typeof(string) || t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t) || IsPlain(t);
        }

        /// <summary>A [Serializable] class or struct that is not an engine object (copied by value).</summary>
        internal static bool IsPlain(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && t != typeof(string)
                && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        /// <summary>The element type of an array or List, else null.</summary>
        internal static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        /// <summary>A new instance without arguments, or an uninitialised one if it has no such constructor.</summary>
        internal static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        /// <summary>An array or List of the type holding the items.</summary>
        internal static object MakeCollection(Type t, IList items)
        {
            Type element = ElementType(t);
            IList result = t.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Create(t);
            for (int i = 0; i < items.Count; i++)
            {
                if (t.IsArray)
                {
                    result[i] = items[i];
                }
                else
                {
                    result.Add(items[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// A serialized value as Unity's copy gives it: engine objects through the map (others kept),
        /// collections and plain classes copied, and null strings, collections and plain classes
        /// made empty, as after Unity's deserialization.
        /// </summary>
        internal static object Copy(object value, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (t == typeof(string))
            {
                return value ?? "";
            }
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine"))
            {
                return value;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return value != null && map != null && map.TryGetValue((Object)value, out Object mapped) ? mapped : value;
            }
            // A plain class or collection reached at depth 8 or more, counting each field or item
            // step from a component's own fields at 0, comes out null (or a fresh struct) with
            // nothing copied. Unity's limit is 10 levels, so this stub cuts deep nesting off
            // sooner.
            if (depth > 7)
            {
                return t.IsValueType ? Create(t) : null;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                List<object> items = new List<object>();
                if (value != null)
                {
                    foreach (object item in (IList)value)
                    {
                        items.Add(Copy(item, element, map, depth + 1));
                    }
                }
                return MakeCollection(t, items);
            }
            object copy = Create(t);
            object source = value ?? copy;
            foreach (FieldInfo f in Fields(t))
            {
                f.SetValue(copy, Copy(f.GetValue(source), f.FieldType, map, depth + 1));
            }
            return copy;
        }

        #endregion

        #region Types

        /// <summary>The type of that full or short name deriving from baseType, in any loaded assembly, or null.</summary>
        internal static Type FindType(string name, Type baseType)
        {
            string key = baseType.FullName + ":" + name;
            if (s_Types.TryGetValue(key, out Type found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                string asmName = assembly.GetName().Name;
                if (assembly.IsDynamic || asmName.StartsWith("System") || asmName.StartsWith("Microsoft") || asmName == "netstandard" || asmName == "mscorlib")
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.FullName == name || t.Name == name) && baseType.IsAssignableFrom(t) && !t.IsGenericTypeDefinition)
                    {
                        if (found != null && found != t && t.FullName != name)
                        {
                            Debug.LogWarning("Type name " + name + " is ambiguous: " + found.FullName + " and " + t.FullName + "; using the first");
                            continue;
                        }
                        found = t;
                    }
                }
            }
            if (found != null)
            {
                s_Types[key] = found;
            }
            return found;
        }

        #endregion
    }

    /// <summary>
    /// Instantiate's clone, as Unity makes it: the whole hierarchy, serialized fields copied,
    /// references into the cloned hierarchy pointed at the clones, everything else fresh from the
    /// field initialisers. The clone then wakes in the scene.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Anything that is neither a GameObject nor a component throws here, unlike Unity,
                // whose Instantiate also clones other objects such as a ScriptableObject.
                throw new ArgumentException("Instantiate: only GameObjects and components can be cloned headless", nameof(original));
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c)
                {
                    foreach (FieldInfo f in Serializer.Fields(c.GetType()))
                    {
                        f.SetValue(pair.Value, Serializer.Copy(f.GetValue(c), f.FieldType, map, 0));
                    }
                }
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (Transform node in t.CollectInChildren<Transform>(true))
            {
                node.m_GameObject.m_IsAsset = parent != null && parent.m_GameObject.m_IsAsset;
                if (!node.m_GameObject.m_IsAsset)
                {
                    Scene.Register(node.m_GameObject);
                    foreach (Component c in node.m_GameObject.m_Components)
                    {
                        Scene.Register(c);
                    }
                }
            }
            Scene.Sync(root);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.tag = source.tag;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform) && !c.m_Destroyed)
                {
                    Component cc = (Component)Serializer.Create(c.GetType());
                    cc.m_GameObject = copy;
                    copy.m_Components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.m_Children)
            {
                Transform ct = CopyTree(child.m_GameObject, map).transform;
                ct.m_Parent = copy.transform;
                copy.transform.m_Children.Add(ct);
            }
            return copy;
        }
    }
}

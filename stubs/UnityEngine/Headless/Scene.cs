// Stand-in for Unity's scene and player loop (headless): object lists, lifecycle, coroutines, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Headless
{
    /// <summary>
    /// The one scene: every GameObject and component that is not a prefab asset, the lifecycle
    /// calls in Unity's order, the coroutines and the end-of-frame destruction.
    /// </summary>
    internal static class Scene
    {
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static readonly Dictionary<Type, object> s_ByType = new Dictionary<Type, object>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();

        #region Registry

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void Register(Component c)
        {
            s_Components.Add(c);
            s_ByType.Clear();
        }

        /// <summary>The live objects in creation order.</summary>
        internal static List<GameObject> Objects()
        {
            return s_Objects.FindAll(go => !go.m_Destroyed);
        }

        /// <summary>
        /// The live components of type T in creation order. The list is shared until the next
        /// change of the scene's components: read it, never change it.
        /// </summary>
        internal static List<T> Components<T>() where T : Component
        {
            if (s_ByType.TryGetValue(typeof(T), out object cached))
            {
                return (List<T>)cached;
            }
            List<T> list = new List<T>();
            foreach (Component c in s_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    list.Add(t);
                }
            }
            s_ByType[typeof(T)] = list;
            return list;
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Brings an object and its descendants in line with their activity: Awake the first time
        /// an object is active in the hierarchy, then OnEnable / OnDisable as they turn on or off.
        /// Deactivation stops the coroutines of the object's scripts.
        /// </summary>
        internal static void Sync(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                SyncComponent(c);
            }
            if (!go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, null);
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Sync(child.m_GameObject);
            }
        }

        internal static void SyncComponent(Component c)
        {
            if (!c.m_Destroyed && !c.m_Awoken && c.m_GameObject.activeInHierarchy)
            {
                c.m_Awoken = true;
                Guard(c.EngineAwake);
            }
            SyncEnabled(c);
        }

        internal static void SyncEnabled(Component c)
        {
            GameObject go = c.m_GameObject;
            if (go == null || go.m_IsAsset)
            {
                return;
            }
            bool live = c.m_Awoken && !c.m_Destroyed && c.enabledSelf && go.activeInHierarchy;
            if (live == c.m_Live)
            {
                return;
            }
            c.m_Live = live;
            if (live)
            {
                Guard(c.EngineEnable);
            }
            else
            {
                Guard(c.EngineDisable);
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>One frame after the clock and input have moved: Unity's order of calls.</summary>
        internal static void RunFrame()
        {
            List<MonoBehaviour> behaviours = Components<MonoBehaviour>();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Live && !mb.m_Started)
                {
                    mb.m_Started = true;
                    Messages.Send(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Live && mb.m_Started)
                {
                    Messages.Send(mb, "Update");
                }
            }
            RunCoroutines(false);
            if (Time.deltaTime > 0)
            {
                Physics2D.Step();
            }
            foreach (MonoBehaviour mb in Components<MonoBehaviour>())
            {
                if (mb.m_Live && mb.m_Started)
                {
                    Messages.Send(mb, "LateUpdate");
                }
            }
            RunCoroutines(true);
            RunDestroyQueue();
        }

        /// <summary>Sends a message to every script on an active object (application events).</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Components<MonoBehaviour>())
            {
                if (mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
                {
                    Messages.Send(mb, message, args);
                }
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Routine = routine;
            co.m_Owner = owner;
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner && (routine == null || co.m_Routine == routine))
                {
                    co.m_Done = true;
                }
            }
        }

        private static void Advance(Coroutine co)
        {
            co.m_LastFrame = Time.frameCount;
            bool more;
            try
            {
                more = co.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.m_Done)
            {
                co.m_Done = true;
                return;
            }
            co.m_Wait = co.m_Routine.Current;
            if (co.m_Wait is WaitForSeconds seconds)
            {
                co.m_ResumeAt = Time.time + seconds.m_Seconds;
            }
        }

        /// <summary>
        /// Resumes the coroutines that are due: after Update those waiting for a frame (null or
        /// any other value) or for time, never in the frame they last ran; at the end of the
        /// frame those waiting for it.
        /// </summary>
        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || (co.m_Wait is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (!endOfFrame)
                {
                    if (co.m_LastFrame == Time.frameCount)
                    {
                        continue;
                    }
                    if (co.m_Wait is WaitForSeconds && Time.time < co.m_ResumeAt - 1e-4f)
                    {
                        continue;
                    }
                }
                Advance(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (obj)
            {
                s_DestroyQueue.Add(obj);
            }
        }

        private static void RunDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0)
            {
                return;
            }
            Object[] due = s_DestroyQueue.ToArray();
            s_DestroyQueue.Clear();
            foreach (Object obj in due)
            {
                DestroyNow(obj);
            }
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
            s_ByType.Clear();
        }

        /// <summary>Destroys a scene GameObject and its children: OnDisable, then OnDestroy, then gone.</summary>
        private static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (!go || go.m_IsAsset)
            {
                return;
            }
            Transform t = go.transform;
            List<Component> all = new List<Component>();
            Transform[] nodes = t.CollectInChildren<Transform>(true);
            foreach (Transform node in nodes)
            {
                node.m_GameObject.m_Dying = true;
                all.AddRange(node.m_GameObject.m_Components);
            }
            EndComponents(all);
            foreach (Transform node in nodes)
            {
                node.m_GameObject.m_Destroyed = true;
            }
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
        }

        /// <summary>OnDisable for every live component, then OnDestroy for every awake one.</summary>
        private static void EndComponents(List<Component> components)
        {
            foreach (Component c in components)
            {
                if (c.m_Live)
                {
                    c.m_Live = false;
                    Guard(c.EngineDisable);
                }
            }
            foreach (Component c in components)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                }
                if (c.m_Awoken)
                {
                    Guard(c.EngineDestroy);
                }
                c.m_Destroyed = true;
            }
        }

        #endregion
    }
}

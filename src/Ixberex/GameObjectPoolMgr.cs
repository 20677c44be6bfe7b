using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Pools of clones of a prefab, by pool name. Kept clones are inactive, under the pool's root
    /// object (a child of this manager).
    /// </summary>
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        private class Pool
        {
            public GameObject prefab;
            public Transform root;
            public int maxCount;
            public readonly Stack<GameObject> cache = new Stack<GameObject>();
            public readonly HashSet<GameObject> cached = new HashSet<GameObject>();
        }

        private readonly Dictionary<string, Pool> m_Pools = new Dictionary<string, Pool>();
        private readonly Dictionary<GameObject, Pool> m_Owners = new Dictionary<GameObject, Pool>();

        /// <summary>
        /// Makes the pool with <paramref name="initCount"/> kept clones; at most
        /// <paramref name="maxCount"/> are kept later (-1: no cap). A name already added is left as
        /// it is.
        /// </summary>
        public void AddPool(string poolName, GameObject prefab, int maxCount, int initCount)
        {
            if (m_Pools.ContainsKey(poolName))
            {
                return;
            }
            if (prefab == null)
            {
                Log.e("GameObjectPoolMgr: no prefab for pool " + poolName);
                return;
            }
            Pool pool = new Pool();
            pool.prefab = prefab;
            pool.maxCount = maxCount;
            pool.root = new GameObject("Pool_" + poolName).transform;
            pool.root.SetParent(transform, false);
            m_Pools.Add(poolName, pool);
            for (int i = 0; i < initCount; i++)
            {
                Cache(pool, CreateClone(pool));
            }
        }

        /// <summary>
        /// An active clone from the pool (a kept one, or a new one), or null for an unknown pool.
        /// </summary>
        public GameObject Allocate(string poolName)
        {
            Pool pool;
            if (!m_Pools.TryGetValue(poolName, out pool))
            {
                return null;
            }
            GameObject go;
            if (pool.cache.Count > 0)
            {
                go = pool.cache.Pop();
                pool.cached.Remove(go);
            }
            else
            {
                go = CreateClone(pool);
            }
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Tells its <see cref="PoolObjectComponent"/>s, then keeps the object inactive in its pool,
        /// or destroys it when the pool is full or it is no pool's.
        /// </summary>
        public void Recycle(GameObject go)
        {
            Pool pool;
            if (!m_Owners.TryGetValue(go, out pool))
            {
                Object.Destroy(go);
                return;
            }
            if (pool.cached.Contains(go))
            {
                return;
            }
            PoolObjectComponent[] components = go.GetComponents<PoolObjectComponent>();
            for (int i = 0; i < components.Length; i++)
            {
                components[i].OnReset2Cache();
            }
            if (pool.maxCount != -1 && pool.cache.Count >= pool.maxCount)
            {
                m_Owners.Remove(go);
                Object.Destroy(go);
                return;
            }
            Cache(pool, go);
        }

        private GameObject CreateClone(Pool pool)
        {
            GameObject go = Object.Instantiate(pool.prefab, pool.root);
            m_Owners.Add(go, pool);
            return go;
        }

        private void Cache(Pool pool, GameObject go)
        {
            go.SetActive(false);
            go.transform.SetParent(pool.root, false);
            pool.cache.Push(go);
            pool.cached.Add(go);
        }
    }
}

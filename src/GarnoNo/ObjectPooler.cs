using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Keeps one pool per prefab. Instances are created on demand under this object, numbered after
    /// their prefab (ProductItem1, ProductItem2, ...), and reused once they have been deactivated.
    /// </summary>
    public class ObjectPooler : MonoSingleton<ObjectPooler>
    {
        [Serializable]
        public class Pool
        {
            public string Key;
            public PoolableObject Prefab;
        }

        [SerializeField] private List<Pool> pools = new List<Pool>();

        private readonly Dictionary<Pool, List<PoolableObject>> instances = new Dictionary<Pool, List<PoolableObject>>();

        /// <summary>
        /// An empty key takes the first pool whose prefab is a T. A key without a pool gives null.
        /// </summary>
        public T GetPooledObject<T>(string key = "") where T : PoolableObject
        {
            var pool = string.IsNullOrEmpty(key)
                ? pools.FirstOrDefault(p => p.Prefab is T)
                : pools.FirstOrDefault(p => p.Key == key);
            if (pool == null)
            {
                return null;
            }

            if (!instances.TryGetValue(pool, out var list))
            {
                instances[pool] = list = new List<PoolableObject>();
            }

            // Destroyed instances (their parent was destroyed) drop out of the pool.
            list.RemoveAll(o => o == null);
            var item = list.FirstOrDefault(o => !o.gameObject.activeSelf);
            if (item == null)
            {
                item = Instantiate(pool.Prefab, transform);
                list.Add(item);
                item.name = pool.Prefab.name + list.Count;
            }

            item.gameObject.SetActive(true);
            item.Init();
            return item as T;
        }
    }
}

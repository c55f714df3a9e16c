// Stand-in for the PathologicalGames PoolManager package: the name-to-pool table behind PoolManager.Pools.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Pools by name. An unknown name throws KeyNotFoundException.
    /// </summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string name]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(name, out pool))
                    throw new KeyNotFoundException("No pool named '" + name + "'.");
                return pool;
            }
        }

        /// <summary>Host call: makes a pool on a new GameObject of that name and registers it.</summary>
        public SpawnPool Create(string name)
        {
            GameObject go = new GameObject(name);
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = name;
            pools[name] = pool;
            return pool;
        }

        /// <summary>Takes the pool out of the table; the pool object itself stays.</summary>
        public bool Remove(string name)
        {
            return pools.Remove(name);
        }

        /// <summary>Drops the entry only if it still points at this pool.</summary>
        internal void Forget(SpawnPool pool)
        {
            SpawnPool current;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out current) && current == pool)
                pools.Remove(pool.poolName);
        }
    }
}

// Stand-in for the PathologicalGames PoolManager package: one pool of reusable instances of registered prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>
    /// Spawns instances of its prefabs by prefab name, reusing despawned ones. Despawned
    /// instances are inactive children of the pool object.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName;

        readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();
        readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();

        /// <summary>Host call: registers a prefab under its name.</summary>
        public void Add(Transform prefab)
        {
            prefabs[prefab.name] = prefab;
            if (!despawned.ContainsKey(prefab.name))
                despawned[prefab.name] = new List<Transform>();
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, transform);
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            Transform prefab = Prefab(prefabName);
            Transform inst = Reuse(prefabName);
            if (inst != null)
                inst.SetParent(parent, false);
            else
                inst = Object.Instantiate(prefab, parent);
            return Activate(inst, prefab);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform prefab = Prefab(prefabName);
            Transform inst = Reuse(prefabName);
            if (inst != null)
            {
                inst.SetParent(transform, false);
                inst.position = pos;
                inst.rotation = rot;
            }
            else
            {
                inst = Object.Instantiate(prefab, pos, rot, transform);
            }
            return Activate(inst, prefab);
        }

        /// <summary>Deactivates the instance and puts it back under the pool for reuse.</summary>
        public void Despawn(Transform instance)
        {
            string prefabName;
            if (spawned.TryGetValue(instance, out prefabName))
            {
                spawned.Remove(instance);
                despawned[prefabName].Add(instance);
            }
            // This stub sends the instance no OnDespawned message, unlike PoolManager, which
            // broadcasts one on despawn.
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
        }

        public bool IsSpawned(Transform instance)
        {
            return spawned.ContainsKey(instance);
        }

        Transform Prefab(string prefabName)
        {
            Transform prefab;
            if (!prefabs.TryGetValue(prefabName, out prefab))
                throw new KeyNotFoundException("Pool '" + poolName + "' has no prefab named '" + prefabName + "'.");
            return prefab;
        }

        /// <summary>The last despawned instance of the prefab that still exists, or null.</summary>
        Transform Reuse(string prefabName)
        {
            List<Transform> free = despawned[prefabName];
            while (free.Count > 0)
            {
                Transform inst = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                if (inst != null)
                    return inst;
            }
            return null;
        }

        Transform Activate(Transform inst, Transform prefab)
        {
            inst.name = prefab.name;
            spawned[inst] = prefab.name;
            // This stub only activates the instance and broadcasts no OnSpawned message to it,
            // unlike PoolManager, which does.
            inst.gameObject.SetActive(true);
            return inst;
        }

        void OnDestroy()
        {
            PoolManager.Pools.Forget(this);
        }
    }
}

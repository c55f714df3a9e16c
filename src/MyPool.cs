/*
 * Thin static wrappers over PoolManager.Pools. Each looks up a pool by name and spawns an item by
 * name, optionally with a parent, or with a position and rotation. Others despawn an item or
 * remove a whole pool. The position-only overload uses the identity rotation.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class MyPool {
    public static Transform SpawnObj(string poolName, string itemName) {
        return PoolManager.Pools[poolName].Spawn(itemName);
    }

    public static Transform SpawnObj(string poolName, string itemName, Transform parent) {
        return PoolManager.Pools[poolName].Spawn(itemName, parent);
    }

    public static Transform SpawnObj(string poolName, string itemName, Vector3 pos) {
        return PoolManager.Pools[poolName].Spawn(itemName, pos, Quaternion.identity);
    }

    public static Transform SpawnObj(string poolName, string itemName, Vector3 pos, Quaternion rot) {
        return PoolManager.Pools[poolName].Spawn(itemName, pos, rot);
    }

    public static void DespawnObj(string poolName, Transform item) {
        // An item the named pool does not report as spawned is only deactivated, so passing an
        // item that is already despawned, or one from outside the pool, never reaches Despawn.
        if (PoolManager.Pools[poolName].IsSpawned(item))
            PoolManager.Pools[poolName].Despawn(item);
        else {
            item.gameObject.SetActive(false);
        }
            
    }

    public static void RemovePool(string name) {
        PoolManager.Pools.Remove(name);
    }
}

// Stand-in for the PoolManager plug-in (namespace PathologicalGames): PoolManager.Pools holds the
// spawn pools by name; a SpawnPool is a MonoBehaviour that registers itself there on Awake under its
// poolName (its object's name when none is set). Despawn sends the instance OnDespawned, deactivates
// it and puts it under the given parent. Spawning is not used by the scripts; the host sends
// OnSpawned itself.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
                poolName = gameObject.name;
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            SpawnPool registered;
            if (PoolManager.Pools.TryGetValue(poolName, out registered) && ReferenceEquals(registered, this))
                PoolManager.Pools.Remove(poolName);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            instance.gameObject.BroadcastMessage("OnDespawned");
            instance.gameObject.SetActive(false);
            instance.SetParent(parent);
        }
    }
}

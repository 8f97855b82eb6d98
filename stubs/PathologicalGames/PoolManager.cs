// Stand-in for the PoolManager plug-in (namespace PathologicalGames): PoolManager.Pools holds the
// spawn pools by name; a SpawnPool is a MonoBehaviour that registers itself there on Awake under its
// poolName (its object's name when none is set). Despawn sends the instance OnDespawned, deactivates
// it and puts it under the given parent. Spawn reuses a despawned instance of the prefab, else
// instantiates it under the pool, places it and sends it OnSpawned.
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

        private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        private readonly List<Transform> despawned = new List<Transform>();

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

        public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            Transform instance = despawned.Find(t => t != null && prefabOf[t] == prefab);
            if (instance != null)
            {
                despawned.Remove(instance);
                instance.SetParent(transform);
            }
            else
            {
                instance = ((GameObject)Instantiate(prefab.gameObject, transform)).transform;
                prefabOf[instance] = prefab;
            }
            instance.position = position;
            instance.rotation = rotation;
            instance.gameObject.SetActive(true);
            instance.gameObject.BroadcastMessage("OnSpawned");
            return instance;
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (prefabOf.ContainsKey(instance)) despawned.Add(instance);
            instance.gameObject.BroadcastMessage("OnDespawned");
            instance.gameObject.SetActive(false);
            instance.SetParent(parent);
        }
    }
}

// Stands in for PoolManager (PathologicalGames): PoolManager.Pools[name].Despawn(Transform) keeps the instance, deactivated, in the named pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The pools by name; a pool is made the first time its name is asked for.</summary>
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(key, out pool))
                {
                    pool = new SpawnPool(key);
                    pools[key] = pool;
                }
                return pool;
            }
        }
    }

    public class SpawnPool
    {
        public string poolName;
        private readonly List<Transform> despawned = new List<Transform>();

        public SpawnPool(string name)
        {
            poolName = name;
        }

        /// <summary>Deactivates the instance and keeps it in this pool.</summary>
        public void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            if (!despawned.Contains(instance)) despawned.Add(instance);
        }
    }
}

// Stands in for PoolManager (PathologicalGames): PoolManager.Pools[name].Despawn(Transform) deactivates the instance; nothing spawns it again.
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
                    pool = new SpawnPool();
                    pools[key] = pool;
                }
                return pool;
            }
        }
    }

    public class SpawnPool
    {
        /// <summary>Deactivates the instance.</summary>
        public void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
        }
    }
}

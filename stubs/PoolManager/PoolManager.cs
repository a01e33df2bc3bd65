// Stand-in for PathologicalGames' PoolManager: PoolManager.Pools[name] gives the pool of that name.
// Nothing in the game creates pools, so a pool is made the first time its name is asked for; a
// pool destroyed with its scene is made again on the next request.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!m_pools.TryGetValue(poolName, out pool) || pool == null)
                {
                    GameObject go = new GameObject(poolName + "Pool");
                    pool = go.AddComponent<SpawnPool>();
                    pool.poolName = poolName;
                    m_pools[poolName] = pool;
                }
                return pool;
            }
        }
    }
}

// Stands in for PathologicalGames.SpawnPoolsDict: pools by name; asking for an unknown name creates the pool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!m_Pools.TryGetValue(poolName, out pool))
                {
                    pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
                    pool.poolName = poolName;
                    m_Pools.Add(poolName, pool);
                }
                return pool;
            }
        }
    }
}

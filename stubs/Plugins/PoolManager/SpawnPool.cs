// Stands in for PathologicalGames.SpawnPool: reuses despawned copies of a prefab, or instantiates new ones under the pool.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();
        readonly Dictionary<Transform, List<Transform>> m_Despawned = new Dictionary<Transform, List<Transform>>();
        readonly HashSet<Transform> m_Spawned = new HashSet<Transform>();

        /// <summary>A copy of the prefab at the world origin, active, under the pool.</summary>
        public Transform Spawn(Transform prefab)
        {
            Transform inst;
            List<Transform> free;
            if (m_Despawned.TryGetValue(prefab, out free) && free.Count > 0)
            {
                inst = free[0];
                free.RemoveAt(0);
                inst.position = Vector3.zero;
                inst.rotation = Quaternion.identity;
                inst.gameObject.SetActive(true);
            }
            else
            {
                inst = (Transform)Object.Instantiate(prefab);
                // Numbered per prefab, as PoolManager names its instances: "Name(Clone)001".
                inst.name += (m_PrefabOf.Count(p => p.Value == prefab) + 1).ToString("000");
                inst.position = Vector3.zero;
                inst.rotation = Quaternion.identity;
                m_PrefabOf[inst] = prefab;
            }
            if (inst.parent != transform) inst.parent = transform;
            m_Spawned.Add(inst);
            return inst;
        }

        /// <summary>Deactivates the instance and keeps it for the next Spawn of its prefab.</summary>
        public void Despawn(Transform instance)
        {
            if (!m_Spawned.Remove(instance))
            {
                Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " is not a spawned instance");
                return;
            }
            instance.gameObject.SetActive(false);
            Transform prefab = m_PrefabOf[instance];
            if (!m_Despawned.ContainsKey(prefab)) m_Despawned[prefab] = new List<Transform>();
            m_Despawned[prefab].Add(instance);
        }
    }
}

// Stand-in for PathologicalGames' SpawnPool: a scene object grouping the instances of its pool.
// Spawn reuses the instance of the prefab given back the longest ago, or instantiates a new one
// (named after the prefab with a running number), puts it under the pool at the given position and
// rotation, activates it and sends OnSpawned to it and its children. Despawn sends OnDespawned to
// the instance and its children, puts it back under the pool and deactivates it. Instances
// destroyed by anyone else are forgotten.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        // The prefab of every instance the pool made, the instances out in the game, and those
        // given back, the longest waiting first.
        private readonly Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
        private readonly List<Transform> m_out = new List<Transform>();
        private readonly List<Transform> m_waiting = new List<Transform>();

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            m_waiting.RemoveAll(t => t == null);
            Transform inst = m_waiting.Find(t => m_prefabOf[t] == prefab);
            if (inst != null)
            {
                m_waiting.Remove(inst);
            }
            else
            {
                GameObject go = (GameObject)Object.Instantiate(prefab.gameObject, pos, rot);
                int number = m_prefabOf.Values.Count(p => p == prefab) + 1;
                go.name = prefab.name + number.ToString("000");
                inst = go.transform;
                m_prefabOf[inst] = prefab;
            }

            inst.parent = transform;
            inst.position = pos;
            inst.rotation = rot;
            m_out.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned");
            return inst;
        }

        public bool IsSpawned(Transform instance)
        {
            m_out.RemoveAll(t => t == null);
            return instance != null && m_out.Contains(instance);
        }

        public void Despawn(Transform instance)
        {
            if (!m_out.Remove(instance))
            {
                Debug.LogWarning(poolName + ": " + instance.name + " was not spawned by this pool");
                return;
            }

            instance.gameObject.BroadcastMessage("OnDespawned");
            instance.parent = transform;
            instance.gameObject.SetActive(false);
            m_waiting.Add(instance);
        }
    }
}

// Stand-in for PathologicalGames' SpawnPool: a scene object grouping the instances of its pool.
// Spawn reuses a despawned instance of the prefab, or instantiates a new one (named after the
// prefab with a running number), puts it under the pool at the given position and rotation,
// activates it and sends OnSpawned to it and its children. Despawn sends OnDespawned to the
// instance and its children, puts it back under the pool and deactivates it. Instances destroyed
// by anyone else are forgotten.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        private readonly List<Transform> mSpawned = new List<Transform>();
        // Despawned instances by prefab, and the prefab of each instance.
        private readonly Dictionary<Transform, List<Transform>> mDespawned =
            new Dictionary<Transform, List<Transform>>();
        private readonly Dictionary<Transform, Transform> mPrefabOf =
            new Dictionary<Transform, Transform>();
        private readonly Dictionary<Transform, int> mCount = new Dictionary<Transform, int>();

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Transform inst = TakeDespawned(prefab);
            if (inst == null)
            {
                GameObject go = (GameObject)Object.Instantiate(prefab.gameObject, pos, rot);
                int count;
                mCount.TryGetValue(prefab, out count);
                mCount[prefab] = ++count;
                go.name = prefab.name + count.ToString("000");
                inst = go.transform;
                mPrefabOf[inst] = prefab;
            }

            inst.parent = transform;
            inst.position = pos;
            inst.rotation = rot;
            mSpawned.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned");
            return inst;
        }

        public bool IsSpawned(Transform instance)
        {
            mSpawned.RemoveAll(t => t == null);
            return instance != null && mSpawned.Contains(instance);
        }

        public void Despawn(Transform instance)
        {
            if (!mSpawned.Remove(instance))
            {
                Debug.LogWarning(poolName + ": " + instance.name + " was not spawned by this pool");
                return;
            }

            instance.gameObject.BroadcastMessage("OnDespawned");
            instance.parent = transform;
            instance.gameObject.SetActive(false);

            Transform prefab;
            if (mPrefabOf.TryGetValue(instance, out prefab))
            {
                List<Transform> list;
                if (!mDespawned.TryGetValue(prefab, out list))
                {
                    list = new List<Transform>();
                    mDespawned[prefab] = list;
                }
                list.Add(instance);
            }
        }

        private Transform TakeDespawned(Transform prefab)
        {
            List<Transform> list;
            if (!mDespawned.TryGetValue(prefab, out list))
            {
                return null;
            }
            list.RemoveAll(t => t == null);
            if (list.Count == 0)
            {
                return null;
            }
            Transform inst = list[0];
            list.RemoveAt(0);
            return inst;
        }
    }
}

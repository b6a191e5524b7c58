// Stand-in for the EZ Pooling plug-in's EZ_PoolManager: reuses despawned instances per prefab.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    /// <summary>Spawns and despawns pooled instances of prefabs, sending OnSpawned and OnDespawned.</summary>
    public class EZ_PoolManager : MonoBehaviour
    {
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Transform, List<Transform>> free = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);

        /// <summary>Takes a despawned instance of prefab (or makes one), places and activates it and sends OnSpawned.</summary>
        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            Transform instance = null;
            if (free.TryGetValue(prefab, out List<Transform> pool))
            {
                // Instances destroyed by a scene load are dropped.
                pool.RemoveAll(t => t == null);
                if (pool.Count > 0)
                {
                    instance = pool[pool.Count - 1];
                    pool.RemoveAt(pool.Count - 1);
                }
            }
            if (instance == null)
            {
                instance = Instantiate<GameObject>(prefab.gameObject, position, rotation).transform;
                foreach (Transform dead in new List<Transform>(prefabOf.Keys))
                {
                    if (dead == null)
                    {
                        prefabOf.Remove(dead);
                    }
                }
                prefabOf[instance] = prefab;
            }
            instance.position = position;
            instance.rotation = rotation;
            instance.gameObject.SetActive(true);
            instance.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return instance;
        }

        /// <summary>Sends OnDespawned, deactivates the instance and keeps it for its prefab's next Spawn.</summary>
        public static void Despawn(Transform instance)
        {
            if (prefabOf.TryGetValue(instance, out Transform prefab) && free.TryGetValue(prefab, out List<Transform> pool)
                && pool.Exists(t => ReferenceEquals(t, instance)))
            {
                return;
            }
            instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            if (prefab != null)
            {
                if (!free.TryGetValue(prefab, out pool))
                {
                    pool = new List<Transform>();
                    free[prefab] = pool;
                }
                pool.Add(instance);
            }
        }
    }
}

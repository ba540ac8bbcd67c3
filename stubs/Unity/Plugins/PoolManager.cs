// Stand-in for the PathologicalGames pool manager: only the members the game calls.
// PoolManager.Pools is filled by the SpawnPool components in the scene; Spawn reuses a despawned
// copy of the prefab or instantiates one, and Despawn deactivates it.
using System.Collections.Generic;
using System.Linq;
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
        private readonly Dictionary<Transform, List<Transform>> instances = new Dictionary<Transform, List<Transform>>();

        private void Awake() { PoolManager.Pools[poolName] = this; }

        private void OnDestroy()
        {
            SpawnPool pool;
            if (PoolManager.Pools.TryGetValue(poolName, out pool) && pool == this) PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(Transform prefab)
        {
            List<Transform> list;
            if (!instances.TryGetValue(prefab, out list)) instances[prefab] = list = new List<Transform>();
            var instance = list.FirstOrDefault(t => t != null && !t.gameObject.activeSelf);
            if (instance == null)
            {
                instance = Instantiate(prefab);
                instance.parent = transform;
                list.Add(instance);
            }
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance) { instance.gameObject.SetActive(false); }
    }
}

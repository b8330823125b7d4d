// Stand-in for PoolManager (PathologicalGames): SpawnPool components register themselves by
// poolName in PoolManager.Pools when they wake; Spawn(name) hands back an inactive earlier instance
// of that prefab when one is still alive, or instantiates a new one under the pool, and returns it
// active. Engine.Resetting clears Pools.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The pools by name.</summary>
    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        internal SpawnPoolsDict()
        {
            Engine.Resetting += () => pools.Clear();
        }

        public SpawnPool this[string key]
        {
            get
            {
                if (!pools.TryGetValue(key, out SpawnPool pool))
                    throw new KeyNotFoundException("A Pool with the name '" + key + "' not found.");
                return pool;
            }
            set { pools[key] = value; }
        }

        internal void Unregister(string key, SpawnPool pool)
        {
            if (pools.TryGetValue(key, out SpawnPool p) && p == pool) pools.Remove(key);
        }
    }

    public sealed class SpawnPool : MonoBehaviour
    {
        public string poolName = "pool";
        /// <summary>The prefab templates this pool spawns, found by their name.</summary>
        public List<Transform> prefabs = new List<Transform>();

        readonly Dictionary<string, List<Transform>> spawned = new Dictionary<string, List<Transform>>();

        void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            PoolManager.Pools.Unregister(poolName, this);
        }

        public Transform Spawn(string prefabName)
        {
            if (!spawned.TryGetValue(prefabName, out List<Transform> instances))
                spawned[prefabName] = instances = new List<Transform>();
            instances.RemoveAll(t => t == null);

            Transform instance = instances.Find(t => !t.gameObject.activeSelf);
            if (instance == null)
            {
                Transform prefab = prefabs.Find(p => p != null && p.name == prefabName);
                if (prefab == null)
                    throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'.");
                instance = Instantiate(prefab, transform);
                instances.Add(instance);
            }
            instance.gameObject.SetActive(true);
            return instance;
        }
    }
}

// Stand-in for PathologicalGames' PoolManager: named spawn pools that reuse deactivated instances.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class SpawnPoolsDict
{
    readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

    /// <summary>The scene's pool of that name, made on first use (again after a scene change).</summary>
    public SpawnPool this[string name]
    {
        get
        {
            if (!pools.TryGetValue(name, out var pool) || !pool) pools[name] = pool = new GameObject(name).AddComponent<SpawnPool>();
            return pool;
        }
    }
}

/// <summary>Its instances are children of its object; despawned ones wait, inactive, for the next Spawn of their prefab.</summary>
public class SpawnPool : MonoBehaviour
{
    readonly List<Transform> spawned = new List<Transform>();
    readonly List<(Transform prefab, Transform instance)> despawned = new List<(Transform, Transform)>();
    readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();

    public Transform Spawn(Transform prefab) => Spawn(prefab, prefab.position, prefab.rotation);

    public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
    {
        despawned.RemoveAll(d => !d.instance);
        int i = despawned.FindIndex(d => d.prefab == prefab);
        Transform instance;
        if (i >= 0)
        {
            instance = despawned[i].instance;
            despawned.RemoveAt(i);
        }
        else
        {
            instance = (Transform)Instantiate(prefab, pos, rot);
            instance.parent = transform;
            prefabOf[instance] = prefab;
        }
        instance.position = pos;
        instance.rotation = rot;
        spawned.Add(instance);
        instance.gameObject.SetActive(true);
        return instance;
    }

    public bool IsSpawned(Transform instance) => spawned.Contains(instance);

    public void Despawn(Transform instance)
    {
        if (spawned.Remove(instance) && prefabOf.TryGetValue(instance, out var prefab)) despawned.Add((prefab, instance));
        instance.gameObject.SetActive(false);
    }
}

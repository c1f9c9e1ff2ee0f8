// Replacement of the object-pooling plugin: named pools (PoolManager.Pools) of reusable instances of their prefabs (SpawnPool).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	public static readonly PoolDictionary Pools = new PoolDictionary();
}

// The pools by name; a destroyed pool counts as gone.
public class PoolDictionary : Dictionary<string, SpawnPool>
{
	public new bool ContainsKey(string poolName)
	{
		SpawnPool pool;
		return TryGetValue(poolName, out pool) && pool;
	}
}

public class SpawnPool : MonoBehaviour, IEnumerable
{
	// The pool's name ("Nodes", "Objects"); when empty, its game object's name without "(Clone)".
	public string poolName;
	public Transform[] prefabs = new Transform[0];

	readonly Dictionary<Transform, List<Transform>> instances = new Dictionary<Transform, List<Transform>>();
	readonly HashSet<Transform> spawned = new HashSet<Transform>();

	void Awake()
	{
		if (string.IsNullOrEmpty(poolName))
			poolName = name.Replace("(Clone)", string.Empty);
		PoolManager.Pools[poolName] = this;
	}

	public Transform Spawn(Transform prefab)
	{
		return Spawn(prefab, prefab.position, prefab.rotation);
	}

	// Reuses a despawned instance of the prefab, else instantiates one; it ends up placed, active and told OnSpawned.
	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
	{
		List<Transform> list;
		if (!instances.TryGetValue(prefab, out list))
			instances[prefab] = list = new List<Transform>();
		list.RemoveAll(t => t == null);
		Transform inst = list.Find(t => !spawned.Contains(t));
		if (inst == null)
		{
			inst = (Transform)Instantiate(prefab, pos, rot);
			inst.parent = transform;
			list.Add(inst);
		}
		inst.position = pos;
		inst.rotation = rot;
		inst.gameObject.SetActive(true);
		spawned.Add(inst);
		inst.gameObject.BroadcastMessage("OnSpawned");
		return inst;
	}

	public void Despawn(Transform instance)
	{
		if (!spawned.Remove(instance) || instance == null)
			return;
		instance.gameObject.BroadcastMessage("OnDespawned");
		instance.gameObject.SetActive(false);
		instance.parent = transform;
	}

	public void DespawnAll()
	{
		foreach (Transform t in new List<Transform>(spawned))
			Despawn(t);
	}

	public bool IsSpawned(Transform instance)
	{
		return spawned.Contains(instance);
	}

	public IEnumerator GetEnumerator()
	{
		return prefabs.GetEnumerator();
	}
}

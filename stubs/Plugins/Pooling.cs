// Replacement of the object-pooling plugin: the registry of named pools and the pools themselves.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

public class SpawnPool : MonoBehaviour, IEnumerable
{
	public Transform Spawn(Transform prefab) { return null; }
	public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) { return null; }
	public void Despawn(Transform instance) { }
	public void DespawnAll() { }
	public bool IsSpawned(Transform instance) { return false; }
	public IEnumerator GetEnumerator() { yield break; }
}

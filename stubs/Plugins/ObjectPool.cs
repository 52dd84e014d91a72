// Stand-in for the object pool plugin: one pool per prefab keeping the copies it spawned, reusing an inactive one
// (which is sent OnSpawned(pool)) before instantiating a new copy.
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
	static readonly Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();

	readonly GameObject prefab;
	readonly List<GameObject> copies = new List<GameObject>();

	ObjectPool(GameObject prefab)
	{
		this.prefab = prefab;
	}

	internal static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		ObjectPool pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new ObjectPool(prefab);
			pools[prefab] = pool;
		}
		pool.copies.RemoveAll(c => !c);
		GameObject copy = pool.copies.Find(c => !c.activeSelf);
		if (copy == null)
		{
			copy = (GameObject)Object.Instantiate(prefab, position, rotation);
			pool.copies.Add(copy);
			return copy;
		}
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		copy.SetActive(true);
		copy.SendMessage("OnSpawned", pool, SendMessageOptions.DontRequireReceiver);
		return copy;
	}
}

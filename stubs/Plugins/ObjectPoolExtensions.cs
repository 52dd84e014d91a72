// Stand-in for the object pool plugin's extension methods (prefab.Spawn(position, rotation)).
using UnityEngine;

public static class ObjectPoolExtensions
{
	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return ObjectPool.Spawn(prefab, position, rotation);
	}
}

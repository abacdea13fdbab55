using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one SimplePool a prefab. A pool with its own instantiate method is loaded by its owner
/// (Spawner loads it once the loot is known); any other pool loads itself on Start.
/// </summary>
public class SimplePoolManager : MonoBehaviour
{
	public static SimplePoolManager Instance { get; private set; }

	public Dictionary<GameObject, SimplePool> pools = new Dictionary<GameObject, SimplePool>();

	void Awake()
	{
		Instance = this;
	}

	public SimplePool GetPool(GameObject prefab, int size)
	{
		return GetPool(prefab, size, true, null);
	}

	/// <summary>
	/// An existing pool for the prefab is returned as it is, whatever the other arguments.
	/// </summary>
	public SimplePool GetPool(GameObject prefab, int size, bool canGrow, SimplePoolCallback instantiate)
	{
		SimplePool pool;
		if (pools.TryGetValue(prefab, out pool) && pool != null)
		{
			return pool;
		}

		GameObject poolObject = new GameObject("Pool " + prefab.name);
		poolObject.transform.parent = transform;
		pool = poolObject.AddComponent<SimplePool>();
		pool.pooledObject = prefab;
		pool.poolSize = size;
		pool.resizable = canGrow;
		pool.instantiateMethod = instantiate;
		pool.loadOnStart = instantiate == null;
		pools[prefab] = pool;
		return pool;
	}
}

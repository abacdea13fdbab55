/*
 * Pools inactive copies of a prefab. Load creates poolSize hidden instances once, and
 * GetPooledObject hands out the first inactive one. Instances come from instantiateMethod when it
 * is set, and from a plain Instantiate of pooledObject otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimplePool : MonoBehaviour
{
    public static event Callback PoolAdded;
    public static event Callback PoolLoaded;

    public GameObject pooledObject;
    public int poolSize;
    public bool loadOnStart;
    public SimplePoolCallback instantiateMethod;

    public bool resizable = true;

    bool loaded;
    List<GameObject> pooledObjects = new List<GameObject>();

    #region Public methods
    /// <summary>
    /// Returns an object that is inactive in the hierarchy but leaves it inactive for the caller to
    /// activate. When every object is in use, a resizable pool adds one; otherwise it returns null.
    /// </summary>
    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
                return pooledObjects[i];
        }

        if (resizable)
            return Add();
        return null;
    }

    public void Load()
    {
        if (!loaded)
        {
            for (int i = 0; i < poolSize; i++)
                Add();

            loaded = true;

            if (PoolLoaded != null)
                PoolLoaded();
        }
    }
    #endregion

    void Awake()
    {
        if (PoolAdded != null)
            PoolAdded();
    }

    void Start()
    {
        if (loadOnStart)
            Load();
    }

    /// <summary>
    /// Removes this pool's entry, keyed by its prefab, from the manager.
    /// </summary>
    void OnDestroy()
    {
        SimplePoolManager.Instance.pools.Remove(pooledObject);
    }

    GameObject Add()
    {
        var newItem = instantiateMethod == null ? DefaultInstantiate() : instantiateMethod();

        newItem.SetActive(false);
        pooledObjects.Add(newItem);

        return newItem;
    }

    GameObject DefaultInstantiate()
    {
        return (GameObject)Instantiate(pooledObject);
    }
}

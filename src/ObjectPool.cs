using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// PooledObject holds information about the object which will be pooled.
    /// </summary>
    private class PooledObject
    {
        public GameObject objectToPool;
        public string objectName;
        public int poolAmount;
        public bool willGrow;
        public Transform parent;

        public List<GameObject> inactiveObjects = new List<GameObject>();
        public List<GameObject> activeObjects = new List<GameObject>();
    }

    /// <summary>
    /// Static, so pools outlive scenes and are shared by every caller; pools are keyed by
    /// objectName.
    /// </summary>
    private static List<PooledObject> pooledObjects = new List<PooledObject>();

    /// <summary>
    /// Sets the pool data of a passed GameObject and either creates a new or appends an object pool.
    /// </summary>
    /// <param name="objectToPool">The GameObject which will be pooled</param>
    /// <param name="objectName">The object names</param>
    /// <param name="willGrow">Should the object pool grow when there are no inactive objects at the time</param>
    /// <param name="parent">The object should move to upon being inactive</param>
    /// <param name="poolAmount">Amount of objects pre-rendered and stored when created</param>
    public static void CreateObjectPool(GameObject objectToPool, string objectName, bool willGrow, Transform parent, int poolAmount = 10)
    {
        if (pooledObjects.Where(objtmp => objtmp.objectName == objectName).Count() == 0)
        {
            PooledObject pooledObject = new PooledObject();
            pooledObject.objectName = objectName;
            pooledObject.objectToPool = objectToPool;
            pooledObject.willGrow = willGrow;
            pooledObject.parent = parent;
            pooledObject.poolAmount = poolAmount;

            // Pre-instantiated objects start inactive under parent.
            for (int i = 0; i < poolAmount; i++)
            {
                InstantiateGameObject(pooledObject, false);
            }

            pooledObjects.Add(pooledObject);
        }
        else
        {
            // Re-creating an existing pool forgets its old objects without destroying them, and
            // adds the same entry to the list a second time.
            PooledObject pooledObject = pooledObjects.Where(objtmp => objtmp.objectName == objectName).ElementAt(0);
            pooledObject.activeObjects.Clear();
            pooledObject.inactiveObjects.Clear();
            pooledObject.poolAmount = poolAmount;
            pooledObject.parent = parent;
            for (int i = 0; i < poolAmount; i++)
            {
                InstantiateGameObject(pooledObject, false);
            }
            pooledObjects.Add(pooledObject);
        }
    }

    /// <summary>
    /// Gets a GameObject from the object pool which matches the object name.
    /// </summary>
    /// <param name="objectName">The object names</param>
    /// <returns>The GameObject which matches the object name</returns>
    public static GameObject GetPooledObject(string objectName)
    {
        // When names repeat, only the first match is ever used.
        IEnumerable<PooledObject> ob = pooledObjects.Where(obj => obj.objectName == objectName);

        if (ob.Count() == 0)
        {
            // An unknown name throws, whereas an exhausted pool that cannot grow returns null.
            throw new System.Exception("Object: " + objectName + " not found");
        }


        if (ob.ElementAt(0).inactiveObjects.Count == 0)
        {
            if (!ob.ElementAt(0).willGrow)
            {
                Debug.LogError("No inactive Object with name: " + objectName + " was found. Please raise poolAmount.");
				return null;
            }
            // A grown object goes straight into activeObjects and is never counted in poolAmount.
            return InstantiateGameObject(ob.ElementAt(0), true);
        }

        // Objects are handed out from the front of the inactive list; the object is not reparented
        // when taken out.
        GameObject pooledObj = ob.ElementAt(0).inactiveObjects[0];
        pooledObj.SetActive(true);
        ob.ElementAt(0).activeObjects.Add(pooledObj);
        ob.ElementAt(0).inactiveObjects.Remove(pooledObj);
        return pooledObj;
    }

    /// <summary>
    /// Gets a GameObject from the object pool which matches the object name and enables it for an amount of time.
    /// </summary>
    /// <param name="objectName">The object names</param>
    /// <param name="lifeTime">The amount of time the GameObject will stay active (in seconds)</param>
    /// <returns>The GameObject which matches the object name</returns>
    public static GameObject GetPooledObject(string objectName, float lifeTime)
    {
        GameObject pooledObj = GetPooledObject(objectName);
        // The null returned from an exhausted pool is not handled here and would throw. Each call
        // adds a new timer component, which removes itself when it fires.
        pooledObj.AddComponent<ObjectPoolObject>().SetPoolData(objectName, lifeTime);
        return pooledObj;
    }

    /// <summary>
    /// Instantiates a new GameObject.
    /// </summary>
    /// <param name="pooledObject">PooledObject containing information about the object</param>
    /// <param name="activeOnStart">Should the object remain active or disabled</param>
    /// <returns>The GameObject which matches the object name</returns>
    private static GameObject InstantiateGameObject(PooledObject pooledObject, bool activeOnStart)
    {
        GameObject pooledObj = (GameObject)Instantiate(pooledObject.objectToPool);
        pooledObj.transform.SetParent(pooledObject.parent);
        if (activeOnStart)
        {
            pooledObject.activeObjects.Add(pooledObj);
        }
        else
        {
            pooledObject.inactiveObjects.Add(pooledObj);
        }
        pooledObj.SetActive(activeOnStart);
        return pooledObj;
    }

    /// <summary>
    /// Deactivates a GameObject and moves it to the parent as well as the inactiveObjects list.
    /// </summary>
    /// <param name="go">The GameObject to destroy</param>
    /// <param name="objectName">The GameObjects name</param>
    public static void DestroyPooledObject(GameObject go, string objectName)
    {
        IEnumerable<PooledObject> pllist = pooledObjects.Where(obj => obj.objectName == objectName);
        // Objects that are not active in this pool are ignored, so returning an object twice is
        // harmless. An unknown name throws from ElementAt.
        if (pllist.ElementAt(0).activeObjects.Contains(go))
        {
            pllist.ElementAt(0).inactiveObjects.Add(go);
            pllist.ElementAt(0).activeObjects.Remove(go);
            go.transform.SetParent(pllist.ElementAt(0).parent);
            go.SetActive(false);
        }
    }

    public static void RemoveObjectPool(string poolName)
    {
        foreach (var item in pooledObjects)
        {
            if (item.objectName == poolName)
            {
                // Breaking right after Remove is needed because changing the list during foreach
                // would throw; only the first matching entry is removed, and its objects are not
                // destroyed.
                pooledObjects.Remove(item);
                break;
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using Resource;
using UnityEngine;

/// <summary>
/// 对象管理. Instantiates prefabs through ResourceManager and pools released objects by their path:
/// a released object waits, inactive, under a recycle root for the next InstantiateObject of the
/// same path, put back as its prefab authors it by its OfflineData (added when the prefab has
/// none). Also hands out the class pools.
/// </summary>
public class ObjectManager : Singleton<ObjectManager>
{
    /// <summary>
    /// Recycle root of scene objects.
    /// </summary>
    public Transform RecyclePoolObj { get; set; }

    /// <summary>
    /// Recycle root of UI objects (those with a RectTransform).
    /// </summary>
    public Transform UIRecyclePool { get; set; }

    /// <summary>
    /// Parent of the objects instantiated with setSceneObj.
    /// </summary>
    public Transform SceneObject { get; set; }

    // Path of each object made here, pooled or in use.
    protected Dictionary<GameObject, string> m_ObjectPath = new Dictionary<GameObject, string>();

    // Released objects by path.
    protected Dictionary<string, List<GameObject>> m_ObjectPool = new Dictionary<string, List<GameObject>>();

    // Paths whose pooled objects ClearCache destroys (instantiated with bClear).
    protected HashSet<string> m_ClearPath = new HashSet<string>();

    protected Dictionary<Type, object> m_ClassPoolDic = new Dictionary<Type, object>();

    public void Init()
    {
        m_ObjectPath.Clear();
        m_ObjectPool.Clear();
        m_ClearPath.Clear();
    }

    public ClassObjectPool<T> GetOrCreateClassPool<T>(int maxCount) where T : class, new()
    {
        object pool;
        if (!m_ClassPoolDic.TryGetValue(typeof(T), out pool))
        {
            pool = new ClassObjectPool<T>(maxCount);
            m_ClassPoolDic.Add(typeof(T), pool);
        }
        return (ClassObjectPool<T>)pool;
    }

    /// <summary>
    /// Takes a pooled object of path, or instantiates the prefab. setSceneObj puts it under
    /// SceneObject, else it sits at the scene root; bClear lets ClearCache destroy it once pooled.
    /// Returns null when the prefab is missing.
    /// </summary>
    public GameObject InstantiateObject(string path, bool setSceneObj = false, ResourceType resType = ResourceType.RES_Dynamic, bool bClear = false)
    {
        GameObject obj = null;
        List<GameObject> pool;
        if (m_ObjectPool.TryGetValue(path, out pool))
        {
            // Pooled objects destroyed meanwhile (e.g. with their parent) are skipped.
            while (pool.Count > 0 && obj == null)
            {
                obj = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }
        }
        if (obj == null)
        {
            GameObject prefab = Singleton<ResourceManager>.Instance.LoadResource<GameObject>(path);
            if (prefab == null)
            {
                return null;
            }
            obj = UnityEngine.Object.Instantiate(prefab);
            m_ObjectPath[obj] = path;
            if (obj.GetComponent<OfflineData>() == null)
            {
                obj.AddComponent<OfflineData>();
            }
        }
        if (bClear)
        {
            m_ClearPath.Add(path);
        }
        obj.transform.SetParent(setSceneObj ? SceneObject : null, false);
        // A pooled object comes back as its prefab authors it, whatever its last user left.
        FinOfflineData(obj).ResetProperties();
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Instantiates path on the next frame, then calls dealFinish with it and the parameters.
    /// Returns the request's id.
    /// </summary>
    public long InstantiateObjectAsync(string path, OnAsyncObjFinish dealFinish, LoadResPriority priority, ResourceType resType, bool setSceneObject = false, object param1 = null, object param2 = null, object param3 = null)
    {
        long guid = Singleton<ResourceManager>.Instance.CreatGuid();
        Singleton<ResourceManager>.Instance.m_StartMono.StartCoroutine(AsyncInstantiate(path, dealFinish, resType, setSceneObject, param1, param2, param3));
        return guid;
    }

    IEnumerator AsyncInstantiate(string path, OnAsyncObjFinish dealFinish, ResourceType resType, bool setSceneObject, object param1, object param2, object param3)
    {
        yield return null;
        GameObject obj = InstantiateObject(path, setSceneObject, resType);
        if (dealFinish != null)
        {
            dealFinish(path, obj, param1, param2, param3);
        }
    }

    /// <summary>
    /// Pools obj, inactive and without the EventTriggerListener its last user registered, for the
    /// next InstantiateObject of its path: under its recycle root when recycleParent. maxCacheCount
    /// 0 or destroyCache destroys it instead, and so does a pool of that path already holding
    /// maxCacheCount objects (-1: no limit). An object not made here is destroyed.
    /// </summary>
    public void ReleaseObject(GameObject obj, int maxCacheCount = -1, bool destroyCache = false, bool recycleParent = true, bool worldPositionStays = true)
    {
        if (obj == null)
        {
            return;
        }
        string path;
        if (!m_ObjectPath.TryGetValue(obj, out path))
        {
            UnityEngine.Object.Destroy(obj);
            return;
        }
        List<GameObject> pool;
        if (!m_ObjectPool.TryGetValue(path, out pool))
        {
            pool = new List<GameObject>();
            m_ObjectPool.Add(path, pool);
        }
        if (maxCacheCount == 0 || destroyCache || (maxCacheCount > 0 && pool.Count >= maxCacheCount))
        {
            m_ObjectPath.Remove(obj);
            UnityEngine.Object.Destroy(obj);
            return;
        }
        if (pool.Contains(obj))
        {
            return;
        }
        obj.SetActive(false);
        // The next user registers its own events (no prefab authors a listener).
        EventTriggerListener listener = obj.GetComponent<EventTriggerListener>();
        if (listener != null)
        {
            UnityEngine.Object.Destroy(listener);
        }
        if (recycleParent)
        {
            obj.transform.SetParent(obj.transform is RectTransform ? UIRecyclePool : RecyclePoolObj, worldPositionStays);
        }
        pool.Add(obj);
    }

    /// <summary>
    /// The object's OfflineData, its snapshot taken on first use.
    /// </summary>
    public OfflineData FinOfflineData(GameObject obj)
    {
        OfflineData data = obj.GetComponent<OfflineData>();
        if (data != null && (data.m_AllPoint == null || data.m_AllPoint.Length == 0))
        {
            data.BindData();
        }
        return data;
    }

    /// <summary>
    /// On a scene change: destroys the pooled objects of the bClear paths and forgets objects
    /// destroyed with their scene.
    /// </summary>
    public void ClearCache()
    {
        foreach (string path in m_ClearPath)
        {
            List<GameObject> pool;
            if (m_ObjectPool.TryGetValue(path, out pool))
            {
                foreach (GameObject obj in pool)
                {
                    m_ObjectPath.Remove(obj);
                    UnityEngine.Object.Destroy(obj);
                }
                pool.Clear();
            }
        }
        List<GameObject> gone = new List<GameObject>();
        foreach (GameObject obj in m_ObjectPath.Keys)
        {
            if (obj == null)
            {
                gone.Add(obj);
            }
        }
        foreach (GameObject obj in gone)
        {
            m_ObjectPath.Remove(obj);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源管理. Loads assets by their path under Assets/ as the Unity editor does, and keeps each
/// loaded asset until ClearCache.
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
    /// <summary>
    /// Load mode: at or below 100 the game also reads the asset-bundle config at start.
    /// </summary>
    public static int DebugMode = 0;

    /// <summary>
    /// The object that runs the asynchronous loads (GameStart).
    /// </summary>
    public MonoBehaviour m_StartMono;

    protected Dictionary<string, Object> m_AssetDic = new Dictionary<string, Object>();

    protected long m_Guid;

    public void Init(MonoBehaviour mono)
    {
        m_StartMono = mono;
    }

    /// <summary>
    /// Returns the asset at path, or null when there is none.
    /// </summary>
    public T LoadResource<T>(string path) where T : Object
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        Object asset;
        if (m_AssetDic.TryGetValue(path, out asset) && asset is T)
        {
            return (T)asset;
        }
        T loaded = UnityEditor.AssetDatabase.LoadAssetAtPath<T>(path);
        if (loaded == null)
        {
            Debug.LogError("资源不存在：" + path);
            return null;
        }
        m_AssetDic[path] = loaded;
        return loaded;
    }

    /// <summary>
    /// A new id on each call, never 0.
    /// </summary>
    public long CreatGuid()
    {
        return ++m_Guid;
    }

    /// <summary>
    /// Forgets every loaded asset; the next load reads it again.
    /// </summary>
    public void ClearCache()
    {
        m_AssetDic.Clear();
    }
}

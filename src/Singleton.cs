using System;
using System.Collections.Generic;

/// <summary>
/// 泛型单件模板类
/// </summary>
public class Singleton<T> where T : new()
{
    /// <summary>
    /// Instances are keyed by type name, created lazily on first access and kept for the whole
    /// process. Creation is not locked.
    /// </summary>
    private static Dictionary<string, Object> m_mapInstance = new Dictionary<string, Object>();
    
    /// <summary>
    /// if singleton instance not exist create new singleton otherwise return exist instance
    /// </summary>
    public static T Instance
    {
        get
        {
            Type type = typeof(T);
            string typeName = type.ToString();
            // make sure the singleton unique, re-create singleton if exist skip
            if (m_mapInstance.ContainsKey(typeName) == false)
            {
                // The first access builds the instance with the parameterless constructor; later
                // accesses return that same instance.
                T value = new T();
                m_mapInstance.Add(typeName, value);
            }
            return (T)m_mapInstance[typeName];
        }
    }
}

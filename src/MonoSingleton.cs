using UnityEngine;

/// <summary>
/// MonoBehaviour 单件. Instance is the component whose Awake ran last; when there is none, one
/// created on a new object kept across scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                m_Instance = obj.AddComponent<T>();
            }
            return m_Instance;
        }
    }

    protected virtual void Awake()
    {
        m_Instance = this as T;
    }
}

using System.Collections.Generic;

/// <summary>
/// 类对象池. Keeps recycled instances of a plain class, at most maxCount of them (0 or less: no
/// limit), and hands them out again before creating new ones.
/// </summary>
public class ClassObjectPool<T> where T : class, new()
{
    protected Stack<T> m_Pool = new Stack<T>();
    protected int m_MaxCount;

    public ClassObjectPool(int maxCount)
    {
        m_MaxCount = maxCount;
    }

    /// <summary>
    /// Returns a pooled instance; with an empty pool a new one, or null when createIfPoolEmpty is
    /// false.
    /// </summary>
    public T Spawn(bool createIfPoolEmpty = true)
    {
        if (m_Pool.Count > 0)
        {
            return m_Pool.Pop();
        }
        return createIfPoolEmpty ? new T() : null;
    }

    /// <summary>
    /// Keeps obj for the next Spawn; a full pool drops it and returns false.
    /// </summary>
    public bool Recycle(T obj)
    {
        if (obj == null || (m_MaxCount > 0 && m_Pool.Count >= m_MaxCount))
        {
            return false;
        }
        m_Pool.Push(obj);
        return true;
    }
}

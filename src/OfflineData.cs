using UnityEngine;

/// <summary>
/// Snapshot of a prefab's transforms, taken by BindData on the fresh object, so that a pooled
/// object can be put back as authored by ResetProperties.
/// </summary>
public class OfflineData : MonoBehaviour
{
    /// <summary>
    /// Every transform of the object, itself first; the arrays below run parallel to it.
    /// </summary>
    public Transform[] m_AllPoint;
    public Vector3[] m_AllPointPos;
    public Quaternion[] m_AllPointRot;
    public Vector3[] m_AllPointScale;
    public bool[] m_AllPointActive;

    /// <summary>
    /// Restores rotation, scale and active flag of every transform, and its local position when
    /// recoverPos.
    /// </summary>
    public virtual void ResetProperties(bool recoverPos = true)
    {
        for (int i = 0; i < m_AllPoint.Length; i++)
        {
            if (recoverPos)
            {
                m_AllPoint[i].localPosition = m_AllPointPos[i];
            }
            m_AllPoint[i].localRotation = m_AllPointRot[i];
            m_AllPoint[i].localScale = m_AllPointScale[i];
            m_AllPoint[i].gameObject.SetActive(m_AllPointActive[i]);
        }
    }

    public virtual void BindData()
    {
        m_AllPoint = gameObject.GetComponentsInChildren<Transform>(true);
        int len = m_AllPoint.Length;
        m_AllPointPos = new Vector3[len];
        m_AllPointRot = new Quaternion[len];
        m_AllPointScale = new Vector3[len];
        m_AllPointActive = new bool[len];
        for (int i = 0; i < len; i++)
        {
            m_AllPointPos[i] = m_AllPoint[i].localPosition;
            m_AllPointRot[i] = m_AllPoint[i].localRotation;
            m_AllPointScale[i] = m_AllPoint[i].localScale;
            m_AllPointActive[i] = m_AllPoint[i].gameObject.activeSelf;
        }
    }

    public virtual void Panuse(bool pause)
    {
    }
}

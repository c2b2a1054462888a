/*
 * Holds the settings for one effect instance: object, parent, position, scale, mirroring and
 * lifetime. ReSet returns every field to its declared default so the node can be reused.
 */
using UnityEngine;

public class EffectNode
{
    public float m_fExistTime;
    public Transform m_ParentTrs = null;
    public bool m_bCommon;
    public GameObject m_Obj = null;
    public Vector3 m_Pos = Vector3.zero;
    public float m_Scale = 1.0f;
    public bool m_Mirror = false;

    public void ReSet()
    {
        m_fExistTime = 0;
        m_Obj = null;
        m_ParentTrs = null;
        m_bCommon = false;
        m_Pos = Vector3.zero;
        m_Scale = 1.0f;
        m_Mirror = false;
    }
}

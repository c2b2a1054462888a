/*
 * Captures and restores the visual state of a pooled effect object. BindData walks all children
 * once, inactive ones included. It records each RectTransform's layout and each particle system's
 * start rotation in arrays that share the component arrays' indices. ResetProperties later writes
 * those values back, restarts the particles and clears trails, so BindData must have run first.
 * ChangeEffectSize and CloseTweener share the tweener list, Mirror flips particles and Spine
 * skeletons, and the enable and disable callbacks reset Spine animation state.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class EffectOfflineData : OfflineData
{
    /// <summary>
    /// 特效UI
    /// </summary>
    public RectTransform[] m_RectTrs;

    /// <summary>
    /// Each layout array lines up by index with m_RectTrs: entry i holds the value that rect i had
    /// when BindData ran.
    /// </summary>
    public Vector2[] m_AnchorMax;
    public Vector2[] m_AnchorMin;
    public Vector2[] m_Pivot;
    public Vector2[] m_SizeDelta;
    public Vector3[] m_AnchoredPosition3D;

    /// <summary>
    /// Start rotations saved per particle system, in the same order as m_Particle; ResetProperties
    /// restores them, which undoes the sign flip made by Mirror.
    /// </summary>
    public float[] m_ParticleRot;

    /// <summary>
    /// 特效相关
    /// </summary>
    public TrailRenderer[] m_TrailRe;

    public SkeletonAnimation[] m_SkeleAnim;
    public ParticleSystem[] m_Particle;

    /// <summary>
    /// Holds the scale tweens started by ChangeEffectSize, so a later call or CloseTweener can stop
    /// them.
    /// </summary>
    private List<Tweener> m_TweenerList = new List<Tweener>();

    /// <summary>
    /// 杀死并且情况动画属性
    /// </summary>
    public void CloseTweener()
    {
        for (int i = 0; i < m_TweenerList.Count; i ++)
        {
            if (m_TweenerList[i] != null)
            {
                // Completing before Kill makes the object jump to the tween's end value instead of
                // freezing partway.
                m_TweenerList[i].Complete();
                m_TweenerList[i].Kill();
            }
        }
        m_TweenerList.Clear();
    }

    /// <summary>
    /// 更改特效大小
    /// </summary>
    public void ChangeEffectSize(Vector3 size, float time)
    {
        CloseTweener();

        for (int i = 0; i < m_Particle.Length; i++)
        {
            // A zero duration sets the scale at once; a time of 0.5 instead starts a half-second
            // DOScale that is tracked so it can be cancelled.
            if (time == 0)
            {
                m_Particle[i].transform.localScale = size;
            }
            else
            {
                m_TweenerList.Add(m_Particle[i].transform.DOScale(size, time));
            }
        }
    }

    protected virtual void OnDisable()
    {
        if (m_SkeleAnim != null)
        {
            foreach (var spineObj in m_SkeleAnim)
            {
                spineObj.ClearState();
            }
        }
    }

    protected virtual void OnEnable()
    {
        if (this != null && m_SkeleAnim != null)
        {
            foreach (var spineObj in m_SkeleAnim)
            {
                try
                {
                    if (spineObj != null && spineObj.state != null)
                    {
                        // Restarts track 0 with the clip named animation, playing once without
                        // looping; a skeleton lacking that clip lands in the catch and is logged.
                        spineObj.state.SetAnimation(0, "animation", false);
                    }
                }
                catch
                {
                    Debug.LogError(spineObj.name + "动画名称错误，不是animation");
                }
            }
        }
    }

    /// <summary>
    /// 激活反转
    /// </summary>
    public void Mirror()
    {
        for (int i = 0; i < m_Particle.Length; i++)
        {
            var euler = m_Particle[i].transform.localEulerAngles;
            // Each call adds 180 degrees of yaw, so two calls turn the object a full 360 degrees
            // and back to its start.
            euler += new Vector3(0, 180, 0);
            m_Particle[i].transform.localEulerAngles = euler;
            // Negating the start rotation keeps the particle spin matching the flipped side.
            m_Particle[i].startRotation = -m_Particle[i].startRotation;
        }

        if (m_SkeleAnim != null)
        {
            foreach (var spineObj in m_SkeleAnim)
            {
                var euler = spineObj.transform.localEulerAngles;
                euler += new Vector3(0, 180, 0);
                spineObj.transform.localEulerAngles = euler;
            }
        }
    }

    /// <summary>
    /// 重新设置属性
    /// </summary>
    public override void ResetProperties(bool recoverPos = true)
    {
        base.ResetProperties(recoverPos);

        // A mismatch, such as a null array or one shorter than its component list, is caught and
        // logged with the name of the first m_AllPoint entry rather than thrown.
        try
        {
            var len = m_RectTrs.Length;
            for (int i = 0; i < len; i++)
            {
                var rect = m_RectTrs[i];
                if (rect != null)
                {
                    rect.anchorMax = m_AnchorMax[i];
                    rect.anchorMin = m_AnchorMin[i];
                    rect.pivot = m_Pivot[i];
                    rect.sizeDelta = m_SizeDelta[i];
                    rect.anchoredPosition3D = m_AnchoredPosition3D[i];
                }
            }

            len = m_Particle.Length;
            for (int i = 0; i < len; i++)
            {
                // Clear(true) also empties child systems, so Play restarts emission from nothing.
                m_Particle[i].Clear(true);
                m_Particle[i].Play();
                m_Particle[i].startRotation = m_ParticleRot[i];
            }

            len = m_TrailRe.Length;
            for (int i = 0; i < len; i++)
            {
                m_TrailRe[i].Clear();
            }
        }
        catch
        {
            Debug.LogError(m_AllPoint[0].name + " This Prefab offlineData Error!");
        }
    }

    public override void BindData()
    {
        base.BindData();

        m_RectTrs = gameObject.GetComponentsInChildren<RectTransform>(true);

        var len = m_RectTrs.Length;
        m_Pivot = new Vector2[len];
        m_AnchorMax = new Vector2[len];
        m_AnchorMin = new Vector2[len];
        m_SizeDelta = new Vector2[len];
        m_AnchoredPosition3D = new Vector3[len];

        for (int i = 0; i < len; i++)
        {
            var rect = m_RectTrs[i];

            m_AnchorMax[i] = rect.anchorMax;
            m_AnchorMin[i] = rect.anchorMin;
            m_Pivot[i] = rect.pivot;
            m_SizeDelta[i] = rect.sizeDelta;
            m_AnchoredPosition3D[i] = rect.anchoredPosition3D;
        }

        m_Particle = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        m_ParticleRot = new float[m_Particle.Length];
        for (int i = 0; i < m_Particle.Length; i++)
        {
            m_ParticleRot[i] = m_Particle[i].startRotation;
        }

        m_TrailRe = gameObject.GetComponentsInChildren<TrailRenderer>(true);
        m_SkeleAnim = gameObject.GetComponentsInChildren<SkeletonAnimation>(true);
    }

    public override void Panuse(bool pause)
    {
        // True pauses every particle system and false resumes them with Play; Spine skeletons and
        // trails are not touched.
        if (pause == true)
        {
            var len = m_Particle.Length;
            for (int i = 0; i < len; i++)
            {
                m_Particle[i].Pause();
            }
        }
        else
        {
            var len = m_Particle.Length;
            for (int i = 0; i < len; i++)
            {
                m_Particle[i].Play();
            }
        }
    }
}

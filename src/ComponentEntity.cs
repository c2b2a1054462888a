/*
 * Caches components for a pooled scene object. BindData runs the effect-level binding first, then
 * keeps this object's own Spine skeleton, Animator, AudioSource and every SkinnedMeshRenderer
 * beneath it, inactive ones included.
 */
using DG.Tweening;
using UnityEngine;

public class ComponentEntity : EffectOfflineData
{
    
    public int m_Guid;
       

    public Animator m_Anim;

    public SkinnedMeshRenderer[] m_Renders;

    public AudioSource m_Audio;
    public Spine.Unity.SkeletonAnimation m_PlayerAnim;

    public override void BindData()
    {
		base.BindData();

	    m_PlayerAnim = gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();

        m_Anim = gameObject.GetComponent<Animator>();

        m_Renders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        m_Audio = gameObject.GetComponent<AudioSource>();
    }



 	/// <summary>
 	/// These overrides have empty bodies and make no base call, so the Spine clearing and replay in
 	/// EffectOfflineData do not run for this type.
 	/// </summary>
 	protected override void OnDisable()
    {
    }

    protected override void OnEnable()
    {
    }

    #region 碰撞检测
    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnTriggerExit(Collider other)
    {
    }

    private void OnTriggerStay(Collider other)
    {
    }

    private void OnCollisionEnter(Collision other)
    {
    }

    private void OnCollisionExit(Collision other)
    {
    }

    private void OnCollisionStay(Collision other)
    {
    }

    #endregion

    private void OnBecameVisible()
    {
    }

    private void OnBecameInvisible()
    {
    }
}

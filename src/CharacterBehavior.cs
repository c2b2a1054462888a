using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色行为
/// A character on the main field, in battle, or shown in the UI (InitUI). On the field a produced
/// character flies from the launcher to a free slot (FirstProduct until it lands), then strolls
/// about and can be dragged. In battle it runs at the nearest monster, hurts it on reaching it,
/// bounces back and loses one durability per hit; worn out, it leaves through
/// BattleManager.DestoryCharacter.
/// </summary>
public class CharacterBehavior : MonoBehaviour
{
    /// <summary>
    /// World units: a monster this close is hit, and the push it takes.
    /// </summary>
    private const float HITDISTANCE = 0.3f;
    private const float HITFORCE = 0.5f;
    /// <summary>
    /// World units per second: flying from the launcher, running in battle, strolling on the field.
    /// </summary>
    private const float FLYSPEED = 8f;
    private const float BATTLESPEED = 3f;
    private const float WALKSPEED = 0.3f;
    /// <summary>
    /// Seconds a character flies back after a hit.
    /// </summary>
    private const float BOUNCETIME = 0.3f;

    protected Renderer m_Render;
    protected Collider2D m_Collider2D;
    protected UnityEngine.Rendering.SortingGroup m_SortingGroup;
    protected Spine.Unity.SkeletonAnimation m_Anim;

    private bool m_IsUI;
    private bool m_IsBattle;
    private bool m_IsResurgence;
    private int m_CurDurability;
    private DurabilityItem m_DurabilityItem;
    private Vector3 m_TargetPos;
    private Vector3 m_BackDir;
    private float m_IdleTime;
    private float m_BounceTime;
    private string m_AnimName;

    public Character Character { get; private set; }

    /// <summary>
    /// True while a produced character is still flying from the launcher to its slot.
    /// </summary>
    public bool FirstProduct { get; private set; }

    public Renderer Render
    {
        get
        {
            return m_Render;
        }

        set
        {
            m_Render = value;
        }
    }

    public UnityEngine.Rendering.SortingGroup SortingGroup
    {
        get
        {
            return m_SortingGroup;
        }

        set
        {
            m_SortingGroup = value;
        }
    }

    void Awake()
    {
        m_Anim = gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
        m_Collider2D = GetComponent<Collider2D>();
        m_Render = GetComponent<Renderer>();
        m_SortingGroup = GetComponent<UnityEngine.Rendering.SortingGroup>();
    }

    /// <summary>
    /// UI display mode, like MonsterBehavior.InitUI: no collider, drawn on the UI layer, idle. A
    /// black one is a character not yet found.
    /// </summary>
    public void InitUI(Character character, bool black = false)
    {
        Character = character;
        m_IsUI = true;
        m_IsBattle = false;
        FirstProduct = false;
        m_Collider2D.enabled = false;
        m_SortingGroup.sortingLayerName = "UI";
        m_SortingGroup.sortingOrder = 0;
        gameObject.layer = Singleton<LayerManager>.Instance.NameToLayer("UI");
        float scale = transform.localScale.x / Singleton<UiManager>.Instance.UiRoot.localScale.x * character.Data.UIScale;
        transform.localScale = new Vector3(scale, scale, scale);
        if (black)
        {
            m_Render.material.EnableKeyword("BLACK");
        }
        else
        {
            m_Render.material.DisableKeyword("BLACK");
        }
        PlayAnim("idle");
    }

    /// <summary>
    /// Field or battle mode, on the player layer so that GamePlayManager can drag it. The caller
    /// places it first: at the launcher when it is shot.
    /// </summary>
    public void Init(Character character, bool isBattle = false, bool isShoot = false)
    {
        Character = character;
        m_IsUI = false;
        m_IsBattle = isBattle;
        m_IsResurgence = false;
        m_BounceTime = 0;
        m_Collider2D.enabled = true;
        m_SortingGroup.sortingLayerName = "Default";
        m_SortingGroup.sortingOrder = 0;
        gameObject.layer = Singleton<LayerManager>.Instance.NameToLayer("Player");
        m_Render.material.DisableKeyword("BLACK");
        FirstProduct = isShoot;
        m_TargetPos = isShoot ? FindFreePos() : transform.position;
        m_IdleTime = isShoot ? 0 : Random.Range(1f, 3f);
        if (isBattle)
        {
            m_CurDurability = character.Data.Durability;
            var durabilityObj = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/DurabilityItem.prefab", false, ResourceType.ELIMITIHP, true);
            m_DurabilityItem = durabilityObj.GetComponent<DurabilityItem>();
            m_DurabilityItem.transform.SetParent(Singleton<UiManager>.Instance.HPRoot, false);
            m_DurabilityItem.Refresh(m_CurDurability);
        }
        PlayAnim("walk");
    }

    /// <summary>
    /// Shot again after wearing out: it cannot come back a second time.
    /// </summary>
    public void Resurgence()
    {
        m_IsResurgence = true;
    }

    /// <summary>
    /// Stops a strolling character where it is, when the player picks it up.
    /// </summary>
    public void ImmediateStop()
    {
        m_TargetPos = transform.position;
        m_IdleTime = Random.Range(2f, 5f);
        PlayAnim("idle");
    }

    /// <summary>
    /// Resets the character for reuse; its durability bar goes back to the pool.
    /// </summary>
    public void Destory()
    {
        m_IsUI = false;
        m_IsBattle = false;
        m_IsResurgence = false;
        FirstProduct = false;
        m_BounceTime = 0;
        m_AnimName = null;
        if (m_DurabilityItem != null)
        {
            Singleton<ObjectManager>.Instance.ReleaseObject(m_DurabilityItem.gameObject, -1, false, true, false);
            m_DurabilityItem = null;
        }
    }

    void Update()
    {
        if (m_IsUI || Character == null)
        {
            return;
        }
        if (m_IsBattle)
        {
            UpdateBattle();
        }
        else
        {
            UpdateField();
        }
        if (m_Render != null)
        {
            // Depth follows the bottom of the sprite, as for monsters.
            transform.position = new Vector3(transform.position.x, transform.position.y, m_Render.bounds.min.y);
        }
    }

    private void UpdateField()
    {
        if (FirstProduct)
        {
            if (MoveTo(m_TargetPos, FLYSPEED))
            {
                FirstProduct = false;
                m_IdleTime = Random.Range(2f, 5f);
                PlayAnim("idle");
            }
            return;
        }
        if (m_IdleTime > 0)
        {
            m_IdleTime -= Time.deltaTime;
            if (m_IdleTime <= 0)
            {
                m_TargetPos = RandomFieldPos();
                PlayAnim("walk");
            }
            return;
        }
        // The shop's move-speed boost doubles the stroll.
        float speed = Singleton<GamePlayManager>.Instance.ShopCharacterSpeedTime > 0 ? WALKSPEED * 2 : WALKSPEED;
        if (MoveTo(m_TargetPos, speed))
        {
            m_IdleTime = Random.Range(2f, 5f);
            PlayAnim("idle");
        }
    }

    private void UpdateBattle()
    {
        if (m_DurabilityItem != null)
        {
            var rectTrans = m_DurabilityItem.transform as RectTransform;
            rectTrans.anchoredPosition = Singleton<UiManager>.Instance.WorldToUIPoint(transform.position - Vector3.up * 0.07f);
        }
        if (Singleton<BattleManager>.Instance.IsPause || Singleton<UiManager>.Instance.IsShowWindow("WaitUi.prefab"))
        {
            return;
        }
        // The shot-speed upgrade adds its percent; the elf's speed-up and the shop's boost multiply.
        float speed = BATTLESPEED * (1 + Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.ShootSpeed) / 100);
        if (Singleton<BattleManager>.Instance.IsSpeedUp)
        {
            speed *= 1.2f;
        }
        if (Singleton<GamePlayManager>.Instance.ShopCharacterSpeedTime > 0)
        {
            speed *= 1.5f;
        }
        if (m_BounceTime > 0)
        {
            m_BounceTime -= Time.deltaTime;
            transform.position += m_BackDir * speed * Time.deltaTime;
            return;
        }
        MonsterBehavior monster = Singleton<BattleManager>.Instance.FindNearMonster(transform.position);
        if (monster == null)
        {
            return;
        }
        Vector3 offset = monster.transform.position - transform.position;
        offset.z = 0;
        if (offset.magnitude > HITDISTANCE)
        {
            MoveTo(monster.transform.position, speed);
            return;
        }
        Hit(monster, offset.normalized);
    }

    /// <summary>
    /// One hit costs one durability. At none left the character may be shot again once (its
    /// resurrection special), then it leaves the battle.
    /// </summary>
    private void Hit(MonsterBehavior monster, Vector3 dir)
    {
        monster.BeHurt(Character, dir * HITFORCE);
        m_CurDurability--;
        m_DurabilityItem.Refresh(m_CurDurability);
        if (m_CurDurability <= 0)
        {
            if (!m_IsResurgence && Random.Range(0f, 100f) < Character.GetResurgenceProb())
            {
                Singleton<UiManager>.Instance.FindWndByName<BattleUi>("BattleUi.prefab").ResurgenceShoot(Character);
            }
            Singleton<BattleManager>.Instance.DestoryCharacter(this);
            return;
        }
        m_BackDir = -dir;
        m_BounceTime = BOUNCETIME;
    }

    /// <summary>
    /// Steps towards pos in the plane; true once there.
    /// </summary>
    private bool MoveTo(Vector3 pos, float speed)
    {
        Vector3 offset = pos - transform.position;
        offset.z = 0;
        float step = speed * Time.deltaTime;
        if (offset.magnitude <= step)
        {
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
            return true;
        }
        transform.position += offset.normalized * step;
        return false;
    }

    /// <summary>
    /// A layout slot of MainUi that no character stands on, or any slot when all are taken.
    /// </summary>
    private Vector3 FindFreePos()
    {
        var allContentTrs = Singleton<UiManager>.Instance.FindWndByName<MainUi>("MainUi.prefab").m_Panel.m_AllContentTrsList;
        List<Vector3> freePos = new List<Vector3>();
        foreach (var trs in allContentTrs)
        {
            Vector3 pos = Singleton<UiManager>.Instance.UIPointToWorld(trs.position);
            if (!Singleton<GamePlayManager>.Instance.CurAllCharacterBehvior.Exists(it => Vector2.Distance(it.transform.position, pos) <= HITDISTANCE))
            {
                freePos.Add(pos);
            }
        }
        if (freePos.Count == 0)
        {
            return Singleton<UiManager>.Instance.UIPointToWorld(allContentTrs[Random.Range(0, allContentTrs.Count)].position);
        }
        return freePos[Random.Range(0, freePos.Count)];
    }

    /// <summary>
    /// A point near the character inside the area that dragging allows.
    /// </summary>
    private Vector3 RandomFieldPos()
    {
        float screenScale = Singleton<GameGlobalManager>.Instance.ScreenScale;
        float x = Mathf.Clamp(transform.position.x + Random.Range(-0.5f, 0.5f), -1.5f / screenScale, 1.5f / screenScale);
        float y = Mathf.Clamp(transform.position.y + Random.Range(-0.5f, 0.5f), -2.8f * screenScale, 2.2f * screenScale);
        return new Vector3(x, y, 0);
    }

    private void PlayAnim(string animName)
    {
        if (m_Anim == null || m_AnimName == animName)
        {
            return;
        }
        m_AnimName = animName;
        m_Anim.state.SetAnimation(0, animName, true);
    }
}

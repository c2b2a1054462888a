/*
 * Controls one monster. Init sets it up as a battle unit that wanders on a Rigidbody2D, shows a
 * following HP bar and takes damage, while InitUI makes it a static display on the UI layer where
 * Update and BeHurt do nothing. BeHurt computes damage, knocks the body back and calls AddHp,
 * which shows a floating number, updates the bar and asks BattleManager to remove the monster at
 * zero HP. Update alternates random walking with a one-second idle after each hit.
 */
using UnityEngine;

public class MonsterBehavior : MonoBehaviour
{
    /// <summary>
    /// Values start at 1 so Random.Range(1, 3), whose int upper bound is exclusive, picks Left or
    /// Right.
    /// </summary>
    public enum MoveEnum
    {
        Left = 1,
        Right = 2,
    }

    public enum StateEnum
    {
        /// <summary>
        /// None is the initial state, so the first SwitchState call to Idle or Walk is never
        /// skipped as a repeat.
        /// </summary>
        None = 0,
        Idle,
        Walk
    }

    public Transform m_RotatePos;

    private HpItem HpItem;
    private MoveEnum MoveType = MoveEnum.Right;
    private float m_CurTime;
    private float m_StartRandom;
    private decimal m_CurHp;
    private float m_ReboundTime = 1f;
    private bool m_IsRebounding;
    private float m_CurReboundTime;
    private bool m_IsUI;

    protected Renderer m_Render;
    protected Rigidbody2D m_Rigidbody2D;
    protected Collider2D m_Collider2D;
    protected UnityEngine.Rendering.SortingGroup m_SortingGroup;

    protected Spine.Unity.SkeletonAnimation m_Anim;
    protected StateEnum m_CurState = StateEnum.None;

    public MonsterBase Data { get; set; }
    public decimal CurHp
    {
        get { return m_CurHp; }
    }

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
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        m_Collider2D = GetComponent<Collider2D>();
        m_Render = GetComponent<Renderer>();
        m_SortingGroup = GetComponent<UnityEngine.Rendering.SortingGroup>();
    }

    public void InitUI(bool black = false)
    {
        m_IsUI = true;
        m_Collider2D.enabled = false;
        m_SortingGroup.sortingLayerName = "UI";
        m_SortingGroup.sortingOrder = 0;
        gameObject.layer = Singleton<LayerManager>.Instance.NameToLayer("UI");
        // Divides by the UI root's x scale so the monster keeps its size under the scaled root;
        // for example, 1 under a 0.01 root becomes 100. Only x is read, and it is applied to all
        // three axes.
        float scale = transform.localScale.x / Singleton<UiManager>.Instance.UiRoot.localScale.x;
        transform.localScale = new Vector3(scale, scale, scale);
        if (m_Render == null)
        {
            m_Render = GetComponent<Renderer>();
        }
        // Renderer.material gives this renderer its own material instance, so the BLACK keyword
        // affects only this monster.
        if (black)
        {
            m_Render.material.EnableKeyword("BLACK");
        }
        else
        {
            m_Render.material.DisableKeyword("BLACK");
        }
        SwitchState(StateEnum.Idle);
    }

    public void Init(MonsterBase data)
    {
        m_IsUI = false;
        m_Collider2D.enabled = true;
        m_SortingGroup.sortingLayerName = "Default";
        m_SortingGroup.sortingOrder = 0;
        gameObject.layer = Singleton<LayerManager>.Instance.NameToLayer("Monster");
        
        Data = data;
        m_CurHp = data.Hp;
        var hpItemObj = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/HpItem.prefab", false, ResourceType.ELIMITIHP, true);
        HpItem = hpItemObj.GetComponent<HpItem>();
        HpItem.transform.SetParent(Singleton<UiManager>.Instance.HPRoot, false);
        HpItem.Refresh(1);

        // The int overload gives 2 to 9 seconds before the first direction change.
        m_StartRandom = Random.Range(2, 10);
        MoveType = (MoveEnum)Random.Range(1, 3);
        if (MoveType == MoveEnum.Right)
        {
            m_Anim.skeleton.ScaleX = -1;
        }
        else if (MoveType == MoveEnum.Left)
        {
            m_Anim.skeleton.ScaleX = 1;
        }
        SwitchState(StateEnum.Walk);
    }

    public void BeHurt(Character character, Vector2 dir)
    {
        if (m_IsUI)
        {
            return;
        }
        // Damage starts as Atk times one plus AddHurmProb, so Atk 100 with 0.2 gives 120. It is
        // then scaled by the two battle bonuses over 100, by 1.5 while the shop attack buff lasts,
        // and by 1.2 under IsAtkUp.
        decimal val = character.Atk + character.Atk * (decimal)character.AddHurmProb();
        val *= (decimal)(1 + (Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.Culhurm) + Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.BallCom)) / 100);
        if (Singleton<GamePlayManager>.Instance.ShopAddAtkTime > 0)
        {
            val *= (decimal)1.5f;
        }
        if (Singleton<BattleManager>.Instance.IsAtkUp)
        {
            val *= (decimal)1.2f;
        }
        bool isCrit = false;
        // A crit happens when a uniform roll in 0 to 100 is at or below the summed crit chances; a
        // crit multiplies damage by 1.1 plus the crit damage bonuses.
        if (Random.Range(0f, 100f) <= character.GetCritProb() + Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.CulCrit) + Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.BallCrit))
        {
            val *= (decimal)(1.1f + character.GetCritHurm() + (Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.CulCritHurm) + Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.BallCritHurm)) / 100);
            isCrit = true;
        }

        Singleton<EffectManager>.Instance.CreateEffect((int)EffectEnum.GetBall, m_RotatePos.position);
        m_IsRebounding = true;
        m_CurReboundTime = 0;
        // Velocity is cleared so the impulse replaces current motion; under frost the monster
        // stays still instead.
        m_Rigidbody2D.velocity = Vector2.zero;
        if (!Singleton<BattleManager>.Instance.IsFrost)
        {
            m_Rigidbody2D.AddForce(dir, ForceMode2D.Impulse);
        }
        AddHp(-val, isCrit);
    }

    /// <summary>
    /// val is signed, and BeHurt passes a negative amount. HP is not clamped, and the death check
    /// runs after the bar refresh, so on the killing hit the bar is refreshed with a ratio at or
    /// below zero.
    /// </summary>
    public void AddHp(decimal val, bool isCrit = false)
    {
        var hurtObj = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/ReduceHpItem.prefab", false, ResourceType.ELIMITIHP, true);
        var item = hurtObj.GetComponent<ReduceHpItem>();
        item.transform.SetParent(Singleton<UiManager>.Instance.HPRoot, false);
        RectTransform rect = item.transform as RectTransform;
        rect.anchoredPosition = Singleton<UiManager>.Instance.WorldToUIPoint(transform.position);
        item.Show(val, rect, isCrit);

        m_CurHp += val;
        HpItem.Refresh(m_CurHp / Data.Hp);
        if (m_CurHp <= 0)
        {
            Singleton<BattleManager>.Instance.DestoryMonster(this);
        }
    }

    void Update()
    {
        if (m_IsUI)
        {
            return;
        }
        if (HpItem != null)
        {
            var rectTrans = HpItem.transform as RectTransform;
            rectTrans.anchoredPosition = Singleton<UiManager>.Instance.WorldToUIPoint(transform.position - Vector3.up * 0.07f);
        }
        if (Singleton<BattleManager>.Instance.IsPause || Singleton<BattleManager>.Instance.IsFrost || Singleton<UiManager>.Instance.IsShowWindow("WaitUi.prefab"))
        {
            return;
        }
        // After a hit the monster idles and counts frame time, and once m_ReboundTime is reached
        // it walks again; the wander timer in RandomMove does not advance during a rebound.
        if (!m_IsRebounding)
        {
            RandomMove();
            SwitchState(StateEnum.Walk);
        }
        else
        {
            SwitchState(StateEnum.Idle);
            m_CurReboundTime += Time.deltaTime;
            if (m_CurReboundTime >= m_ReboundTime)
            {
                m_IsRebounding = false;
                m_CurReboundTime = 0;
            }
        }
        if (m_Render != null)
        {
            // z is set to the bottom edge of the render bounds, so depth follows how low the
            // monster stands on screen.
            transform.position = new Vector3(transform.position.x, transform.position.y, m_Render.bounds.min.y);
        }
    }

    /// <summary>
    /// Each frame it has an even chance to stop or to move with horizontal speed 0.1 in its facing
    /// direction plus a random vertical component. After m_StartRandom seconds it flips direction
    /// and rolls a new interval.
    /// </summary>
    private void RandomMove()
    {
        if (MoveType == MoveEnum.Left)
        {
            var rate = Random.Range(0, 2);
            if (rate == 0)
            {
                m_Rigidbody2D.velocity = Vector2.zero;
            }
            else
            {
                m_Rigidbody2D.velocity = (Vector2.left + Vector2.up * Random.Range(-1f, 1f)) * 0.1f;
            }
        }
        else
        {
            var rate = Random.Range(0, 2);
            if (rate == 0)
            {
                m_Rigidbody2D.velocity = Vector2.zero;
            }
            else
            {
                m_Rigidbody2D.velocity = (Vector2.right + Vector2.up * Random.Range(-1f, 1f)) * 0.1f;
            }
        }
        m_CurTime += Time.deltaTime;
        if (m_CurTime >= m_StartRandom)
        {
            m_CurTime = 0;
            m_StartRandom = Random.Range(2, 10);
            if (MoveType == MoveEnum.Left)
            {
                MoveType = MoveEnum.Right;
                m_Anim.skeleton.ScaleX = -1;
            }
            else
            {
                MoveType = MoveEnum.Left;
                m_Anim.skeleton.ScaleX = 1;
            }
        }
    }

    /// <summary>
    /// Releases the HP bar to the pool and nulls it, so Update stops moving it, and clears the
    /// rebound and UI flags.
    /// </summary>
    public void Destory()
    {
        m_IsRebounding = false;
        m_IsUI = false;
        if (HpItem != null)
        {
            Singleton<ObjectManager>.Instance.ReleaseObject(HpItem.gameObject, -1, false, true, false);
            HpItem = null;
        }
    }

    /// <summary>
    /// A request for the current state returns early, so calling this every frame restarts nothing.
    /// The state is recorded before playing, so a failed SetAnimation is logged and not retried
    /// until the state changes.
    /// </summary>
    public void SwitchState(StateEnum state)
    {
        var animName = "";
        if (m_CurState == state)
        {
            return;
        }
        if (m_Anim == null)
        {
            return;
        }
        m_CurState = state;
        float timeScale = 1;
        switch (state)
        {
            case StateEnum.Idle:
                {
                    animName = "idle";
                    timeScale = 0.5f;
                }
                break;
            case StateEnum.Walk:
                {
                    animName = "walk";
                    timeScale = 0.5f;
                }
                break;
        }

        if (!string.IsNullOrEmpty(animName))
        {
            try
            {
                m_Anim.timeScale = timeScale;
                m_Anim.state.SetAnimation(0, animName, true);
            }
            catch (System.Exception error)
            {
                Debug.LogError(gameObject.name + error);
            }
        }
    }
}

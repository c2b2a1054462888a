/*
 * Creates particle effects from rows of the effect config table, loads their prefabs through
 * ObjectManager, and hands the pooled EffectNode records back to m_EffectNodePool when each effect
 * ends. Timed effects from CreateEffect are keyed by a GUID in m_AllEffectNodes. Once the prefab
 * arrives, OnEffectLoadFinish places it and starts a timer whose callback, FinishEffectCoroutine,
 * releases it, and FinishEffect(long) can cancel it sooner, even while it is still loading.
 * Controlled effects from CreateControlEffect and CreateControlEffectAsync have no timer. They are
 * keyed by the GameObject's Unity instance id in m_ControlEffectNodes and live until
 * FinishEffect(GameObject) or FinishAllEffect. The effect table must already be loaded into
 * ConfigManager, which GameGlobalManager.LoadGlobalConfig does.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager : Singleton<EffectManager>
{
    /// <summary>
    /// Every creation path spawns its EffectNode from this pool, and every finish path calls ReSet
    /// on the node before recycling it here.
    /// </summary>
    public ClassObjectPool<EffectNode> m_EffectNodePool = Singleton<ObjectManager>.Instance.GetOrCreateClassPool<EffectNode>(200);

    // 记录当前激活的特效实例ID
    protected long m_EffectInstanceID;

    // 存储由ID管理的特效节点
    protected Dictionary<long, EffectNode> m_AllEffectNodes = new Dictionary<long, EffectNode>();

    // 存储特效对应的计时器
    protected Dictionary<long, TimerInfo> m_AllCoroutine = new Dictionary<long, TimerInfo>();

    /// <summary>
    /// 功能描述：动态创建特效
    /// 返回值：特效全局唯一ID，用以取消特效用
    /// 参数：
    /// id:特效ID
    /// pos:特效位置
    /// common:是否通用需要重用
    /// bAsync:是否异步加载
    /// parent:父节点
    /// lPriority:加载优先级
    /// mirror:是否镜像
    /// sacle:缩放
    /// </summary>
    public long CreateEffect(int id, Vector3 pos, bool common = true, bool bAsync = true, Transform parent = null, LoadResPriority lPriority = LoadResPriority.RES_HIGHEST, bool mirror = false, float sacle = 1.0f)
    {
        // Returns 0 without touching any state when effects are switched off in settings, the
        // table is missing, or the id has no row.
        if (Singleton<SettingManager>.Instance.m_CloseEffect)
        {
            return 0;
        }

        EffectData effDate = Singleton<ConfigManager>.Instance.FindDataByName<EffectData>("Assets/GameData/Data/ProtobufData/EffectData.bytes");

        if (effDate == null)
        {
            Debug.LogError("特效表加载失败！");
            return 0;
        }

        //特效数据表里找对应的ID
        EffectProperty effectProp = effDate.FindEffectPropByID(id);

        if (effectProp == null)
        {
            return 0;
        }

        //生成特效节点
        EffectNode effectNode = m_EffectNodePool.Spawn(true);
        // The node carries everything OnEffectLoadFinish needs, because the prefab may arrive
        // frames later.
        effectNode.m_bCommon = common;
        effectNode.m_fExistTime = effectProp.Time;
        effectNode.m_Pos = pos;
        effectNode.m_Mirror = mirror;
        effectNode.m_Scale = sacle;

        if (parent != null)
        {
            //如果数据表中配置了父物体，则参数的父物体无效
            if (effectProp.ParentTrs != "")
            {
                // When the table names a parent, the argument only fills m_ParentTrs if the
                // spawned node has none yet. Otherwise the argument always wins.
                if (effectNode.m_ParentTrs == null)
                    effectNode.m_ParentTrs = parent;
            }
            else
            {
                effectNode.m_ParentTrs = parent;
            }
        }

        //特效地址
        string path = effectProp.OutLook;

        // Each call overwrites m_EffectInstanceID with a new GUID, so the field only identifies
        // the most recent effect. The returned value is the handle to keep.
        m_EffectInstanceID = Singleton<ResourceManager>.Instance.CreatGuid();

        if (effectProp.SoundName != "")
            MonoSingleton<SoundManager>.Instance.PlayEffectSound(m_EffectInstanceID, effectProp.SoundName);

        // The node is registered before loading starts, so FinishEffect can cancel an effect whose
        // prefab is still in flight.
        m_AllEffectNodes[m_EffectInstanceID] = effectNode;

        //同步异步加载不同方式
        if (bAsync)
            Singleton<ObjectManager>.Instance.InstantiateObjectAsync(path, OnEffectLoadFinish, lPriority, ResourceType.RES_Dynamic, false, effectNode, m_EffectInstanceID, common);
        else
        {
            // In the synchronous path the key was just added, so OnEffectLoadFinish always takes
            // the registered branch and never reads param3, which is not passed here.
            GameObject effobj = Singleton<ObjectManager>.Instance.InstantiateObject(path, true, ResourceType.RES_Sound, true);

            OnEffectLoadFinish(path, effobj, effectNode, m_EffectInstanceID);
        }

        return m_EffectInstanceID;
    }

    //特效资源加载完成处理
    protected void OnEffectLoadFinish(string path, Object obj, object param1 = null, object param2 = null, object param3 = null)
    {
        // param1 is the node, param2 the GUID and param3 the common flag, matching the order in
        // CreateEffect's asynchronous request.
        GameObject EffObj = obj as GameObject;
        EffectNode effetNode = param1 as EffectNode;
        long instanceID = (long)param2;

        if (EffObj == null && null != effetNode)
        {
            Debug.LogError("特效加载失败");
            return;
        }

        // If the key is gone, FinishEffect ran while loading and already recycled the node, so
        // only the loaded object is released here, as the creating call's common flag (param3)
        // says.
        if (m_AllEffectNodes.ContainsKey(instanceID))
        {
            effetNode.m_Obj = EffObj;
            m_AllEffectNodes[instanceID] = effetNode;
        }
        else
        {
            //特效加完却被取消了！！！
            if ((bool)param3)
                Singleton<ObjectManager>.Instance.ReleaseObject(EffObj, -1, false, true);
            else
                Singleton<ObjectManager>.Instance.ReleaseObject(EffObj, 0, true, true);

            EffObj = null;

            return;
        }

        // Parenting happens with worldPositionStays false, so the prefab's local transform is kept
        // under the new parent before any position override.
        EffObj.transform.SetParent(effetNode.m_ParentTrs, false);

        //首先重置特效的下属的所有粒子
        EffectOfflineData effectOffLineData = (Singleton<ObjectManager>.Instance.FinOfflineData(EffObj)) as EffectOfflineData;
        // Pooled instances can come back with particle state left over from earlier use, so they
        // are reset before reuse.
        effectOffLineData.ResetProperties(true);

        // Vector3.zero means no position was requested, and the object keeps the position it has
        // under its parent.
        if (effetNode.m_Pos != Vector3.zero)
            EffObj.transform.position = effetNode.m_Pos;

        if (effetNode.m_Mirror)
        {
            effectOffLineData.Mirror();
        }

        // A scale of 1 skips the resize. For example, 2.0 passes (2, 2, 2) to ChangeEffectSize.
        if (effetNode.m_Scale != 1.0f)
        {
            effectOffLineData.ChangeEffectSize(Vector3.one * effetNode.m_Scale, 0);
        }

        // The timer fires after the table's Time value and passes the GUID and the node to
        // FinishEffectCoroutine.
        TimerInfo timeInfor = Singleton<TimerManager>.Instance.CreateTimer(effetNode.m_fExistTime, FinishEffectCoroutine, 1, true, new object[] { instanceID, effetNode });
        timeInfor.Enabled = true;
        // Add throws if this GUID already has a timer. The entry lets FinishEffect and
        // FinishAllEffect stop the timer before it fires.
        m_AllCoroutine.Add(instanceID, timeInfor);
    }

    //特效存在时间到后释放特效
    private void FinishEffectCoroutine(float time, object[] parmList)
    {
        long effectID = (long)parmList[0];

        EffectNode Eff = parmList[1] as EffectNode;

        // The node is absent if FinishEffect already removed it. In that case only the timer and
        // the node are cleaned up here.
        if (m_AllEffectNodes.ContainsKey(effectID))
        {
            //释放
            if (Eff.m_bCommon)
            {
                // The choice between the two release calls follows m_bCommon, as it does in
                // FinishEffect.
                Singleton<ObjectManager>.Instance.ReleaseObject(m_AllEffectNodes[effectID].m_Obj, -1, false, true);
            }
            else
            {
                Singleton<ObjectManager>.Instance.ReleaseObject(m_AllEffectNodes[effectID].m_Obj, 0, true, true);
            }

            m_AllEffectNodes[effectID].m_Obj = null;
            m_AllEffectNodes.Remove(effectID);
        }

        // Releasing the timer and removing its entry keeps m_AllCoroutine in step with
        // m_AllEffectNodes.
        Singleton<TimerManager>.Instance.ReleaseTimer(m_AllCoroutine[effectID]);
        m_AllCoroutine.Remove(effectID);

        Eff.ReSet();
        m_EffectNodePool.Recycle(Eff);
    }

    /// <summary>
    /// 功能描述：删除特效 — 通过特效ID 
    /// 返回值：void
    /// 参数：
    /// instanceId：特效实例id
    /// </summary>
    public void FinishEffect(long instanceId)
    {
        // Unknown or already finished ids are ignored, so calling this twice is harmless.
        if (m_AllEffectNodes.ContainsKey(instanceId))
        {
            // The timer is released first so FinishEffectCoroutine cannot run later on a node that
            // has been recycled. The timer is absent while the prefab is still loading.
            if (m_AllCoroutine.ContainsKey(instanceId))
            {
                Singleton<TimerManager>.Instance.ReleaseTimer(m_AllCoroutine[instanceId]);
                m_AllCoroutine.Remove(instanceId);
            }

            EffectNode effectNode = m_AllEffectNodes[instanceId];
            GameObject effectObj = effectNode.m_Obj;
            m_AllEffectNodes.Remove(instanceId);

            // m_Obj is still null for an effect that is mid-load. OnEffectLoadFinish then finds
            // the key gone and releases the object itself.
            if (effectObj != null)
            {
                if (effectNode.m_bCommon)
                {
                    Singleton<ObjectManager>.Instance.ReleaseObject(effectObj, -1, false, true);
                }
                else
                {
                    Singleton<ObjectManager>.Instance.ReleaseObject(effectObj, 0, true, true);
                }
            }

            effectNode.ReSet();
            m_EffectNodePool.Recycle(effectNode);
        }
    }

    /// <summary>
    /// 功能描述：直接同步创建并返回特效对象，方便调用方自己管理生命周期
    /// </summary>
    /// <param name="id">特效ID</param>
    /// <param name="common">是否通用名称需要重用</param>
    /// <param name="trs">特效挂载父物体</param>
    public GameObject CreateControlEffect(int id, bool common = true, Transform trs = null)
    {
        // Loads synchronously and returns the object without a lifetime timer. The caller must end
        // it with FinishEffect(GameObject).
        if (Singleton<SettingManager>.Instance.m_CloseEffect)
        {
            return null;
        }

        //列表中没有的特效视为不存在
        if (id == 0)
        {
            // An id of 0 is rejected before the table lookup.
            return null;
        }

        EffectData effDate = Singleton<ConfigManager>.Instance.FindDataByName<EffectData>("Assets/GameData/Data/ProtobufData/EffectData.bytes");

        if (effDate == null)
        {
            Debug.LogError("特效表加载失败！");
            return null;
        }

        EffectProperty effectProp = effDate.FindEffectPropByID(id);

        if (effectProp == null)
        {
            return null;
        }

        string path = effectProp.OutLook;

        EffectNode effectNode = m_EffectNodePool.Spawn(true);
        effectNode.m_bCommon = common;

        if (trs != null)
        {
            effectNode.m_ParentTrs = trs;
        }

        // The node is filled in only if instantiation succeeded. A null result is handled by the
        // catch below.
        GameObject effobj = Singleton<ObjectManager>.Instance.InstantiateObject(path, true, ResourceType.RES_Sound, true);
        if (effobj != null)
        {
            effectNode.m_Obj = effobj;
            effobj.transform.SetParent(effectNode.m_ParentTrs, false);
        }

        try
        {
            if (effectProp.SoundName != "")
                MonoSingleton<SoundManager>.Instance.PlayEffectSound(effobj.GetInstanceID(), effectProp.SoundName);

            // The map is keyed by Unity instance id, matching what FinishEffect(GameObject) looks
            // up; a null effobj throws here and is logged, and the node goes back to the pool.
            m_ControlEffectNodes[effobj.GetInstanceID()] = effectNode;
        }
        catch (System.Exception e)
        {
            Debug.LogError("m_ControlEffectNodes" + e.ToString());
            effectNode.ReSet();
            m_EffectNodePool.Recycle(effectNode);
        }


        // Returns null when loading failed, in which case nothing is tracked.
        return effobj;
    }

    /// <summary>
    /// 功能描述：异步创建特效对象，加载完成后通过回调返回，方便调用方自己管理生命周期
    /// </summary>
    /// <param name="id">特效ID</param>
    /// <param name="dealFinish">加载完成的回调函数</param>
    /// <param name="common">是否通用名称需要重用</param>
    /// <param name="obj">挂载的父物体</param>
    /// <param name="lPriority">加载调度优先级</param>
    public void CreateControlEffectAsync(int id, OnControllEffectLoadFinsh dealFinish, bool common = true, GameObject obj = null, LoadResPriority lPriority = LoadResPriority.RES_HIGHEST)
    {
        // Fails silently for closed effects or unknown ids, and dealFinish is then never called.
        if (Singleton<SettingManager>.Instance.m_CloseEffect)
        {
            return;
        }

        EffectData effDate = Singleton<ConfigManager>.Instance.FindDataByName<EffectData>("Assets/GameData/Data/ProtobufData/EffectData.bytes");

        if (effDate == null)
        {
            Debug.LogError("特效表加载失败！");
            return;
        }

        EffectProperty effectProp = effDate.FindEffectPropByID(id);

        if (effectProp == null)
        {
            return;
        }

        string path = effectProp.OutLook;

        EffectNode effectNode = m_EffectNodePool.Spawn(true);
        effectNode.m_bCommon = common;

        if (obj != null)
        {
            effectNode.m_ParentTrs = obj.transform;
        }

        // The node and the callback travel as param1 and param2 to OnControlEffectLoadFinish. The
        // value the call returns is used as the sound key below.
        long InstanceID = Singleton<ObjectManager>.Instance.InstantiateObjectAsync(path, OnControlEffectLoadFinish, lPriority, ResourceType.RES_Dynamic, false, effectNode, dealFinish);

        if (effectProp.SoundName != "")
            MonoSingleton<SoundManager>.Instance.PlayEffectSound(InstanceID, effectProp.SoundName);
    }

    /// <summary>
    /// Keyed by GetInstanceID of the effect GameObject. These are entries for controlled effects
    /// only, not timed ones.
    /// </summary>
    protected Dictionary<long, EffectNode> m_ControlEffectNodes = new Dictionary<long, EffectNode>();

    /// <summary>
    /// Registers the loaded object before invoking the callback, so the caller can pass it straight
    /// to FinishEffect(GameObject).
    /// </summary>
    protected void OnControlEffectLoadFinish(string path, Object obj, object param1 = null, object param2 = null, object param3 = null)
    {
        GameObject EffObj = obj as GameObject;
        EffectNode effetNode = param1 as EffectNode;
        OnControllEffectLoadFinsh callBack = param2 as OnControllEffectLoadFinsh;

        if (EffObj == null && null != effetNode)
        {
            Debug.LogError("特效加载失败");
            return;
        }

        EffObj.transform.SetParent(effetNode.m_ParentTrs, false);

        effetNode.m_Obj = EffObj;

        // Dictionary.Add throws if this instance id is already registered.
        m_ControlEffectNodes.Add(obj.GetInstanceID(), effetNode);

        if (null != callBack)
            callBack(EffObj);
    }

    /// <summary>
    /// A null object returns quietly. An object that is not registered is logged as an error and
    /// left untouched.
    /// </summary>
    public void FinishEffect(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        int objID = obj.GetInstanceID();
        if (m_ControlEffectNodes.ContainsKey(objID))
        {
            EffectNode effetNode = null;

            m_ControlEffectNodes.TryGetValue(objID, out effetNode);

            if (effetNode == null)
            {
                return;
            }

            // Uses the node's own common flag to pick the release call, the same way
            // FinishEffect(long) does.
            if (effetNode.m_bCommon)
            {
                Singleton<ObjectManager>.Instance.ReleaseObject(obj, -1, false, true);
            }
            else
            {
                Singleton<ObjectManager>.Instance.ReleaseObject(obj, 0, true, true);
            }

            // Removing the entry before recycling means a second call for the same object hits the
            // error log instead of recycling the node twice.
            m_ControlEffectNodes.Remove(objID);
            effetNode.ReSet();
            m_EffectNodePool.Recycle(effetNode);
            return;
        }

        Debug.LogError("储存的特效列表里无此特效！！！");
    }

    /// <summary>
    /// Ends every timed and controlled effect at once, releasing every object with the non-common
    /// release call whatever its m_bCommon value, then stops and frees all lifetime timers.
    /// </summary>
    public void FinishAllEffect()
    {
        var itera1 = m_AllEffectNodes.GetEnumerator();
        while (itera1.MoveNext())
        {
            EffectNode node = itera1.Current.Value;

            Singleton<ObjectManager>.Instance.ReleaseObject(node.m_Obj, 0, true, true);
            node.ReSet();
            m_EffectNodePool.Recycle(node);
        }
        // The maps are cleared after enumeration, because removing entries during the loops would
        // invalidate the enumerators.
        m_AllEffectNodes.Clear();

        var itera2 = m_ControlEffectNodes.GetEnumerator();
        while (itera2.MoveNext())
        {
            EffectNode node = itera2.Current.Value;

            Singleton<ObjectManager>.Instance.ReleaseObject(node.m_Obj, 0, true, true);
            node.ReSet();
            m_EffectNodePool.Recycle(node);
        }
        m_ControlEffectNodes.Clear();

        // Timers are stopped and released here, so none of them reaches FinishEffectCoroutine for
        // nodes that are already recycled.
        foreach (TimerInfo overTime in m_AllCoroutine.Values)
        {
            Singleton<TimerManager>.Instance.StopTimer(overTime);
            Singleton<TimerManager>.Instance.ReleaseTimer(overTime);
        }
        m_AllCoroutine.Clear();
    }
}

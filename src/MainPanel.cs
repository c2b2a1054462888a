using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// The Animator plus the nested invade panel make this the hub screen. Its button groups come in
/// triples: the action, a locked variant and an ad-free variant, which are shown separately by code
/// elsewhere.
/// </summary>
public class MainPanel : BasePanel
{
    /// <summary>
    /// 动作
    /// </summary>
    public Animator m_Animator;
    /// <summary>
    /// 等级
    /// </summary>
    public Text m_LevelText;
    /// <summary>
    /// 魔晶文本
    /// </summary>
    public Text m_MojingText;
    /// <summary>
    /// 金币文本
    /// </summary>
    public Text m_GoldText;
    /// <summary>
    /// 容量
    /// </summary>
    public Text m_CapacityText;
    /// <summary>
    /// 最大容量
    /// </summary>
    public Text m_MaxCapacityText;
    /// <summary>
    /// 经验进度条
    /// </summary>
    public Image m_ExpSlider;
    /// <summary>
    /// 收藏按钮
    /// </summary>
    public Button m_ArchieveBtn;
    /// <summary>
    /// 收藏提示
    /// </summary>
    public GameObject m_ArchieveHint;
    /// <summary>
    /// 信息按钮
    /// </summary>
    public Button m_InfoBtn;
    /// <summary>
    /// 商店按钮
    /// </summary>
    public Button m_ShopBtn;
    /// <summary>
    /// 商店提示
    /// </summary>
    public GameObject m_ShopHint;
    /// <summary>
    /// 设置按钮
    /// </summary>
    public Button m_SetBtn;
    /// <summary>
    /// 合成图片
    /// </summary>
    public Image m_CompositeSlider;
    /// <summary>
    /// 产出图片
    /// </summary>
    public Image m_ProductSlider;
    /// <summary>
    /// 任务按钮
    /// </summary>
    public Button m_TaskBtn;
    /// <summary>
    /// 研究按钮
    /// </summary>
    public Button m_YanjiuBtn;
    /// <summary>
    /// 当前进度条
    /// </summary>
    public Image m_CurJinduSlider;
    /// <summary>
    /// 当前进度文本
    /// </summary>
    public Text m_CurJinduTetx;
    /// <summary>
    /// 战斗按钮
    /// </summary>
    public Button m_BattleBtn;
    /// <summary>
    /// 生产按钮
    /// </summary>
    public Button m_ProductBtn;
    /// <summary>
    /// 所有内容节点
    /// </summary>
    public List<Transform> m_AllContentTrsList;

    /// <summary>
    /// 一键合成按钮
    /// </summary>
    public Button m_OneKeyCompBtn;
    /// <summary>
    /// 一键合成锁按钮
    /// </summary>
    public Button m_OnekeySuoBtn;
    /// <summary>
    /// 一键合成免广告
    /// </summary>
    public Button m_OnekeyZhanBtn;
    /// <summary>
    /// 解锁按钮
    /// </summary>
    public Button m_JiekeBtn;
    /// <summary>
    /// 解锁锁按钮
    /// </summary>
    public Button m_JiekeSuoBtn;
    /// <summary>
    /// 解锁免广告按钮
    /// </summary>
    public Button m_JiekeZhanBtn;
    /// <summary>
    /// The invade sub-panel lives inside this panel and has its own back button and content root,
    /// rather than being a separate BasePanel.
    /// </summary>
    [Header("侵略界面")]
    /// <summary>
    /// 侵略界面
    /// </summary>
    public GameObject m_InvadePanel;
    /// <summary>
    /// 返回侵略按钮
    /// </summary>
    public Button m_BackInvadeBtn;
    /// <summary>
    /// 侵略内容组件
    /// </summary>
    public Transform m_InvadeContent;


}

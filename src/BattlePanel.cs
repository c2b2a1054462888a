using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
/// <summary>
/// 战斗面板
/// </summary>
public class BattlePanel : BasePanel
{
    /// <summary>
    /// 名字文本
    /// </summary>
    public Text m_NameText;
    /// <summary>
    /// 魔晶文本
    /// </summary>
    public Text m_MojingText;
    /// <summary>
    /// 金币文本
    /// </summary>
    public Text m_GoldText;
    /// <summary>
    /// 返回按钮
    /// </summary>
    public Button m_BackBtn;
    /// <summary>
    /// 前进按钮
    /// </summary>
    public Button m_GoBtn;
    /// <summary>
    /// 射击父节点
    /// </summary>
    public Transform m_ShootParent;
    /// <summary>
    /// 射击父子节点
    /// </summary>
    public List<Transform> m_AllPoint;
    /// <summary>
    /// 黑色图片
    /// </summary>
    public Image m_BlackImage;
    /// <summary>
    /// 精灵按钮
    /// </summary>
    public Button m_ElfBtn;
    /// <summary>
    /// 精灵图标
    /// </summary>
    public Image m_ElfImage;
    /// <summary>
    /// 攻击上升图片
    /// </summary>
    public Image m_AtkUpImage;
    /// <summary>
    /// 速度上升图片
    /// </summary>
    public Image m_SpeedUpImage;
    /// <summary>
    /// 射击界面
    /// </summary>
    public Transform m_ShootTrs;
    /// <summary>
    /// 自动射击图片
    /// </summary>
    public Image m_AutoShootImage;
    /// <summary>
    /// 经验翻倍按钮
    /// </summary>
    public Button m_ExpDoubleBtn;
    /// <summary>
    /// 经验显示完成
    /// </summary>
    public GameObject m_ExpShowFinish;
    /// <summary>
    /// The Header only groups the win-screen fields in the Inspector. The doc comments below it
    /// still describe the field that follows them.
    /// </summary>
    [Header("胜利界面")]
    /// <summary>
    /// 胜利界面
    /// </summary>
    public GameObject m_WinPanel;
    /// <summary>
    /// 胜利界面的符号
    /// </summary>
    public Transform m_WinTrs;
    /// <summary>
    /// 标题
    /// </summary>
    public Text m_Title;
    /// <summary>
    /// 黄金奖励
    /// </summary>
    public Text m_AwardGoldTex;
    /// <summary>
    /// 魔晶奖励
    /// </summary>
    public Text m_AwardMoJingTex;
    /// <summary>
    /// 时间文本
    /// </summary>
    public Text m_TimeTex;
    /// <summary>
    /// 返回家园按钮
    /// </summary>
    public Button m_GoHomeBtn;
    /// <summary>
    /// 广告按钮
    /// </summary>
    public Button m_AdBtn;
    /// <summary>
    /// 广告对象
    /// </summary>
    public GameObject m_AdObj;
    /// <summary>
    /// 魔晶对象
    /// </summary>
    public GameObject m_MojingObj;
}

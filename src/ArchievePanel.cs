using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 收藏牌板
/// </summary>
public class ArchievePanel : BasePanel
{
    /// <summary>
    /// 等级文本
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
    /// 经验进度条
    /// </summary>
    public Image m_ExpSlider;
    /// <summary>
    /// 返回按钮
    /// </summary>
    public Button m_BackBtn;
    /// <summary>
    /// 进度文本
    /// </summary>
    public Text m_Des;
    /// <summary>
    /// 滚动界面
    /// </summary>
    public GameObject m_ScrollView;
    /// <summary>
    /// 内容
    /// </summary>
    public Transform m_Content;
    /// <summary>
    /// 敌人滚动界面
    /// </summary>
    public GameObject m_EnemyScrollView;
    /// <summary>
    /// 怪物组件
    /// </summary>
    public Toggle m_MonsterTog;
    /// <summary>
    /// 怪物提示
    /// </summary>
    public GameObject m_MonsterHint;
    /// <summary>
    /// boss组件
    /// </summary>
    public Toggle m_BossTog;
    /// <summary>
    /// boss提示
    /// </summary>
    public GameObject m_BossHint;
    /// <summary>
    /// 敌人内容
    /// </summary>
    public Transform m_EnemyContent;
    /// <summary>
    /// 收藏组件
    /// </summary>
    public Toggle m_ArchieveTog;
    /// <summary>
    /// 收藏提示
    /// </summary>
    public GameObject m_ArchieveHint;
    /// <summary>
    /// 角色组件
    /// </summary>
    public Toggle m_CharacterTog;
    /// <summary>
    /// 角色提示
    /// </summary>
    public GameObject m_CharacterHint;
    /// <summary>
    /// 敌人组件
    /// </summary>
    public Toggle m_EnemyTog;
    /// <summary>
    /// 敌人提示
    /// </summary>
    public GameObject m_EnemyHint;
}

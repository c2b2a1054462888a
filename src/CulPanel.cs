using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;
/// <summary>
/// 养成面板
/// </summary>
public class CulPanel : BasePanel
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
    /// 进度条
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
    public ScrollRect m_ScrollRect;
    /// <summary>
    /// 内容
    /// </summary>
    public Transform m_Content;
    /// <summary>
    /// 提升数据组件
    /// </summary>
    public Toggle m_IntensifyTog;
    /// <summary>
    /// 生产数据组件
    /// </summary>
    public Toggle m_ProductTog;
    /// <summary>
    /// 生产图片按钮
    /// </summary>
    public Button m_ProductSuoObj;
    /// <summary>
    /// 战斗数据开关
    /// </summary>
    public Toggle m_BattleTog;
    /// <summary>
    /// 战斗数据按钮
    /// </summary>
    public Button m_BattleSuoObj;


}

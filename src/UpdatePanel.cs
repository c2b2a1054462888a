using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 更新面板
/// </summary>
public class UpdatePanel : BasePanel
{
    /// <summary>
    /// 背景图片
    /// </summary>
    public Image m_BG;
    /// <summary>
    /// 检查对象
    /// </summary>
    public GameObject m_CheckObj;
    /// <summary>
    /// 进度条
    /// </summary>
    public Image m_SliderImage;
    /// <summary>
    /// 速度文本
    /// </summary>
    public Text m_SpeedText;
    /// <summary>
    /// 热更面板
    /// </summary>
    public GameObject m_HotPanel;
    /// <summary>
    /// 内容
    /// </summary>
    public Text m_Content;
}

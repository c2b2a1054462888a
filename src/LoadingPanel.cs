using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 加载面板
/// </summary>
public class LoadingPanel : BasePanel
{
    /// <summary>
    /// 背景图片
    /// </summary>
    public Image m_BG;
    /// <summary>
    /// 进度条
    /// </summary>
    public Image m_SliderImage;
    /// <summary>
    /// 加载文本
    /// </summary>
    public Text m_LoadText;
}

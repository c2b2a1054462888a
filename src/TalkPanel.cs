using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 对话面板
/// </summary>
public class TalkPanel : BasePanel
{
    /// <summary>
    /// 面板背景
    /// </summary>
    public Image m_BlackImage;
    /// <summary>
    /// 对话名字
    /// </summary>
    public Text m_TalkName;
    /// <summary>
    /// 对话文本
    /// </summary>
    public Text m_ContentText;
    /// <summary>
    /// 下一步按钮
    /// </summary>
    public Button m_NextBtn;
    /// <summary>
    /// 左边图片
    /// </summary>
    public Image m_LeftImage;
    /// <summary>
    /// 右边图片
    /// </summary>
    public Image m_RightImage;
    /// <summary>
    /// 返回按钮
    /// </summary>
    public Button m_BackBtn;
    /// <summary>
    /// 下一步变化
    /// </summary>
    public RectTransform m_NextTrs;
}

using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 菜单面板
/// </summary>
public class MenuPanel : BasePanel
{
    /// <summary>
    /// 开始按钮
    /// </summary>
    public Button m_StartBtn;
    /// <summary>
    /// 开始文本
    /// </summary>
    public Text m_StartText;
    /// <summary>
    /// 版本
    /// </summary>
    public Text m_VersionText;
    /// <summary>
    /// 适龄提示按钮
    /// </summary>
    public Button m_AgeBtn;
}

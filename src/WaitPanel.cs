using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 网络等待面板
/// </summary>
public class WaitPanel : BasePanel
{
    /// <summary>
    /// 等待文本
    /// </summary>
    public Text m_WaitText;
}

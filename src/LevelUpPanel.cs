using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 升级面板
/// </summary>
public class LevelUpPanel : BasePanel
{
    /// <summary>
    /// 上升金币文本
    /// </summary>
    public Text m_UpAwardGoldText;
    /// <summary>
    /// 更新魔晶文本
    /// </summary>
    public Text m_UpMojingText;
    /// <summary>
    /// 升级确定按钮
    /// </summary>
    public Button m_LevelUpConfirmBtn;
}

using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 商店面板
/// </summary>
public class ShopPanel : BasePanel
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
    /// 返回按钮
    /// </summary>
    public Button m_BackBtn;
    /// <summary>
    /// 内容
    /// </summary>
    public Transform m_Content;
    /// <summary>
    /// 经验进度条
    /// </summary>
    public Image m_ExpSlider;
}

using LitJson;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 信息面板
/// </summary>
public class InfoPanel : BasePanel
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    public Button m_BackBtn;
    /// <summary>
    /// 信息内容
    /// </summary>
    public Transform m_InfoTrs;


    /// <summary>
    /// 等级文本
    /// </summary>
    public Text m_LevelText;
    /// <summary>
    /// 解锁角色
    /// </summary>
    public Text m_UpCharacterText;
    /// <summary>
    /// 增加攻击
    /// </summary>
    public Text m_AddAtkText;
    /// <summary>
    /// 增加金币
    /// </summary>
    public Text m_AddGoldText;
    /// <summary>
    /// 暴击
    /// </summary>
    public Text m_CritText;
    /// <summary>
    /// 暴击伤害
    /// </summary>
    public Text m_CritHurmText;
    /// <summary>
    /// 射击速度
    /// </summary>
    public Text m_ShootSpeedText;
    /// <summary>
    /// 产出倍率
    /// </summary>
    public Text m_ProductText;
    /// <summary>
    /// 自动产出
    /// </summary>
    public Text m_AutoProductText;
    /// <summary>
    /// 自动合成
    /// </summary>
    public Text m_AutoCompositeText;
    /// <summary>
    /// 关卡最大奖励
    /// </summary>
    public Text m_MaxAwardText;
    /// <summary>
    /// 合成数量
    /// </summary>
    public Text m_CompositeCountText;
    /// <summary>
    /// 显示广告次数
    /// </summary>
    public Text m_ShowAdCountText;

}

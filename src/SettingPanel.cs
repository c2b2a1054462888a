using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 设置面板
/// </summary>
public class SettingPanel : BasePanel
{
    /// <summary>
    /// 背景音乐组件
    /// </summary>
    public Toggle m_BGSoundTog;
    /// <summary>
    /// 音效组件
    /// </summary>
    public Toggle m_EffectSoundTog;
    /// <summary>
    /// 常亮屏幕
    /// </summary>
    public Toggle m_ScreenTog;
    /// <summary>
    /// 掉落特效
    /// </summary>
    public Toggle m_EffectTog;
    /// <summary>
    /// 从新开始按钮
    /// </summary>
    public Button m_NewGameBtn;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button m_CloseBtn;
    /// <summary>
    /// 隐私政策按钮
    /// </summary>
    public Button m_PrivacyBtn;
    /// <summary>
    /// 用户协议按钮
    /// </summary>
    public Button m_UserBtn;

    /// <summary>
    /// Each Header below marks a sub-page that sits inside this one panel, and each sub-page has
    /// its own back button.
    /// </summary>
    [Header("隐私设置界面")]
    /// <summary>
    /// 隐私设置界面
    /// </summary>
    public GameObject m_PrivacyPanel;
    /// <summary>
    /// 隐私权限的设置
    /// </summary>
    public Button m_PrivacyQuanBtn;
    /// <summary>
    /// 隐私检索按钮
    /// </summary>
    public Button m_PrivacyJianBtn;
    /// <summary>
    /// 个人信息收集按钮
    /// </summary>
    public Button m_PlayerInfoCollectBtn;
    /// <summary>
    /// 个人信息共享
    /// </summary>
    public Button m_PlayerInfoInquireBtn;
    /// <summary>
    /// 个性化广告推荐
    /// </summary>
    public Button m_AdSetBtn;
    /// <summary>
    /// 第三方SDK列表
    /// </summary>
    public Button m_PlaerInfoMenu;
    /// <summary>
    /// SDK按钮
    /// </summary>
    public Button m_SDKBtn;
    /// <summary>
    /// 返回隐私按钮
    /// </summary>
    public Button m_BackPrivacyBtn;

    /// <summary>
    /// The Android and iOS personal-info pages are separate objects with different button sets: the
    /// Android page has four items and the iOS page two.
    /// </summary>
    [Header("Android个人信息设置")]
    /// <summary>
    /// Android个人信息设置
    /// </summary>
    public GameObject m_AndroidPlayerInfoSetPanel;
    /// <summary>
    /// 精确位置信息
    /// </summary>
    public Button m_JingPosBtn;
    /// <summary>
    /// 粗略位置信息
    /// </summary>
    public Button m_CuPosBtn;
    /// <summary>
    /// 设备类型信息
    /// </summary>
    public Button m_PhoneBtn;
    /// <summary>
    /// 玩家档案信息
    /// </summary>
    public Button m_ArchiveBtn;
    /// <summary>
    /// Returns from the Android personal-info page.
    /// </summary>
    public Button m_BackAndroidPlayerInfoBtn;

    /// <summary>
    /// The iOS page lists only location and device entries.
    /// </summary>
    [Header("IOS个人信息设置")]
    /// <summary>
    /// IOS个人信息设置
    /// </summary>
    public GameObject m_IOSPlayerInfoSetPanel;
    /// <summary>
    /// IOS位置信息按钮
    /// </summary>
    public Button m_IOSPosBtn;
    /// <summary>
    /// IOS设备信息按钮
    /// </summary>
    public Button m_IOSEquipmentBtn;
    /// <summary>
    /// 返回IOS个人信息按钮
    /// </summary>
    public Button m_BackIOSPlayerInfoBtn;

    /// <summary>
    /// The inquiry page leads to the detail page that shows m_RenzhengText.
    /// </summary>
    [Header("个人信息查询")]
    /// <summary>
    /// 个人信息查询
    /// </summary>
    public GameObject m_PlayerInfoInquirePanel;
    /// <summary>
    /// 个人信息头
    /// </summary>
    public Button m_PlayerInfoBtn;
    /// <summary>
    /// Returns from the inquiry page.
    /// </summary>
    public Button m_BackPlayerInfoInquireBtn;

    /// <summary>
    /// This page is reached from the inquiry page and has its own back button.
    /// </summary>
    [Header("个人信息查询实例")]
    /// <summary>
    /// 个人信息
    /// </summary>
    public GameObject m_PlayerInfoDetailPanel;
    /// <summary>
    /// 认证码
    /// </summary>
    public Text m_RenzhengText;
    /// <summary>
    /// 返回个人信息查询界面按钮
    /// </summary>
    public Button m_BackPlayerInfoDetailBtn;

    /// <summary>
    /// This Header repeats the previous label, but the fields below belong to the ad
    /// personalization page.
    /// </summary>
    [Header("个人信息查询实例")]
    /// <summary>
    /// 广告个性设置界面
    /// </summary>
    public GameObject m_AdSetPanel;
    /// <summary>
    /// 个性化推荐单选框
    /// </summary>
    public Toggle m_AdTog;
    /// <summary>
    /// 广告返回按钮
    /// </summary>
    public Button m_BackAdSetBtn;
}

using ByteDance.Union;
using LitJson;
using UnityEngine;

/// <summary>
/// 广告管理
/// Rewarded videos through the ByteDance SDK. WaitUi shows while a video loads and plays; the
/// caller's callback runs once it has been watched to the end, and the caller closes WaitUi.
/// </summary>
public class AdManager : MonoSingleton<AdManager>
{
    /// <summary>
    /// The rewarded-video slot, the rit_id that the analytics events name.
    /// </summary>
    private const string REWARDCODEID = "YOUR_RIT_ID";

    /// <summary>
    /// 用户Id, made once and kept in PlayerPrefs
    /// </summary>
    public static string m_UserId;

    protected override void Awake()
    {
        base.Awake();
        if (!PlayerPrefs.HasKey("UserId"))
        {
            PlayerPrefs.SetString("UserId", System.Guid.NewGuid().ToString("N"));
            PlayerPrefs.Save();
        }
        m_UserId = PlayerPrefs.GetString("UserId");
    }

    /// <summary>
    /// 预加载广告, personalised or not as the settings' ad toggle says
    /// </summary>
    public void PreLoadAd()
    {
        RewardVideoAd.LoadRewardVideoAd(REWARDCODEID, Singleton<SettingManager>.Instance.m_AdPersonalize);
    }

    /// <summary>
    /// 播放激励视频
    /// </summary>
    public void LoadRewardAd(System.Action callback, string adPosition, string adPositionType, string sceneName)
    {
        Singleton<UiManager>.Instance.PopUpWnd("WaitUi.prefab");
        RewardVideoAd.ShowRewardVideoAd(REWARDCODEID, () =>
        {
            JsonData json = new JsonData();
            json["ad_type"] = "激励视频";
            json["ad_position"] = adPosition;
            json["ad_position_type"] = adPositionType;
            json["scene"] = sceneName;
            json["rit_id"] = REWARDCODEID;
            ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_ad_finish", json.ToJson());
            PreLoadAd();
            callback();
        });
    }
}

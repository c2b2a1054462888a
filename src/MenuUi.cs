/*
 * Runs the title menu. It starts the background music, fades the start text in and out forever,
 * shows the hot-patch version, offers an age-rating popup, and preloads ads. Pressing start logs
 * the login event, loads the save, plays the opening story once on first launch, and then loads
 * the Main scene.
 */
using DG.Tweening;
using LitJson;
using UnityEngine.Events;

public class MenuUi : Window
{
    private MenuPanel m_Panel;

    public override void Awake(params object[] paralist)
    {
        MonoSingleton<SoundManager>.Instance.PlayBgSound("mainbg.wav");
        m_Panel = GameObject.GetComponent<MenuPanel>();
        // A loop count of -1 with Yoyo repeats the fade from opaque to transparent and back
        // without end.
        m_Panel.m_StartText.DOFade(0, 1.0f).SetLoops(-1, LoopType.Yoyo);
        m_Panel.m_VersionText.text = "Version:" + Singleton<HotPathchManager>.Instance.CurrentVersion;
        AddButtonClickListener(m_Panel.m_StartBtn, OnClickStart);
        AddButtonClickListener(m_Panel.m_AgeBtn, () =>
        {
            GameGlobalManager.OpenCommonConfirem("适龄弹窗", "1）本游戏是一款聊天模拟游戏，适用于年满16周岁及以上的用户，建议未成年人在家长监护下使用游戏产品。\r\n2）本游戏基于现实背景，围绕现实生活展开文字剧情。包含丰富剧情和适当剧情选择内容，鼓励玩家通过选择达成目标。\r\n3）本游戏中有用户实名认证系统，未通过实名认证的用户不可进入游戏。认证为未成年人的用户将接受以下管理：\r\n游戏中无收费内容。未成年人用户可在周五、周六、周日以及法定节假日每日20时至21时登录游戏，其他时间无法登录游戏。\r\n4）本游戏以模拟聊天为主，可以帮助培养玩家的想象力和判断力。游戏玩法简单，画面简约协调，能够带给玩家愉悦的游戏体验与放松的心情。", null, null, "", "");
        });
        MonoSingleton<AdManager>.Instance.PreLoadAd();
    }

    private void OnClickStart()
    {
        JsonData invokeData = new JsonData();
        invokeData["username"] = AdManager.m_UserId.ToString();
        ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_login", invokeData.ToJson());
        Singleton<GamePlayManager>.Instance.LoadData();
        // The StartStory key is set only in the story's completion callback, so the story plays
        // again on later starts until it has once run to its end.
        if (!Singleton<GamePlayManager>.Instance.IsContainKey("StartStory"))
        {
            Singleton<TalkManager>.Instance.StartStory(1, () =>
            {
                Singleton<GamePlayManager>.Instance.SetKey("StartStory");
                Singleton<GameMapManager>.Instance.LoadScene("Main");
            });
        }
        else
        {
            Singleton<GameMapManager>.Instance.LoadScene("Main");
        }
    }
}

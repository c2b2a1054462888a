/*
 * Drives the settings window, which mirrors the SettingManager singleton. Awake copies the stored
 * flags onto the panel's toggles, wires every button and toggle, and opens the agreement pages in
 * an in-app browser. Each toggle handler writes its flag back to SettingManager and, for sound and
 * screen, applies it at once; OnClose calls Save. The rest of the panel is a tree of sub-panels
 * (privacy, player-info, ad settings) that buttons show and hide, and the new-game button wipes
 * the save after a confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using ByteDance.Union.Open;


public class SettingUi : Window
{
    SettingPanel m_Panel;  

    public override void Awake(params object[] paralist)
    {
        // The toggles get their stored values here, before AddToggleClickListener attaches the
        // handlers below, so these first assignments happen while those handlers are not yet
        // attached.
        m_Panel = GameObject.GetComponent<SettingPanel>();
        m_Panel.m_BGSoundTog.isOn = Singleton<SettingManager>.Instance.m_BGSound;
        m_Panel.m_EffectSoundTog.isOn = Singleton<SettingManager>.Instance.m_EffectSound;
        m_Panel.m_ScreenTog.isOn = Singleton<SettingManager>.Instance.m_Screen;
        m_Panel.m_EffectTog.isOn = Singleton<SettingManager>.Instance.m_CloseEffect;
        AddButtonClickListener(m_Panel.m_NewGameBtn, OnClickNewGame);
        AddButtonClickListener(m_Panel.m_CloseBtn, OnClickClose);
        AddToggleClickListener(m_Panel.m_BGSoundTog, OnTogBGSound);
        AddToggleClickListener(m_Panel.m_EffectSoundTog, OnTogEffectSound);
        AddToggleClickListener(m_Panel.m_ScreenTog, OnTogScreen);
        AddToggleClickListener(m_Panel.m_EffectTog, OnTogEffect);
        // The privacy and user-agreement buttons are switched on in code, so they appear whatever
        // their active state is in the prefab.
        m_Panel.m_PrivacyBtn.gameObject.SetActive(true);
        m_Panel.m_UserBtn.gameObject.SetActive(true);
        AddButtonClickListener(m_Panel.m_UserBtn, () => { InAppBrowser.OpenURL(@"https://docs.example/user-agreement.html"); });
        // The privacy button opens a sub-panel rather than a page; that sub-panel holds the
        // full-text, summary, player-info-list and SDK-list links, and the back button below hides
        // it again.
        AddButtonClickListener(m_Panel.m_PrivacyBtn, () => { m_Panel.m_PrivacyPanel.SetActive(true); });
        AddButtonClickListener(m_Panel.m_PrivacyQuanBtn, () => { InAppBrowser.OpenURL("https://docs.example/privacy-full.html"); });
        AddButtonClickListener(m_Panel.m_PrivacyJianBtn, () => { InAppBrowser.OpenURL("https://docs.example/privacy-summary.html"); });
        AddButtonClickListener(m_Panel.m_PlaerInfoMenu, () => { InAppBrowser.OpenURL("https://docs.example/player-info-list.html"); });
        AddButtonClickListener(m_Panel.m_SDKBtn, () => { InAppBrowser.OpenURL("https://docs.example/sdk-list.html"); });
        AddButtonClickListener(m_Panel.m_BackPrivacyBtn, () => { m_Panel.m_PrivacyPanel.SetActive(false); });
        AddButtonClickListener(m_Panel.m_PlayerInfoCollectBtn, OnClickPlayerInfoSet);
        AddButtonClickListener(m_Panel.m_BackAndroidPlayerInfoBtn, () => { m_Panel.m_AndroidPlayerInfoSetPanel.SetActive(false); });
        AddButtonClickListener(m_Panel.m_BackIOSPlayerInfoBtn, () => { m_Panel.m_IOSPlayerInfoSetPanel.SetActive(false); });
        AddButtonClickListener(m_Panel.m_PlayerInfoInquireBtn, () => { m_Panel.m_PlayerInfoInquirePanel.SetActive(true); });
        AddButtonClickListener(m_Panel.m_BackPlayerInfoInquireBtn, () => { m_Panel.m_PlayerInfoInquirePanel.SetActive(false); });
        // Opening the detail panel starts a real-name check with the SDK, and the verification
        // text is filled in when one of its two callbacks returns.
        AddButtonClickListener(m_Panel.m_PlayerInfoBtn, () =>
         {
             m_Panel.m_PlayerInfoDetailPanel.SetActive(true);
             // The success callback sets the text from isRealNameVerified, whatever isAdult is,
             // and any error sets the unverified text.
             ByteDance.Union.LGSDKDevKit.RealNameService.CheckDeviceRealName(delegate (bool isRealNameVerified, bool isAdult)
             {
                 //实名验证成功
                 m_Panel.m_RenzhengText.text = isRealNameVerified ? "已认证" : "未认证";

             }, delegate (int Errno, string ErrMsg)
             {
                 m_Panel.m_RenzhengText.text = "未认证";
             });
         });
        AddButtonClickListener(m_Panel.m_BackPlayerInfoDetailBtn, () => { m_Panel.m_PlayerInfoDetailPanel.SetActive(false); });
        // The ad toggle is synced from SettingManager and given its handler when this sub-panel is
        // opened, not in the main block above.
        AddButtonClickListener(m_Panel.m_AdSetBtn, () =>
        {
            m_Panel.m_AdTog.isOn = Singleton<SettingManager>.Instance.m_AdPersonalize;
            AddToggleClickListener(m_Panel.m_AdTog, OnTogAd);
            m_Panel.m_AdSetPanel.SetActive(true);
        });
        AddButtonClickListener(m_Panel.m_BackAdSetBtn, () => { m_Panel.m_AdSetPanel.SetActive(false); });
        

    }
    /// <summary>
    /// Shows the player-info settings sub-panel and attaches handlers to its four buttons, all of
    /// which send the same CMID_SHOW_PERSONAL_RECOMMAND message to the platform with zero numbers
    /// and empty strings.
    /// </summary>
    void OnClickPlayerInfoSet()
    {
        m_Panel.m_AndroidPlayerInfoSetPanel.SetActive(true);
        AddButtonClickListener(m_Panel.m_JingPosBtn, () => { Singleton<PlatformMsgManager>.Instance.SendUnityMessageToPlatform((int)CSMsgID.CMID_SHOW_PERSONAL_RECOMMAND, 0, 0, 0, 0, "", "", "", ""); });
        AddButtonClickListener(m_Panel.m_CuPosBtn, () => { Singleton<PlatformMsgManager>.Instance.SendUnityMessageToPlatform((int)CSMsgID.CMID_SHOW_PERSONAL_RECOMMAND, 0, 0, 0, 0, "", "", "", ""); });
        AddButtonClickListener(m_Panel.m_PhoneBtn, () => { Singleton<PlatformMsgManager>.Instance.SendUnityMessageToPlatform((int)CSMsgID.CMID_SHOW_PERSONAL_RECOMMAND, 0, 0, 0, 0, "", "", "", ""); });
        AddButtonClickListener(m_Panel.m_ArchiveBtn, () => { Singleton<PlatformMsgManager>.Instance.SendUnityMessageToPlatform((int)CSMsgID.CMID_SHOW_PERSONAL_RECOMMAND, 0, 0, 0, 0, "", "", "", ""); });

    }
   
    public override void Update()
    {
        // Escape closes this window unless the LevelUpUi window is showing.
        if (!Singleton<UiManager>.Instance.IsShowWindow("LevelUpUi.prefab") && Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickClose();
        }
    }
    void OnClickClose()
    {
        Singleton<UiManager>.Instance.CloseWnd(this);
    }
    /// <summary>
    /// Save runs when the window closes, after the toggle handlers have already changed
    /// SettingManager's fields during the session.
    /// </summary>
    public override void OnClose()
    {
        Singleton<SettingManager>.Instance.Save();
        base.OnClose();
    }
    /// <summary>
    /// Stores the flag and passes 1 to ChangeBGSound when on or 0 when off; OnTogEffectSound does
    /// the same through ChangeUISound.
    /// </summary>
    void OnTogBGSound(bool ison)
    {
        Singleton<SettingManager>.Instance.m_BGSound = ison;
        if (ison)
        {
            MonoSingleton<SoundManager>.Instance.ChangeBGSound(1);
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.ChangeBGSound(0f);
        }
    }
    void OnTogEffectSound(bool ison)
    {
        Singleton<SettingManager>.Instance.m_EffectSound = ison;
        if (ison)
        {
            MonoSingleton<SoundManager>.Instance.ChangeUISound(1);
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.ChangeUISound(0f);
        }
    }
    /// <summary>
    /// This toggle controls screen sleep: on keeps the screen awake, off hands the
    /// timeout back to the system.
    /// </summary>
    void OnTogScreen(bool ison)
    {
        Singleton<SettingManager>.Instance.m_Screen = ison;
        if (ison)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
    /// <summary>
    /// OnTogEffect and OnTogAd only store their flag; nothing else in this window reads it.
    /// </summary>
    void OnTogEffect(bool ison)
    {
        Singleton<SettingManager>.Instance.m_CloseEffect = ison;
    }
    void OnTogAd(bool ison)
    {
        Singleton<SettingManager>.Instance.m_AdPersonalize = ison;
    }
    void OnClickNewGame()
    {
        // Texts 53 and 54 go to the confirm dialog, and the reset runs only if the player
        // confirms.
        GameGlobalManager.OpenCommonConfirem(Singleton<LanguageManager>.Instance.GetWordById(53), Singleton<LanguageManager>.Instance.GetWordById(54), () =>
        {
            // Steps run in order: close the main window, revert play state, delete the global
            // archive, then load MenuScene.
            Singleton<UiManager>.Instance.CloseWnd("MainUi.prefab");
            Singleton<GamePlayManager>.Instance.Revert();
            Singleton<ArchiveManager>.Instance.DeleteGlobalArchive();
            Singleton<GameMapManager>.Instance.LoadScene("MenuScene");
        });
    }
}

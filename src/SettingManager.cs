/*
 * Holds the game settings as public flags. Init loads them from PlayerPrefs and Save writes them
 * back, each as an int under its own key with 1 for true and 0 for false. Init also applies them:
 * the sound on or off through SoundManager, and the screen sleep timeout.
 */
using UnityEngine;

/// <summary>
/// 设定管理
/// </summary>
public class SettingManager : Singleton<SettingManager>
{
    /// <summary>
    /// 背景音效设定
    /// </summary>
    public bool m_BGSound = true;
    /// <summary>
    /// 音效音效设定
    /// </summary>
    public bool m_EffectSound = true;
    /// <summary>
    /// 屏幕常亮设定
    /// </summary>
    public bool m_Screen = true;
    /// <summary>
    /// 特效设定
    /// </summary>
    public bool m_CloseEffect;
    /// <summary>
    /// 广告隐私设置(广告个性化)
    /// </summary>
    public bool m_AdPersonalize = true;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // A missing key keeps the field's initializer value, so a first run has every setting on
        // except m_CloseEffect. Any stored value other than 1 reads as false.
        if (PlayerPrefs.HasKey("BGSound"))
        {
            m_BGSound = PlayerPrefs.GetInt("BGSound") == 1;
        }
        if (PlayerPrefs.HasKey("EffectSound"))
        {
            m_EffectSound = PlayerPrefs.GetInt("EffectSound") == 1;
        }
        if (PlayerPrefs.HasKey("Screen"))
        {
            m_Screen = PlayerPrefs.GetInt("Screen") == 1;
        }
        // m_CloseEffect is stored under "Effect", a different key from the "EffectSound" used by
        // m_EffectSound.
        if (PlayerPrefs.HasKey("Effect"))
        {
            m_CloseEffect = PlayerPrefs.GetInt("Effect") == 1;
        }
        if (PlayerPrefs.HasKey("AdPersonalize"))
        {
            m_AdPersonalize = PlayerPrefs.GetInt("AdPersonalize") == 1;
        }
        // Sound is only applied when a SoundManager instance exists; otherwise the flags are
        // loaded but not applied here.
        if (SoundManager.Instance != null)
        {
            if (!m_BGSound)
            {
                SoundManager.Instance.ChangeBGSound(0);
            }
            else
            {
                SoundManager.Instance.ChangeBGSound(1);
            }
            if (!m_EffectSound)
            {
                SoundManager.Instance.ChangeUISound(0);
            }
            else
            {
                SoundManager.Instance.ChangeUISound(1);
            }
        }
        //是否屏幕常亮
        if (m_Screen)
        {
            // NeverSleep keeps the screen on, and SystemSetting returns to the device's own
            // timeout.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    /// <summary>
    /// 保存游戏设置
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetInt("BGSound", m_BGSound ? 1 : 0);
        PlayerPrefs.SetInt("EffectSound", m_EffectSound ? 1 : 0);
        PlayerPrefs.SetInt("Screen", m_Screen ? 1 : 0);
        PlayerPrefs.SetInt("Effect", m_CloseEffect ? 1 : 0);
        PlayerPrefs.SetInt("AdPersonalize", m_AdPersonalize ? 1 : 0);
        // PlayerPrefs.Save writes to storage now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
}

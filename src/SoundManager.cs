using UnityEngine;

/// <summary>
/// 声音管理
/// Background music loops on one AudioSource; effects and story voices play on another. The
/// volumes follow the settings: ChangeBGSound and ChangeUISound set them, playing never resets them.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
    private const string SOUNDPATH = "Assets/GameData/Sound/";

    private AudioSource m_BGSource;
    private AudioSource m_EffectSource;

    protected override void Awake()
    {
        base.Awake();
        m_BGSource = gameObject.AddComponent<AudioSource>();
        m_BGSource.loop = true;
        m_EffectSource = gameObject.AddComponent<AudioSource>();
        // SettingManager.Init may have run before this object existed.
        ChangeBGSound(Singleton<SettingManager>.Instance.m_BGSound ? 1 : 0);
        ChangeUISound(Singleton<SettingManager>.Instance.m_EffectSound ? 1 : 0);
    }

    /// <summary>
    /// 播放背景音乐 (the same music already playing goes on)
    /// </summary>
    public void PlayBgSound(string name)
    {
        AudioClip clip = LoadClip(name);
        if (m_BGSource.clip == clip && m_BGSource.isPlaying)
        {
            return;
        }
        m_BGSource.clip = clip;
        m_BGSource.Play();
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlayEffectSound(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        m_EffectSource.PlayOneShot(LoadClip(name));
    }

    /// <summary>
    /// An effect's sound, keyed by the effect's instance id; it plays like any other effect sound.
    /// </summary>
    public void PlayEffectSound(long id, string name)
    {
        PlayEffectSound(name);
    }

    /// <summary>
    /// 播放剧情语音 (a new line's voice replaces the last one; lines without a voice pass null or "")
    /// </summary>
    public void PlayStorySound(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        m_EffectSource.clip = LoadClip(name);
        m_EffectSource.Play();
    }

    public void ChangeBGSound(float volume)
    {
        m_BGSource.volume = volume;
    }

    public void ChangeUISound(float volume)
    {
        m_EffectSource.volume = volume;
    }

    private AudioClip LoadClip(string name)
    {
        return Singleton<ResourceManager>.Instance.LoadResource<AudioClip>(SOUNDPATH + name);
    }
}

/*
 * Drives the startup update window. Awake resets the progress display, reads the local version and
 * goes straight to game initialization. AnewDownLoad instead checks for a patch first and
 * downloads it if one exists, passing StartOnFinish as the completion callback. While
 * HotPathchManager reports unpacking or downloading, Update mirrors its progress and speed onto
 * the slider and text. OnFinish waits for GameGlobalManager.Init and then closes the window.
 * OnClose then initializes archives and loads the menu scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UpdateUi : Window
{
    private UpdatePanel m_Panel;
    private float m_SumTime;
    private bool m_ReceiveServerClose;
    private Coroutine m_ConnectCor;
    public override void Awake(params object[] paralist)
    {
        m_SumTime = 0;
        m_Panel = GameObject.GetComponent<UpdatePanel>();
        m_Panel.m_SliderImage.gameObject.SetActive(true);
        // The F format gives two decimals, so the label starts at "0.00 M/S".
        m_Panel.m_SpeedText.text = string.Format("{0:F} M/S", 0);
        m_Panel.m_CheckObj.SetActive(false);
        // The version is read before initialization starts.
        Singleton<HotPathchManager>.Instance.ReadVersion();
        StartOnFinish();
    }

    void AnewDownLoad()
    {
        Singleton<HotPathchManager>.Instance.CheckVersion((hot) =>
        {
            // With no patch, the window skips downloading and goes directly to initialization.
            if (hot)
            {
                m_Panel.m_CheckObj.SetActive(false);
                m_Panel.m_SliderImage.gameObject.SetActive(true);
                StartDownLoad();
            }
            else
            {
                StartOnFinish();
            }
        });
    }

    void StartDownLoad()
    {
        m_Panel.m_HotPanel.gameObject.SetActive(true);
        m_Panel.m_Content.text = Singleton<HotPathchManager>.Instance.CurrentPatches.Des;
        MonoSingleton<GameStart>.Instance.StartCoroutine(Singleton<HotPathchManager>.Instance.StartDownLoadAB(StartOnFinish, null));
    }
    void OnClickCancleDownLoad()
    {
        // Cancelling the download quits the application.
        Application.Quit();
    }
    public override void Update()
    {
        if (Singleton<HotPathchManager>.Instance.m_StartUnpack)
        {
            m_SumTime += Time.deltaTime;
            m_Panel.m_SliderImage.fillAmount = Singleton<HotPathchManager>.Instance.GetUnpackProgress();
            // The average speed is the total size over elapsed time; for example, a size of 2048
            // after 2 accumulated seconds shows 1.00 M/S.
            float speed = Singleton<HotPathchManager>.Instance.AlreadyUnPackSize / 1024.0f / m_SumTime;
            m_Panel.m_SpeedText.text = string.Format("{0:F} M/S", speed);
        }
        if (Singleton<HotPathchManager>.Instance.m_StartDownLoad)
        {
            m_SumTime += Time.deltaTime;
            m_Panel.m_SliderImage.fillAmount = Singleton<HotPathchManager>.Instance.GetProgress();
            float speed = (Singleton<HotPathchManager>.Instance.GetLoadSize()) / 1024.0f / m_SumTime;
            m_Panel.m_SpeedText.text = string.Format("{0:F} M/S", speed);
        }
    }
    void StartOnFinish()
    {
        // The coroutine runs on the GameStart singleton, and its handle is kept in m_ConnectCor.
        m_ConnectCor = MonoSingleton<GameStart>.Instance.StartCoroutine(OnFinish());
    }
    IEnumerator OnFinish()
    {
        // The same slider and speed text are handed to Init so it can report its own progress.
        yield return MonoSingleton<GameStart>.Instance.StartCoroutine(Singleton<GameGlobalManager>.Instance.Init(m_Panel.m_SliderImage, m_Panel.m_SpeedText));
        Singleton<UiManager>.Instance.CloseWnd(this, false);
    }
    public override void OnClose()
    {
        base.OnClose();
        Singleton<ArchiveManager>.Instance.Init();
        Singleton<GameMapManager>.Instance.LoadScene("MenuScene", null, 0f, 0f);
        MonoSingleton<GameStart>.Instance.StartCoroutine(LoadData());
    }

    IEnumerator LoadData()
    {
        yield return null;
    }
}

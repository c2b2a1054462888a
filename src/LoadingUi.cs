/*
 * Loading screen that mirrors GameMapManager.LoadingProgress, on a 0 to 100 scale, in a fill bar
 * and a text. Once progress reaches 100 it closes itself and opens the window chosen by the scene
 * name passed to Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class LoadingUi : Window
{
    private string m_SceneName;
    private bool m_SecondLoad;
    private bool m_LoadComplete;
    private LoadingPanel m_Panel;

    /// <summary>
    /// paralist[0] must be the target scene name as a string; otherwise the cast fails.
    /// </summary>
    public override void Awake(params object[] paralist)
    {
        // Reset on each open so the handoff in Update can fire again.
        m_SecondLoad = false;
        m_Panel = GameObject.GetComponent<LoadingPanel>();
        m_SceneName = (string)paralist[0];

    }

    public override void OnClose()
    {
        base.OnClose();

    }


    void BuildComplete()
    {
        m_LoadComplete = true;
    }

    public override void OnShow(params object[] paralist)
    {
        base.OnShow();
        
    }

    public override void Update()
    {
        // Progress 45 fills the bar to 0.45.
        m_Panel.m_SliderImage.fillAmount = (GameMapManager.LoadingProgress / 100f);
        m_Panel.m_LoadText.text = string.Format(LanguageManager.Instance.GetWordById(1), GameMapManager.LoadingProgress);
        // m_SecondLoad makes the handoff run only once, though Update keeps running while progress
        // stays at 100.
        if (GameMapManager.LoadingProgress >= 100 && !m_SecondLoad)
        {
            LoadOtherScene();
            m_SecondLoad = true;
        }
    }

    public void LoadOtherScene()
    {
        // "MenuScene" opens MenuUi, "Main" opens MainUi and any other name opens BattleUi.
        if (m_SceneName == "MenuScene")
        {
            UiManager.Instance.CloseWnd("LoadingUi.prefab", false);
            Singleton<UiManager>.Instance.PopUpWnd("MenuUi.prefab");
        }
        else if (m_SceneName == "Main")
        {
            UiManager.Instance.CloseWnd("LoadingUi.prefab", false);
            UiManager.Instance.PopUpWnd("MainUi.prefab");
        }
        else
        {
            UiManager.Instance.CloseWnd("LoadingUi.prefab", false);
            UiManager.Instance.PopUpWnd("BattleUi.prefab");
        }
        // The name is cleared after the handoff, so a later call would take the BattleUi branch.
        m_SceneName = "";
    }
}

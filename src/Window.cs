using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 窗口基类. Not a MonoBehaviour: UiManager creates it, hands it the window's GameObject and calls
/// Awake once when it opens, OnShow on each PopUpWnd, Update each frame while shown, and OnClose.
/// </summary>
public class Window
{
    public GameObject GameObject { get; set; }

    /// <summary>
    /// The name the window is registered and opened under, e.g. "MainUi.prefab".
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Run by UiManager once the window has closed.
    /// </summary>
    public System.Action CloseCallBack { get; set; }

    private ControlListeners m_Listeners = new ControlListeners();

    public virtual void Awake(params object[] paralist)
    {
    }

    public virtual void OnShow(params object[] paralist)
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Removes the listeners this window added, since its GameObject is pooled and reused.
    /// </summary>
    public virtual void OnClose()
    {
        m_Listeners.Clear();
    }

    public void AddButtonClickListener(Button btn, UnityAction action)
    {
        m_Listeners.AddButton(btn, action);
    }

    public void AddToggleClickListener(Toggle toggle, UnityAction<bool> action)
    {
        m_Listeners.AddToggle(toggle, action);
    }

    public bool ChangeImageSprite(string path, Image image)
    {
        return ControlListeners.ChangeImageSprite(path, image);
    }
}

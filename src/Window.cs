using System.Collections.Generic;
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

    protected List<Button> m_AllButton = new List<Button>();
    protected List<Toggle> m_AllToggle = new List<Toggle>();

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
        foreach (Button btn in m_AllButton)
        {
            btn.onClick.RemoveAllListeners();
        }
        foreach (Toggle toggle in m_AllToggle)
        {
            toggle.onValueChanged.RemoveAllListeners();
        }
        m_AllButton.Clear();
        m_AllToggle.Clear();
    }

    /// <summary>
    /// Makes action the button's only click listener.
    /// </summary>
    public void AddButtonClickListener(Button btn, UnityAction action)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(action);
        if (!m_AllButton.Contains(btn))
        {
            m_AllButton.Add(btn);
        }
    }

    /// <summary>
    /// Makes action the toggle's only change listener.
    /// </summary>
    public void AddToggleClickListener(Toggle toggle, UnityAction<bool> action)
    {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(action);
        if (!m_AllToggle.Contains(toggle))
        {
            m_AllToggle.Add(toggle);
        }
    }

    /// <summary>
    /// Shows the sprite at path on image; false when there is none.
    /// </summary>
    public bool ChangeImageSprite(string path, Image image)
    {
        Sprite sprite = Singleton<ResourceManager>.Instance.LoadResource<Sprite>(path);
        if (sprite == null)
        {
            return false;
        }
        image.sprite = sprite;
        return true;
    }
}

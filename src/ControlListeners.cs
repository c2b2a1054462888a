using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The listeners a window or an item puts on its controls. Views are pooled and shown again, so each
/// add replaces the control's listeners, and Clear removes them all before the view is reused.
/// </summary>
public class ControlListeners
{
    private List<Button> m_AllButton = new List<Button>();
    private List<Toggle> m_AllToggle = new List<Toggle>();

    /// <summary>
    /// Makes action the button's only click listener.
    /// </summary>
    public void AddButton(Button btn, UnityAction action)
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
    public void AddToggle(Toggle toggle, UnityAction<bool> action)
    {
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(action);
        if (!m_AllToggle.Contains(toggle))
        {
            m_AllToggle.Add(toggle);
        }
    }

    public void Clear()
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
    /// Shows the sprite at path on image; false when there is none.
    /// </summary>
    public static bool ChangeImageSprite(string path, Image image)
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

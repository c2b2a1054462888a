using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// UI 元素基类. Items are pooled and shown again, so each listener helper replaces the control's
/// listeners; Desotry removes them before the item goes back to the pool.
/// </summary>
public class BaseUItem : MonoBehaviour
{
    protected List<Button> m_AllButton = new List<Button>();
    protected List<Toggle> m_AllToggle = new List<Toggle>();

    public virtual void Desotry()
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

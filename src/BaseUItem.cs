using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// UI 元素基类. Items are pooled and shown again, so each listener helper replaces the control's
/// listeners; Desotry removes them before the item goes back to the pool.
/// </summary>
public class BaseUItem : MonoBehaviour
{
    private ControlListeners m_Listeners = new ControlListeners();

    public virtual void Desotry()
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

/*
 * Unity's event system calls the interface methods here when a pointer acts on this object. Each
 * method checks its own delegate field and, if one is set, passes on the event data, this
 * GameObject and the three stored parameters.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer-event component: each event calls its delegate with the event data, this object and the
/// three parameters that EventTriggerManager.RegisterEvent set.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IEndDragHandler
{
    public delegate void VoidDelegate(BaseEventData eventData, GameObject go, object param1, object param2, object param3);

    /// <summary>
    /// These are plain public fields: = replaces any handler, += chains several that run in the
    /// order they were added, and null makes that event do nothing.
    /// </summary>
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onEndDrag;

    /// <summary>
    /// These are read at each event rather than stored with a handler, so every delegate sees their
    /// current values, and changing them changes what later events pass.
    /// </summary>
    public object m_Param1;
    public object m_Param2;
    public object m_Param3;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(eventData, gameObject, m_Param1, m_Param2, m_Param3);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(eventData, gameObject, m_Param1, m_Param2, m_Param3);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(eventData, gameObject, m_Param1, m_Param2, m_Param3);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null)
        {
            onEnter(eventData, gameObject, m_Param1, m_Param2, m_Param3);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit(eventData, gameObject, m_Param1, m_Param2, m_Param3);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null)
        {
            onEndDrag(eventData, gameObject, m_Param1, m_Param2, m_Param3);
        }
    }
}

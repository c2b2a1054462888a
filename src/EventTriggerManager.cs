/*
 * Attaches an EventTriggerListener to a game object, or reuses the one already there, and stores
 * up to three caller parameters on it.
 */
using UnityEngine;

public class EventTriggerManager : Singleton<EventTriggerManager>
{
    public static EventTriggerListener RegisterEvent(GameObject go,object param1=null, object param2 = null, object param3 = null)
    {
        // 防止重复添加
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }

        // Every call overwrites all three parameters, so any that are omitted reset to null.
        listener.m_Param1 = param1;
        listener.m_Param2 = param2;
        listener.m_Param3 = param3;
      
        return listener;
    }

   
}

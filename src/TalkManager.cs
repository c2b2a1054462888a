/*
 * Loads the talk table in Init. StartStory then looks up a talk by id, logs an error and returns
 * for an unknown id, and otherwise pops up TalkUi, hands it the callback and shows the talk. Init
 * must run before StartStory.
 */
using System;
using UnityEngine;


public class TalkManager : Singleton<TalkManager>
{
    public TalkData m_TalkData;
    private TalkUi m_TalkUi;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        m_TalkData = ConfigManager.Instance.FindDataByName<TalkData>("Assets/GameData/Data/ProtobufData/TalkData.bytes");
    }

    /// <summary>
    /// 开始剧情
    /// </summary>
    /// <param name="id"></param>
    public void StartStory(int id, Action callback=null)
    {
        TalkBase talk = m_TalkData.FindTalkById(id);
        if (talk == null)
        {
            Debug.LogError("不包含此剧情ID:" + id);
            return;
        }

        m_TalkUi = UiManager.Instance.PopUpWnd("TalkUi.prefab", true, false, callback) as TalkUi;
        m_TalkUi.Show(talk);
    }

}

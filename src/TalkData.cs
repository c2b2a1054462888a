/*
 * Holds the dialogue table that XML or protobuf reads into TalkList. Each TalkBase is one story,
 * found by its Id through a dictionary that Init builds, and its lines are kept in list order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

/// <summary>
/// Stories, each a list of lines spoken by the left (Index 0) or right speaker.
/// </summary>
[System.Serializable]
[ProtoContract]
public class TalkData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("TalkList")]
    public List<TalkBase> TalkList { get; set; }

    /// <summary>
    /// This dictionary is empty until Init runs, so FindTalkById gives null for every id before
    /// then.
    /// </summary>
    [XmlIgnore]
    private Dictionary<int, TalkBase> m_AllTalkDic = new Dictionary<int, TalkBase>();

    public override void Init()
    {
        // Without this Clear, a second Init would throw on the first Id already present. A
        // duplicate Id within TalkList still makes Add throw, leaving the table built only up to
        // that entry.
        m_AllTalkDic.Clear();
        foreach (TalkBase talk in TalkList)
        {
            m_AllTalkDic.Add(talk.Id, talk);
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public TalkBase FindTalkById(int id)
    {
        TalkBase talk = null;
        m_AllTalkDic.TryGetValue(id, out talk);
        return talk;
    }
}

[System.Serializable]
[ProtoContract]
public class TalkBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlElement("TalkContentList")]
    public List<TalkContent> TalkContentList { get; set; }
}

[System.Serializable]
[ProtoContract]
public class TalkContent
{
    [ProtoMember(1)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Index")]
    public int Index { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Content")]
    public string Content { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("Sound")]
    public string Sound { get; set; }
}

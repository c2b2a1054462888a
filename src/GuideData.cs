/*
 * Describes guide rows, each holding a list of GuideEvent entries that can name targets through
 * GuideTargetData, all read from XML or protobuf with lists written as repeated elements.
 * GuideData indexes rows by Id once Init has run, and FindeGuideById returns null for any id not
 * indexed.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class GuideData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("GuideList")]
    public List<GuideStruct> GuideList { get; set; }

    [XmlIgnore]
    private Dictionary<int, GuideStruct> AllGuideDic = new Dictionary<int, GuideStruct>();

    public override void Init()
    {
        // Clearing first lets Init run again after a reload; a repeated Id in GuideList makes Add
        // throw.
        AllGuideDic.Clear();
        foreach (GuideStruct item in GuideList)
        {
            AllGuideDic.Add(item.Id, item);
        }
    }

    public GuideStruct FindeGuideById(int id)
    {
        GuideStruct item = null;
        AllGuideDic.TryGetValue(id, out item);
        return item;
    }
}

[System.Serializable]
[ProtoContract]
public class GuideStruct
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Replace")]
    public bool Replace { get; set; }

    /// <summary>
    /// With XmlElement on a list, each entry is a repeated sibling element named NoWindowList, with
    /// no wrapping element.
    /// </summary>
    [ProtoMember(4)]
    [XmlElement("NoWindowList")]
    public List<string> NoWindowList { get; set; }

    /// <summary>
    /// GuideEvents is a public field that starts as an empty list, unlike NoWindowList and
    /// GuideTargetList, which have no initializer; each entry appears in XML as its own GuideEvent
    /// element.
    /// </summary>
    [ProtoMember(5)]
    [XmlElement("GuideEvent")]
    public List<GuideEvent> GuideEvents = new List<GuideEvent>();
}

[System.Serializable]
[ProtoContract]
public class GuideEvent
{
    [ProtoMember(1)]
    [XmlAttribute("GuideType")]
    public GuideEnum GuideType { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("GuideTriType")]
    public GuideTriEnum GuideTriType { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("MeanTime")]
    public bool MeanTime { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("Black")]
    public bool Black { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("Text")]
    public string Text { get; set; }

    [ProtoMember(6)]
    [XmlAttribute("HandType")]
    public HandEnum HandType { get; set; }

    [ProtoMember(7)]
    [XmlAttribute("PosX")]
    public float PosX { get; set; }

    [ProtoMember(8)]
    [XmlAttribute("PosY")]
    public float PosY { get; set; }

    [ProtoMember(9)]
    [XmlAttribute("Click")]
    public bool Click { get; set; }

    [ProtoMember(10)]
    [XmlAttribute("Revert")]
    public bool Revert { get; set; }

    [ProtoMember(11)]
    [XmlAttribute("HideMask")]
    public bool HideMask { get; set; }

    [ProtoMember(12)]
    [XmlAttribute("Time")]
    public float Time { get; set; }

    [ProtoMember(13)]
    [XmlAttribute("Sound")]
    public string Sound { get; set; }

    /// <summary>
    /// Each event carries its own target list, so targets belong to one event and aren't shared
    /// across the row.
    /// </summary>
    [ProtoMember(14)]
    [XmlElement("GuideTargetList")]
    public List<GuideTargetData> GuideTargetList { get; set; }
}

[System.Serializable]
[ProtoContract]
public class GuideTargetData
{
    [ProtoMember(1)]
    [XmlAttribute("Path")]
    public string Path { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("IsUI")]
    public bool IsUI { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Index")]
    public int Index { get; set; }
}

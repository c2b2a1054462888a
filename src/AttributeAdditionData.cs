using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

/// <summary>
/// Crystal bonuses of a character upgrade, by the character's quality and level. Read through
/// ConfigManager.GetDataByClassName.
/// </summary>
[System.Serializable]
[ProtoContract]
public class AttributeAdditionData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("list")]
    public List<AttributeAdditionBase> list { get; set; }
}

[System.Serializable]
[ProtoContract]
public class AttributeAdditionBase
{
    [ProtoMember(1)]
    [XmlAttribute("Quality")]
    public int Quality { get; set; }

    /// <summary>
    /// The bonus counts for characters above this level.
    /// </summary>
    [ProtoMember(2)]
    [XmlAttribute("Level")]
    public int Level { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Value")]
    public float Value { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("IsFind")]
    public int IsFind { get; set; }
}

/*
 * Holds a list of rows, each with an Id, a Name and an integer Prob, read from XML or protobuf.
 * There is no index or Init override, so finding a row means walking ElfList.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class ElfData : ExcelBase
{
    [ProtoMember(2)]
    [XmlElement("ElfList")]
    public List<ElfBase> ElfList { get; set; }
}

[System.Serializable]
[ProtoContract]
public class ElfBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Prob")]
    public int Prob { get; set; }
}

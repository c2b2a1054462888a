/*
 * Holds one table of rows that load from XML attributes or protobuf fields, and indexes them by Id
 * for lookup. Init must run after ArchieveList is filled, because FindArchieve reads only the
 * index and returns null for any id not in it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class ArchieveData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("ArchieveList")]
    public List<ArchieveBase> ArchieveList { get; set; }

    [XmlIgnore]
    private Dictionary<int, ArchieveBase> m_AllArchieveDic = new Dictionary<int, ArchieveBase>();

    public override void Init()
    {
        m_AllArchieveDic.Clear();
        foreach (ArchieveBase archieve in ArchieveList)
        {
            // Dictionary.Add throws on a repeated Id, so every row needs a distinct Id, and a null
            // ArchieveList makes the loop throw.
            m_AllArchieveDic.Add(archieve.Id, archieve);
        }
    }

    public ArchieveBase FindArchieve(int id)
    {
        ArchieveBase archieve = null;
        m_AllArchieveDic.TryGetValue(id, out archieve);
        return archieve;
    }
}

[System.Serializable]
[ProtoContract]
public class ArchieveBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Once")]
    public bool Once { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("Cond")]
    public int Cond { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("Value")]
    public decimal Value { get; set; }

    [ProtoMember(6)]
    [XmlAttribute("Award")]
    public int Award { get; set; }

    [ProtoMember(7)]
    [XmlAttribute("Des")]
    public string Des { get; set; }

    [ProtoMember(8)]
    [XmlAttribute("IconPath")]
    public string IconPath { get; set; }
}

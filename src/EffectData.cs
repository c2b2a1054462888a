/*
 * Holds effect property rows that load from XML or protobuf and indexes them by Id. Construction
 * fills a default set of rows in code, and Init builds the index from whatever list is present.
 * FindEffectPropByID works only after Init, since the dictionary is created there.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class EffectData : ExcelBase
{
    /// <summary>
    /// The XML element name EffectPropertyList must match the exported data.
    /// </summary>
    [ProtoMember(1)]
    [XmlElement("EffectPropertyList")]
    public List<EffectProperty> EffectPropertyList { get; set; }

    private Dictionary<int, EffectProperty> m_EffectProDic;

    public override void Construction()
    {
        EffectPropertyList = new List<EffectProperty>();
        // Builds 40 rows with Ids 1 to 40 and OutLook strings "5000" to "5039"; for example i = 2
        // gives Id 3 and OutLook "5002". Time, TriTime and ZeroPos keep their default values.
        for (int i = 0; i < 40; i++)
        {
            EffectProperty effectProperty = new EffectProperty();
            effectProperty.Id = i + 1;
            effectProperty.SoundName = "";
            effectProperty.ParentTrs = "";
            effectProperty.OutLook = (5000 + i).ToString();
            EffectPropertyList.Add(effectProperty);
        }
    }

    public override void Init()
    {
        // A new dictionary is created on every call rather than cleared, and before the first Init
        // the field is null, so FindEffectPropByID would throw.
        m_EffectProDic = new Dictionary<int, EffectProperty>();
        for (int count = EffectPropertyList.Count, i = 0; i < count; i++)
        {
            EffectProperty item = EffectPropertyList[i];
            // Duplicate Ids are skipped rather than passed to Add, so the first row with a given
            // Id is kept and later ones are ignored.
            if (!m_EffectProDic.ContainsKey(item.Id))
            {
                m_EffectProDic.Add(item.Id, item);
            }
        }
    }

    public EffectProperty FindEffectPropByID(int id)
    {
        EffectProperty result;
        m_EffectProDic.TryGetValue(id, out result);
        return result;
    }
}

[System.Serializable]
[ProtoContract]
public class EffectProperty
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Des")]
    public string Des { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("OutLook")]
    public string OutLook { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("Time")]
    public float Time { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("TriTime")]
    public float TriTime { get; set; }

    [ProtoMember(6)]
    [XmlAttribute("EffectSoundName")]
    public string SoundName { get; set; }

    [ProtoMember(7)]
    [XmlAttribute("ZeroPos")]
    public bool ZeroPos { get; set; }

    [ProtoMember(8)]
    [XmlAttribute("ParentTrs")]
    public string ParentTrs { get; set; }
}

/*
 * Describes character rows that load from XML attributes or protobuf fields 1 to 22, and indexes
 * them by Id. Init rebuilds the index from CharacterList and has to run after loading. Until then
 * FindCharacter finds nothing; afterwards it finds every row whose Id was indexed.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class CharacterData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("CharacterList")]
    public List<CharacterBase> CharacterList { get; set; }

    [XmlIgnore]
    private Dictionary<int, CharacterBase> m_AllCharacter = new Dictionary<int, CharacterBase>();

    public override void Init()
    {
        // Clearing first lets Init run again after a reload without Add throwing on Ids that are
        // already indexed.
        m_AllCharacter.Clear();
        foreach (CharacterBase character in CharacterList)
        {
            // A repeated Id in the data makes Dictionary.Add throw partway through, leaving only
            // the earlier rows indexed.
            m_AllCharacter.Add(character.Id, character);
        }
    }

    public CharacterBase FindCharacter(int id)
    {
        // TryGetValue leaves character null on a miss, so an unknown id yields null rather than an
        // exception.
        CharacterBase character = null;
        m_AllCharacter.TryGetValue(id, out character);
        return character;
    }
}

[System.Serializable]
[ProtoContract]
public class CharacterBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("SkinName")]
    public string SkinName { get; set; }

    /// <summary>
    /// Attack is unsigned 64-bit, so it can't be negative and can hold values beyond int range,
    /// unlike the int fields around it.
    /// </summary>
    [ProtoMember(4)]
    [XmlAttribute("Attack")]
    public ulong Attack { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("Durability")]
    public int Durability { get; set; }

    [ProtoMember(6)]
    [XmlAttribute("UpGold")]
    public int UpGold { get; set; }

    [ProtoMember(7)]
    [XmlAttribute("AttackGoUp")]
    public int AttackGoUp { get; set; }

    [ProtoMember(8)]
    [XmlAttribute("UpCount")]
    public int UpCount { get; set; }

    [ProtoMember(9)]
    [XmlAttribute("CompGold")]
    public int CompGold { get; set; }

    [ProtoMember(10)]
    [XmlAttribute("SpecialId")]
    public int SpecialId { get; set; }

    [ProtoMember(11)]
    [XmlAttribute("StartParam")]
    public string StartParam { get; set; }

    [ProtoMember(12)]
    [XmlAttribute("UpParam")]
    public string UpParam { get; set; }

    [ProtoMember(13)]
    [XmlAttribute("FirstAward")]
    public int FirstAward { get; set; }

    [ProtoMember(14)]
    [XmlAttribute("UIScale")]
    public float UIScale { get; set; }

    [ProtoMember(15)]
    [XmlAttribute("OutLook")]
    public string OutLook { get; set; }

    [ProtoMember(16)]
    [XmlAttribute("SkinLook")]
    public string SkinLook { get; set; }

    [ProtoMember(17)]
    [XmlAttribute("IconPath")]
    public string IconPath { get; set; }

    /// <summary>
    /// Crit chance in percent.
    /// </summary>
    [ProtoMember(18)]
    [XmlAttribute("CriRate")]
    public int CriRate { get; set; }

    /// <summary>
    /// Rows of AttributeAdditionData with this quality add to the crystals paid on a level-up.
    /// </summary>
    [ProtoMember(19)]
    [XmlAttribute("Quality")]
    public int Quality { get; set; }

    /// <summary>
    /// Crystals paid by Character.Up for a tier not yet found: Random.Range(min, max), max excluded.
    /// </summary>
    [ProtoMember(20)]
    [XmlAttribute("GetMojingMin")]
    public int GetMojingMin { get; set; }

    /// <summary>
    /// Upper bound of the crystal draw described on GetMojingMin: with min 10 and max 20 the result
    /// falls in 10 to 19.
    /// </summary>
    [ProtoMember(21)]
    [XmlAttribute("GetMojingMax")]
    public int GetMojingMax { get; set; }

    /// <summary>
    /// Crystals paid by every level-up of this character.
    /// </summary>
    [ProtoMember(22)]
    [XmlAttribute("LevelUpAward")]
    public int LevelUpAward { get; set; }
}

using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

/// <summary>
/// Battle chapters. BattleManager steps to the next chapter by position, so the chapter with ID n
/// must stand at index n - 1.
/// </summary>
[System.Serializable]
[ProtoContract]
public class LevelData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("LevelList")]
    public List<LevelBase> LevelList { get; set; }

    [XmlIgnore]
    private Dictionary<int, LevelBase> m_AllLevelDic = new Dictionary<int, LevelBase>();

    public override void Init()
    {
        m_AllLevelDic.Clear();
        foreach (LevelBase level in LevelList)
        {
            m_AllLevelDic.Add(level.ID, level);
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public LevelBase FindLevel(int id)
    {
        LevelBase level = null;
        m_AllLevelDic.TryGetValue(id, out level);
        return level;
    }
}

[System.Serializable]
[ProtoContract]
public class LevelBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int ID { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("BGOutLook")]
    public string BGOutLook { get; set; }

    /// <summary>
    /// The chapter's stages in order; each holds one wave of monsters.
    /// </summary>
    [ProtoMember(4)]
    [XmlElement("LevelContentList")]
    public List<LevelContent> LevelContentList { get; set; }
}

[System.Serializable]
[ProtoContract]
public class LevelContent
{
    /// <summary>
    /// The stage's number over all chapters: 50 * (ID - 1) + position + 1.
    /// </summary>
    [ProtoMember(1)]
    [XmlAttribute("Level")]
    public int Level { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Exp")]
    public int Exp { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Mojing")]
    public ulong Mojing { get; set; }

    /// <summary>
    /// Monster ids, one per spawn point of the battle window.
    /// </summary>
    [ProtoMember(4)]
    [XmlElement("MonsterList")]
    public List<int> MonsterList { get; set; }
}

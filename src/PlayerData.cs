using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

/// <summary>
/// Player level table, keyed by Level. The list must be sorted by Level: the last row is the top
/// level.
/// </summary>
[System.Serializable]
[ProtoContract]
public class PlayerData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("PlayerLevelList")]
    public List<PlayerLevelBase> PlayerLevelList { get; set; }

    [XmlIgnore]
    private Dictionary<int, PlayerLevelBase> m_AllPlayerLevelDic = new Dictionary<int, PlayerLevelBase>();

    public override void Init()
    {
        m_AllPlayerLevelDic.Clear();
        foreach (PlayerLevelBase playerLevel in PlayerLevelList)
        {
            m_AllPlayerLevelDic.Add(playerLevel.Level, playerLevel);
        }
    }

    /// <summary>
    /// Takes a level, not a row id. Returns null for a level the table lacks.
    /// </summary>
    public PlayerLevelBase FindPlayerLevelBase(int level)
    {
        PlayerLevelBase playerLevel = null;
        m_AllPlayerLevelDic.TryGetValue(level, out playerLevel);
        return playerLevel;
    }
}

[System.Serializable]
[ProtoContract]
public class PlayerLevelBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Level")]
    public int Level { get; set; }

    /// <summary>
    /// Experience needed to reach this level.
    /// </summary>
    [ProtoMember(3)]
    [XmlAttribute("Exp")]
    public ulong Exp { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("Gold")]
    public ulong Gold { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("MagicMirror")]
    public ulong MagicMirror { get; set; }

    /// <summary>
    /// Production weight of each character tier, by position in CharacterList.
    /// </summary>
    [ProtoMember(6)]
    [XmlElement("MonsterProductPro")]
    public List<float> MonsterProductPro { get; set; }
}

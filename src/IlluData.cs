/*
 * Holds two codex tables, character entries and monster entries, read from XML or protobuf. Only
 * the monster table gets an index, keyed by MonsterID rather than by the row's own Id, so
 * FindMonsterIll takes a monster id. Character entries are found only by walking
 * CharacterIlluList.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class IlluData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("CharacterIlluList")]
    public List<CharacterIlluBase> CharacterIlluList { get; set; }

    [ProtoMember(2)]
    [XmlElement("MonsterIlluList")]
    public List<MonsterIlluBase> MonsterIlluList { get; set; }

    [XmlIgnore]
    private Dictionary<int, MonsterIlluBase> m_AllMonsterDic = new Dictionary<int, MonsterIlluBase>();

    public override void Init()
    {
        m_AllMonsterDic.Clear();
        foreach (MonsterIlluBase monsterIll in MonsterIlluList)
        {
            // Two rows with the same MonsterID make Add throw, so each monster can appear in one
            // row only; a null MonsterIlluList makes the loop throw.
            m_AllMonsterDic.Add(monsterIll.MonsterID, monsterIll);
        }
    }

    public MonsterIlluBase FindMonsterIll(int id)
    {
        MonsterIlluBase monsterIll = null;
        m_AllMonsterDic.TryGetValue(id, out monsterIll);
        return monsterIll;
    }
}

[System.Serializable]
[ProtoContract]
public class CharacterIlluBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Award")]
    public int Award { get; set; }

    /// <summary>
    /// IdList is a list of ints written as repeated IdList elements in XML; no index is built over
    /// it.
    /// </summary>
    [ProtoMember(4)]
    [XmlElement("IdList")]
    public List<int> IdList { get; set; }
}

/// <summary>
/// Monster codex row of IlluData, keyed there by MonsterID.
/// </summary>
[System.Serializable]
[ProtoContract]
public class MonsterIlluBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("MonsterID")]
    public int MonsterID { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("MonsterType")]
    public MonsterEnum MonsterType { get; set; }

    /// <summary>
    /// Gold paid per 100 kills of a normal monster, or per 10 of a boss.
    /// </summary>
    [ProtoMember(4)]
    [XmlAttribute("Award")]
    public int Award { get; set; }
}

/*
 * Holds the monster table that XML or protobuf reads into MonsterList. Once Init has run, it finds
 * a monster by its Id through a dictionary built from that list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class MonsterData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("MonsterList")]
    public List<MonsterBase> MonsterList { get; set; }

    /// <summary>
    /// Only Init fills this dictionary, so FindMonster finds nothing until Init has been called
    /// after loading.
    /// </summary>
    [XmlIgnore]
    private Dictionary<int, MonsterBase> m_AllMonsterDic = new Dictionary<int, MonsterBase>();

    public override void Init()
    {
        // Clearing first lets Init run again. Add throws on a duplicate Id, and a null MonsterList
        // throws before anything is added.
        m_AllMonsterDic.Clear();
        foreach (MonsterBase monster in MonsterList)
        {
            m_AllMonsterDic.Add(monster.Id, monster);
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public MonsterBase FindMonster(int id)
    {
        MonsterBase monster = null;
        m_AllMonsterDic.TryGetValue(id, out monster);
        return monster;
    }
}

[System.Serializable]
[ProtoContract]
public class MonsterBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("OutLook")]
    public string OutLook { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("Hp")]
    public decimal Hp { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("Gold")]
    public ulong Gold { get; set; }
}

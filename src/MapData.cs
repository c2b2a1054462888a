using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

/// <summary>
/// One row per scene, found by the scene's name.
/// </summary>
[System.Serializable]
[ProtoContract]
public class MapData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("MapList")]
    public List<MapBase> MapList { get; set; }

    [XmlIgnore]
    private Dictionary<string, MapBase> m_AllMapDic = new Dictionary<string, MapBase>();

    public override void Init()
    {
        m_AllMapDic.Clear();
        foreach (MapBase map in MapList)
        {
            m_AllMapDic.Add(map.Name, map);
        }
    }

    /// <summary>
    /// Returns null for a scene the table lacks.
    /// </summary>
    public MapBase GetSetByName(string name)
    {
        MapBase map = null;
        m_AllMapDic.TryGetValue(name, out map);
        return map;
    }
}

[System.Serializable]
[ProtoContract]
public class MapBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    /// <summary>
    /// The scene's name.
    /// </summary>
    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    /// <summary>
    /// Prefab loaded with the scene and kept until the next scene load; empty for none.
    /// </summary>
    [ProtoMember(3)]
    [XmlAttribute("SceneFX")]
    public string SceneFX { get; set; }
}

/*
 * Holds two tables, product rows and battle rows, that load from XML elements or protobuf, and
 * keeps a separate Id index for each. Init clears and refills both indexes, so it must run after
 * both lists are loaded. FindProduct and FindBattle read only their own index and return null for
 * ids not present. The two tables have independent Id spaces, so the same Id may appear in both.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class CulData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("ProductCulList")]
    public List<ProductCulData> ProductCulList { get; set; }

    [ProtoMember(2)]
    [XmlElement("BattleCulList")]
    public List<BattleCulData> BattleCulList { get; set; }

    [XmlIgnore]
    private Dictionary<int, ProductCulData> m_AllProductDic = new Dictionary<int, ProductCulData>();

    [XmlIgnore]
    private Dictionary<int, BattleCulData> m_AllBattleDic = new Dictionary<int, BattleCulData>();

    public override void Init()
    {
        m_AllProductDic.Clear();
        m_AllBattleDic.Clear();
        // Products are indexed before battles, so a null BattleCulList or a repeated battle Id
        // throws after the product index is already complete; a repeated Id within one list makes
        // Add throw.
        foreach (ProductCulData product in ProductCulList)
        {
            m_AllProductDic.Add(product.Id, product);
        }
        foreach (BattleCulData battle in BattleCulList)
        {
            m_AllBattleDic.Add(battle.Id, battle);
        }
    }

    public ProductCulData FindProduct(int id)
    {
        ProductCulData product = null;
        m_AllProductDic.TryGetValue(id, out product);
        return product;
    }

    /// <summary>
    /// Same lookup as FindProduct but against the battle index; an id taken from a product row
    /// finds nothing here unless a battle row happens to share it.
    /// </summary>
    public BattleCulData FindBattle(int id)
    {
        BattleCulData battle = null;
        m_AllBattleDic.TryGetValue(id, out battle);
        return battle;
    }
}

[System.Serializable]
[ProtoContract]
public class ProductCulData
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Content")]
    public string Content { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("Value")]
    public float Value { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("BaseCost")]
    public int BaseCost { get; set; }

    [ProtoMember(6)]
    [XmlAttribute("AddCost")]
    public int AddCost { get; set; }

    [ProtoMember(7)]
    [XmlAttribute("UpCount")]
    public int UpCount { get; set; }

    [ProtoMember(8)]
    [XmlAttribute("Des")]
    public string Des { get; set; }

    [ProtoMember(9)]
    [XmlAttribute("FunContent")]
    public string FunContent { get; set; }

    [ProtoMember(10)]
    [XmlAttribute("IconPath")]
    public string IconPath { get; set; }
}

[System.Serializable]
[ProtoContract]
public class BattleCulData
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Content")]
    public string Content { get; set; }

    /// <summary>
    /// Only battle rows carry CostType, so from Value onward their protobuf field numbers run one
    /// higher than in ProductCulData, and the two row types don't share a wire layout.
    /// </summary>
    [ProtoMember(4)]
    [XmlAttribute("CostType")]
    public CostEnum CostType { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("Value")]
    public float Value { get; set; }

    [ProtoMember(6)]
    [XmlAttribute("BaseCost")]
    public int BaseCost { get; set; }

    [ProtoMember(7)]
    [XmlAttribute("AddCost")]
    public int AddCost { get; set; }

    [ProtoMember(8)]
    [XmlAttribute("UpCount")]
    public int UpCount { get; set; }

    [ProtoMember(9)]
    [XmlAttribute("Des")]
    public string Des { get; set; }

    [ProtoMember(10)]
    [XmlAttribute("FunContent")]
    public string FunContent { get; set; }

    [ProtoMember(11)]
    [XmlAttribute("IconPath")]
    public string IconPath { get; set; }
}

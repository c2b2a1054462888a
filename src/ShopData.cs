using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
public class ShopData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("AllShopList")]
    public List<ShopBase> AllShopList { get; set; }

    [XmlIgnore]
    private Dictionary<int, ShopBase> m_AllShopDic = new Dictionary<int, ShopBase>();

    public override void Init()
    {
        m_AllShopDic.Clear();
        foreach (ShopBase shop in AllShopList)
        {
            m_AllShopDic.Add(shop.Id, shop);
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public ShopBase FindShopById(int id)
    {
        ShopBase shop = null;
        m_AllShopDic.TryGetValue(id, out shop);
        return shop;
    }
}

/// <summary>
/// A shop item. Its value is StartValue, raised to UpValueN once the item has been bought
/// ShowCountN times (0 turns a step off); UpValue4 is also the cap of a saved boost time.
/// </summary>
[System.Serializable]
[ProtoContract]
public class ShopBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    /// <summary>
    /// Also the format of the item's label, with {0} for its value.
    /// </summary>
    [ProtoMember(2)]
    [XmlAttribute("Name")]
    public string Name { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("IconPath")]
    public string IconPath { get; set; }

    /// <summary>
    /// A CostEnum number.
    /// </summary>
    [ProtoMember(4)]
    [XmlAttribute("CostType")]
    public int CostType { get; set; }

    [ProtoMember(5)]
    [XmlAttribute("CostCount")]
    public ulong CostCount { get; set; }

    /// <summary>
    /// Cool-down in seconds after a purchase.
    /// </summary>
    [ProtoMember(6)]
    [XmlAttribute("CD")]
    public float CD { get; set; }

    [ProtoMember(7)]
    [XmlAttribute("StartValue")]
    public int StartValue { get; set; }

    [ProtoMember(8)]
    [XmlAttribute("ShowCount1")]
    public int ShowCount1 { get; set; }

    [ProtoMember(9)]
    [XmlAttribute("UpValue1")]
    public int UpValue1 { get; set; }

    [ProtoMember(10)]
    [XmlAttribute("ShowCount2")]
    public int ShowCount2 { get; set; }

    [ProtoMember(11)]
    [XmlAttribute("UpValue2")]
    public int UpValue2 { get; set; }

    [ProtoMember(12)]
    [XmlAttribute("ShowCount3")]
    public int ShowCount3 { get; set; }

    [ProtoMember(13)]
    [XmlAttribute("UpValue3")]
    public int UpValue3 { get; set; }

    [ProtoMember(14)]
    [XmlAttribute("ShowCount4")]
    public int ShowCount4 { get; set; }

    [ProtoMember(15)]
    [XmlAttribute("UpValue4")]
    public int UpValue4 { get; set; }
}

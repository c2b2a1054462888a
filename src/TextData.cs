using System.Collections.Generic;
using System.Xml.Serialization;
using ProtoBuf;

/// <summary>
/// Word table: the Chinese content and its translations, found by id or by the CRC of the content.
/// </summary>
[System.Serializable]
[ProtoContract]
public class TextData : ExcelBase
{
    [ProtoMember(1)]
    [XmlElement("TextList")]
    public List<TextBase> TextList { get; set; }

    [XmlIgnore]
    private Dictionary<int, TextBase> m_AllTextDic = new Dictionary<int, TextBase>();

    [XmlIgnore]
    private Dictionary<uint, TextBase> m_AllCrcDic = new Dictionary<uint, TextBase>();

    /// <summary>
    /// The CRC key is taken over the content in its XML-escaped form, the form that
    /// LanguageManager.GetWordByContent hashes. Of two rows with the same content the first wins.
    /// </summary>
    public override void Init()
    {
        m_AllTextDic.Clear();
        m_AllCrcDic.Clear();
        foreach (TextBase text in TextList)
        {
            m_AllTextDic.Add(text.Id, text);
            if (string.IsNullOrEmpty(text.Content))
            {
                continue;
            }
            string escaped = text.Content.Replace("&", "&amp;")
                                  .Replace("\r\n", "&#xA;")
                                  .Replace("\n", "&#xA;")
                                  .Replace("<", "&lt;")
                                  .Replace(">", "&gt;")
                                  .Replace("\"", "&quot;");
            m_AllCrcDic.TryAdd(Crc32.GetCrc32(escaped), text);
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public TextBase FindTextBaseById(int id)
    {
        TextBase text = null;
        m_AllTextDic.TryGetValue(id, out text);
        return text;
    }

    /// <summary>
    /// Returns null when no content has this CRC.
    /// </summary>
    public TextBase FindTextBaseByCrc(uint crc)
    {
        TextBase text = null;
        m_AllCrcDic.TryGetValue(crc, out text);
        return text;
    }
}

[System.Serializable]
[ProtoContract]
public class TextBase
{
    [ProtoMember(1)]
    [XmlAttribute("ID")]
    public int Id { get; set; }

    /// <summary>
    /// Simplified Chinese, the text the code and the other tables hold.
    /// </summary>
    [ProtoMember(2)]
    [XmlAttribute("Content")]
    public string Content { get; set; }

    [ProtoMember(3)]
    [XmlAttribute("Traditional")]
    public string Traditional { get; set; }

    [ProtoMember(4)]
    [XmlAttribute("English")]
    public string English { get; set; }
}

/*
 * Translates UI strings into the device's language using a TextData table loaded in Init. Text can
 * be looked up either by the CRC32 of its XML-escaped source text or by id. Chinese returns the
 * source text as it is. Traditional and English return the stored translation with its entities
 * unescaped, and fall back to the source text when that translation is empty or no entry matches.
 */
using System;

public class LanguageManager : Singleton<LanguageManager>
{
    TextData m_TextData;

    /// <summary>
    /// Stays CHINESE until Init picks the language from the system setting.
    /// </summary>
    public LanguageEnum CurrentLanguage = LanguageEnum.CHINESE;

    public void Init()
    {
        m_TextData = Singleton<ConfigManager>.Instance.
             LoadBinary<TextData>("Assets/GameData/Data/ProtobufData/TextData.bytes");
        // Simplified Chinese maps to CHINESE and Traditional Chinese to HK; every other system
        // language maps to ENGLISH.
        if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.ChineseSimplified)
        {
            CurrentLanguage = LanguageEnum.CHINESE;
        }
        else if (UnityEngine.Application.systemLanguage == UnityEngine.SystemLanguage.ChineseTraditional)
        {
            CurrentLanguage = LanguageEnum.HK;
        }
        else
        {
            CurrentLanguage = LanguageEnum.ENGLISH;
        }
    }
    /// <summary>
    /// Null or empty input is returned unchanged, without a lookup.
    /// </summary>
    public string GetWordByContent(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return content;
        }

        // "&" is replaced first so the entities added by later replacements are not escaped again,
        // and "\r\n" before "\n" so a CRLF becomes one "&#xA;". For example, "A & B\r\n<x>"
        // becomes "A &amp; B&#xA;&lt;x&gt;".
        string escaped = content.Replace("&", "&amp;")
                                  .Replace("\r\n", "&#xA;")
                                  .Replace("\n", "&#xA;")
                                  .Replace("<", "&lt;")
                                  .Replace(">", "&gt;")
                                  .Replace("\"", "&quot;");
        if (m_TextData == null)
        {
            return content;
        }
        // The key is the CRC32 of the escaped text, so the source string must match the table
        // entry exactly, including its line breaks.
        uint crc = Crc32.GetCrc32(escaped);
        TextBase textBase = m_TextData.FindTextBaseByCrc(crc);
        if (textBase != null)
        {
            // For CHINESE the caller's own string is returned, not a copy from the table.
            if (CurrentLanguage == LanguageEnum.CHINESE)
            {
                return content;
            }
            else if (CurrentLanguage == LanguageEnum.HK)
            {
                if (string.IsNullOrEmpty(textBase.Traditional) == false)
                {
                   // The translation is unescaped with "&amp;" restored after the other entities,
                   // so a literal "&lt;" in the text does not turn into "<".
                   return  textBase.Traditional.Replace("&lt;", "<").
                        Replace("&gt;", ">").Replace("&#xA;", Environment.NewLine).Replace("&quot;", "\"").Replace("&amp;", "&");
                }
                else
                {
                    return content;
                }
            }
            else if (CurrentLanguage == LanguageEnum.ENGLISH)
            {
                if (string.IsNullOrEmpty(textBase.English) == false)
                {
                    // "&#xA;" becomes Environment.NewLine, so translated line breaks follow the
                    // platform's newline.
                    return textBase.English.Replace("&lt;", "<").
                        Replace("&gt;", ">").Replace("&#xA;", Environment.NewLine).Replace("&quot;", "\"").Replace("&amp;", "&");
                }
                else
                {
                    return content;
                }
            }
        }
        return content;
    }

    /// <summary>
    /// Requires Init to have loaded m_TextData. An unknown id returns an empty string; otherwise
    /// the table's Content is the Chinese text and the fallback for missing translations.
    /// </summary>
    public string GetWordById(int id)
    {
        TextBase textBase = m_TextData.FindTextBaseById(id);
        string content = "";
        if (textBase != null)
        {
            content = textBase.Content;
            if (CurrentLanguage == LanguageEnum.CHINESE)
            {
                return content;
            }
            else if (CurrentLanguage == LanguageEnum.HK)
            {
                if (string.IsNullOrEmpty(textBase.Traditional) == false)
                {
                    return textBase.Traditional.Replace("&lt;", "<").
                        Replace("&gt;", ">").Replace("&#xA;", Environment.NewLine).Replace("&quot;", "\"").Replace("&amp;", "&");
                }
                else
                {
                    return content;
                }
            }
            else if (CurrentLanguage == LanguageEnum.ENGLISH)
            {
                if (string.IsNullOrEmpty(textBase.English) == false)
                {
                    return textBase.English.Replace("&lt;", "<").
                        Replace("&gt;", ">").Replace("&#xA;", Environment.NewLine).Replace("&quot;", "\"").Replace("&amp;", "&");
                }
                else
                {
                    return content;
                }
            }
        }
        return content;
    }
}

/*
 * A Text component whose setter, while the game is playing, swaps any non-empty value for
 * LanguageManager.GetWordByContent's result before storing it; the getter returns the stored
 * string unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 语言文字
/// </summary>
[AddComponentMenu("UI/GText", 10)]
public class GText : Text
{
    public override string text
    {
        get
        {
            return m_Text;
        }
        set
        {
            if (Application.isPlaying&&!string.IsNullOrEmpty(value))
            {
                value = Singleton<LanguageManager>.Instance.GetWordByContent(value);
            }
            // Clearing marks only the vertices dirty, and is skipped when the text is already
            // empty.
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(m_Text))
                    return;
                m_Text = "";
                SetVerticesDirty();
            }
            else if (m_Text != value)
            {
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
    }
}

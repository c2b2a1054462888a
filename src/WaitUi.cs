/*
 * Shows word 56 from the language table, then types word 57 over one second, repeating forever.
 */
using DG.Tweening;
using UnityEngine.UI;

public class WaitUi : Window
{
    private WaitPanel m_Panel;

    public override void Awake(params object[] paralist)
    {
        m_Panel = GameObject.GetComponent<WaitPanel>();
        m_Panel.m_WaitText.text = Singleton<LanguageManager>.Instance.GetWordById(56);
        m_Panel.m_WaitText.DOText(Singleton<LanguageManager>.Instance.GetWordById(57), 1.0f).SetLoops(-1);
    }
}

/*
 * Shows a floating text that rises 60 units over 2 seconds, fades to 0.2 alpha in 0.3 seconds and
 * is then released through ObjectManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HintItem : BaseUItem
{
    public CanvasGroup m_CanvasGroup;
    public Text m_ContentTex;

    RectTransform rectTransform;

    public void Show(string text)
    {
        // Reset because the last fade left it at 0.2.
        m_CanvasGroup.alpha = 1f;
        m_ContentTex.text = text;
        rectTransform = transform as RectTransform;
        rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + 60f, 2f).OnComplete(() => {
            m_CanvasGroup.DOFade(0.2f, 0.3f).OnComplete(FinishMove);
        });
    }

    void FinishMove()
    {
        Singleton<ObjectManager>.Instance.ReleaseObject(gameObject);
    }
}

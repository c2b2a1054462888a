/*
 * Shows a damage number that rises 50 units over 1.5 seconds, fades and is released through
 * ObjectManager; crits turn it red and show m_CritObj.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReduceHpItem : BaseUItem
{
    public CanvasGroup m_CanvasGroup;
    public Text m_ContentTex;
    public GameObject m_CritObj;

    public void Show(decimal atk, RectTransform rectTransform, bool isCrit = false)
    {
        m_CanvasGroup.alpha = 1f;
        if (isCrit)
        {
            m_CritObj.SetActive(true);
            m_ContentTex.color = Color.red;
        }
        else
        {
            m_CritObj.SetActive(false);
            m_ContentTex.color = Color.yellow;
        }
        // The value is negated so it displays as a loss; the rise moves the passed rectTransform,
        // which need not be this item's own.
        m_ContentTex.text = GameGlobalManager.NumUnit(-atk, true);
        rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + 50f, 1.5f).OnComplete(()=> {
            m_CanvasGroup.DOFade(0.2f, 0.3f).OnComplete(FinishMove);
        });
    }

    void FinishMove()
    {
        Singleton<ObjectManager>.Instance.ReleaseObject(gameObject);
    }
}

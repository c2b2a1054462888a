/*
 * Plays a dialogue script in a talk window. Show starts at the first TalkContent, and ContentShow
 * types its localized text over two seconds, highlights the speaking side and plays its sound.
 * Next first finishes a line still being typed and only then moves on; after the last line, or on
 * back, a black overlay fades in and the window closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TalkUi : Window
{
    public TalkPanel m_Panel;

    int m_Index = 0;
    TalkBase m_CurTalkBase;

    Tweener m_TextTweener;
    public override void Awake(params object[] paralist)
    {       
        m_Panel = GameObject.GetComponent<TalkPanel>();
        // Moves the next-arrow 20 units right and back every 0.8 seconds, looping without end (-1)
        // in yoyo mode.
        m_Panel.m_NextTrs.DOAnchorPosX(m_Panel.m_NextTrs.anchoredPosition.x + 20f, 0.8f).SetLoops(-1, LoopType.Yoyo);
        AddButtonClickListener(m_Panel.m_BackBtn, OnClickClose);
        AddButtonClickListener(m_Panel.m_NextBtn, OnClickNext);
    }
    /// <summary>
    /// Must be called before the next button is used, since OnClickNext reads the tweener and list
    /// it sets up.
    /// </summary>
    public void Show(TalkBase talkBase)
    {
        m_CurTalkBase = talkBase;
        m_Index = 0;
        ContentShow(talkBase.TalkContentList[m_Index]);
    }
    void ContentShow(TalkContent talkContent)
    {
        m_Panel.m_TalkName.text = talkContent.Name;
        m_Panel.m_ContentText.text = "";
        // Index 0 puts the left portrait at full colour and dims the right to 0.6 grey; any other
        // index does the reverse.
        if (talkContent.Index == 0)
        {
            m_Panel.m_LeftImage.color = new Color32(255, 255, 255, 255);
            m_Panel.m_RightImage.color = new Color(0.6f, 0.6f, 0.6f, 1f);
        }
        else
        {
            m_Panel.m_RightImage.color = new Color32(255, 255, 255, 255);
            m_Panel.m_LeftImage.color = new Color(0.6f, 0.6f, 0.6f, 1f);
        }
        m_TextTweener = m_Panel.m_ContentText.DOText(Singleton<LanguageManager>.Instance.GetWordByContent(talkContent.Content), 2f, true, ScrambleMode.None);
        MonoSingleton<SoundManager>.Instance.PlayStorySound(talkContent.Sound);
    }
    void OnClickClose()
    {
        m_Panel.m_BlackImage.color = new Color32(0, 0, 0, 0);
        m_Panel.m_BlackImage.gameObject.SetActive(true);
        m_Panel.m_BlackImage.DOFade(1, 1.5f).OnComplete(() =>
        {
            Singleton<UiManager>.Instance.CloseWnd(this);
        });
    }
    void OnClickNext()
    {
        // With a three-line talk, clicking at index 2 after typing ends makes it 3, which is past
        // the last index, so the window closes.
        if (!m_TextTweener.IsPlaying())
        {
            m_Index++;
            if (m_Index > m_CurTalkBase.TalkContentList.Count - 1)
            {
                OnClickClose();
            }
            else
            {
                ContentShow(m_CurTalkBase.TalkContentList[m_Index]);
            }
        }
        else
        {
            m_TextTweener.Complete();
        }
    }
}

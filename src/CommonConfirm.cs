/*
 * A confirm dialog. Show fills in the title and content, stores both callbacks and wires both
 * buttons. It uses the given button labels, or LanguageManager words 94 and 373 when a label is
 * null or empty. Confirm, cancel and the Escape key each destroy the dialog before running the
 * matching callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏确认框
/// </summary>
public class CommonConfirm : BaseUItem
{
    public Text m_Title;
    public Text m_Content;

    public Button m_ConfirmBtn;
    public Text m_ConfirmText;

    public Button m_CancleBtn;
    public Text m_CancleText;

    private UnityEngine.Events.UnityAction m_ConfirmCallBack;
    private UnityEngine.Events.UnityAction m_CancleCallBack;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCancle();
        }
    }

    public void Show(string title,string content, UnityEngine.Events.UnityAction confirmCallBack, UnityEngine.Events.UnityAction cancleCallBack, string confirmText, string cancleText)
    {
        m_Title.text = title;
        m_Content.text = content;
        m_ConfirmCallBack = confirmCallBack;
        m_CancleCallBack = cancleCallBack;
        if (!string.IsNullOrEmpty(confirmText))
        {
            m_ConfirmText.text = confirmText;
        }
        else
        {
            m_ConfirmText.text = LanguageManager.Instance.GetWordById(94);
        }
        if (!string.IsNullOrEmpty(cancleText))
        {
            m_CancleText.text = cancleText;
        }
        else
        {
            m_CancleText.text = LanguageManager.Instance.GetWordById(373);
        }
        AddButtonClickListener(m_ConfirmBtn, OnConfirm);
        AddButtonClickListener(m_CancleBtn, OnCancle);
    }
    private void OnConfirm()
    {
        // Object.Destroy takes effect only after the current frame's update, so the callback still
        // runs on a live object. Clearing the field afterwards keeps it from firing again.
        UnityEngine.Object.Destroy(gameObject);
        m_ConfirmCallBack?.Invoke();
        m_ConfirmCallBack = null;
    }

    private void OnCancle()
    {
        UnityEngine.Object.Destroy(gameObject);
        m_CancleCallBack?.Invoke();
        m_CancleCallBack = null;
    }
}

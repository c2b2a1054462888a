/*
 * Popup that shows the gold and Mojing awarded on a level-up; the caller opens it and passes the
 * amounts to LevelUp. Closing it, by button or Escape, starts guide 4.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpUi : Window
{
    LevelUpPanel m_Panel;

    public override void Awake(params object[] paralist)
    {
        m_Panel = GameObject.GetComponent<LevelUpPanel>();
        AddButtonClickListener(m_Panel.m_LevelUpConfirmBtn, OnClickLevelUpConfirm);
    }

    /// <summary>
    /// While this popup is showing, Escape closes it, as its confirm button does.
    /// </summary>
    public override void Update()
    {
        if (UiManager.Instance.IsShowWindow("LevelUpUi.prefab"))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickLevelUpConfirm();
            }
        }
    }

    void OnClickLevelUpConfirm()
    {
        UiManager.Instance.CloseWnd(this, false);
    }

    /// <summary>
    /// Only sets the two award texts; it must be called after Awake, which assigns m_Panel.
    /// </summary>
    public void LevelUp(ulong gold, ulong magicsmirror)
    {
        m_Panel.m_UpAwardGoldText.text = gold.ToString();
        m_Panel.m_UpMojingText.text = magicsmirror.ToString();
    }

    public override void OnClose()
    {
        // Guide 4 starts each time this popup closes.
        base.OnClose();
        GuideManager.Instance.StartGuide(4);
    }
}

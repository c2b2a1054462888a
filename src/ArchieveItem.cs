/*
 * Displays one achievement row. Show sets the icon, calls Refresh and wires the claim button to
 * the caller's action. Refresh rebuilds all text and visibility from the passed achievement, so it
 * can be called again by itself whenever progress or claim status changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchieveItem : BaseUItem
{
    /// <summary>
    /// 头像
    /// </summary>
    public Image m_Icon;

    /// <summary>
    /// 名字
    /// </summary>
    public Text m_NameTex;

    /// <summary>
    /// 介绍
    /// </summary>
    public Text m_DesTex;

    /// <summary>
    /// 进度条
    /// </summary>
    public Image m_JinDuImage;

    /// <summary>
    /// 进度条文字
    /// </summary>
    public Text m_JinDuTex;

    /// <summary>
    /// 领取按钮
    /// </summary>
    public Button m_AwardBtn;

    /// <summary>
    /// 已领取
    /// </summary>
    public GameObject m_AlreadyObj;

    /// <summary>
    /// 魔晶奖励文字
    /// </summary>
    public Text m_AwardText;

    public GameObject m_SkinAwardText;

    public GameObject m_MojingAwardText;

    public void Show(Archieve archieve, UnityEngine.Events.UnityAction unityAction)
    {
        ChangeImageSprite(archieve.Data.IconPath, m_Icon);

        Refresh(archieve);

        // The click only forwards to the caller's action, and the row changes nothing by itself
        // when pressed.
        AddButtonClickListener(m_AwardBtn, unityAction);
    }

    public void Refresh(Archieve archieve)
    {
        m_NameTex.text = archieve.Data.Name;

        m_DesTex.text = archieve.Data.Des;

        m_AwardText.text = GameGlobalManager.NumUnit(archieve.Data.Award);

        m_JinDuTex.text = string.Format("{0}/{1}", GameGlobalManager.NumUnit(archieve.CurPlan, false), GameGlobalManager.NumUnit(archieve.Data.Value, false));

        // There are four states. One-time and claimed shows the claimed marker with a white bar.
        // One-time and unclaimed shows the button with the tinted bar. Repeatable and finished
        // only tints the bar, so the button and marker stay as an earlier call left them.
        // Unfinished shows the button with a white bar.
        if (archieve.IsFinish())
        {
            if (archieve.Data.Once)
            {
                if (archieve.IsGetAward())
                {
                    m_AlreadyObj.SetActive(true);
                    m_AwardBtn.gameObject.SetActive(false);
                    m_JinDuImage.color = Color.white;
                }
                else
                {
                    m_AlreadyObj.SetActive(false);
                    m_AwardBtn.gameObject.SetActive(true);
                    m_JinDuImage.color = new Color(0.9137255f, 1, 0, 1);
                }
            }
            else
            {
                m_JinDuImage.color = new Color(0.9137255f, 1, 0, 1);
            }
        }
        else
        {
            m_AlreadyObj.SetActive(false);
            m_AwardBtn.gameObject.SetActive(true);
            m_JinDuImage.color = Color.white;
        }

        // One-time achievements show the skin reward label, and repeatable ones show
        // m_MojingAwardText instead.
        if (archieve.Data.Once)
        {
            m_SkinAwardText.SetActive(true);
            m_MojingAwardText.SetActive(false);
        }
        else
        {
            m_SkinAwardText.SetActive(false);
            m_MojingAwardText.SetActive(true);
        }

        // Image clamps fillAmount to 0..1, so progress past the target shows a full bar.
        m_JinDuImage.fillAmount = (float)(archieve.CurPlan / archieve.Data.Value);
    }
}

/*
 * Shows a health fraction by casting it to the image fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpItem : BaseUItem
{
    public Image m_HpImage;

    public void Refresh(decimal val)
    {
        m_HpImage.fillAmount = (float)val;
    }
}

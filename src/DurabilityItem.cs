/*
 * Draws a number as up to four colored pips. Each pip greedily takes the largest block size that
 * fits, from 3^6+1 = 730 down through 244, 82, 28 and 10 to 3^1+1 = 4, then 1. m_OmitObj shows
 * when some value remains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DurabilityItem : BaseUItem
{
    public List<Image> m_AllDurList;

    public GameObject m_OmitObj;

    private List<Color> m_AllColorList = new List<Color>();

    public void Refresh(int dur)
    {
        int i = 0;
        m_AllColorList.Clear();
        // At most four pips are taken (i from 0 to 3): 100 gives yellow 82, blue 10, green 4 and
        // green 4 with nothing left. 1000 gives black, white, blue and blue and leaves 6, so the
        // omit marker shows.
        while(dur > 0 && i <= 3)
        {
            if (dur >= Mathf.Pow(3, 6) + 1)
            {
                m_AllColorList.Add(Color.black);
                dur -= ((int)Mathf.Pow(3, 6) + 1);
            }
            else if (dur >= Mathf.Pow(3, 5) + 1)
            {
                m_AllColorList.Add(Color.white);
                dur -= ((int)Mathf.Pow(3, 5) + 1);
            }
            else if (dur >= Mathf.Pow(3, 4) + 1)
            {
                m_AllColorList.Add(Color.yellow);
                dur -= ((int)Mathf.Pow(3, 4) + 1);
            }
            else if (dur >= Mathf.Pow(3, 3) + 1)
            {
                m_AllColorList.Add(Color.cyan);
                dur -= ((int)Mathf.Pow(3, 3) + 1);
            }
            else if (dur >= Mathf.Pow(3, 2) + 1)
            {
                m_AllColorList.Add(Color.blue);
                dur -= ((int)Mathf.Pow(3, 2) + 1);
            }
            else if (dur >= Mathf.Pow(3, 1) + 1)
            {
                m_AllColorList.Add(Color.green);
                dur -= ((int)Mathf.Pow(3, 1) + 1);
            }
            else
            {
                m_AllColorList.Add(Color.red);
                dur -= 1;
            }
            i++;
        }
        // Images beyond the pip count are hidden; colors beyond the image count are not drawn.
        for (int j = 0; j < m_AllDurList.Count; j++)
        {
            if (j <= m_AllColorList.Count - 1)
            {
                m_AllDurList[j].gameObject.SetActive(true);
                m_AllDurList[j].color = m_AllColorList[j];
            }
            else
            {
                m_AllDurList[j].gameObject.SetActive(false);
            }
        }

        if (dur > 0)
        {
            m_OmitObj.SetActive(true);
        }
        else
        {
            m_OmitObj.SetActive(false);
        }
        
    }
}

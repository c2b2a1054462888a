/*
 * Builds one shop entry and keeps it current. Show logs a button-show event to the ByteDance
 * AppLogService, sets the cost label, stores Data and calls Refresh. It then binds the button so
 * each click logs a click event before running the caller's action. Refresh picks the entry's
 * current tier from how often it has been used and fills the name and next-tier text. Once Data is
 * set, Update redraws the cooldown bar and a per-id timer every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using LitJson;
using ByteDance.Union;

/// <summary>
/// 商店内容
/// </summary>
public class ShopItem : BaseUItem
{
    /// <summary>
    /// 图标
    /// </summary>
    public Image m_Icon;
    /// <summary>
    /// 名字文本
    /// </summary>
    public Text m_NameTex;
    /// <summary>
    /// 下一级数据
    /// </summary>
    public Text m_NextDes;
    /// <summary>
    /// 进度条图标
    /// </summary>
    public Image m_JinDuImage;
    /// <summary>
    /// 进度文本
    /// </summary>
    public Text m_JinDuTex;
    /// <summary>
    /// 显示按钮
    /// </summary>
    public Button m_ShowBtn;
    /// <summary>
    /// 时间文本
    /// </summary>
    public Text m_TimeTex;
    /// <summary>
    /// 花费文本
    /// </summary>
    public Text m_CostText;
    /// <summary>
    /// 魔晶文本
    /// </summary>
    public Text m_MojingText;
    /// <summary>
    /// 数据
    /// </summary>
    public ShopBase Data { get; set; }

    /// <summary>
    /// 显示界面
    /// </summary>
    public void Show(ShopBase shopBase, UnityAction unityAction)
    {
        //上报按钮展示
        JsonData jsonData = new JsonData();
        jsonData["ad_type"] = "激励视频";
        jsonData["ad_position"] = shopBase.Name;
        jsonData["ad_position_type"] = "养成";
        jsonData["rit_id"] = "YOUR_REWARD_VIDEO_AD_UNIT_ID";
        ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_button_show", jsonData.ToJson());
        

        // A CostCount of 1 shows language word 113 and 2 shows "$:2"; any other value leaves the
        // label's existing text.
        if (shopBase.CostCount == 1)
        {
            m_CostText.text = Singleton<LanguageManager>.Instance.GetWordById(113);
        }
        else if (shopBase.CostCount == 2)
        {
            m_CostText.text = string.Format("$:{0}", shopBase.CostCount);
        }
        m_CostText.gameObject.SetActive(true);
        m_MojingText.gameObject.SetActive(false);
        Data = shopBase;
        Refresh();
        ChangeImageSprite(shopBase.IconPath, m_Icon);
        // The click event is logged even when unityAction is null.
        AddButtonClickListener(m_ShowBtn, () =>
        {
            JsonData clickData = new JsonData();
            clickData["ad_type"] = "激励视频";
            clickData["ad_position"] =  shopBase.Name;
            clickData["ad_position_type"] = "养成";
            clickData["rit_id"] = "YOUR_REWARD_VIDEO_AD_UNIT_ID";
            ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_button_click", clickData.ToJson());

            if ( unityAction != null)
            {
                unityAction();
            }
        });
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public void Refresh()
    {
        // Tiers are tested from 4 down to 1, and a ShowCount of 0 skips that tier. Example: with
        // ShowCount1..4 = 5, 10, 20, 0 and useCount 12, tier 4 is skipped, 12 < 20 and 12 >= 10,
        // so shopLevel is UpValue2, nextShowCount is 20 and nextLevel is UpValue3. Below
        // ShowCount1, StartValue stays in force.
        int useCount = Singleton<GamePlayManager>.Instance.GetShopCount(Data.Id);
        int shopLevel = Data.StartValue;
        int nextShowCount = 0;
        int nextLevel = 0;
        if (useCount >= Data.ShowCount4 && Data.ShowCount4 != 0)
        {
            shopLevel = Data.UpValue4;
            m_NextDes.gameObject.SetActive(true);
            // At tier 4 there is no next tier, so nextShowCount and nextLevel stay 0 and word 29
            // is shown instead.
            m_NextDes.text = Singleton<LanguageManager>.Instance.GetWordById(29);
        }
        else if (useCount >= Data.ShowCount3 && Data.ShowCount3 != 0)
        {
            shopLevel = Data.UpValue3;
            m_NextDes.gameObject.SetActive(true);
            nextShowCount = Data.ShowCount4;
            nextLevel = Data.UpValue4;
        }
        else if (useCount >= Data.ShowCount2 && Data.ShowCount2 != 0)
        {
            shopLevel = Data.UpValue2;
            m_NextDes.gameObject.SetActive(true);
            nextShowCount = Data.ShowCount3;
            nextLevel = Data.UpValue3;
        }
        else if (useCount >= Data.ShowCount1 && Data.ShowCount1 != 0)
        {
            shopLevel = Data.UpValue1;
            m_NextDes.gameObject.SetActive(true);
            nextShowCount = Data.ShowCount2;
            nextLevel = Data.UpValue2;
        }
        else
        {
            m_NextDes.gameObject.SetActive(true);
            nextShowCount = Data.ShowCount1;
            nextLevel = Data.UpValue1;
        }
        // For these ids, both levels are integer-divided by 60 before formatting, so 150 shows as
        // 2. The next-tier line joins word 30, filled with the uses still needed, to the name
        // pattern with every brace wrapped in a color tag, so the next value stands out.
        if (Data.Id == 1 || Data.Id == 2 || Data.Id == 3 || Data.Id == 4 || Data.Id == 10 || Data.Id == 11
            || Data.Id == 12 || Data.Id == 13)
        {
            m_NameTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(Data.Name), shopLevel / 60);
            m_NextDes.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(30), nextShowCount - useCount)
                + string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(Data.Name).Replace("{", "<color=#DC143C>{").Replace("}", "}</color>"), nextLevel / 60);
            m_TimeTex.gameObject.SetActive(true);
            // As in the tier check above, a ShowCount4 of 0 is an unused tier, not the top one.
            if (useCount >= Data.ShowCount4 && Data.ShowCount4 != 0)
            {
                // Restores word 29, which the next-tier line above overwrote for the top tier.
                m_NextDes.text = Singleton<LanguageManager>.Instance.GetWordById(29);
            }
        }
        else if(Data.Id == 6)
        {
            // Id 6 uses the same layout without the division by 60 and hides the timer label.
            m_NameTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(Data.Name), shopLevel);
            m_NextDes.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(30), nextShowCount - useCount)
                + string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(Data.Name).Replace("{", "<color=#DC143C>{").Replace("}", "}</color>"), nextLevel);
            m_TimeTex.gameObject.SetActive(false);
            if (useCount >= Data.ShowCount4 && Data.ShowCount4 != 0)
            {
                m_NextDes.text = Singleton<LanguageManager>.Instance.GetWordById(29);
            }
        }
        else
        {
            // Other ids show the raw name with no tier value, and their next-tier text is always
            // word 29.
            m_NameTex.text = Data.Name;
            m_NextDes.text =  Singleton<LanguageManager>.Instance.GetWordById(29);
            m_TimeTex.gameObject.SetActive(false);
        }
    }
    private void Update()
    {
        if (Data != null)
        {
            // A cd of 0 or less counts as ready and shows word 31 with a full bar. Otherwise the
            // bar shows the elapsed share: CD 60 and cd 15 give (60 - 15) / 60 = 0.75.
            float cd = Singleton<GamePlayManager>.Instance.GetShopCD(Data.Id);
            if (cd <= 0)
            {
                m_JinDuTex.text = Singleton<LanguageManager>.Instance.GetWordById(31);
                m_JinDuImage.fillAmount = 1;
            }
            else
            {
                m_JinDuTex.text = string.Format( Singleton<LanguageManager>.Instance.GetWordById(32), cd);
                m_JinDuImage.fillAmount = (Data.CD - cd) / Data.CD;
            }
            // Each timed id reads its own GamePlayManager timer and formats it with word 33. Ids
            // not listed here keep whatever m_TimeTex already holds.
            if (Data.Id == 1)
            {
                m_TimeTex.text = string.Format( Singleton<LanguageManager>.Instance.GetWordById(33), Singleton<GamePlayManager>.Instance.ShopGoldUpTime);
            }
            else if (Data.Id == 2)
            {
                m_TimeTex.text = string.Format( Singleton<LanguageManager>.Instance.GetWordById(33), Singleton<GamePlayManager>.Instance.ShopCharacterSpeedTime);
            }
            else if (Data.Id == 3)
            {
                m_TimeTex.text = string.Format( Singleton<LanguageManager>.Instance.GetWordById(33), Singleton<GamePlayManager>.Instance.ShopAddAtkTime);
            }
            else if (Data.Id == 4)
            {
                m_TimeTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(33), Singleton<GamePlayManager>.Instance.ShopAccumSpeedTime);
            }
            else if (Data.Id == 10)
            {
                m_TimeTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(33), Singleton<GamePlayManager>.Instance.ShopAutoCompSpeedTime);
            }
            else if (Data.Id == 11)
            {
                m_TimeTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(33), Singleton<GamePlayManager>.Instance.ShopAutoPoductSpeedTime);
            }
            else if (Data.Id == 12)
            {
                m_TimeTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(33), Singleton<GamePlayManager>.Instance.ShopElfAutoTime);
            }
            else if(Data.Id == 13)
            {
                m_TimeTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(33), Singleton<GamePlayManager>.Instance.ShopPartyNightSpeedTime);
            }
            else if(Data.Id == 9)
            {
                // An empty NoAdTime clears the label. Otherwise the stored time is parsed, and the
                // span from UnbiasedTime's current time is shown as days, hours and minutes
                // through word 347.
                if (string.IsNullOrEmpty(Singleton<GamePlayManager>.Instance.NoAdTime))
                {
                    m_TimeTex.text = "";
                }
                else
                {
                    TimeSpan timeSpan = Convert.ToDateTime(Singleton<GamePlayManager>.Instance.NoAdTime) - MonoSingleton<UnbiasedTime>.Instance.Now();
                    m_TimeTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(347), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
                }
            }
        }
    }
}

/*
 * Runs the shop window: it reads ShopData from config, builds one ShopItem per eligible entry, and
 * keeps the level, gold, mojing and exp header in step through GamePlayManager events added in
 * Awake and removed in OnClose. Clicking an item goes to OnClickShowAd, which checks the cooldown
 * and then pays either by watching a reward ad or by spending mojing. Either path ends in
 * ShowAdFinish, whose coroutine applies the reward chosen by item Id and records cooldown and
 * purchase count. It then saves the global archive and refreshes the clicked item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopUi : Window
{
    ShopPanel m_Panel;
    List<ShopItem> m_AllShopList = new List<ShopItem>();
    ShopData m_ShopData;
    /// <summary>
    /// Last item clicked, refreshed once the reward has been applied.
    /// </summary>
    ShopItem m_CurShopItem;
    public override void Awake(params object[] paralist)
    {
        m_Panel = GameObject.GetComponent<ShopPanel>();
        m_ShopData = Singleton<ConfigManager>.Instance.FindDataByName<ShopData>("Assets/GameData/Data/ProtobufData/ShopData.bytes");     
        RefreshShow();
        Singleton<GamePlayManager>.Instance.GoldChangeAction += GoldChange;
        Singleton<GamePlayManager>.Instance.MojingChangeAction += MojingChange;
        Singleton<GamePlayManager>.Instance.LevelChangeAction += LevelChange;
        Singleton<GamePlayManager>.Instance.ExpChangeAction += ExpChange;
        CreateShopItem();
     
        AddButtonClickListener(m_Panel.m_BackBtn, OnClickBack);
        // Called once here so the exp bar is filled before the first ExpChange event arrives.
        ExpChange();
    }
    public override void Update()
    {
        if (!Singleton<UiManager>.Instance.IsShowWindow("LevelUpUi.prefab") && Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickBack();
        }
    }
    void OnClickBack()
    {
        Singleton<UiManager>.Instance.CloseWnd(this);
    }

    void CreateShopItem()
    {
        // Clears earlier items so a rebuild does not stack duplicates.
        DestoryAllItem();
        foreach (var shopBase in m_ShopData.AllShopList)
        {
            // Entries with CostType 2 are never listed, and Id 13 appears only from level 30; at
            // level 29 it is skipped.
            if (shopBase.CostType != 2 && (shopBase.Id != 13 || Singleton<GamePlayManager>.Instance.Level >= 30))
            {
                GameObject go = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/ShopItem.prefab");
                go.transform.SetParent(m_Panel.m_Content, false);
                go.transform.SetAsLastSibling();
                ShopItem shopItem = go.GetComponent<ShopItem>();
                // OnClickShowAd runs before m_CurShopItem is set, but the reward coroutine waits a
                // frame before calling Refresh, so the item is already assigned even on the paths
                // that finish at once.
                shopItem.Show(shopBase, () =>
                {
                    OnClickShowAd(shopBase);
                    m_CurShopItem = shopItem;
                });
                m_AllShopList.Add(shopItem);
            }
        }
    }
    void OnClickShowAd(ShopBase shopBase)
    {
        // An item still cooling down shows hint 55 and returns before any ad is loaded or mojing
        // spent.
        if (Singleton<GamePlayManager>.Instance.GetShopCD(shopBase.Id) > 0)
        {
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(55));
            return;
        }
        //观看广告
        if (shopBase.CostType == (int)CostEnum.ShowAd)
        {
            // With no-ad status the reward is granted directly, skipping the ad.
            if (Singleton<GamePlayManager>.Instance.IsNoAd())
            {
                ShowAdFinish(shopBase);
            }
            else
            {
                MonoSingleton<AdManager>.Instance.LoadRewardAd(() =>
                {
                    ShowAdFinish(shopBase);
                }, shopBase.Name,"养成", "游戏主场景");
            }
        }
        //花费魔晶
        else if (shopBase.CostType == (int)CostEnum.CostMojing)
        {
            // Paying is allowed when cost equals balance: a cost of 50 with 50 mojing is charged
            // and granted.
            if (shopBase.CostCount > Singleton<GamePlayManager>.Instance.Mojing)
            {
                GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(49));
            }
            else
            {
                Singleton<GamePlayManager>.Instance.ReduceMojing((ulong)shopBase.CostCount);
                ShowAdFinish(shopBase);
            }
        }
    }
    void ShowAdFinish(ShopBase shopBase)
    {
        // The coroutine is started on the GameStart instance instead of on this window.
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaitShowAdFinish(shopBase));
    }
    IEnumerator WaitShowAdFinish(ShopBase shopBase)
    {
        // Waits one frame before granting, which is what lets the click callback set m_CurShopItem
        // first.
        yield return null;
        Singleton<UiManager>.Instance.CloseWnd("WaitUi.prefab");
        GameMessage.ReviceMsg(CondEnum.ShowAd);
        Singleton<GamePlayManager>.Instance.ShowAdCount++;
        int count = Singleton<GamePlayManager>.Instance.GetShopCount(shopBase.Id);
        int time = shopBase.StartValue;
        // Tiers are checked from 4 down to 1, and the first with a non-zero threshold that count
        // has reached wins; otherwise StartValue is kept. With ShowCount1 = 3, ShowCount2 = 6 and
        // the others 0, count 7 gives UpValue2, count 4 gives UpValue1 and count 2 gives
        // StartValue.
        if (count >= shopBase.ShowCount4 && shopBase.ShowCount4 != 0)
        {
            time = shopBase.UpValue4;
        }
        else if (count >= shopBase.ShowCount3 && shopBase.ShowCount3 != 0)
        {
            time = shopBase.UpValue3;
        }
        else if (count >= shopBase.ShowCount2 && shopBase.ShowCount2 != 0)
        {
            time = shopBase.UpValue2;
        }
        else if (count >= shopBase.ShowCount1 && shopBase.ShowCount1 != 0)
        {
            time = shopBase.UpValue1;
        }
        // Most Ids store time into a matching shop timer on GamePlayManager; Ids 5, 7, 8 and 9
        // ignore it, and Id 6 uses it as the amount of mojing added.
        if (shopBase.Id == 1)
        {
            Singleton<GamePlayManager>.Instance.ShopGoldUpTime = time;
        }
        else if (shopBase.Id == 2)
        {
            Singleton<GamePlayManager>.Instance.ShopCharacterSpeedTime = time;
        }
        else if (shopBase.Id == 3)
        {
            Singleton<GamePlayManager>.Instance.ShopAddAtkTime = time;
        }
        else if (shopBase.Id == 4)
        {
            Singleton<GamePlayManager>.Instance.ShopAccumSpeedTime = time;
        }
        else if (shopBase.Id == 5)
        {
            GameMessage.ReviceMsg(CondEnum.CostTime, 3600);
            Singleton<GamePlayManager>.Instance.ComputeOfflineTime(3600);           
            Singleton<GamePlayManager>.Instance.CreatAll();
        }
        else if (shopBase.Id == 6)
        {
            Singleton<GamePlayManager>.Instance.AddMojing((ulong)time);
        }
        else if (shopBase.Id == 7)
        {
            // 720 * 100 passes 72000 to ComputeOfflineTime, and CreatAll follows as for Id 5.
            Singleton<GamePlayManager>.Instance.ComputeOfflineTime(720 * 100);            
            Singleton<GamePlayManager>.Instance.CreatAll();
        }
        else if (shopBase.Id == 8)
        {
            Singleton<GamePlayManager>.Instance.AddMojing(10000);
        }
        else if (shopBase.Id == 9)
        {
            Singleton<GamePlayManager>.Instance.AddNoAdTime();
        }
        else if (shopBase.Id == 10)
        {
            Singleton<GamePlayManager>.Instance.ShopAutoCompSpeedTime = time;
        }
        else if (shopBase.Id == 11)
        {
            Singleton<GamePlayManager>.Instance.ShopAutoPoductSpeedTime = time;
        }
        else if (shopBase.Id == 12)
        {
            Singleton<GamePlayManager>.Instance.ShopElfAutoTime= time;
        }
        else if(shopBase.Id == 13)
        {
            Singleton<GamePlayManager>.Instance.ShopPartyNightSpeedTime = time;
        }
        // Cooldown and count are recorded after the reward, so the count read above is the one
        // before this purchase.
        Singleton<GamePlayManager>.Instance.SetShopCD(shopBase.Id);
        Singleton<GamePlayManager>.Instance.SetShopCount(shopBase.Id);
        Singleton<ArchiveManager>.Instance.SaveGlobal();
        if(Singleton<GamePlayManager>.Instance.ShopAction != null)
        {
            Singleton<GamePlayManager>.Instance.ShopAction();
        }
        if (m_CurShopItem != null)
        {
            m_CurShopItem.Refresh();
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        // Items are released and the four subscriptions from Awake are removed, so a closed shop
        // no longer gets GamePlayManager events.
        DestoryAllItem();
        Singleton<GamePlayManager>.Instance.GoldChangeAction -= GoldChange;
        Singleton<GamePlayManager>.Instance.MojingChangeAction -= MojingChange;
        Singleton<GamePlayManager>.Instance.LevelChangeAction -= LevelChange;
        Singleton<GamePlayManager>.Instance.ExpChangeAction -= ExpChange;
    }

    void ExpChange()
    {
        // Both values are converted to float before dividing, so 30 exp of 120 fills a quarter of
        // the bar instead of truncating to 0.
        m_Panel.m_ExpSlider.fillAmount = Convert.ToSingle(Singleton<GamePlayManager>.Instance.CurExp) / Convert.ToSingle(Singleton<GamePlayManager>.Instance.MaxExp);
    }
    /// <summary>
    /// The handlers ignore their argument and re-read the current value from GamePlayManager.
    /// </summary>
    void MojingChange(ulong val)
    {
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Mojing);
    }
    void GoldChange(ulong val)
    {
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Gold);
    }
    void LevelChange(int val)
    {
        m_Panel.m_LevelText.text = string.Format("{0}", Singleton<GamePlayManager>.Instance.Level);
    }
    public void RefreshShow()
    {
        m_Panel.m_LevelText.text = string.Format("{0}", Singleton<GamePlayManager>.Instance.Level);
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Mojing);
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Gold);
    }
    void DestoryAllItem()
    {
        foreach (var shop in m_AllShopList)
        {
            Singleton<ObjectManager>.Instance.ReleaseObject(shop.gameObject);
        }
        m_AllShopList.Clear();
    }
}

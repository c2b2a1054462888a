/*
 * Drives the main game screen. Awake wires the panel buttons, fills the level, gold and mojing
 * texts, subscribes to GamePlayManager change events, and starts the main scene one frame later
 * through WaitCreate. Each frame, Update recomputes the auto-composite, auto-produce and progress
 * bars from GamePlayManager timers and boosts, and handles Escape on the invade panel.
 * OnClickBattle fills the invade panel with InvadeItem rows, which DestoryAllInvade releases.
 * OnClose releases the spawned objects, calls DestoryMain and removes every handler Awake added,
 * so the two lists of subscriptions must stay paired.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainUi : Window
{
    public MainPanel m_Panel;
    /// <summary>
    /// Rows spawned by OnClickBattle, kept here so DestoryAllInvade can hand each one back to
    /// ObjectManager.
    /// </summary>
    private List<InvadeItem> m_InvadeList = new List<InvadeItem>();
    /// <summary>
    /// Background object created in Awake and released in OnClose; it is null after release.
    /// </summary>
    private GameObject m_MowangBG;
    /// <summary>
    /// Static, so other code can read it without a reference to this window. OnClickBattle sets it
    /// to true when it opens the invade panel, and OnClickBackInvade and OnClose clear it.
    /// </summary>
    public static bool m_IsSelectLevel;

    public override void Awake(params object[] paralist)
    {
        m_Panel = GameObject.GetComponent<MainPanel>();
        // Scales the invade panel's image by the device screen scale. The *= multiplies whatever
        // scale the image already has.
        m_Panel.m_InvadePanel.transform.Find("Image").localScale *= Singleton<GameGlobalManager>.Instance.ScreenScale;
        AddButtonClickListener(m_Panel.m_ArchieveBtn, OnClickArchieve);
        AddButtonClickListener(m_Panel.m_InfoBtn, OnClickInfo);
        AddButtonClickListener(m_Panel.m_ShopBtn, OnClickShop);
        AddButtonClickListener(m_Panel.m_SetBtn, OnClickSet);
        AddButtonClickListener(m_Panel.m_TaskBtn, OnClickTask);
        AddButtonClickListener(m_Panel.m_YanjiuBtn, OnClickYanjiu);
        AddButtonClickListener(m_Panel.m_BattleBtn, OnClickBattle);
        AddButtonClickListener(m_Panel.m_ProductBtn, OnClickProduct);
        AddButtonClickListener(m_Panel.m_BackInvadeBtn, OnClickBackInvade);
        // Fills the texts once from current values, because the change events below only fire on
        // later changes.
        RefreshShow();
        Singleton<GamePlayManager>.Instance.GoldChangeAction += GoldChange;
        Singleton<GamePlayManager>.Instance.MojingChangeAction += MojingChange;
        Singleton<GamePlayManager>.Instance.LevelChangeAction += LevelChange;
        Singleton<GamePlayManager>.Instance.ExpChangeAction += ExpChange;
        // Finishing an achievement or a shop action can change whether the red hints should show,
        // so both events rerun RefreshHint.
        Singleton<GamePlayManager>.Instance.ArchieveFinishAction += RefreshHint;
        Singleton<GamePlayManager>.Instance.ShopAction += RefreshHint;
        RefreshHint();
        // The main scene is created through the GameStart coroutine host, one frame after this
        // window's Awake.
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaitCreate());
        // bgm
        MonoSingleton<SoundManager>.Instance.PlayBgSound("mainbg.wav");
        // The music volume is switched to 1 only when the background-sound setting is on.
        if (Singleton<SettingManager>.Instance.m_BGSound)
        {
            MonoSingleton<SoundManager>.Instance.ChangeBGSound(1);
        }
        m_MowangBG = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/Common/MowangBG.prefab", true, ResourceType.PREFAB);
        // The background is sized to the UI root's scale times 100, so it follows the UI scaling.
        m_MowangBG.transform.localScale = Singleton<UiManager>.Instance.UiRoot.localScale * 100;

        m_Panel.m_OneKeyCompBtn.gameObject.SetActive(true);
        AddButtonClickListener(m_Panel.m_OneKeyCompBtn, OnClickOneKeyComp);
        AddButtonClickListener(m_Panel.m_OnekeySuoBtn, OnClickOneKeySuo);
        AddButtonClickListener(m_Panel.m_OnekeyZhanBtn, OnClickOneKeyZhan);
        AddButtonClickListener(m_Panel.m_JiekeSuoBtn, OnClickJiekeSuo);
        AddButtonClickListener(m_Panel.m_JiekeZhanBtn, OnClickJiekeZhan);
        // The Jieke button is shown, with its click listener, only below level 30; LevelChange
        // keeps its visibility in step afterwards.
        if (Singleton<GamePlayManager>.Instance.Level < 30)
        {
            m_Panel.m_JiekeBtn.gameObject.SetActive(true);
            AddButtonClickListener(m_Panel.m_JiekeBtn, OnClickJieke);
        }
        else
        {
            m_Panel.m_JiekeBtn.gameObject.SetActive(false);
        }
        // Sets the experience bar once here, because ExpChange otherwise runs only on the event.
        ExpChange();
        JsonData invokeData = new JsonData();
        invokeData["ad_type"] = "激励视频";
        invokeData["ad_position"] = "一键合成";
        invokeData["ad_position_type"] = "养成";
        invokeData["rit_id"] = "YOUR_RIT_ID";
        // Reports to the analytics service that the rewarded-ad one-key-composite button was
        // shown; the click event in OnClickOneKeyComp carries the same fields.
        ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_button_show", invokeData.ToJson());
    }

    /// <summary>
    /// Slides the one-key-composite button to x = 113 over 0.4 s, then reveals the expand button.
    /// OnClickOneKeyZhan reverses this.
    /// </summary>
    private void OnClickOneKeySuo()
    {
        (m_Panel.m_OneKeyCompBtn.transform as RectTransform).DOAnchorPosX(113, 0.4f).OnComplete(() =>
        {
            m_Panel.m_OnekeyZhanBtn.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Slides the button back to x = -88 and hides the expand button only after the tween finishes.
    /// </summary>
    private void OnClickOneKeyZhan()
    {
        (m_Panel.m_OneKeyCompBtn.transform as RectTransform).DOAnchorPosX(-88, 0.4f).OnComplete(() =>
        {
            m_Panel.m_OnekeyZhanBtn.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Same slide-out pattern as OnClickOneKeySuo, applied to the Jieke button, ending at x =
    /// 117.1.
    /// </summary>
    private void OnClickJiekeSuo()
    {
        (m_Panel.m_JiekeBtn.transform as RectTransform).DOAnchorPosX(117.1f, 0.4f).OnComplete(() =>
        {
            m_Panel.m_JiekeZhanBtn.gameObject.SetActive(true);
        });
    }

    private void OnClickJiekeZhan()
    {
        (m_Panel.m_JiekeBtn.transform as RectTransform).DOAnchorPosX(-84.3f, 0.4f).OnComplete(() =>
        {
            m_Panel.m_JiekeZhanBtn.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Shows an informational popup only; both confirm callbacks are null, so neither choice does
    /// anything.
    /// </summary>
    private void OnClickJieke()
    {
        GameGlobalManager.OpenCommonConfirem("杰克大魔王联动", "年轻的魔王你好，我是<color=#FF00FF>大魔王杰克</color>，我给刚进入这个世界的你留下了许多宝藏，你可以在战斗中使用我的科技，也可以通过“魔王功绩”解锁我给你准备的新伙伴和新科技，另外30级之后可以解锁一个解放双手的神奇科技！", null, null, "好的", "谢谢你");
    }
    // 一键合成
    private void OnClickOneKeyComp()
    {
        // Nothing happens unless the player confirms. Confirming logs the click and loads a
        // rewarded ad, and only the ad's completion callback grants the reward through
        // ShowAdFinish.
        GameGlobalManager.OpenCommonConfirem("杰克大魔王的黑科技", "懒得动手指，想要一键合成？杰克大魔王的科技可以帮助你。", () =>
         {
             JsonData invokeData = new JsonData();
             invokeData["ad_type"] = "激励视频";
             invokeData["ad_position"] = "一键合成";
             invokeData["ad_position_type"] = "养成";
             invokeData["rit_id"] = "YOUR_RIT_ID";
             ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_button_click", invokeData.ToJson());
             MonoSingleton<AdManager>.Instance.LoadRewardAd(() =>
             {
                 ShowAdFinish();
             }, "一键合成", "养成", "游戏主场景");
         }, null, "观看广告", "不用了");
    }
    private void ShowAdFinish()
    {
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaitShowAdFinish());
    }
    /// <summary>
    /// Runs on the GameStart coroutine host one frame after the ad callback. It then closes the
    /// waiting overlay, reports a composite event, counts the ad, and performs the one-key
    /// composite.
    /// </summary>
    IEnumerator WaitShowAdFinish()
    {
        yield return 0;
        Singleton<UiManager>.Instance.CloseWnd("WaitUi.prefab");
        GameMessage.ReviceMsg(CondEnum.CompCount);
        Singleton<GamePlayManager>.Instance.ShowAdCount++;
        Singleton<GamePlayManager>.Instance.OneKeyComposite();
    }

    /// <summary>
    /// Recomputes the two red-dot hints. Checks for the achievement hint stop at the first positive
    /// result.
    /// </summary>
    private void RefreshHint()
    {
        bool showArcHint = false;
        foreach (var item in Singleton<GamePlayManager>.Instance.ArchieveDic.Values)
        {
            // A repeatable achievement counts as soon as it is finished. A one-time achievement
            // counts only if it is finished and its award has not been collected.
            if (!item.Data.Once)
            {
                if (item.IsFinish())
                {
                    showArcHint = true;
                    break;
                }
            }
            else
            {
                if (item.IsFinish() && !item.IsGetAward())
                {
                    showArcHint = true;
                    break;
                }
            }
        }
        if (!showArcHint)
        {
            // A character illustration set qualifies when every id in it has been composited and
            // its entry in CharacterIllDic is still false.
            foreach (var item in Singleton<GamePlayManager>.Instance.m_IlluData.CharacterIlluList)
            {
                bool find = true;
                for (int i = 0; i < item.IdList.Count; i++)
                {
                    if (!Singleton<GamePlayManager>.Instance.IsCompositeAlready(item.IdList[i]))
                    {
                        find = false;
                    }
                }
                if (find && !Singleton<GamePlayManager>.Instance.CharacterIllDic[item.Id])
                {
                    showArcHint = true;
                    break;
                }
            }
        }
        if (!showArcHint)
        {
            // Kill rewards come in whole blocks: 100 kills for a small monster, 10 for a boss. For
            // example, 250 small-monster kills gives 250 / 100 = 2, which shows the hint, while 99
            // gives 0 and does not. Other monster types leave awardCount at 0.
            foreach (var item in Singleton<GamePlayManager>.Instance.AllMonsterKillCount.Keys)
            {
                var illMonster = Singleton<GamePlayManager>.Instance.m_IlluData.FindMonsterIll(item);
                int awardCount = 0;
                if (illMonster.MonsterType == MonsterEnum.SmallMonster)
                {
                    awardCount = Singleton<GamePlayManager>.Instance.AllMonsterKillCount[item] / 100;
                }
                else if (illMonster.MonsterType == MonsterEnum.BossMonster)
                {
                    awardCount = Singleton<GamePlayManager>.Instance.AllMonsterKillCount[item] / 10;
                }
                if (awardCount > 0)
                {
                    showArcHint = true;
                    break;
                }
            }
        }
        m_Panel.m_ArchieveHint.SetActive(showArcHint);
        bool showShopHint = false;
        // Any shop entry whose value is 0 or less lights the shop hint, except four special
        // entries.
        foreach (var item in Singleton<GamePlayManager>.Instance.AllShopDic.Keys)
        {
            if (item == (int)ShopEnum.RayNoSpeed || item == (int)ShopEnum.LuckySpeed
                || item == (int)ShopEnum.AutoMissFind || item == (int)ShopEnum.NoFindSpeed)
            {
                // Of the four special entries, only RayNoSpeed can light the hint, and only at
                // level 30 or above with a value of 0 or less. The other three are never counted.
                if (item != (int)ShopEnum.LuckySpeed && item != (int)ShopEnum.AutoMissFind && item != (int)ShopEnum.NoFindSpeed && item == (int)ShopEnum.RayNoSpeed && Singleton<GamePlayManager>.Instance.Level >= 30 && Singleton<GamePlayManager>.Instance.AllShopDic[item] <= 0)
                {
                    showShopHint = true;
                    break;
                }
            }
            else if (Singleton<GamePlayManager>.Instance.AllShopDic[item] <= 0)
            {
                showShopHint = true;
                break;
            }
        }
        m_Panel.m_ShopHint.SetActive(showShopHint);
    }

    IEnumerator WaitCreate()
    {
        yield return 0;
        Singleton<GamePlayManager>.Instance.CreateMain();
    }

    private void ExpChange()
    {
        // The cast to float keeps the division fractional. For example, 30 of 120 experience fills
        // the bar to 0.25.
        m_Panel.m_ExpSlider.fillAmount = (Singleton<GamePlayManager>.Instance.CurExp / (float)Singleton<GamePlayManager>.Instance.MaxExp);
    }

    private void GoldChange(ulong val)
    {
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Gold);
    }

    private void MojingChange(ulong val)
    {
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Mojing);
    }

    private void LevelChange(int val)
    {
        m_Panel.m_LevelText.text = string.Format("{0}", Singleton<GamePlayManager>.Instance.Level);
        // Hides the Jieke button from level 30 upwards, matching the check in Awake.
        if (val < 30)
        {
            m_Panel.m_JiekeBtn.gameObject.SetActive(true);
        }
        else
        {
            m_Panel.m_JiekeBtn.gameObject.SetActive(false);
        }
    }

    public void PlayerProductAnim()
    {
        m_Panel.m_Animator.Play("product");
    }

    private void OnClickProduct()
    {
        PlayerProductAnim();
        // Plays the panel animation first, then asks GamePlayManager to produce, passing true.
        Singleton<GamePlayManager>.Instance.OnClickProduct(true);
    }

    public void RefreshShow()
    {
        m_Panel.m_LevelText.text = string.Format("{0}", Singleton<GamePlayManager>.Instance.Level);
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Mojing);
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Gold);
    }

    public override void Update()
    {
        // Escape closes the invade panel only when no guide is running, none of the six popups
        // listed is open, and the panel is active in the hierarchy.
        if (!Singleton<GuideManager>.Instance.IsGuide && !Singleton<UiManager>.Instance.IsShowWindow("LevelUpUi.prefab")
            && !Singleton<UiManager>.Instance.IsShowWindow("ShopUi.prefab") && !Singleton<UiManager>.Instance.IsShowWindow("InfoUi.prefab")
            && !Singleton<UiManager>.Instance.IsShowWindow("SettingUi.prefab") && !Singleton<UiManager>.Instance.IsShowWindow("ArchieveUi.prefab")
            && !Singleton<UiManager>.Instance.IsShowWindow("CulUi.prefab"))
        {
            if (m_Panel.m_InvadePanel.activeInHierarchy && Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickBackInvade();
            }
        }
        // The composite interval is the base time minus the research bonus, halved by the shop
        // speed-up. Party night overrides it to 0.2, or 0.1 with the party-night shop boost. For
        // example, a base of 5, a bonus of 1 and the shop speed-up give (5 - 1) / 2 = 2, so a
        // current time of 1 fills half the bar.
        float compTime = Singleton<GamePlayManager>.Instance.AutoCompositeTime - Singleton<GamePlayManager>.Instance.GetProtuctCulVal(ProductCulEnum.Comp);
        if (Singleton<GamePlayManager>.Instance.ShopAutoCompSpeedTime > 0)
        {
            compTime /= 2;
        }
        if (Singleton<GamePlayManager>.Instance.PartyNightTime > 0)
        {
            compTime = 0.2f;
            if (Singleton<GamePlayManager>.Instance.ShopPartyNightSpeedTime > 0)
            {
                compTime /= 2;
            }
        }
        m_Panel.m_CompositeSlider.fillAmount = (Singleton<GamePlayManager>.Instance.CurAutoCompositeTime / compTime);
        // Same rule as the composite bar, using the production timers and the production research
        // bonus.
        float proTIme = Singleton<GamePlayManager>.Instance.AutoProductTime - Singleton<GamePlayManager>.Instance.GetProtuctCulVal(ProductCulEnum.Product);
        if (Singleton<GamePlayManager>.Instance.ShopAutoPoductSpeedTime > 0)
        {
            proTIme /= 2;
        }
        if (Singleton<GamePlayManager>.Instance.PartyNightTime > 0)
        {
            proTIme = 0.2f;
            if (Singleton<GamePlayManager>.Instance.ShopPartyNightSpeedTime > 0)
            {
                proTIme /= 2;
            }
        }
        m_Panel.m_ProductSlider.fillAmount = (Singleton<GamePlayManager>.Instance.CurAutoProductTime / proTIme);
        // The progress time is cut by the research value as a percentage. For example, with a
        // progress time of 10 and a value of 20, the result is 10 - 10 * 20 / 100 = 8. The shop
        // boost halves it to 4.
        float jinduTime = Singleton<GamePlayManager>.Instance.JinduTime - (Singleton<GamePlayManager>.Instance.JinduTime * Singleton<GamePlayManager>.Instance.GetProtuctCulVal(ProductCulEnum.Accum) / 100);
        if (Singleton<GamePlayManager>.Instance.ShopAccumSpeedTime > 0)
        {
            jinduTime /= 2;
        }
        // Unlike the other two bars, party night divides this time by 3 instead of replacing it,
        // and only outside battle; the party-night shop boost then halves it again.
        if (!Singleton<BattleManager>.Instance.IsBattle && Singleton<GamePlayManager>.Instance.PartyNightTime > 0)
        {
            jinduTime /= 3;
            if (Singleton<GamePlayManager>.Instance.ShopPartyNightSpeedTime > 0)
            {
                jinduTime /= 2;
            }
        }
        m_Panel.m_CurJinduSlider.fillAmount = (Singleton<GamePlayManager>.Instance.CurJinduTime / jinduTime);
        m_Panel.m_CurJinduTetx.text = string.Format("{0}/{1}", Singleton<GamePlayManager>.Instance.CurProduct, Singleton<GamePlayManager>.Instance.MaxProduct);

        // Shows the current character count against the capacity limit every frame.
        m_Panel.m_CapacityText.text = Singleton<GamePlayManager>.Instance.CurAllCharacter.Count.ToString();
        m_Panel.m_MaxCapacityText.text = Singleton<GamePlayManager>.Instance.MaxCapacity.ToString();
    }
    private void DestoryAllInvade()
    {
        foreach (var item in m_InvadeList)
        {
            // Each row is handed back to ObjectManager, and the list is then emptied so a later
            // OnClickBattle starts from zero rows.
            Singleton<ObjectManager>.Instance.ReleaseObject(item.gameObject, -1, false, true);
        }
        m_InvadeList.Clear();
    }
    private void OnClickBackInvade()
    {
        // Rows are released before the panel is hidden, so reopening it through OnClickBattle
        // builds a fresh list.
        DestoryAllInvade();
        m_IsSelectLevel = false;
        m_Panel.m_InvadePanel.SetActive(false);
    }
    private void OnClickArchieve()
    {
        // The callback reruns RefreshHint so the achievement hint reflects awards collected in
        // that window.
        Singleton<UiManager>.Instance.PopUpWnd("ArchieveUi.prefab", true, false, () =>
        {
            RefreshHint();
        });
    }
    private void OnClickInfo()
    {
        Singleton<UiManager>.Instance.PopUpWnd("InfoUi.prefab");
    }
    private void OnClickShop()
    {
        Singleton<UiManager>.Instance.PopUpWnd("ShopUi.prefab");
    }
    private void OnClickSet()
    {
        Singleton<UiManager>.Instance.PopUpWnd("SettingUi.prefab");
    }
    private void OnClickTask()
    {

    }
    private void OnClickYanjiu()
    {
        Singleton<UiManager>.Instance.PopUpWnd("CulUi.prefab");
    }
    private void OnClickBattle()
    {
        // With no characters, a localized hint is shown and the invade panel stays closed.
        if (Singleton<GamePlayManager>.Instance.CurAllCharacter.Count <= 0)
        {
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(52));
            return;
        }
        m_IsSelectLevel = true;
        m_Panel.m_InvadePanel.SetActive(true);
        // One level row unlocks per 50 attack levels, plus the first row. When that would run past
        // the level list, the count is clamped to the last index. For example, an attack level of
        // 120 gives 120 / 50 = 2, so rows 0 to 2 are shown. With only 2 levels, 2 + 1 > 2, so the
        // count drops to 1 and both rows are shown.
        int levelMaxCount = (int)Singleton<GamePlayManager>.Instance.CurAtkLevel / 50;
        levelMaxCount = levelMaxCount + 1 > Singleton<GamePlayManager>.Instance.m_LevelData.LevelList.Count ? Singleton<GamePlayManager>.Instance.m_LevelData.LevelList.Count - 1 : levelMaxCount;
        for (int i = 0; i < levelMaxCount + 1; i++)
        {
            LevelBase item = Singleton<GamePlayManager>.Instance.m_LevelData.LevelList[i];
            GameObject nItem = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/InvadeItem.prefab");
            nItem.transform.SetParent(m_Panel.m_InvadeContent, false);
            InvadeItem invadeItem = nItem.GetComponent<InvadeItem>();
            // Each row receives the current attack level as an integer, alongside the level's name
            // and id.
            invadeItem.Show(item.Name, item.ID, (int)Singleton<GamePlayManager>.Instance.CurAtkLevel);
            m_InvadeList.Add(invadeItem);
        }
        // Outside the guide, the list scrolls down by one row height for each unlocked row after
        // the first. For example, rows 150 high with a count of 3 give 150 * (3 - 1) = 300.
        if (!Singleton<GuideManager>.Instance.IsGuide)
        {
            RectTransform invadeContent = m_Panel.m_InvadeContent as RectTransform;
            float posY = (m_InvadeList[0].transform as RectTransform).sizeDelta.y * (levelMaxCount - 1);
            invadeContent.anchoredPosition = new Vector2(invadeContent.anchoredPosition.x, posY);
        }
    }
    /// <summary>
    /// Undoes Awake: it releases the spawned rows and background, clears the selection flag, tears
    /// down the main scene, and removes each of the six event handlers Awake added.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        DestoryAllInvade();
        if (m_MowangBG != null)
        {
            Singleton<ObjectManager>.Instance.ReleaseObject(m_MowangBG, -1, false, true);
            m_MowangBG = null;
        }
        m_IsSelectLevel = false;
        Singleton<GamePlayManager>.Instance.DestoryMain();
        Singleton<GamePlayManager>.Instance.GoldChangeAction -= GoldChange;
        Singleton<GamePlayManager>.Instance.MojingChangeAction -= MojingChange;
        Singleton<GamePlayManager>.Instance.LevelChangeAction -= LevelChange;
        Singleton<GamePlayManager>.Instance.ArchieveFinishAction -= RefreshHint;
        Singleton<GamePlayManager>.Instance.ExpChangeAction -= ExpChange;
        Singleton<GamePlayManager>.Instance.ShopAction -= RefreshHint;
    }
}

/*
 * Shows a scrolling list of upgrade entries in one content area, switched by three toggles:
 * characters, production upgrades and battle upgrades. Awake loads the config table, locks the
 * production and battle toggles below levels 1 and 30, selects the character toggle and subscribes
 * to GamePlayManager's gold, Mojing, level and exp events; OnClose removes those subscriptions.
 * Each toggle that turns on calls RefreshContent, which releases the current items and
 * instantiates one item prefab per entry into m_AllCulItemList. Item clicks check cost and cap,
 * spend resources, apply the upgrade through GamePlayManager and refresh every listed item. The
 * character list's scroll offset is saved in GamePlayManager.CulCharacterPosY and restored one
 * frame after each rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Resource;
using UnityEngine;
using UnityEngine.UI;

public class CulUi : Window
{
    /// <summary>
    /// Panel component on this window's GameObject; every method here reads its toggles, buttons,
    /// texts or content transform, so it must be set before any of them run.
    /// </summary>
    private CulPanel m_Panel;
    /// <summary>
    /// Holds every item built by RefreshContent; DestoryAllCulItem releases and clears them, and
    /// the click handlers walk it to refresh all items after an upgrade.
    /// </summary>
    List<CulItem> m_AllCulItemList = new List<CulItem>();
    /// <summary>
    /// Config table that RefreshContent uses to look up production and battle entries by id, so it
    /// is loaded before the first RefreshContent call.
    /// </summary>
    private CulData m_CulData;

    public override void Awake(params object[] paralist)
    {
        m_CulData = ConfigManager.Instance.FindDataByName<CulData>("Assets/GameData/Data/ProtobufData/CulData.bytes");
        m_Panel = GameObject.GetComponent<CulPanel>();
        RefreshShow();
        AddToggleClickListener(m_Panel.m_IntensifyTog, OnTogIntensify);
        AddButtonClickListener(m_Panel.m_BackBtn, OnClickBack);
        AddToggleClickListener(m_Panel.m_ProductTog, OnTogProduct);//自动
        AddButtonClickListener(m_Panel.m_ProductSuoObj, ()=> { GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(43)); });//自动锁定
        AddToggleClickListener(m_Panel.m_BattleTog, OnTogBattle);//战斗
        AddButtonClickListener(m_Panel.m_BattleSuoObj, () => { GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(44)); });//战斗锁定
        // The production toggle appears only from level 1 and the battle toggle only from level
        // 30; below that the lock object is shown, whose click opens a hint. LevelChange repeats
        // this check so the locks update while the window is open.
        if (GamePlayManager.Instance.Level >= 1)
        {
            m_Panel.m_ProductSuoObj.gameObject.SetActive(false);
            m_Panel.m_ProductTog.gameObject.SetActive(true);
        }
        else
        {
            m_Panel.m_ProductSuoObj.gameObject.SetActive(true);
            m_Panel.m_ProductTog.gameObject.SetActive(false);
        }

        if (GamePlayManager.Instance.Level >= 30)
        {
            m_Panel.m_BattleSuoObj.gameObject.SetActive(false);
            m_Panel.m_BattleTog.gameObject.SetActive(true);
        }
        else
        {
            m_Panel.m_BattleSuoObj.gameObject.SetActive(true);
            m_Panel.m_BattleTog.gameObject.SetActive(false);
        }

        // The explicit OnTogIntensify call builds the character list even when setting isOn raises
        // no change event because the toggle was already on.
        m_Panel.m_IntensifyTog.isOn = true;
        OnTogIntensify(true);

        // Each subscription here is removed in OnClose; keeping them paired stops the handlers
        // from running against a closed window's panel.
        GamePlayManager.Instance.GoldChangeAction += GoldChange;
        GamePlayManager.Instance.MojingChangeAction += MojingChange;
        GamePlayManager.Instance.LevelChangeAction += LevelChange;
        GamePlayManager.Instance.ExpChangeAction += ExpChange;

        m_Panel.m_ScrollRect.onValueChanged.AddListener(OnValueChange);
        // RefreshShow does not set the exp bar, so it is filled once here and afterwards only by
        // ExpChange events.
        ExpChange();
    }

    /// <summary>
    /// Saves the character list's scroll offset, but only while the character toggle is on and no
    /// restore is pending. Offsets of 50 or less are ignored, so the reset to zero in
    /// RefreshContent does not overwrite the saved value: scrolling to y = 320 stores 320, y = 30
    /// stores nothing.
    /// </summary>
    void OnValueChange(Vector2 pos)
    {
        if (m_Panel.m_IntensifyTog.isOn)
        {
            if (!m_IsSeting)
            {
                if (((RectTransform)m_Panel.m_Content).anchoredPosition.y > 50)
                {
                    GamePlayManager.Instance.CulCharacterPosY = ((RectTransform)m_Panel.m_Content).anchoredPosition.y;
                }
            }
        }
    }

    public override void Update()
    {
        // Escape acts as the back button, except during a guide or while the LevelUpUi popup is
        // showing, which handles Escape itself.
        if (!GuideManager.Instance.IsGuide && !UiManager.Instance.IsShowWindow("LevelUpUi.prefab"))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickBack();
            }
        }
    }

    void OnClickBack()
    {
        // Items are released before the window closes so none stay parented to the content area.
        DestoryAllCulItem();
        UiManager.Instance.CloseWnd(this, false);
    }

    void ExpChange()
    {
        // Casting MaxExp to float makes the ratio fractional; for example 30 of 120 exp fills the
        // bar to 0.25.
        m_Panel.m_ExpSlider.fillAmount = GamePlayManager.Instance.CurExp / (float)GamePlayManager.Instance.MaxExp;
    }

    void MojingChange(ulong val)
    {
        // The event argument is not used; the text always shows the current total read from
        // GamePlayManager.
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(GamePlayManager.Instance.Mojing);
    }

    void GoldChange(ulong val)
    {
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(GamePlayManager.Instance.Gold);
    }

    void LevelChange(int val)
    {
        m_Panel.m_LevelText.text = string.Format("{0}", GamePlayManager.Instance.Level);
        // Same level gating as in Awake, re-run on each level change.
        if (GamePlayManager.Instance.Level >= 1)
        {
            m_Panel.m_ProductSuoObj.gameObject.SetActive(false);
            m_Panel.m_ProductTog.gameObject.SetActive(true);
        }
        else
        {
            m_Panel.m_ProductSuoObj.gameObject.SetActive(true);
            m_Panel.m_ProductTog.gameObject.SetActive(false);
        }

        if (GamePlayManager.Instance.Level >= 30)
        {
            m_Panel.m_BattleSuoObj.gameObject.SetActive(false);
            m_Panel.m_BattleTog.gameObject.SetActive(true);
        }
        else
        {
            m_Panel.m_BattleSuoObj.gameObject.SetActive(true);
            m_Panel.m_BattleTog.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the level, Mojing and gold texts once; later changes arrive through the subscribed
    /// event handlers.
    /// </summary>
    public void RefreshShow()
    {
        m_Panel.m_LevelText.text = string.Format("{0}", GamePlayManager.Instance.Level);
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(GamePlayManager.Instance.Mojing);
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(GamePlayManager.Instance.Gold);
    }

    void OnTogIntensify(bool ison)
    {
        // Each toggle handler acts only when its toggle turns on; RefreshContent itself works out
        // which toggle is on.
        if (ison)
        {
            RefreshContent();
        }
    }
    void OnTogProduct(bool ison)
    {
        if (ison)
        {
            RefreshContent();
        }
    }
    void OnTogBattle(bool ison)
    {
        if (ison)
        {
            RefreshContent();
        }
    }
    /// <summary>
    /// Resets the scroll to the top, releases the old items, then builds items for the first toggle
    /// found on, checked in the order character, production, battle.
    /// </summary>
    void RefreshContent()
    {
        ((RectTransform)m_Panel.m_Content).anchoredPosition = Vector2.zero;
        DestoryAllCulItem();
        if (m_Panel.m_IntensifyTog.isOn)
        {
            m_Panel.m_Des.text = LanguageManager.Instance.GetWordById(45);
            // Character ids are sorted ascending so items always appear in the same order.
            var list = GamePlayManager.Instance.AllFindCharacter.OrderBy(it => it).ToList();
            foreach (int id in list)
            {
                var character = GamePlayManager.Instance.FinCharacter(id);
                GameObject obj = ObjectManager.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/CulCharacterItem.prefab", false,ResourceType.HostResource);
                CulItem culItem = obj.GetComponent<CulItem>();
                culItem.transform.SetParent(m_Panel.m_Content, false);
                culItem.Show(character, () => { 
                    // The current offset is saved before the upgrade so the list returns to the
                    // same place when it is next rebuilt.
                    GamePlayManager.Instance.CulCharacterPosY = ((RectTransform)m_Panel.m_Content).anchoredPosition.y;
                    OnClickCharacterCul(culItem, character); });
                m_AllCulItemList.Add(culItem);
            }
            // The saved offset is restored one frame later through a coroutine on the GameStart
            // singleton, after the new items are in place.
            MonoSingleton<GameStart>.Instance.StartCoroutine(WaitForPos());
        }
        else if (m_Panel.m_ProductTog.isOn)
        {
            m_Panel.m_Des.text = LanguageManager.Instance.GetWordById(46);
            // One item per key of CurProductCulDic; the value for each key is the upgrade count
            // that OnClickProductCul compares with the entry's UpCount.
            foreach (var id in GamePlayManager.Instance.CurProductCulDic.Keys)
            {
                GameObject obj = ObjectManager.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/CulItem.prefab", false, ResourceType.HostResource);
                CulItem culItem = obj.GetComponent<CulItem>();
                culItem.transform.SetParent(m_Panel.m_Content, false);
                ProductCulData productCulData = m_CulData.FindProduct(id);
                culItem.Show(productCulData, () => OnClickProductCul(culItem, productCulData));
                m_AllCulItemList.Add(culItem);
            }
        }
        else if (m_Panel.m_BattleTog.isOn)
        {
            m_Panel.m_Des.text = LanguageManager.Instance.GetWordById(47);
            foreach (var id in GamePlayManager.Instance.CurBattleCulDic.Keys)
            {
                GameObject obj = ObjectManager.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/CulItem.prefab", false, ResourceType.HostResource);
                CulItem culItem = obj.GetComponent<CulItem>();
                culItem.transform.SetParent(m_Panel.m_Content, false);
                BattleCulData battleCulData = m_CulData.FindBattle(id);
                culItem.Show(battleCulData, () => OnClickBattleCul(culItem, battleCulData));
                m_AllCulItemList.Add(culItem);
            }
        }
    }

    IEnumerator WaitForPos()
    {
        // While m_IsSeting is true OnValueChange ignores scroll events, so the scroll events
        // raised during the restore are not saved as a new offset.
        m_IsSeting = true;
        yield return null;
        ((RectTransform)m_Panel.m_Content).anchoredPosition = new Vector2(0, GamePlayManager.Instance.CulCharacterPosY);
        m_IsSeting = false;
    }

    void OnClickCharacterCul(CulItem culItem, Character character)
    {
        // The cost is data UpGold times the current level, computed in ulong; UpGold 50 at level 4
        // needs 200 gold.
        var cost = (ulong)character.Data.UpGold * (ulong)character.Level;
        if (GamePlayManager.Instance.Gold < cost)
        {
            GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(48));
            return;
        }
        character.Up();
        // Only the character whose data id is 40 reports its new level through GameMessage.
        if (character.Data.Id == 40)
        {
            GameMessage.ReviceMsg(CondEnum.UPA, character.Level);
        }
        foreach (var cul in m_AllCulItemList)
        {
            cul.RefreshCharacter();
        }
    }
    void OnClickProductCul(CulItem culItem, ProductCulData productCulData)
    {
        // Cost is read before the upgrade is applied. UpCount 0 means no cap; with UpCount 5 and a
        // current count of 5 the cap hint is shown and nothing is spent.
        var cost = GamePlayManager.Instance.GetProductCost(productCulData.Id);
        if (GamePlayManager.Instance.Mojing < cost)
        {
            GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(49));
            return;
        }
        if (productCulData.UpCount > 0 && GamePlayManager.Instance.CurProductCulDic[productCulData.Id] >= productCulData.UpCount)
        {
            GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(18));
            return;
        }
        GamePlayManager.Instance.ProtuctCul(productCulData.Id);
        GamePlayManager.Instance.ReduceMojing(cost);
        foreach (var cul in m_AllCulItemList)
        {
            cul.RefreshProduct();
        }
    }

    void OnClickBattleCul(CulItem culItem, BattleCulData battleCulData)
    {
        // CostType decides whether the cost is checked against and taken from gold or Mojing; any
        // other cost type skips both the check and the deduction.
        var cost = GamePlayManager.Instance.GetBattleCost(battleCulData.Id);
        if (battleCulData.CostType == CostEnum.Gold)
        {
            if (GamePlayManager.Instance.Gold < cost)
            {
                GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(48));
                return;
            }
        }
        else if (battleCulData.CostType == CostEnum.Mojing)
        {
            if (GamePlayManager.Instance.Mojing < cost)
            {
                GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(49));
                return;
            }
        }
        if (battleCulData.UpCount > 0 && GamePlayManager.Instance.CurBattleCulDic[battleCulData.Id] >= battleCulData.UpCount)
        {
            GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(18));
            return;
        }
        // Resources are deducted before BattleCul applies the upgrade, using the cost read at the
        // start.
        if (battleCulData.CostType == CostEnum.Gold)
        {
            GamePlayManager.Instance.ReduceGold(cost);
        }
        else if (battleCulData.CostType == CostEnum.Mojing)
        {
            GamePlayManager.Instance.ReduceMojing(cost);
        }
        GamePlayManager.Instance.BattleCul(battleCulData.Id);
        foreach (var cul in m_AllCulItemList)
        {
            cul.RefreshBattle();
        }
    }

    void DestoryAllCulItem()
    {
        // Each item's Desotry runs before its GameObject is released, and the list is cleared so
        // later refresh loops never reach released items.
        foreach (var cul in m_AllCulItemList)
        {
            cul.Desotry();
            ObjectManager.Instance.ReleaseObject(cul.gameObject,-1, false, true, false);
        }
        m_AllCulItemList.Clear();
    }

    /// <summary>
    /// True from the start of WaitForPos until its resume one frame later.
    /// </summary>
    bool m_IsSeting;
    public override void OnClose()
    {
        // Clears the restore flag and re-selects the character toggle so the next open starts from
        // the character list; items and event subscriptions from Awake are then released.
        m_IsSeting = false;
        m_Panel.m_IntensifyTog.isOn = true;
        base.OnClose();
        DestoryAllCulItem();
        GamePlayManager.Instance.GoldChangeAction -= GoldChange;
        GamePlayManager.Instance.MojingChangeAction -= MojingChange;
        GamePlayManager.Instance.LevelChangeAction -= LevelChange;
        GamePlayManager.Instance.ExpChangeAction -= ExpChange;
    }
}

/*
 * Runs the achievement and illustration window: one tab lists achievements, one lists character
 * illustrations, and an enemy tab lists monster or boss illustrations under its own two
 * sub-toggles. Awake loads config data, binds the toggles and back button, and subscribes to
 * GamePlayManager's gold, mojing, level and exp events, which OnClose removes again. Each tab
 * switch clears the spawned items, instantiates fresh ones from prefabs, and records them in
 * per-kind lists so they can later be released to ObjectManager. Every item callback and every
 * refresh reruns RefreshHint, which recomputes the red-dot hints from GamePlayManager state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using LitJson;
using System.Linq;

public class ArchieveUi : Window
{
    public override void Awake(params object[] paralist)
    {
        m_ArchieveData = Singleton<ConfigManager>.Instance.FindDataByName<ArchieveData>("Assets/GameData/Data/ProtobufData/ArchieveData.bytes");
        m_IlluData = Singleton<ConfigManager>.Instance.FindDataByName<IlluData>("Assets/GameData/Data/ProtobufData/IlluData.bytes");
        // The panel must be fetched before RefreshShow and the listener calls below, since all of
        // them read its fields.
        m_Panel = GameObject.GetComponent<ArchievePanel>();
        RefreshShow();
        AddToggleClickListener(m_Panel.m_ArchieveTog,OnTogArchieve);
        AddToggleClickListener(m_Panel.m_CharacterTog, OnTogCharacter);
        AddToggleClickListener(m_Panel.m_EnemyTog, OnTogEnemy);
        AddButtonClickListener(m_Panel.m_BackBtn,OnClickBack);
        AddToggleClickListener(m_Panel.m_MonsterTog, OnTogMonster);
        AddToggleClickListener(m_Panel.m_BossTog, OnTogBoss);
        // The handler is also called directly, so the achievement list is built whether or not
        // setting isOn raised a change event.
        m_Panel.m_ArchieveTog.isOn = true;
        OnTogArchieve(true);
        // These four subscriptions are matched one for one by the removals in OnClose; without
        // those, the manager would keep calling into a closed window.
        Singleton<GamePlayManager>.Instance.GoldChangeAction += GoldChange;
        Singleton<GamePlayManager>.Instance.MojingChangeAction += MojingChange;
        Singleton<GamePlayManager>.Instance.LevelChangeAction += LevelChange;
        Singleton<GamePlayManager>.Instance.ExpChangeAction += ExpChange;
        RefreshHint();
        // The gold, mojing and level texts were already filled by RefreshShow; only the exp bar
        // still needs its first value.
        ExpChange();
    }

    public override void Update()
    {
        // Escape closes this window only while the level-up window is not open.
        if(!Singleton<UiManager>.Instance.IsShowWindow("LevelUpUi.prefab") && Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickBack();
        }
    }

    /// <summary>
    /// Sets five hint objects on or off. An achievement counts if it is finished and repeatable, or
    /// finished, one-time and not yet collected. A character counts once all its ids are composited
    /// and its entry in CharacterIllDic is false. The enemy, monster and boss hints count any
    /// killed kind with at least one award.
    /// </summary>
    public void RefreshHint()
    {
        bool archieveHint = false;
        foreach (var one in Singleton<GamePlayManager>.Instance.ArchieveDic.Values)
        {
            if (!one.Data.Once)
            {
                if (one.IsFinish())
                {
                    archieveHint = true;
                    break;
                }
            }
            else
            {
                if (one.IsFinish() && !one.IsGetAward())
                {
                    archieveHint = true;
                    break;
                }
            }
        }
        if (archieveHint)
        {
            m_Panel.m_ArchieveHint.SetActive(true);
        }
        else
        {
            m_Panel.m_ArchieveHint.SetActive(false);
        }
        bool characterHint = false;
        foreach (var one in Singleton<GamePlayManager>.Instance.m_IlluData.CharacterIlluList)
        {
            bool isAlready = true;
            for (int i = 0; i < one.IdList.Count; i++)
            {
                // Not breaking here means one missing id is enough to clear isAlready, however
                // many others are present.
                if (!Singleton<GamePlayManager>.Instance.IsCompositeAlready(one.IdList[i]))
                {
                    isAlready = false;
                }
            }
            // The indexer needs every character illustration id to be a key of CharacterIllDic.
            if (isAlready && !Singleton<GamePlayManager>.Instance.CharacterIllDic[one.Id])
            {
                characterHint = true;
                break;
            }
        }
        if (characterHint)
        {
            m_Panel.m_CharacterHint.SetActive(true);
        }
        else
        {
            m_Panel.m_CharacterHint.SetActive(false);
        }
        bool enemyHint = false;
        foreach (var one in Singleton<GamePlayManager>.Instance.AllMonsterKillCount.Keys)
        {
            // The returned illustration is dereferenced at once, so every killed monster id needs
            // a matching entry.
            var enemyIll = Singleton<GamePlayManager>.Instance.m_IlluData.FindMonsterIll(one);
            int awardCount = 0;
            if (enemyIll.MonsterType == MonsterEnum.monster)
            {
                // Integer division gives one award per 100 kills of a normal monster, e.g. 99
                // kills give 0 and 250 give 2.
                awardCount = Singleton<GamePlayManager>.Instance.AllMonsterKillCount[one] / 100;
            }
            else if (enemyIll.MonsterType == MonsterEnum.boss)
            {
                // Bosses use a step of 10, so 9 kills give 0 and 10 give 1.
                awardCount = Singleton<GamePlayManager>.Instance.AllMonsterKillCount[one] / 10;
            }
            if (awardCount > 0)
            {
                enemyHint = true;
                break;
            }
        }
        if (enemyHint)
        {
            m_Panel.m_EnemyHint.SetActive(true);
        }
        else
        {
            m_Panel.m_EnemyHint.SetActive(false);
        }
        // Same test as the enemy hint, limited to normal monsters, for the monster sub-toggle.
        bool monsterHint = false;
        foreach (var one in Singleton<GamePlayManager>.Instance.AllMonsterKillCount.Keys)
        {
            var enemyIll = Singleton<GamePlayManager>.Instance.m_IlluData.FindMonsterIll(one);
            int awardCount = 0;
            if (enemyIll.MonsterType == MonsterEnum.monster)
            {
                awardCount = Singleton<GamePlayManager>.Instance.AllMonsterKillCount[one] / 100;
            }
            if (awardCount > 0)
            {
                monsterHint = true;
                break;
            }
        }
        if (monsterHint)
        {
            m_Panel.m_MonsterHint.SetActive(true);
        }
        else
        {
            m_Panel.m_MonsterHint.SetActive(false);
        }
        // Same test limited to bosses, for the boss sub-toggle.
        bool bossHint = false;
        foreach (var one in Singleton<GamePlayManager>.Instance.AllMonsterKillCount.Keys)
        {
            var enemyIll = Singleton<GamePlayManager>.Instance.m_IlluData.FindMonsterIll(one);
            int awardCount = 0;
            if (enemyIll.MonsterType == MonsterEnum.boss)
            {
                awardCount = Singleton<GamePlayManager>.Instance.AllMonsterKillCount[one] / 10;
            }
            if (awardCount > 0)
            {
                bossHint = true;
                break;
            }
        }
        if (bossHint)
        {
            m_Panel.m_BossHint.SetActive(true);
        }
        else
        {
            m_Panel.m_BossHint.SetActive(false);
        }
    }

    private void OnClickBack()
    {
        Singleton<UiManager>.Instance.CloseWnd(this);
    }

    /// <summary>
    /// Items go back to ObjectManager before the window is gone, and the event handlers are removed
    /// so the manager drops its references.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        DestroyAllItem();
        DestroyAllCharacterItem();
        DestroyAllMonsterItem();
        Singleton<GamePlayManager>.Instance.GoldChangeAction -= GoldChange;
        Singleton<GamePlayManager>.Instance.MojingChangeAction -= MojingChange;
        Singleton<GamePlayManager>.Instance.LevelChangeAction -= LevelChange;
        Singleton<GamePlayManager>.Instance.ExpChangeAction -= ExpChange;
    }

   

    private void ExpChange()
    {
        // Both values are cast to float so the bar gets a fraction, e.g. 30 of 120 exp gives 0.25,
        // not an integer 0.
        m_Panel.m_ExpSlider.fillAmount = (float)Singleton<GamePlayManager>.Instance.CurExp / (float)Singleton<GamePlayManager>.Instance.MaxExp;
    }

    /// <summary>
    /// The passed value is ignored; the text is rebuilt from the manager's current total.
    /// </summary>
    private void MojingChange(ulong val)
    {
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Mojing, true);
    }

    private void GoldChange(ulong val)
    {
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Gold, true);
    }

    private void LevelChange(int val)
    {
        m_Panel.m_LevelText.text = string.Format("{0}", Singleton<GamePlayManager>.Instance.Level);
    }

    /// <summary>
    /// Sets the first texts for level, mojing and gold; after this the change handlers keep them
    /// current.
    /// </summary>
    public void RefreshShow()
    {
        m_Panel.m_LevelText.text = string.Format("{0}", Singleton<GamePlayManager>.Instance.Level);
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Mojing, true);
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(Singleton<GamePlayManager>.Instance.Gold, true);
    }

    /// <summary>
    /// Only the toggle turning on reacts; RefreshMonster then reads which sub-toggle is on.
    /// </summary>
    private void OnTogMonster(bool ison)
    {
        if (ison)
        {
            RefreshMonster();
        }
    }

    private void OnTogBoss(bool ison)
    {
        if (ison)
        {
            RefreshMonster();
        }
    }

    /// <summary>
    /// Rebuilds the enemy list. Monster is tested before boss, so the monster tab wins if both
    /// toggles read as on.
    /// </summary>
    private void RefreshMonster()
    {
        RefreshHint();
        DestroyAllMonsterItem();
        List<MonsterIlluBase> monsterIllList = null;
        if (m_Panel.m_MonsterTog.isOn)
        {
            monsterIllList = m_IlluData.MonsterIlluList.Where(it => it.MonsterType == MonsterEnum.monster).ToList();
        }
        else if (m_Panel.m_BossTog.isOn)
        {
            monsterIllList = m_IlluData.MonsterIlluList.Where(it => it.MonsterType == MonsterEnum.boss).ToList();
        }

        foreach (var one in monsterIllList)
        {
            GameObject monsterIllInstance = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/MonsterIllItem.prefab", false, ResourceType.Prefab);
            // Passing false keeps the prefab's local layout instead of its world position.
            monsterIllInstance.transform.SetParent(m_Panel.m_EnemyContent, false);
            var itemScript = monsterIllInstance.GetComponent<MonsterIllItem>();
            // Any change inside an item reruns RefreshHint so the dots follow it.
            itemScript.Show(one, () => {RefreshHint();});
            m_AllMonsterIllList.Add(itemScript);
        } 


    }

    private void OnTogArchieve(bool ison)
    {
        if (ison)
        {
            RefreshContent();
        }
    }

    private void OnTogCharacter(bool ison)
    {
        if (ison)
        {
            RefreshContent();
        }
    }

    private void OnTogEnemy(bool ison)
    {
        if (ison)
        {
            RefreshContent();
        }
    }

    /// <summary>
    /// Achievement and character items share m_Content, so both lists are cleared before either tab
    /// is rebuilt; monster items sit under m_EnemyContent and are cleared by RefreshMonster.
    /// </summary>
    private void RefreshContent()
    {
        RefreshHint();
        DestroyAllCharacterItem();
        DestroyAllItem();

        if (m_Panel.m_ArchieveTog.isOn)
        {
            m_Panel.m_Des.text = Singleton<LanguageManager>.Instance.GetWordById(34);
            m_Panel.m_ScrollView.SetActive(true);
            m_Panel.m_EnemyScrollView.SetActive(false);
            foreach (var one in Singleton<GamePlayManager>.Instance.ArchieveDic.Values)
            {
                GameObject archieveItemInstance = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/ArchieveItem.prefab", false, ResourceType.Prefab);
                archieveItemInstance.transform.SetParent(m_Panel.m_Content, false);
                var itemScript = archieveItemInstance.GetComponent<ArchieveItem>();
                // Clicking an item first tries to claim its award, then reruns RefreshHint so the
                // tab dot reflects the claim.
                itemScript.Show(one, ()=> {
                    OnClickAward(itemScript, one);
                    RefreshHint();
                });
                m_AllArchieveItemList.Add(itemScript);
            }
        }
        else if (m_Panel.m_CharacterTog.isOn)
        {
            m_Panel.m_Des.text = Singleton<LanguageManager>.Instance.GetWordById(35);
            m_Panel.m_ScrollView.SetActive(true);
            m_Panel.m_EnemyScrollView.SetActive(false);
            foreach (var one in m_IlluData.CharacterIlluList)
            {
                GameObject characterIllInstance = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/CharacterIllItem.prefab", false, ResourceType.Prefab);
                characterIllInstance.transform.SetParent(m_Panel.m_Content, false);
                var itemScript = characterIllInstance.GetComponent<CharacterIllItem>();
                itemScript.Show(one,()=> { RefreshHint(); });
                m_AllCharacterIllList.Add(itemScript);
            }
        }
        else if (m_Panel.m_EnemyTog.isOn)
        {
            m_Panel.m_Des.text = Singleton<LanguageManager>.Instance.GetWordById(36);
            m_Panel.m_ScrollView.SetActive(false);
            m_Panel.m_EnemyScrollView.SetActive(true);
            // The enemy tab opens on the monster sub-list; the direct call builds it even if the
            // toggle was already on.
            m_Panel.m_MonsterTog.isOn = true;
            OnTogMonster(true);
        }
    }

    /// <summary>
    /// The award is granted only for a finished achievement; the item is then redrawn from the
    /// updated achievement.
    /// </summary>
    private void OnClickAward(ArchieveItem archieveItem, Archieve archieve)
    {
        if (archieve.IsFinish())
        {
            archieve.GetAward();
            archieveItem.Refresh(archieve);
        }
    }

    /// <summary>
    /// Each item's own teardown runs before its object returns to ObjectManager. The list is then
    /// cleared so no later call releases the same objects again.
    /// </summary>
    private void DestroyAllItem()
    {
        foreach (var one in m_AllArchieveItemList)
        {
            one.Desotry();
            Singleton<ObjectManager>.Instance.ReleaseObject(one.gameObject);
        }
        m_AllArchieveItemList.Clear();
    }

    private void DestroyAllCharacterItem()
    {
        foreach (var one in m_AllCharacterIllList)
        {
            one.Desotry();
            Singleton<ObjectManager>.Instance.ReleaseObject(one.gameObject);
        }
        m_AllCharacterIllList.Clear();
    }

    private void DestroyAllMonsterItem()
    {
        foreach (var one in m_AllMonsterIllList)
        {
            one.Desotry();
            Singleton<ObjectManager>.Instance.ReleaseObject(one.gameObject);
        }
        m_AllMonsterIllList.Clear();
    }

    private ArchievePanel m_Panel;
    /// <summary>
    /// These lists hold every item spawned for the current tab; the DestroyAll methods empty them.
    /// </summary>
    private List<ArchieveItem> m_AllArchieveItemList = new List<ArchieveItem>();
    private List<CharacterIllItem> m_AllCharacterIllList = new List<CharacterIllItem>();
    private List<MonsterIllItem> m_AllMonsterIllList = new List<MonsterIllItem>();

    private ArchieveData m_ArchieveData;
    private IlluData m_IlluData;
}

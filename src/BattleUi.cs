/*
 * Runs the battle screen's UI. Awake wires the buttons and subscribes to gold and Mojing changes,
 * which OnClose undoes. Update, while a battle runs, auto-shoots a random queued character on a
 * timer, times out the bonus elf and shows the attack and speed buff meters. After Win it counts
 * down the result screen and then returns home. NextLevel fades to black, runs the caller's level
 * setup and rolls an elf whose chance grows with each miss. Rewarded-ad flows pause the countdown
 * and unlock doubled gold or 1.5× experience.
 */
using ByteDance.Union;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BattleUi : Window
{
    /// <summary>
    /// Panel component on this window's GameObject; it holds every widget used below and is set in
    /// Awake.
    /// </summary>
    public BattlePanel m_Panel;
    /// <summary>
    /// Set by Win; it switches Update from battle logic to the result-screen countdown.
    /// </summary>
    private bool m_Win;
    /// <summary>
    /// Seconds left before the result screen goes home by itself; OnClose puts it back to 30.
    /// </summary>
    private float m_CurTime = 30;
    /// <summary>
    /// Seconds since the last shot; a shot fires automatically at 2.5, and any shot resets it.
    /// </summary>
    private float m_Timer;
    /// <summary>
    /// True while NextLevel's fade-to-black runs; it stops auto-shooting and the elf and buff
    /// updates in Update.
    /// </summary>
    private bool m_IsNexting;
    /// <summary>
    /// Percent chance added to the elf spawn chance per level, and the starting chance after a
    /// spawn.
    /// </summary>
    public const float ADDPROB = 5.5702f;
    public static float TestProb;
    /// <summary>
    /// Current elf spawn chance in percent; it grows by ADDPROB after each level with no elf.
    /// </summary>
    private float m_Prob = ADDPROB;
    /// <summary>
    /// Seconds the elf has sat still at its spot; at 4 it leaves.
    /// </summary>
    private float m_ElfTime;
    private bool m_IsShowElf;
    /// <summary>
    /// Elf definitions (Id and Prob weight) loaded once in Awake and used by RandomElf.
    /// </summary>
    private ElfData m_ElfData;
    private SpriteRenderer m_BattleBG;
    /// <summary>
    /// Freezes the result-screen countdown while a double-gold ad is open.
    /// </summary>
    private bool m_IsPauseTime;
    /// <summary>
    /// Elf chosen by the last RandomElf roll; OnClickElf applies its effect by Id.
    /// </summary>
    private ElfBase m_CurElfBase;
    /// <summary>
    /// One queued-shot widget per distinct character id; it is filled by RefreshCharacter and
    /// emptied by OnClickShoot and DestoryAllCharacter.
    /// </summary>
    public List<ShootContentItem> m_AllShootContentList = new List<ShootContentItem>();
    public override void Awake(params object[] paralist)
    {
        m_ElfData = Singleton<ConfigManager>.Instance.FindDataByName<ElfData>("Assets/GameData/Data/ProtobufData/ElfData.bytes");
        m_Panel = GameObject.GetComponent<BattlePanel>();
        // The ad button may have been greyed and disabled by WaitAward in an earlier battle, so it
        // is reset to clickable here.
        m_Panel.m_AdBtn.image.material.DisableKeyword("UNITY_UI_GRAYSCALE");
        m_Panel.m_AdBtn.enabled = true;
        AddButtonClickListener(m_Panel.m_BackBtn, OnClickBack);
        AddButtonClickListener(m_Panel.m_GoBtn, OnClickGo);
        AddButtonClickListener(m_Panel.m_GoHomeBtn, OnClickGoHome);
        AddButtonClickListener(m_Panel.m_ElfBtn, OnClickElf);
        AddButtonClickListener(m_Panel.m_AdBtn, OnClickAd);
        Singleton<BattleManager>.Instance.GoldChangeAction += GoldChange;
        Singleton<BattleManager>.Instance.MojingChangeAction += MojingChange;
        MonoSingleton<SoundManager>.Instance.PlayBgSound("battle.wav");
        if (Singleton<SettingManager>.Instance.m_BGSound)
        {
            MonoSingleton<SoundManager>.Instance.ChangeBGSound(0.4f);
        }
        m_Panel.m_AdObj.SetActive(true);
        m_Panel.m_MojingObj.SetActive(false);
        m_Panel.m_ExpDoubleBtn.gameObject.SetActive(true);
        AddButtonClickListener(m_Panel.m_ExpDoubleBtn, OnClickDoubleExp);
        JsonData json = new JsonData();
        json["ad_type"] = "激励视频";
        json["ad_position"] = "1.5倍经验";
        json["ad_position_type"] = "加成";
        json["rit_id"] = "YOUR_RIT_ID";
        // Logs that the 1.5× experience ad button was shown; the same fields are sent on click in
        // OnClickDoubleExp.
        ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_button_show", json.ToJson());
    }
    private void OnClickDoubleExp()
    {
        GameGlobalManager.OpenCommonConfirem("杰克大魔王的黑科技", "成长太慢？想要快速升级？杰克大魔王的科技可以帮助你，让你获得1.5倍战斗经验！", () =>
        {
            JsonData json = new JsonData();
            json["ad_type"] = "激励视频";
            json["ad_position"] = "1.5倍经验";
            json["ad_position_type"] = "加成";
            json["rit_id"] = "YOUR_RIT_ID";
            ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_button_click", json.ToJson());
            // The reward callback runs only when the ad reports completion; closing the confirm
            // with the second button does nothing.
            MonoSingleton<AdManager>.Instance.LoadRewardAd(() =>
            {
                ShowAdFinish();
            }, "1.5倍经验", "加成", "战斗场景");
        }, null, "观看广告", "不用了");
    }
    private void ShowAdFinish()
    {
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaitShowAdFinish());
    }
    /// <summary>
    /// Waits one frame before touching UI, then closes the loading window, counts the ad view and
    /// flags the experience bonus for BattleManager. It hides the offer and shows the done marker,
    /// so the bonus is taken once per window.
    /// </summary>
    private IEnumerator WaitShowAdFinish()
    {
        yield return null;
        Singleton<UiManager>.Instance.CloseWnd("WaitUi.prefab", false);
        GameMessage.ReviceMsg(CondEnum.WatchAd_Time);
        Singleton<GamePlayManager>.Instance.ShowAdCount++;
        Singleton<BattleManager>.Instance.IsShowExpAd = true;
        m_Panel.m_ExpDoubleBtn.gameObject.SetActive(false);
        m_Panel.m_ExpShowFinish.SetActive(true);
    }
    private void OnClickAd()
    {
        JsonData json = new JsonData();
        json["ad_type"] = "激励视频";
        json["ad_position"] = "双倍金币";
        json["ad_position_type"] = "道具";
        json["rit_id"] = "YOUR_RIT_ID";
        ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_button_click", json.ToJson());
        // With zero gold there is nothing to double, so a hint is shown and no ad is loaded.
        if (Singleton<BattleManager>.Instance.Gold <= 0)
        {
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(37));
            return;
        }
        m_IsPauseTime = true;
        // Ad-free players get the reward at once but are still counted, in WaitAward, as having
        // watched an ad.
        if (Singleton<GamePlayManager>.Instance.IsNoAd())
        {
            CloseAd();
        }
        else
        {
            MonoSingleton<AdManager>.Instance.LoadRewardAd(CloseAd, "双倍金币", "道具", "战斗场景");
        }
    }
    /// <summary>
    /// Resumes the countdown that OnClickAd paused, then gives the reward on the next frame through
    /// WaitAward.
    /// </summary>
    private void CloseAd()
    {
        m_IsPauseTime = false;
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaitAward());
    }
    private IEnumerator WaitAward()
    {
        yield return null;
        Singleton<UiManager>.Instance.CloseWnd("WaitUi.prefab", false);
        GameMessage.ReviceMsg(CondEnum.WatchAd_Time);
        Singleton<GamePlayManager>.Instance.ShowAdCount++;
        // Greys and disables the button so the double-gold reward can be claimed only once.
        m_Panel.m_AdBtn.image.material.EnableKeyword("UNITY_UI_GRAYSCALE");
        m_Panel.m_AdBtn.enabled = false;
        Singleton<BattleManager>.Instance.IsShowAd = true;
        // Shows the doubled figure; e.g. 150 gold shows NumUnit(300). The payout itself hangs on
        // BattleManager.IsShowAd.
        m_Panel.m_AwardGoldTex.text = GameGlobalManager.NumUnit(Singleton<BattleManager>.Instance.Gold * 2);
    }
    public override void Update()
    {
        // Result screen: the buff meters are hidden and the 30-second countdown runs unless an ad
        // has paused it.
        if (m_Win)
        {
            if (m_IsPauseTime)
            {
                return;
            }
            if (m_Panel.m_AtkUpImage.transform.parent.gameObject.activeSelf)
            {
                m_Panel.m_AtkUpImage.transform.parent.gameObject.SetActive(false);
            }
            if (m_Panel.m_SpeedUpImage.transform.parent.gameObject.activeSelf)
            {
                m_Panel.m_SpeedUpImage.transform.parent.gameObject.SetActive(false);
            }
            m_CurTime -= Time.deltaTime;
            if (m_CurTime <= 0)
            {
                OnClickGoHome();
            }
            // Format "00" rounds the remaining float, so 29.6 seconds shows as "30".
            m_Panel.m_TimeTex.text = $"{m_CurTime:00}";
        }
        else
        {
            // Escape is ignored during the guide and while the level-up window is open. Otherwise
            // it goes home from the win panel, or asks to quit mid-battle.
            if (!Singleton<GuideManager>.Instance.IsGuide && !Singleton<UiManager>.Instance.IsShowWindow("LevelUpUi.prefab"))
            {
                if (m_Panel.m_WinPanel.activeInHierarchy)
                {
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        OnClickGoHome();
                    }
                }
                else
                {
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        OnClickBack();
                    }
                }
            }
            // Battle ticking stops during the level transition, while BattleManager is paused, or
            // while the loading window is up.
            if (!m_IsNexting && !Singleton<BattleManager>.Instance.IsPause && !Singleton<UiManager>.Instance.IsShowWindow("WaitUi.prefab"))
            {
                if (!Singleton<GuideManager>.Instance.IsGuide)
                {
                    m_Timer += Time.deltaTime;
                    // The auto-shot fires after 2.5 s idle. OnClickShoot zeroes the timer, and
                    // setting it to 2 afterwards makes the next auto-shot come 0.5 s later, so
                    // autoplay keeps firing twice a second until a manual shot resets the full
                    // delay.
                    if (m_Timer >= 2.5f)
                    {
                        OnClickGo();
                        m_Timer = 2f;
                    }
                }
                // The ring shows time left until the auto-shot; at m_Timer 2 it is (2.5−2)/2.5 =
                // 0.2 full.
                m_Panel.m_AutoShootImage.fillAmount = (2.5f - m_Timer) / 2.5f;
                if (m_IsShowElf)
                {
                    m_ElfTime += Time.deltaTime;
                    // After 4 s untouched, the elf stops its bobbing tween and slides off to
                    // (1080, 1100), then hides when the slide ends.
                    if (m_ElfTime >= 4)
                    {
                        m_Panel.m_ElfBtn.transform.DOKill();
                        (m_Panel.m_ElfBtn.transform as RectTransform).DOAnchorPos(new Vector2(1080, 1100), 0.5f).OnComplete(() =>
                        {
                            m_Panel.m_ElfBtn.gameObject.SetActive(false);
                        });
                        m_IsShowElf = false;
                        m_ElfTime = 0;
                    }
                }
                if (Singleton<BattleManager>.Instance.IsAtkUp)
                {
                    if (!m_Panel.m_AtkUpImage.transform.parent.gameObject.activeSelf)
                    {
                        m_Panel.m_AtkUpImage.transform.parent.gameObject.SetActive(true);
                    }
                    // The meter is full at 0 elapsed and empty at 20; OnClickElf starts the buff
                    // by zeroing m_AtkUpTime.
                    m_Panel.m_AtkUpImage.fillAmount = (20 - Singleton<BattleManager>.Instance.m_AtkUpTime) / 20;
                }
                else
                {
                    if (m_Panel.m_AtkUpImage.transform.parent.gameObject.activeSelf)
                    {
                        m_Panel.m_AtkUpImage.transform.parent.gameObject.SetActive(false);
                    }
                }
                if (Singleton<BattleManager>.Instance.IsSpeedUp)
                {
                    if (!m_Panel.m_SpeedUpImage.transform.parent.gameObject.activeSelf)
                    {
                        m_Panel.m_SpeedUpImage.transform.parent.gameObject.SetActive(true);
                    }
                    m_Panel.m_SpeedUpImage.fillAmount = (20 - Singleton<BattleManager>.Instance.m_SpeedUpTime) / 20;
                }
                else
                {
                    if (m_Panel.m_SpeedUpImage.transform.parent.gameObject.activeSelf)
                    {
                        m_Panel.m_SpeedUpImage.transform.parent.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Also called by RandomElf's auto-collect. It stops the bob, disables the button against
    /// double clicks and slides the elf out before applying the effect chosen by m_CurElfBase.Id.
    /// Ids outside 1–7 give no effect but still send Battle_Elf_Click.
    /// </summary>
    private void OnClickElf()
    {
        m_IsShowElf = false;
        m_ElfTime = 0;
        m_Panel.m_ElfBtn.transform.DOKill();
        m_Panel.m_ElfBtn.enabled = false;
        (m_Panel.m_ElfBtn.transform as RectTransform).DOAnchorPos(new Vector2(1080, 1100), 0.5f).OnComplete(() =>
        {
            m_Panel.m_ElfBtn.gameObject.SetActive(false);
        });
        switch(m_CurElfBase.Id)
        {
            case 1:
                Singleton<BattleManager>.Instance.AllMonsterDeath();
                break;
            case 2:
                // The elf's UI position is turned into a world point so the area kill is centred
                // where the elf was.
                Singleton<BattleManager>.Instance.RangeMonsterDeath(Singleton<UiManager>.Instance.UIPointToWorld(m_Panel.m_ElfBtn.transform.position), 0);
                break;
            case 3:
                Singleton<BattleManager>.Instance.Frost();
                Singleton<EffectManager>.Instance.CreateEffect(EffectEnum.Effect_Freeze, Vector3.zero);
                break;
            case 4:
                Singleton<BattleManager>.Instance.IsAtkUp = true;
                Singleton<BattleManager>.Instance.m_AtkUpTime = 0;
                break;
            case 5:
                Singleton<BattleManager>.Instance.IsSpeedUp = true;
                Singleton<BattleManager>.Instance.m_SpeedUpTime = 0;
                break;
            case 6:
                // Integer Random.Range excludes the upper bound, so the award is 30 to 199.
                int mojingResult = UnityEngine.Random.Range(30, 200);
                Singleton<BattleManager>.Instance.Mojing += (ulong)mojingResult;
                GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(9), mojingResult));
                break;
            case 7:
                // Spawns 15 flying coins from the elf, 0.1 s apart; the gold itself comes from
                // AwardElfGold.
                CreateGoldCount(m_Panel.m_ElfBtn.transform.position, 15);
                Singleton<BattleManager>.Instance.AwardElfGold();
                break;
        }
        GameMessage.ReviceMsg(CondEnum.Battle_Elf_Click);
    }
    public void MonsterDeath(Vector2 pos)
    {
        CreateGoldCount(pos, 2);
    }
    private void CreateGoldCount(Vector2 pos, int count)
    {
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaitCreateGold(pos, count));
    }
    /// <summary>
    /// Spawns one coin per 0.1 s, so count 15 takes about 1.5 s. It runs on GameStart, not on this
    /// window.
    /// </summary>
    private IEnumerator WaitCreateGold(Vector2 pos, int count)
    {
        for (int i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(0.1f);
            CreateGold(pos);
        }
    }
    private void CreateGold(Vector2 pos)
    {
        // Coins are parented under the HP root, keeping the world position passed in, and fly to
        // the gold counter's position.
        GameObject jumpGoldItem = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/JumpGoldItem.prefab", false, ResourceType.UIPrefab);
        jumpGoldItem.transform.SetParent(Singleton<UiManager>.Instance.HPRoot, false);
        jumpGoldItem.transform.position = pos;
        jumpGoldItem.GetComponent<JumpGoldItem>().Init(pos, m_Panel.m_GoldText.transform.position);
    }
    /// <summary>
    /// Clears per-battle state so the window can be opened again, and unsubscribes the handlers
    /// added in Awake.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        DestoryBG();
        m_CurTime = 30;
        m_Timer = 0f;
        m_Win = false;
        m_IsPauseTime = false;
        DestoryAllCharacter();
        Singleton<BattleManager>.Instance.GoldChangeAction -= GoldChange;
        Singleton<BattleManager>.Instance.MojingChangeAction -= MojingChange;
        Singleton<BattleManager>.Instance.DestoryAll();
    }
    private void OnClickGoHome()
    {
        // Closes this window before loading the Main scene; BattleManager is cleared only once
        // that scene load reports done.
        Singleton<UiManager>.Instance.CloseWnd(this, false);
        Singleton<GameMapManager>.Instance.LoadScene("Main", delegate ()
        {
            Singleton<BattleManager>.Instance.Clear(true);
        });
    }
    public void ShowShootOrder()
    {
        foreach (ShootContentItem shootContentItem in m_AllShootContentList)
        {
            shootContentItem.SetOrder();
        }
    }
    /// <summary>
    /// Rebuilds the queue from the id list. Ids are sorted high to low and grouped, so [3,1,3]
    /// gives an item for 3 with count 2, then an item for 1 with count 1. Unknown ids and
    /// characters flagged IsNoBattle get no item.
    /// </summary>
    public void RefreshCharacter()
    {
        DestoryAllCharacter();
        foreach (IGrouping<int, int> idGroup in Singleton<GamePlayManager>.Instance.CurAllCharacter.OrderByDescending(it => it).GroupBy(it => it))
        {
            Character character = Singleton<GamePlayManager>.Instance.FinCharacter(idGroup.Key);
            if (character != null)
            {
                if (!character.IsNoBattle)
                {
                    GameObject obj = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/ShootContentItem.prefab", false, ResourceType.UIPrefab);
                    ShootContentItem shootContentItem = obj.GetComponent<ShootContentItem>();
                    shootContentItem.transform.SetParent(m_Panel.m_ShootParent, false);
                    shootContentItem.Show(character, idGroup.Count(), () =>
                    {
                        OnClickShoot(shootContentItem);
                    });
                    m_AllShootContentList.Add(shootContentItem);
                }
            }
        }
    }
    /// <summary>
    /// Shared by taps and auto-shots. It resets the idle timer, launches one copy from the shoot
    /// point converted to world space, and releases the widget when its count reaches 0.
    /// </summary>
    private void OnClickShoot(ShootContentItem shootContentItem)
    {
        m_Timer = 0;
        shootContentItem.Count--;
        shootContentItem.Refresh();
        Singleton<BattleManager>.Instance.ShootCharacter(shootContentItem.m_CharacterBehavior.Character, Singleton<UiManager>.Instance.UIPointToWorld(m_Panel.m_ShootTrs.position));
        if (shootContentItem.Count <= 0)
        {
            m_AllShootContentList.Remove(shootContentItem);
            shootContentItem.Desotry();
            Singleton<ObjectManager>.Instance.ReleaseObject(shootContentItem.gameObject);
            shootContentItem = null;
        }
    }
    /// <summary>
    /// Relaunches a character from the same shoot point without touching the queue or the idle
    /// timer.
    /// </summary>
    public void ResurgenceShoot(Character character)
    {
       Singleton<BattleManager>.Instance.ResurgenceShoot(character, Singleton<UiManager>.Instance.UIPointToWorld(m_Panel.m_ShootTrs.position));
    }
    private void DestoryAllCharacter()
    {
        foreach (ShootContentItem shootContentItem in m_AllShootContentList)
        {
            shootContentItem.Desotry();
            Singleton<ObjectManager>.Instance.ReleaseObject(shootContentItem.gameObject);
        }
        m_AllShootContentList.Clear();
    }
    private void MojingChange()
    {
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(Singleton<BattleManager>.Instance.Mojing);
    }
    private void GoldChange()
    {
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(Singleton<BattleManager>.Instance.Gold);
    }
    private void OnClickGo()
    {
        // Ordering by fresh Guids picks one item at random; on an empty list it yields null and
        // nothing fires.
        ShootContentItem shootContentItem = m_AllShootContentList.OrderBy(_ => Guid.NewGuid()).Take(1).FirstOrDefault();
        if (shootContentItem != null)
        {
            OnClickShoot(shootContentItem);
        }
    }
    /// <summary>
    /// Pauses the battle behind a quit confirm. Confirming fails the battle and retitles the panel,
    /// while cancelling resumes it.
    /// </summary>
    private void OnClickBack()
    {
        m_Panel.m_BlackImage.gameObject.SetActive(false);
        Singleton<BattleManager>.Instance.IsPause = true;
        GameGlobalManager.OpenCommonConfirem(Singleton<LanguageManager>.Instance.GetWordById(38), Singleton<LanguageManager>.Instance.GetWordById(39), () =>
        {
            m_Panel.m_BlackImage.DOKill();
            Singleton<BattleManager>.Instance.Fail();
            m_Panel.m_Title.text = Singleton<LanguageManager>.Instance.GetWordById(40);
        }, () =>
        {
            Singleton<BattleManager>.Instance.IsPause = false;
        }, "", "");
    }
    /// <summary>
    /// Refreshes the currency texts, then shows the level name with its index plus one. The
    /// background sprite is created on first use and only swapped after that; this is skipped when
    /// no level is set.
    /// </summary>
    public void RefreshShow()
    {
        m_Panel.m_MojingText.text = GameGlobalManager.NumUnit(Singleton<BattleManager>.Instance.Mojing);
        m_Panel.m_GoldText.text = GameGlobalManager.NumUnit(Singleton<BattleManager>.Instance.Gold);
        if(Singleton<BattleManager>.Instance.CurLevel!=null)
        {
            m_Panel.m_NameText.text = $"{Singleton<LanguageManager>.Instance.GetWordByContent(Singleton<BattleManager>.Instance.CurLevel.Name)}  {Singleton<BattleManager>.Instance.CurLevelIndex + 1}";
            if(m_BattleBG!=null)
            {
                m_BattleBG.sprite = Singleton<ResourceManager>.Instance.LoadResource<Sprite>(Singleton<BattleManager>.Instance.CurLevel.BGOutLook);
            }
            else
            {
                GameObject bgObj = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/Common/BattleBG.prefab", true, ResourceType.UIPrefab);
                m_BattleBG = bgObj.GetComponent<SpriteRenderer>();
                // The sprite background is scaled from the UI root's scale times 100.
                m_BattleBG.transform.localScale = Singleton<UiManager>.Instance.UiRoot.localScale * 100;
                m_BattleBG.sprite = Singleton<ResourceManager>.Instance.LoadResource<Sprite>(Singleton<BattleManager>.Instance.CurLevel.BGOutLook);
            }
        }
    }
    private void DestoryBG()
    {
        if(m_BattleBG!=null)
        {
            Singleton<ObjectManager>.Instance.ReleaseObject(m_BattleBG.gameObject);
            m_BattleBG = null;
        }
    }
    /// <summary>
    /// Parks the elf off-screen left at (-1080, 1100) and fades to black over 1 s. When the fade
    /// ends it runs the caller's level setup, hides the overlay and rolls for an elf. m_IsNexting
    /// keeps Update from shooting during the fade.
    /// </summary>
    public void NextLevel(Action action)
    {
        m_Panel.m_ElfBtn.transform.DOKill();
        m_ElfTime = 0f;
        m_IsShowElf = false;
        m_Panel.m_ElfBtn.gameObject.SetActive(false);
        (m_Panel.m_ElfBtn.transform as RectTransform).anchoredPosition = new Vector2(-1080, 1100);
        m_IsNexting = true;
        m_Panel.m_BlackImage.gameObject.SetActive(true);
        m_Panel.m_BlackImage.DOKill();
        m_Panel.m_BlackImage.color = new Color(0, 0, 0, 0);
        m_Panel.m_BlackImage.DOColor(new Color(0, 0, 0, 1), 1).OnComplete(() =>
        {
            m_Timer = 0;
            m_IsNexting = false;
            action.Invoke();
            m_Panel.m_BlackImage.gameObject.SetActive(false);
            RandomElf();
        });
    }
    private void RandomElf()
    {
        // Random.Range(0,100) gives integers 0–99, so a 5.5702 chance passes on 0–5 (6%). After
        // two misses m_Prob is 16.7106, which passes on 0–16 (17%).
        if(UnityEngine.Random.Range(0,100)< m_Prob)
        {
            m_Panel.m_ElfBtn.transform.DOKill();
            m_Panel.m_ElfBtn.gameObject.SetActive(true);
            m_Panel.m_ElfBtn.enabled = true;
            List<int> probList = new List<int>();
            foreach(ElfBase elf in m_ElfData.ElfList)
            {
                probList.Add(elf.Prob);
            }
            // Each elf's Prob is passed to RandomChoose as its weight; the index it returns
            // selects the elf from ElfList, so the two lists keep the same order.
            int chooseIndex = GameGlobalManager.RandomChoose(probList);
            m_CurElfBase = m_ElfData.ElfList[chooseIndex];
            switch(m_CurElfBase.Id)
            {
                case 1:
                    ChangeImageSprite("Assets/GameData/Media/UGUI/Battle/jl5.png", m_Panel.m_ElfImage);
                    break;
                case 2:
                    ChangeImageSprite("Assets/GameData/Media/UGUI/Battle/jl6.png", m_Panel.m_ElfImage);
                    break;
                case 3:
                    ChangeImageSprite("Assets/GameData/Media/UGUI/Battle/jl4.png", m_Panel.m_ElfImage);
                    break;
                case 4:
                    ChangeImageSprite("Assets/GameData/Media/UGUI/Battle/jl3.png", m_Panel.m_ElfImage);
                    break;
                case 5:
                    ChangeImageSprite("Assets/GameData/Media/UGUI/Battle/jl2.png", m_Panel.m_ElfImage);
                    break;
                case 6:
                case 7:
                    ChangeImageSprite("Assets/GameData/Media/UGUI/Battle/zhandou_xem.png", m_Panel.m_ElfImage);
                    break;
            }
            // Flies to a random anchor from m_AllPoint, shifted by up to ±0.1 world units on each
            // axis.
            Vector2 pos = m_Panel.m_AllPoint[UnityEngine.Random.Range(0, m_Panel.m_AllPoint.Count)].position;
            pos += new Vector2(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f));
            m_Panel.m_ElfBtn.transform.DOMove(pos, 1.5f).OnComplete(() =>
            {
                m_ElfTime = 0f;
                m_IsShowElf = true;
                // The idle bob loops forever until DOKill in OnClickElf, Update's timeout or
                // NextLevel.
                m_Panel.m_ElfBtn.transform.DOMoveY(m_Panel.m_ElfBtn.transform.position.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                // When the shop's auto-collect time is above zero, the elf is collected the moment
                // it lands.
                if ((float)Singleton<GamePlayManager>.Instance.ShopElfAutoTime > 0)
                {
                    OnClickElf();
                }
            });
            m_Prob = ADDPROB;
        }
        else
        {
            m_Prob += ADDPROB;
        }
    }
    /// <summary>
    /// Shows the result panel with the raw gold and Mojing amounts. Setting m_Win starts Update's
    /// 30-second countdown to going home.
    /// </summary>
    public void Win(ulong gold,ulong mojing,bool success = false)
    {
        m_Panel.m_WinPanel.SetActive(true);
        JsonData json = new JsonData();
        json["ad_type"] = "激励视频";
        json["ad_position"] = "双倍金币";
        json["ad_position_type"] = "道具";
        json["rit_id"] = "YOUR_RIT_ID";
        ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_button_show", json.ToJson());
        if (success)
        {
            m_Panel.m_Title.text = Singleton<LanguageManager>.Instance.GetWordById(41);
        }
        else
        {
            m_Panel.m_Title.text = Singleton<LanguageManager>.Instance.GetWordById(42);
        }
        m_Panel.m_AwardGoldTex.text = GameGlobalManager.NumUnit(gold);
        m_Panel.m_AwardMoJingTex.text = GameGlobalManager.NumUnit(mojing);
        m_Win = true;
    }
}

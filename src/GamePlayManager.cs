/*
 * Holds the player's whole game state in one shared instance and runs the merge loop around it.
 * LoadData rebuilds that state from the archive, or seeds a new game, after Revert has emptied it.
 * At run time Product spawns characters, Composite merges matching pairs into the next tier, and
 * Update advances production charges, auto-merge and auto-produce timers and shop buffs every
 * frame. ComputeOfflineTime replays the same timers in one-second steps. Most numeric state is
 * kept as two obscured copies written with different keys; reading decodes both, logs any mismatch
 * and returns the smaller value. CurAllCharacter holds ids and CurAllCharacterBehvior holds scene
 * objects: Product, Composite and RemoveCharacter keep the two in step, the NoCreate paths change
 * only the ids, and CreatAll rebuilds the objects from them.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using ByteDance.Union.LGSDKCore;

/// <summary>
/// Reached through Singleton&lt;GamePlayManager&gt;.Instance, so every caller shares this one
/// object and its collections. Init must run before LoadData, which reads the config tables, and
/// CreateMain must run before Update does any work.
/// </summary>
public class GamePlayManager : Singleton<GamePlayManager>
{
    /// <summary>
    /// 角色生育出左右偏移距离 可操作
    /// </summary>
    public float CulCharacterPosY;

    /// <summary>
    /// 是否作弊
    /// </summary>
    public ObscuredBool IsCheat = false;

    /// <summary>
    /// 所有解锁的角色Id
    /// </summary>
    public List<int> AllFindCharacter = new List<int>();

    /// <summary>
    /// 所有合成角色的Id与对应的数据
    /// </summary>
    public Dictionary<int, Character> AllCharacterDic = new Dictionary<int, Character>();

    /// <summary>
    /// 当前所有角色的Id
    /// </summary>
    public List<int> CurAllCharacter = new List<int>();

    /// <summary>
    /// 当前有哪些角色对象
    /// </summary>
    public List<CharacterBehavior> CurAllCharacterBehvior = new List<CharacterBehavior>();
    
    /// <summary>
    /// 所有生产文化
    /// </summary>
    public Dictionary<int, int> CurProductCulDic = new Dictionary<int, int>();

    /// <summary>
    /// 所有战斗文化
    /// </summary>
    public Dictionary<int, int> CurBattleCulDic = new Dictionary<int, int>();

    /// <summary>
    /// 成就 key 成就Id value 成就的成就值   例如成就值为累积怪物数 成就Id为对应的怪物Id
    /// </summary>
    public Dictionary<int, Archieve> ArchieveDic = new Dictionary<int, Archieve>();

    /// <summary>
    /// 所有商店 key 商品Id value = 0 UpPrice表示当前能使用 value >1 表示冷却时间
    /// </summary>
    public Dictionary<int, float> AllShopDic = new Dictionary<int, float>();
    /// <summary>
    /// 所有商品使用次数  用于日常商品刷新次数
    /// </summary>
    public Dictionary<int, int> AllShopCount = new Dictionary<int, int>();
    /// <summary>
    /// key角色Id value 是否已领取图鉴完成奖励
    /// </summary>
    public Dictionary<int, bool> CharacterIllDic = new Dictionary<int, bool>();
    /// <summary>
    /// key怪物Id value 己击杀过几次
    /// </summary>
    public Dictionary<int, int> AllMonsterKillCount = new Dictionary<int, int>();
    /// <summary>
    /// 曾经发现的所有怪物
    /// </summary>
    public List<int> AllFindMonsterList = new List<int>();
    /// <summary>
    /// 所有已领取的礼品
    /// </summary>
    public List<uint> AllAlreadyAwardList = new List<uint>();
    /// <summary>
    /// Keys recorded by SetKey, each stored at most once. LoadData refills the list from the
    /// archive's KeyList after Revert clears it.
    /// </summary>
    public List<string> AllSaveKey = new List<string>();
    /// <summary>
    /// 所有解锁的皮肤Lv
    /// </summary>
    public List<int> AllUnLockSkin = new List<int>();

    /// <summary>
    /// Expiry moment of the ad-free period as text in yyyy-MM-dd HH:mm:ss form. AddNoAdTime writes
    /// it and IsNoAd parses it back with Convert.ToDateTime. Null or empty means no period has been
    /// bought.
    /// </summary>
    public ObscuredString NoAdTime;

    /// <summary>
    /// 金币加密
    /// </summary>
    private ObscuredULong m_GoldOne;
    /// <summary>
    /// Second copy of the gold total under its own key. The Gold property writes both copies and
    /// compares them when it reads.
    /// </summary>
    private ObscuredULong m_GoldTwo;

    /// <summary>
    /// 魔镜数量加密
    /// </summary>
    private ObscuredULong m_MojingOne;
    private ObscuredULong m_MojingTwo;

    /// <summary>
    /// 角色等级加密
    /// </summary>
    private ObscuredInt m_LevelOne;
    /// <summary>
    /// Both copies are written by the Level setter, which also raises LevelChangeAction and reports
    /// the new level, so every write of the level has those side effects.
    /// </summary>
    private ObscuredInt m_LevelTwo;

    /// <summary>
    /// 当前打到的关卡
    /// </summary>
    private ObscuredInt m_CurAtkLevelOne;
    private ObscuredInt m_CurAtkLevelTwo;

    /// <summary>
    /// 当前累积的经验
    /// </summary>
    private ObscuredULong m_CurExpOne;
    /// <summary>
    /// Experience toward the next level. AddExp subtracts MaxExp from it each time it reaches that
    /// requirement.
    /// </summary>
    private ObscuredULong m_CurExpTwo;

    #region 文化相关
    /// <summary>
    /// 当前自动合成时间
    /// </summary>
    private ObscuredInt m_CurAutoCompositeTimeOne;
    private ObscuredInt m_CurAutoCompositeTimeTwo;

    /// <summary>
    /// 自动合成时间
    /// </summary>
    private ObscuredInt m_AutoCompositeTimeOne;
    private ObscuredInt m_AutoCompositeTimeTwo;

    /// <summary>
    /// 当前自动生产时间
    /// </summary>
    private ObscuredInt m_CurAutoProductTimeOne;
    private ObscuredInt m_CurAutoProductTimeTwo;

    /// <summary>
    /// 自动生产时间
    /// </summary>
    private ObscuredInt m_AutoProductTimeOne;
    private ObscuredInt m_AutoProductTimeTwo;

    /// <summary>
    /// 当前进度时间
    /// </summary>
    private ObscuredInt m_CurJinduTimeOne;
    private ObscuredInt m_CurJinduTimeTwo;

    /// <summary>
    /// 进度时间
    /// </summary>
    private ObscuredInt m_JinduTimeOne;
    private ObscuredInt m_JinduTimeTwo;

    /// <summary>
    /// 当前累积
    /// </summary>
    private ObscuredInt m_CurProductOne;
    private ObscuredInt m_CurProductTwo;
    /// <summary>
    /// 累积数
    /// </summary>
    private ObscuredInt m_MaxProductOne;
    /// <summary>
    /// Stores only the base cap. The MaxProduct getter adds the CulProduct3 bonus when it reads, so
    /// the stored value stays the base that Revert writes (3).
    /// </summary>
    private ObscuredInt m_MaxProductTwo;
    /// <summary>
    /// 容量
    /// </summary>
    private ObscuredInt m_MaxCapacityOne;
    /// <summary>
    /// Stores only the base board size. The MaxCapacity getter adds the CulProduct1 bonus when it
    /// reads. Revert writes 6.
    /// </summary>
    private ObscuredInt m_MaxCapacityTwo;
    #endregion

    /// <summary>
    /// 游戏初始时间戳
    /// </summary>
    private ObscuredInt m_GameTimeOne;
    /// <summary>
    /// Seconds of play, restored from the archive and advanced by unscaled frame time in Update.
    /// </summary>
    private ObscuredInt m_GameTimeTwo;

    /// <summary>
    /// 下一级升级经验
    /// </summary>
    private ObscuredULong m_MaxExpOne;
    /// <summary>
    /// Experience needed for the next level. LoadData and LevelUp set it from the next entry of
    /// PlayerData.
    /// </summary>
    private ObscuredULong m_MaxExpTwo;

    /// <summary>
    /// 合成了几次 用于成就
    /// </summary>
    public ObscuredULong CompositeCount;

    /// <summary>
    /// 广告总次数
    /// </summary>
    public ObscuredULong ShowAdCount;

    #region 现金产品
    /// <summary>
    /// 华丽的派对夜 时候的剩余时间
    /// </summary>
    private ObscuredInt m_PartyNightTimeOne;
    private ObscuredInt m_PartyNightTimeTwo;

    /// <summary>
    /// 八倍奖励 使用的剩余时间
    /// </summary>
    private ObscuredInt m_ShopGoldUpTimeOne;
    private ObscuredInt m_ShopGoldUpTimeTwo;

    /// <summary>
    /// 移速的剩余时间
    /// </summary>
    private ObscuredInt m_ShopCharacterSpeedTimeOne;
    private ObscuredInt m_ShopCharacterSpeedTimeTwo;

    /// <summary>
    /// 火力全开的剩余时间
    /// </summary>
    private ObscuredInt m_ShopAddAtkTimeOne;
    private ObscuredInt m_ShopAddAtkTimeTwo;

    /// <summary>
    /// 悻悻而起的剩余时间
    /// </summary>
    private ObscuredInt m_ShopAccumSpeedTimeOne;
    private ObscuredInt m_ShopAccumSpeedTimeTwo;

    /// <summary>
    /// 吸血鬼的剩余时间
    /// </summary>
    private ObscuredInt m_ShopAutoCompSpeedTimeOne;
    private ObscuredInt m_ShopAutoCompSpeedTimeTwo;

    /// <summary>
    /// 自动生产的剩余时间
    /// </summary>
    private ObscuredInt m_ShopAutoPoductSpeedTimeOne;
    private ObscuredInt m_ShopAutoPoductSpeedTimeTwo;

    /// <summary>
    /// 魂能收割的剩余时间
    /// </summary>
    private ObscuredInt m_ShopElfAutoTimeOne;
    private ObscuredInt m_ShopElfAutoTimeTwo;

    /// <summary>
    /// 欢乐无限的剩余时间
    /// </summary>
    private ObscuredInt m_ShopPartyNightSpeedTimeOne;
    private ObscuredInt m_ShopPartyNightSpeedTimeTwo;
    #endregion

    /// <summary>
    /// Config tables filled by Init from binary data files. LoadData, LevelUp, Product and the
    /// culture and shop lookups all read them, so they are empty until Init has run.
    /// </summary>
    public PlayerData m_PlayerData;
    public CharacterData m_CharacterData;
    public CulData m_CulData;
    public ArchieveData m_ArchieveData;
    public ShopData m_ShpoData;
    public LevelData m_LevelData;
    public IlluData m_IlluData;

    #region 获取加密金额
    /// <summary>
    /// 金币数
    /// </summary>
    public ObscuredULong Gold
    {
        // Both stored copies equal to zero are read as zero gold without decoding. This covers the
        // fields before anything has been written to them.
        get
        {
            if (m_GoldOne == 0 && m_GoldTwo == 0)
            {
                return 0;
            }
            // Each copy is decoded with the same key the setter used to encode it. Changing a key
            // on one side only would make every read report a mismatch.
            ObscuredULong goldOne = LanridorEncrypt.DecodeNum(m_GoldOne, 2);
            ObscuredULong goldTwo = LanridorEncrypt.DecodeNum(m_GoldTwo, 17);
            if (goldOne != goldTwo)
            {
                // When the copies disagree, the error is logged and the smaller one is returned,
                // so a copy changed upward has no effect on the value the game uses.
                Debug.LogError("作弊了，修改了金币数量！");
                //作弊奖惩
                return System.Math.Min(goldOne, goldTwo);//取较小值
            }
            return goldOne;
        }
        set
        {
            // Each assignment re-encodes both copies. A compound write such as Gold += n reads
            // through the getter and then writes both copies again.
            m_GoldOne = LanridorEncrypt.EncryptNum(value, 2);
            m_GoldTwo = LanridorEncrypt.EncryptNum(value, 17);
        }
    }

    /// <summary>
    /// 魔镜数量
    /// </summary>
    public ObscuredULong Mojing
    {
        get
        {
            if (m_MojingOne == 0 && m_MojingTwo == 0)
            {
                return 0;
            }
            // Same two-copy check as Gold, with this property's own pair of keys.
            ObscuredULong mojingOne = LanridorEncrypt.DecodeNum(m_MojingOne, 15);
            ObscuredULong mojingTwo = LanridorEncrypt.DecodeNum(m_MojingTwo, 21);
            if (mojingOne != mojingTwo)
            {
                Debug.LogError("作弊了，修改了魔晶数量！");
                //作弊奖惩
                return System.Math.Min(mojingOne, mojingTwo);
            }
            return mojingOne;
        }
        set
        {
            m_MojingOne = LanridorEncrypt.EncryptNum(value, 15);
            m_MojingTwo = LanridorEncrypt.EncryptNum(value, 21);
        }
    }

    /// <summary>
    /// 魔城等级
    /// </summary>
    public ObscuredInt Level
    {
        get
        {
            if (m_LevelOne == 0 && m_LevelTwo == 0)
            {
                return 0;
            }
            ObscuredInt levelOne = LanridorEncrypt.DecodeNum(m_LevelOne, 38);
            ObscuredInt levelTwo = LanridorEncrypt.DecodeNum(m_LevelTwo, 11);
            if (levelOne != levelTwo)
            {
                Debug.LogError("作弊了，修改了魔城等级！");
                //作弊奖惩
                return System.Math.Min(levelOne, levelTwo);
            }
            return levelOne;
        }
        set
        {
            // Every assignment runs this setter, including the load in LoadData and each increment
            // in LevelUp. Each one notifies LevelChangeAction and reports the level to the app log
            // service.
            m_LevelOne = LanridorEncrypt.EncryptNum(value, 38);
            m_LevelTwo = LanridorEncrypt.EncryptNum(value, 11);
            if (LevelChangeAction != null)
            {
                LevelChangeAction(value);
            }
            AppLogService.SetUserLevel(value.ToString());
        }
    }

    /// <summary>
    /// Receives the new level from the Level setter. Null means no listener is attached.
    /// </summary>
    public System.Action<int> LevelChangeAction;

    /// <summary>
    /// 当前打到的关卡
    /// </summary>
    public ObscuredInt CurAtkLevel
    {
        // Current stage reached. A new game starts it at 1. Revert leaves it as it is, and
        // LoadData sets it.
        get
        {
            if (m_CurAtkLevelOne == 0 && m_CurAtkLevelTwo == 0)
            {
                return 0;
            }
            ObscuredInt curAtkLevelOne = LanridorEncrypt.DecodeNum(m_CurAtkLevelOne, 21);
            ObscuredInt curAtkLevelTwo = LanridorEncrypt.DecodeNum(m_CurAtkLevelTwo, 7);
            if (curAtkLevelOne != curAtkLevelTwo)
            {
                Debug.LogError("作弊了，修改了当前打到的关卡！");
                return System.Math.Min(curAtkLevelOne, curAtkLevelTwo);
            }
            return curAtkLevelOne;
        }
        set
        {
            m_CurAtkLevelOne = LanridorEncrypt.EncryptNum(value, 21);
            m_CurAtkLevelTwo = LanridorEncrypt.EncryptNum(value, 7);
        }
    }

    /// <summary>
    /// 当前累积的经验
    /// </summary>
    public ObscuredULong CurExp
    {
        get
        {
            if (m_CurExpOne == 0 && m_CurExpTwo == 0)
            {
                return 0;
            }
            // Decoded with the CurExp keys. Like every other pair, a mismatch returns the smaller
            // copy.
            ObscuredULong curExpOne = LanridorEncrypt.DecodeNum(m_CurExpOne, 32);
            ObscuredULong curExpTwo = LanridorEncrypt.DecodeNum(m_CurExpTwo, 18);
            if (curExpOne != curExpTwo)
            {
                Debug.LogError("作弊了，修改了当前打到的关卡！");
                return System.Math.Min(curExpOne, curExpTwo);
            }
            return curExpOne;
        }
        set
        {
            m_CurExpOne = LanridorEncrypt.EncryptNum(value, 32);
            m_CurExpTwo = LanridorEncrypt.EncryptNum(value, 18);
            // Fires on every write. One AddExp call that crosses several levels therefore notifies
            // listeners several times, through this setter and the MaxExp setter.
            if (ExpChangeAction != null)
            {
                ExpChangeAction();
            }
        }
    }

    #region 文化相关
    /// <summary>
    /// 当前自动合成的时间
    /// </summary>
    public ObscuredFloat CurAutoCompositeTime
    {
        // Seconds since the last auto-merge. Update adds unscaled frame time and
        // ComputeOfflineTime adds 1 for each simulated second. Both reset it to 0 once it reaches
        // the effective interval.
        get
        {
            if (m_CurAutoCompositeTimeOne == 0 && m_CurAutoCompositeTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat cAutoCompositeTimeOne = LanridorEncrypt.DecodeFloatNum(m_CurAutoCompositeTimeOne, 11);
            ObscuredFloat cAutoCompositeTimeTwo = LanridorEncrypt.DecodeFloatNum(m_CurAutoCompositeTimeTwo, 13);
            if (cAutoCompositeTimeOne != cAutoCompositeTimeTwo)
            {
                Debug.LogError("作弊了，修改了当前自动合成时间！");
                return Mathf.Min(cAutoCompositeTimeOne, cAutoCompositeTimeTwo);
            }
            return cAutoCompositeTimeOne;
        }
        set
        {
            m_CurAutoCompositeTimeOne = LanridorEncrypt.EncryptFloatNum(value, 11);
            m_CurAutoCompositeTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 13);
        }
    }

    /// <summary>
    /// 自动合成时间总数
    /// </summary>
    public ObscuredFloat AutoCompositeTime
    {
        // Base auto-merge interval, 60 seconds after Revert. The effective interval subtracts the
        // CulProduct4 value, may be halved by shop item 10, and during party night is replaced by
        // 0.2 seconds.
        get
        {
            if (m_AutoCompositeTimeOne == 0 && m_AutoCompositeTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat autoCompositeTimeOne = LanridorEncrypt.DecodeFloatNum(m_AutoCompositeTimeOne, 11);
            ObscuredFloat autoCompositeTimeTwo = LanridorEncrypt.DecodeFloatNum(m_AutoCompositeTimeTwo, 13);
            if (autoCompositeTimeOne != autoCompositeTimeTwo)
            {
                Debug.LogError("作弊了，修改了自动合成时间！");
                return Mathf.Min(autoCompositeTimeOne, autoCompositeTimeTwo);
            }
            return autoCompositeTimeOne;
        }
        set
        {
            m_AutoCompositeTimeOne = LanridorEncrypt.EncryptFloatNum(value, 11);
            m_AutoCompositeTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 13);
        }
    }

    /// <summary>
    /// 当前自动生产的时间
    /// </summary>
    public ObscuredFloat CurAutoProductTime
    {
        // Seconds since the last auto-produce, advanced and reset the same way as the auto-merge
        // timer.
        get
        {
            if (m_CurAutoProductTimeOne == 0 && m_CurAutoProductTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat cAutoProductTimeOne = LanridorEncrypt.DecodeFloatNum(m_CurAutoProductTimeOne, 34);
            ObscuredFloat cAutoProductTimeTwo = LanridorEncrypt.DecodeFloatNum(m_CurAutoProductTimeTwo, 41);
            if (cAutoProductTimeOne != cAutoProductTimeTwo)
            {
                Debug.LogError("作弊了，修改了当前自动生产时间！");
                return Mathf.Min(cAutoProductTimeOne, cAutoProductTimeTwo);
            }
            return cAutoProductTimeOne;
        }
        set
        {
            m_CurAutoProductTimeOne = LanridorEncrypt.EncryptFloatNum(value, 34);
            m_CurAutoProductTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 41);
        }
    }

    /// <summary>
    /// 自动生产产品时间总数
    /// </summary>
    public ObscuredFloat AutoProductTime
    {
        // Base auto-produce interval, 60 seconds after Revert. The CulProduct5 value is subtracted
        // from it, and shop item 11 halves it.
        get
        {
            if (m_AutoProductTimeOne == 0 && m_AutoProductTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat autoProductTimeOne = LanridorEncrypt.DecodeFloatNum(m_AutoProductTimeOne, 13);
            ObscuredFloat autoProductTimeTwo = LanridorEncrypt.DecodeFloatNum(m_AutoProductTimeTwo, 2);
            if (autoProductTimeOne != autoProductTimeTwo)
            {
                Debug.LogError("作弊了，修改了自动生产时间！");
                return Mathf.Min(autoProductTimeOne, autoProductTimeTwo);
            }
            return autoProductTimeOne;
        }
        set
        {
            m_AutoProductTimeOne = LanridorEncrypt.EncryptFloatNum(value, 13);
            m_AutoProductTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 2);
        }
    }

    /// <summary>
    /// 当前进度的时间
    /// </summary>
    public ObscuredFloat CurJinduTime
    {
        // Seconds toward the next production charge. Each time it reaches the interval, CurProduct
        // rises by one and this timer restarts at 0.
        get
        {
            if (m_CurJinduTimeOne == 0 && m_CurJinduTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curJinduTimeOne = LanridorEncrypt.DecodeFloatNum(m_CurJinduTimeOne, 17);
            ObscuredFloat curJinduTimeTwo = LanridorEncrypt.DecodeFloatNum(m_CurJinduTimeTwo, 20);
            if (curJinduTimeOne != curJinduTimeTwo)
            {
                Debug.LogError("作弊了，修改了当前进度时间！");
                return Mathf.Min(curJinduTimeOne, curJinduTimeTwo);
            }
            return curJinduTimeOne;
        }
        set
        {
            m_CurJinduTimeOne = LanridorEncrypt.EncryptFloatNum(value, 17);
            m_CurJinduTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 20);
        }
    }

    /// <summary>
    /// 进度时间总数
    /// </summary>
    public ObscuredFloat JinduTime
    {
        // Base seconds per charge, 10 after Revert. The CulProduct2 value lowers it as a
        // percentage. Example: a value of 20 gives 10 - 10*20/100 = 8 seconds.
        get
        {
            if (m_JinduTimeOne == 0 && m_JinduTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat jinduTimeOne = LanridorEncrypt.DecodeFloatNum(m_JinduTimeOne, 32);
            ObscuredFloat jinduTimeTwo = LanridorEncrypt.DecodeFloatNum(m_JinduTimeTwo, 33);
            if (jinduTimeOne != jinduTimeTwo)
            {
                Debug.LogError("作弊了，修改了进度总时间！");
                return Mathf.Min(jinduTimeOne, jinduTimeTwo);
            }
            return jinduTimeOne;
        }
        set
        {
            m_JinduTimeOne = LanridorEncrypt.EncryptFloatNum(value, 32);
            m_JinduTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 33);
        }
    }

    /// <summary>
    /// 当前累积
    /// </summary>
    public ObscuredInt CurProduct
    {
        // Production charges available. OnClickProduct spends one for each character it spawns,
        // and the timers add one up to MaxProduct.
        get
        {
            if (m_CurProductOne == 0 && m_CurProductTwo == 0)
            {
                return 0;
            }
            ObscuredInt curProductOne = LanridorEncrypt.DecodeNum(m_CurProductOne, 7);
            ObscuredInt curProductTwo = LanridorEncrypt.DecodeNum(m_CurProductTwo, 41);
            if (curProductOne != curProductTwo)
            {
                Debug.LogError("作弊了，修改了当前进度累积！");
                return System.Math.Min(curProductOne, curProductTwo);
            }
            return curProductOne;
        }
        set
        {
            m_CurProductOne = LanridorEncrypt.EncryptNum(value, 7);
            m_CurProductTwo = LanridorEncrypt.EncryptNum(value, 41);
        }
    }

    /// <summary>
    /// 最大累积数量
    /// </summary>
    public ObscuredInt MaxProduct
    {
        get
        {
            if (m_MaxProductOne == 0 && m_MaxProductTwo == 0)
            {
                return 0;
            }
            ObscuredInt maxProductOne = LanridorEncrypt.DecodeNum(m_MaxProductOne, 14);
            ObscuredInt maxProductTwo = LanridorEncrypt.DecodeNum(m_MaxProductTwo, 33);
            if (maxProductOne != maxProductTwo)
            {
                Debug.LogError("作弊了，修改了最大进度累积！");
                return System.Math.Min(maxProductOne, maxProductTwo);
            }
            // Adds the culture bonus to the base. The cast truncates, so a bonus of 2.9 adds 2.
            // Example: base 3 with a bonus value of 2 gives a cap of 5 charges.
            return maxProductOne + (int)GetProtuctCulVal(ProductCulEnum.CulProduct3);
        }
        set
        {
            m_MaxProductOne = LanridorEncrypt.EncryptNum(value, 14);
            m_MaxProductTwo = LanridorEncrypt.EncryptNum(value, 33);
        }
    }
    /// <summary>
    /// 最大容量
    /// </summary>
    public ObscuredInt MaxCapacity
    {
        get
        {
            if (m_MaxCapacityOne == 0 && m_MaxCapacityTwo == 0)
            {
                return 0;
            }
            ObscuredInt maxCapacityOne = LanridorEncrypt.DecodeNum(m_MaxCapacityOne, 14);
            ObscuredInt maxCapacityTwo = LanridorEncrypt.DecodeNum(m_MaxCapacityTwo, 33);
            if (maxCapacityOne != maxCapacityTwo)
            {
                Debug.LogError("作弊了，修改了最大容量！");
                return System.Math.Min(maxCapacityOne, maxCapacityTwo);
            }
            // Board capacity with the CulProduct1 bonus added. OnClickProduct and
            // AutoProductNoCreate compare it with the count of ids in CurAllCharacter, so copies
            // of the same id each take a slot.
            return maxCapacityOne + (int)GetProtuctCulVal(ProductCulEnum.CulProduct1);
        }
        set
        {
            m_MaxCapacityOne = LanridorEncrypt.EncryptNum(value, 14);
            m_MaxCapacityTwo = LanridorEncrypt.EncryptNum(value, 33);
        }
    }
    #endregion

    /// <summary>
    /// 游戏时间
    /// </summary>
    public ObscuredFloat GameTime
    {
        // Unscaled seconds played, saved in the archive and restored by LoadData.
        get
        {
            if (m_GameTimeOne == 0 && m_GameTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat gameTimeOne = LanridorEncrypt.DecodeFloatNum(m_GameTimeOne, 4);
            ObscuredFloat gameTimeTwo = LanridorEncrypt.DecodeFloatNum(m_GameTimeTwo, 14);
            if (gameTimeOne != gameTimeTwo)
            {
                Debug.LogError("作弊了，修改了游戏进入时间戳！");
                return Mathf.Min(gameTimeOne, gameTimeTwo);
            }
            return gameTimeOne;
        }
        set
        {
            m_GameTimeOne = LanridorEncrypt.EncryptFloatNum(value, 4);
            m_GameTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 14);
        }
    }

    /// <summary>
    /// 下一级升级经验
    /// </summary>
    public ObscuredULong MaxExp
    {
        get
        {
            if (m_MaxExpOne == 0 && m_MaxExpTwo == 0)
            {
                return 0;
            }
            ObscuredULong maxExpOne = LanridorEncrypt.DecodeNum(m_MaxExpOne, 57);
            ObscuredULong maxExpTwo = LanridorEncrypt.DecodeNum(m_MaxExpTwo, 67);
            if (maxExpOne != maxExpTwo)
            {
                // Shares the decode-and-compare pattern. On a mismatch the requirement becomes the
                // smaller copy.
                Debug.LogError("作弊了，修改了金币数量！");
                return System.Math.Min(maxExpOne, maxExpTwo);
            }
            return maxExpOne;
        }
        set
        {
            m_MaxExpOne = LanridorEncrypt.EncryptNum(value, 57);
            m_MaxExpTwo = LanridorEncrypt.EncryptNum(value, 67);
            // Also raises ExpChangeAction, so a change in the requirement refreshes the same
            // listeners as a change in experience.
            if (ExpChangeAction != null)
            {
                ExpChangeAction();
            }
        }
    }

    /// <summary>
    /// Receives the new total after AddGold or ReduceGold. Direct writes to Gold, such as those in
    /// LoadData and Revert, do not raise it.
    /// </summary>
    public System.Action<ulong> GoldChangeAction;

    /// <summary>
    /// Receives the new total after AddMojing or ReduceMojing. Direct property writes do not raise
    /// it.
    /// </summary>
    public System.Action<ulong> MojingChangeAction;

    public System.Action ExpChangeAction;

    public System.Action ArchieveFinishAction;

    /// <summary>
    /// Raised by UpdateShop each time an item's cooldown counts down to zero.
    /// </summary>
    public System.Action ShopAction;

    #region 特权相关
    /// <summary>
    /// 华丽的派对夜 的剩余时间
    /// </summary>
    public ObscuredFloat PartyNightTime
    {
        // Remaining party-night seconds. While positive and outside battle, Update uses fixed 0.2
        // second auto intervals and divides the charge interval by 3.
        get
        {
            if (m_PartyNightTimeOne == 0 && m_PartyNightTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat partyNightTimeOne = LanridorEncrypt.DecodeFloatNum(m_PartyNightTimeOne, 11);
            ObscuredFloat partyNightTimeTwo = LanridorEncrypt.DecodeFloatNum(m_PartyNightTimeTwo, 13);
            if (partyNightTimeOne != partyNightTimeTwo)
            {
                Debug.LogError("作弊了，修改了PartyNight时间！");
                return Mathf.Min(partyNightTimeOne, partyNightTimeTwo);
            }
            return partyNightTimeOne;
        }
        set
        {
            m_PartyNightTimeOne = LanridorEncrypt.EncryptFloatNum(value, 11);
            m_PartyNightTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 13);
        }
    }

    /// <summary>
    /// 8倍奖励 的剩余时间
    /// </summary>
    public ObscuredFloat ShopGoldUpTime
    {
        // Remaining seconds of the shop item 1 effect. LoadData caps it at that item's UpValue4,
        // and UpdateShop counts it down to 0 with scaled frame time.
        get
        {
            if (m_ShopGoldUpTimeOne == 0 && m_ShopGoldUpTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curShopGoldUpTimeOne = LanridorEncrypt.DecodeFloatNum(m_ShopGoldUpTimeOne, 43);
            ObscuredFloat curShopGoldUpTimeTwo = LanridorEncrypt.DecodeFloatNum(m_ShopGoldUpTimeTwo, 23);
            if (curShopGoldUpTimeOne != curShopGoldUpTimeTwo)
            {
                Debug.LogError("作弊了，修改了ShopGoldUp时间！");
                return Mathf.Min(curShopGoldUpTimeOne, curShopGoldUpTimeTwo);
            }
            return curShopGoldUpTimeOne;
        }
        set
        {
            m_ShopGoldUpTimeOne = LanridorEncrypt.EncryptFloatNum(value, 43);
            m_ShopGoldUpTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 23);
        }
    }

    /// <summary>
    /// 加角色移速 的剩余时间
    /// </summary>
    public ObscuredFloat ShopCharacterSpeedTime
    {
        // Remaining seconds of the shop item 2 effect. It is capped at load and counted down like
        // the other shop timers.
        get
        {
            if (m_ShopCharacterSpeedTimeOne == 0 && m_ShopCharacterSpeedTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curShopCharacterSpeedTimeOne = LanridorEncrypt.DecodeFloatNum(m_ShopCharacterSpeedTimeOne, 32);
            ObscuredFloat curShopCharacterSpeedTimeTwo = LanridorEncrypt.DecodeFloatNum(m_ShopCharacterSpeedTimeTwo, 3);
            if (curShopCharacterSpeedTimeOne != curShopCharacterSpeedTimeTwo)
            {
                Debug.LogError("作弊了，修改了ShopCharacterSpeedTime时间！");
                return Mathf.Min(curShopCharacterSpeedTimeOne, curShopCharacterSpeedTimeTwo);
            }
            return curShopCharacterSpeedTimeOne;
        }
        set
        {
            m_ShopCharacterSpeedTimeOne = LanridorEncrypt.EncryptFloatNum(value, 32);
            m_ShopCharacterSpeedTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 3);
        }
    }

    /// <summary>
    /// 加攻击速度 的剩余时间
    /// </summary>
    public ObscuredFloat ShopAddAtkTime
    {
        // Remaining seconds of the shop item 3 effect, capped at that item's UpValue4 when loaded.
        get
        {
            if (m_ShopAddAtkTimeOne == 0 && m_ShopAddAtkTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curShopAddAtkTimeOne = LanridorEncrypt.DecodeFloatNum(m_ShopAddAtkTimeOne, 12);
            ObscuredFloat curShopAddAtkTimeTwo = LanridorEncrypt.DecodeFloatNum(m_ShopAddAtkTimeTwo, 5);
            if (curShopAddAtkTimeOne != curShopAddAtkTimeTwo)
            {
                Debug.LogError("作弊了，修改了ShopAddAtkTime时间！");
                return Mathf.Min(curShopAddAtkTimeOne, curShopAddAtkTimeTwo);
            }
            return curShopAddAtkTimeOne;
        }
        set
        {
            m_ShopAddAtkTimeOne = LanridorEncrypt.EncryptFloatNum(value, 12);
            m_ShopAddAtkTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 5);
        }
    }

    /// <summary>
    /// 速度叠加 的剩余时间
    /// </summary>
    public ObscuredFloat ShopAccumSpeedTime
    {
        // Remaining seconds of the shop item 4 effect. While positive, Update divides the charge
        // interval by 3.
        get
        {
            if (m_ShopAccumSpeedTimeOne == 0 && m_ShopAccumSpeedTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curShopAccumSpeedTimeOne = LanridorEncrypt.DecodeFloatNum(m_ShopAccumSpeedTimeOne, 18);
            ObscuredFloat curShopAccumSpeedTimeTwo = LanridorEncrypt.DecodeFloatNum(m_ShopAccumSpeedTimeTwo, 26);
            if (curShopAccumSpeedTimeOne != curShopAccumSpeedTimeTwo)
            {
                Debug.LogError("作弊了，修改了ShopAddAtkTime时间！");
                return Mathf.Min(curShopAccumSpeedTimeOne, curShopAccumSpeedTimeTwo);
            }
            return curShopAccumSpeedTimeOne;
        }
        set
        {
            m_ShopAccumSpeedTimeOne = LanridorEncrypt.EncryptFloatNum(value, 18);
            m_ShopAccumSpeedTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 26);
        }
    }

    /// <summary>
    /// 自动合成速度 的剩余时间
    /// </summary>
    public ObscuredFloat ShopAutoCompSpeedTime
    {
        // Remaining seconds of the shop item 10 effect. While positive, the live auto-merge
        // interval is halved; offline, it is halved only when ComputeOfflineTime runs with
        // isContainShop false.
        get
        {
            if (m_ShopAutoCompSpeedTimeOne == 0 && m_ShopAutoCompSpeedTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curShopAutoCompSpeedTimeOne = LanridorEncrypt.DecodeFloatNum(m_ShopAutoCompSpeedTimeOne, 34);
            ObscuredFloat curShopAutoCompSpeedTimeTwo = LanridorEncrypt.DecodeFloatNum(m_ShopAutoCompSpeedTimeTwo, 11);
            if (curShopAutoCompSpeedTimeOne != curShopAutoCompSpeedTimeTwo)
            {
                Debug.LogError("作弊了，修改了ShopAutoCompSpeedTime时间！");
                return Mathf.Min(curShopAutoCompSpeedTimeOne, curShopAutoCompSpeedTimeTwo);
            }
            return curShopAutoCompSpeedTimeOne;
        }
        set
        {
            m_ShopAutoCompSpeedTimeOne = LanridorEncrypt.EncryptFloatNum(value, 34);
            m_ShopAutoCompSpeedTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 11);
        }
    }

    /// <summary>
    /// 自动生产速度 的剩余时间
    /// </summary>
    public ObscuredFloat ShopAutoPoductSpeedTime
    {
        // Remaining seconds of the shop item 11 effect, which halves the auto-produce interval
        // under the same rules as item 10.
        get
        {
            if (m_ShopAutoPoductSpeedTimeOne == 0 && m_ShopAutoPoductSpeedTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curShopAutoPoductSpeedTimeOne = LanridorEncrypt.DecodeFloatNum(m_ShopAutoPoductSpeedTimeOne, 22);
            ObscuredFloat curShopAutoPoductSpeedTimeTwo = LanridorEncrypt.DecodeFloatNum(m_ShopAutoPoductSpeedTimeTwo, 15);
            if (curShopAutoPoductSpeedTimeOne != curShopAutoPoductSpeedTimeTwo)
            {
                Debug.LogError("作弊了，修改了ShopAutoCompSpeedTime时间！");
                return Mathf.Min(curShopAutoPoductSpeedTimeOne, curShopAutoPoductSpeedTimeTwo);
            }
            return curShopAutoPoductSpeedTimeOne;
        }
        set
        {
            m_ShopAutoPoductSpeedTimeOne = LanridorEncrypt.EncryptFloatNum(value, 22);
            m_ShopAutoPoductSpeedTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 15);
        }
    }

    /// <summary>
    /// 贪婪 的剩余时间
    /// </summary>
    public ObscuredFloat ShopElfAutoTime
    {
        // Remaining seconds of the shop item 12 effect, capped at that item's UpValue4 and counted
        // down in UpdateShop.
        get
        {
            if (m_ShopElfAutoTimeOne == 0 && m_ShopElfAutoTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curShopElfAutoTimeOne = LanridorEncrypt.DecodeFloatNum(m_ShopElfAutoTimeOne, 22);
            ObscuredFloat curShopElfAutoTimeTwo = LanridorEncrypt.DecodeFloatNum(m_ShopElfAutoTimeTwo, 15);
            if (curShopElfAutoTimeOne != curShopElfAutoTimeTwo)
            {
                Debug.LogError("作弊了，修改了ShopAutoCompSpeedTime时间！");
                return Mathf.Min(curShopElfAutoTimeOne, curShopElfAutoTimeTwo);
            }
            return curShopElfAutoTimeOne;
        }
        set
        {
            m_ShopElfAutoTimeOne = LanridorEncrypt.EncryptFloatNum(value, 22);
            m_ShopElfAutoTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 15);
        }
    }

    /// <summary>
    /// 派对加速期间 的剩余时间
    /// </summary>
    public ObscuredFloat ShopPartyNightSpeedTime
    {
        // Remaining seconds of the shop item 13 effect. During party night it halves the 0.2
        // second auto intervals to 0.1 seconds.
        get
        {
            if (m_ShopPartyNightSpeedTimeOne == 0 && m_ShopPartyNightSpeedTimeTwo == 0)
            {
                return 0;
            }
            ObscuredFloat curShopPartyNightSpeedTimeOne = LanridorEncrypt.DecodeFloatNum(m_ShopPartyNightSpeedTimeOne, 22);
            ObscuredFloat curShopPartyNightSpeedTimeTwo = LanridorEncrypt.DecodeFloatNum(m_ShopPartyNightSpeedTimeTwo, 15);
            if (curShopPartyNightSpeedTimeOne != curShopPartyNightSpeedTimeTwo)
            {
                Debug.LogError("作弊了，修改了ShopAutoCompSpeedTime时间！");
                return Mathf.Min(curShopPartyNightSpeedTimeOne, curShopPartyNightSpeedTimeTwo);
            }
            return curShopPartyNightSpeedTimeOne;
        }
        set
        {
            m_ShopPartyNightSpeedTimeOne = LanridorEncrypt.EncryptFloatNum(value, 22);
            m_ShopPartyNightSpeedTimeTwo = LanridorEncrypt.EncryptFloatNum(value, 15);
        }
    }
    #endregion
    /// <summary>
    /// 剩余的金币(不足100的部分留待转换为经验)
    /// </summary>
    public ulong ResidueGold
    {
        // Spent gold not yet turned into experience. After each ConsumeGold call it stays below
        // 100. Revert resets it to 0.
        get;set;
    }

    /// <summary>
    /// Set true at the end of LoadData and false by Revert. Update returns at once while it is
    /// false.
    /// </summary>
    public bool IsOneGame
    {
        get;
        set;
    }

    /// <summary>
    /// Set by CreateMain after offline settlement. Update returns early until it is set. Revert
    /// leaves it as it is.
    /// </summary>
    private bool m_IsComputeOfflineOver;

    /// <summary>
    /// The character being dragged between mouse down and mouse up. DragCharacter clears it on
    /// release, and Revert also clears it.
    /// </summary>
    private CharacterBehavior m_CurSelectCharacter;

    /// <summary>
    /// Unscaled seconds since the last 30-second online report in Update.
    /// </summary>
    private float m_CurTimeInfo;

    /// <summary>
    /// Loads every config table. LoadData, LevelUp, Product and all culture and shop lookups read
    /// these tables.
    /// </summary>
    public void Init()
    {
        //第一次进入
        m_PlayerData = Singleton<ConfigManager>.Instance.LoadBinary<PlayerData>("Assets/GameData/Data/ProtobufData/PlayerData.bytes");
        m_CharacterData = Singleton<ConfigManager>.Instance.LoadBinary<CharacterData>("Assets/GameData/Data/ProtobufData/CharacterData.bytes");
        m_CulData = Singleton<ConfigManager>.Instance.LoadBinary<CulData>("Assets/GameData/Data/ProtobufData/CulData.bytes");
        m_ArchieveData = Singleton<ConfigManager>.Instance.LoadBinary<ArchieveData>("Assets/GameData/Data/ProtobufData/ArchieveData.bytes");
        m_LevelData = Singleton<ConfigManager>.Instance.LoadBinary<LevelData>("Assets/GameData/Data/ProtobufData/LevelData.bytes");
        m_ShpoData = Singleton<ConfigManager>.Instance.LoadBinary<ShopData>("Assets/GameData/Data/ProtobufData/ShopData.bytes");
        m_IlluData = Singleton<ConfigManager>.Instance.LoadBinary<IlluData>("Assets/GameData/Data/ProtobufData/IlluData.bytes");
    }

    /// <summary>
    /// 加金币
    /// </summary>
    public void AddGold(ulong gold,bool hint = true)
    {
        // gold is unsigned, so this only rejects zero. A zero amount sends no message, no hint and
        // no change event.
        if (gold <= 0)
        {
            return;
        }
        Gold += gold;
        // Reports the amount gained, not the new total, to the condition system.
        GameMessage.ReviceMsg(CondEnum.Gold, (decimal)gold);
        if (hint)
        {
            GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(4), GameGlobalManager.NumUnit(gold)));
        }
        if (GoldChangeAction != null)
        {
            GoldChangeAction(Gold);
        }
    }

    /// <summary>
    /// Clamps the request to the current gold, so the total never wraps below zero. The clamped
    /// amount, not the requested one, goes to ConsumeGold. Example: with 50 gold, a request of 120
    /// removes 50 and counts 50 toward experience.
    /// </summary>
    public void ReduceGold(ulong gold)
    {
        if (gold > Gold)
        {
            gold = Gold;
        }
        Gold -= gold;
        if (GoldChangeAction != null)
        {
            GoldChangeAction(Gold);
        }
        // Spending gold is how level experience is earned. ConsumeGold turns every 100 gold spent
        // into 1 experience point.
        ConsumeGold(gold);
    }

    /// <summary>
    /// 加魔晶
    /// </summary>
    /// <param name="val"></param>
    public void AddMojing(ulong val,bool hint = true)
    {
        // Zero skips the hint and the event. A reward of 0 crystals passes through silently.
        if (val <= 0)
        {
            return;
        }
        Mojing += val;
        if (hint)
        {
            GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(9), GameGlobalManager.NumUnit(val)));
        }
        if (MojingChangeAction != null)
        {
            MojingChangeAction(Mojing);
        }
    }

    public void ReduceMojing(ulong val)
    {
        if (val > Mojing)
        {
            val = Mojing;
        }
        Mojing -= val;
        // Unlike the gold path, the spent crystal amount is reported here, on removal rather than
        // on gain.
        GameMessage.ReviceMsg(CondEnum.Mojing, (decimal)val);
        if (MojingChangeAction != null)
        {
            MojingChangeAction(Mojing);
        }
    }

    /// <summary>
    /// 领取图鉴宝箱奖励
    /// </summary>
    /// <param name="characterIlluBase">参数 图鉴宝箱的id</param>
    public void CharacterIllAward(CharacterIlluBase characterIlluBase)
    {
        // The indexer needs the id to be present, which LoadData ensures for every entry of the
        // illustration table. Each entry pays its award once and is then flagged true and saved.
        if (!CharacterIllDic[characterIlluBase.Id])
        {
            AddMojing((ulong)characterIlluBase.Award);
            CharacterIllDic[characterIlluBase.Id] = true;
            Singleton<ArchiveManager>.Instance.SaveGlobal();
        }
    }

    #region 外部API
    /// <summary>
    /// 读取存档
    /// </summary>
    public void LoadData()
    {
        // Revert first empties every collection and writes defaults, so the Add and AddRange calls
        // below start from empty even when LoadData runs a second time.
        Revert();
        var archiveData = Singleton<ArchiveManager>.Instance.GetData();
        // A null archive means a new game, and the else branch seeds the defaults.
        if (archiveData != null)
        {
            //初始化玩家基础数据
            Gold = (ObscuredULong)archiveData.Gold;
            Mojing = (ObscuredULong)archiveData.Mojing;
            Level = (ObscuredInt)archiveData.Level;
            CurAtkLevel = (ObscuredInt)archiveData.CurAtkLevel;
            CurExp = (ObscuredULong)archiveData.CurExp;
            CurAutoCompositeTime = (ObscuredFloat)archiveData.CurAutoCompositeTime;
            CurAutoProductTime = (ObscuredFloat)archiveData.CurAutoProductTime;
            CurJinduTime = (ObscuredFloat)archiveData.CurJinduTime;
            CurProduct = (ObscuredInt)archiveData.CurProduct;
            GameTime = (ObscuredFloat)archiveData.GameTime;
            PartyNightTime = (ObscuredFloat)archiveData.PartyNightTime;
            NoAdTime = (ObscuredString)archiveData.NoAdTime;
            // A negative saved party-night time is treated as 0.
            if (PartyNightTime < 0)
            {
                PartyNightTime = 0;
            }
            ShopGoldUpTime = (ObscuredFloat)archiveData.ShopGoldUpTime;
            ShopCharacterSpeedTime = (ObscuredFloat)archiveData.ShopCharacterSpeedTime;
            ShopAddAtkTime = (ObscuredFloat)archiveData.ShopAddAtkTime;
            ShopAccumSpeedTime = (ObscuredFloat)archiveData.ShopAccumSpeedTime;
            ShopAutoCompSpeedTime = (ObscuredFloat)archiveData.ShopAutoCompSpeedTime;
            ShopAutoPoductSpeedTime = (ObscuredFloat)archiveData.ShopAutoPoductSpeedTime;
            ShopElfAutoTime = (ObscuredFloat)archiveData.ShopElfAutoTime;
            ShopPartyNightSpeedTime = (ObscuredFloat)archiveData.ShopPartyNightSpeedTime;

            // Saved buff times above the item's full duration (UpValue4) are cut back to it, so no
            // restored buff exceeds one purchase. Example: a saved 900 with an UpValue4 of 600
            // becomes 600.
            var goldUp = m_ShpoData.FindShopById(1).UpValue4;
            if (ShopGoldUpTime > goldUp)
            {
                ShopGoldUpTime = (ObscuredFloat)goldUp;
            }
            var characterSpeed = m_ShpoData.FindShopById(2).UpValue4;
            if (ShopCharacterSpeedTime > characterSpeed)
            {
                ShopCharacterSpeedTime = (ObscuredFloat)characterSpeed;
            }
            var addAtk = m_ShpoData.FindShopById(3).UpValue4;
            if (ShopAddAtkTime > addAtk)
            {
                ShopAddAtkTime = (ObscuredFloat)addAtk;
            }
            var accumSpeed = m_ShpoData.FindShopById(4).UpValue4;
            if (ShopAccumSpeedTime > accumSpeed)
            {
                ShopAccumSpeedTime = (ObscuredFloat)accumSpeed;
            }
            var autoCompSpeed = m_ShpoData.FindShopById(10).UpValue4;
            if (ShopAutoCompSpeedTime > autoCompSpeed)
            {
                ShopAutoCompSpeedTime = autoCompSpeed;
            }
            var autoProductSpeed = m_ShpoData.FindShopById(11).UpValue4;
            if (ShopAutoPoductSpeedTime > autoProductSpeed)
            {
                ShopAutoPoductSpeedTime = autoProductSpeed;
            }
            var elfAuto = m_ShpoData.FindShopById(12).UpValue4;
            if (ShopElfAutoTime > elfAuto)
            {
                ShopElfAutoTime = elfAuto;
            }
            // Item 13 is capped by its StartValue instead of UpValue4.
            var partyNightSpeed = m_ShpoData.FindShopById(13).StartValue;
            if (ShopPartyNightSpeedTime > partyNightSpeed)
            {
                ShopPartyNightSpeedTime = partyNightSpeed;
            }
            Singleton<BattleManager>.Instance.MaxAwardGold = (ObscuredULong)archiveData.MaxAwardGold;
            CompositeCount = (ObscuredULong)archiveData.CompositeCount;
            ShowAdCount = (ObscuredULong)archiveData.ShowAdCount;

            // Ids are appended as saved, duplicates included. Each copy is one character on the
            // board.
            if (archiveData.CurAllCharacter != null)
            {
                CurAllCharacter.AddRange(archiveData.CurAllCharacter);
            }

            if (archiveData.AllFindCharacter != null)
            {
                AllFindCharacter.AddRange(archiveData.AllFindCharacter);
            }
            // Id 1 always counts as discovered, even when the archive list lacks it.
            if (!AllFindCharacter.Contains(1))
            {
                AllFindCharacter.Add(1);
            }

            //初始化玩家所有角色
            if (archiveData.AllCharacterLevel != null)
            {
                // Saved levels are positional: index i belongs to character id i+1, so the archive
                // order must match the ids in CharacterData.
                for (int i = 0; i < archiveData.AllCharacterLevel.Count; i++)
                {
                    var characterBase = m_CharacterData.FindCharacter(i + 1);
                    Character character = new Character();
                    character.Init(characterBase, archiveData.AllCharacterLevel[i], false);
                    // The flag lists may be shorter than the level list. Missing entries keep the
                    // values Init left: not locked, in battle, and no skin.
                    if (archiveData.AllCharacterLockCom != null && i < archiveData.AllCharacterLockCom.Count)
                    {
                        character.LockAutoCom = archiveData.AllCharacterLockCom[i];
                    }
                    if (archiveData.AllCharacterIsNoBattle != null && i < archiveData.AllCharacterIsNoBattle.Count)
                    {
                        character.IsNoBattle = archiveData.AllCharacterIsNoBattle[i];
                    }
                    if (archiveData.AllCharacterIsSkin != null && i < archiveData.AllCharacterIsSkin.Count)
                    {
                        character.IsSkin = archiveData.AllCharacterIsSkin[i];
                    }
                    AllCharacterDic.Add(characterBase.Id, character);
                }
            }
            //检测没有解锁的合成了保底给个1级
            foreach (var characterBase in m_CharacterData.CharacterList)
            {
                if (!AllCharacterDic.ContainsKey(characterBase.Id))
                {
                    Character character = new Character();
                    character.Init(characterBase, 1, false);
                    AllCharacterDic.Add(characterBase.Id, character);
                }
            }
            //初始化玩家生产文化
            if (archiveData.ProductCulId != null && archiveData.ProductCulVal != null && archiveData.ProductCulId.Count == archiveData.ProductCulVal.Count)
            {
                for (int i = 0; i < archiveData.ProductCulId.Count; i++)
                {
                    CurProductCulDic.Add(archiveData.ProductCulId[i], archiveData.ProductCulVal[i]);
                }
            }
            //检测生产文化是否全了
            foreach (var productCulData in m_CulData.ProductCulList)
            {
                if (!CurProductCulDic.ContainsKey(productCulData.Id))
                {
                    CurProductCulDic.Add(productCulData.Id, 0);
                }
            }
            //初始化玩家战斗文化
            if (archiveData.BattleCulId != null && archiveData.BattleCulVal != null && archiveData.BattleCulId.Count == archiveData.BattleCulVal.Count)
            {
                for (int i = 0; i < archiveData.BattleCulId.Count; i++)
                {
                    CurBattleCulDic.Add(archiveData.BattleCulId[i], archiveData.BattleCulVal[i]);
                }
            }
            //检测战斗文化是否全了
            foreach (var battleCulData in m_CulData.BattleCulList)
            {
                if (!CurBattleCulDic.ContainsKey(battleCulData.Id))
                {
                    CurBattleCulDic.Add(battleCulData.Id, 0);
                }
            }
            //初始化成就
            if (archiveData.ArchieveId != null && archiveData.ArchieveVal != null && archiveData.ArchieveId.Count == archiveData.ArchieveVal.Count)
            {
                for (int i = 0; i < archiveData.ArchieveId.Count; i++)
                {
                    var archieveBase = m_ArchieveData.FindArchieve(archiveData.ArchieveId[i]);
                    Archieve archieve = new Archieve();
                    archieve.Init(archieveBase, archiveData.ArchieveVal[i]);
                    ArchieveDic.Add(archiveData.ArchieveId[i], archieve);
                }
            }
            //NewArchieve
            if (archiveData.ArchieveId != null && archiveData.NewArchieveVal != null && archiveData.ArchieveId.Count == archiveData.NewArchieveVal.Count)
            {
                for (int i = 0; i < archiveData.ArchieveId.Count; i++)
                {
                    var archieveBase = m_ArchieveData.FindArchieve(archiveData.ArchieveId[i]);
                    Archieve archieve = new Archieve();
                    archieve.Init(archieveBase, archiveData.NewArchieveVal[i]);
                    ArchieveDic.Add(archiveData.ArchieveId[i], archieve);
                }
            }
            //检测成就是否全了
            foreach (var archieveBase in m_ArchieveData.ArchieveList)
            {
                if (!ArchieveDic.ContainsKey(archieveBase.Id))
                {
                    Archieve archieve = new Archieve();
                    archieve.Init(archieveBase, 0);
                    ArchieveDic.Add(archieveBase.Id, archieve);
                }
            }
            if (archiveData.AlreadyLevel != null)
            {
                Singleton<BattleManager>.Instance.AlreadyLevel.AddRange(archiveData.AlreadyLevel);
            }
            if (archiveData.AllUnLockSkin != null)
            {
                AllUnLockSkin.AddRange(archiveData.AllUnLockSkin);
            }
            if (archiveData.AllAlreadyAwardList != null)
            {
                AllAlreadyAwardList.AddRange(archiveData.AllAlreadyAwardList);
            }
            //初始化商店数据
            if (archiveData.ShopId != null)
            {
                if (archiveData.ShopCD != null && archiveData.ShopId.Count == archiveData.ShopCD.Count)
                {
                    // Saved ids that are no longer in the shop table are dropped, so stale items
                    // never reach UpdateShop.
                    for (int i = 0; i < archiveData.ShopId.Count; i++)
                    {
                        if(m_ShpoData.FindShopById(archiveData.ShopId[i])!=null)
                            AllShopDic.Add(archiveData.ShopId[i], archiveData.ShopCD[i]);
                    }
                }
                if (archiveData.AllShopShowCount != null && archiveData.ShopId.Count == archiveData.AllShopShowCount.Count)
                {
                    for (int i = 0; i < archiveData.ShopId.Count; i++)
                    {
                        if (m_ShpoData.FindShopById(archiveData.ShopId[i]) != null)
                            AllShopCount.Add(archiveData.ShopId[i], archiveData.AllShopShowCount[i]);
                    }
                }
            }
            //检测商店是否全了
            foreach (var shopBase in m_ShpoData.AllShopList)
            {
                if (!AllShopDic.ContainsKey(shopBase.Id))
                {
                    AllShopDic.Add(shopBase.Id, 0);
                }
                if (!AllShopCount.ContainsKey(shopBase.Id))
                {
                    AllShopCount.Add(shopBase.Id, 0);
                }
            }
            if (archiveData.CharacterIllId != null && archiveData.CharacterIllIsAward != null && archiveData.CharacterIllId.Count == archiveData.CharacterIllIsAward.Count)
            {
                for (int i = 0; i < archiveData.CharacterIllId.Count; i++)
                {
                    CharacterIllDic.Add(archiveData.CharacterIllId[i], archiveData.CharacterIllIsAward[i]);
                }
            }
            //检测角色图鉴是否全了
            foreach (var characterIlleBase in m_IlluData.CharacterIlluList)
            {
                if (!CharacterIllDic.ContainsKey(characterIlleBase.Id))
                {
                    CharacterIllDic.Add(characterIlleBase.Id, false);
                }
            }
            // Kill counts are used only when both lists exist and have the same length. The loop
            // below then fills every monster in the illustration table that is still missing.
            if (archiveData.MonsterId != null && archiveData.MonsterBeKillCount != null)
            {
                if (archiveData.MonsterId.Count == archiveData.MonsterBeKillCount.Count)
                {
                    for (int i = 0; i < archiveData.MonsterId.Count; i++)
                    {
                        AllMonsterKillCount.Add(archiveData.MonsterId[i], archiveData.MonsterBeKillCount[i]);
                    }
                }
            }
            //检测怪物图鉴是否全了
            foreach (var monsterIlleBase in m_IlluData.MonsterIlluList)
            {
                // Keyed by MonsterID rather than by the illustration entry's own id, which matches
                // AddKillMonsterCount and AwardKillMonster.
                if (!AllMonsterKillCount.ContainsKey(monsterIlleBase.MonsterID))
                {
                    AllMonsterKillCount.Add(monsterIlleBase.MonsterID, 0);
                }
            }
            if (archiveData.MonsterBeKillList != null)
            {
                AllFindMonsterList.AddRange(archiveData.MonsterBeKillList);
            }
            if (archiveData.KeyList != null)
            {
                AllSaveKey.AddRange(archiveData.KeyList);
            }

            // The requirement is the Exp of the entry for the next level. With no such entry it is
            // set to a very large constant, so AddExp's loop does not run.
            var playerLevelBase = m_PlayerData.FindPlayerLevelBase(Level + 1);
            if (playerLevelBase == null)
            {
                MaxExp = 99999999999999999;
            }
            else
            {
                MaxExp = playerLevelBase.Exp;
            }
            // Reports the restored level once, so level conditions are checked after loading.
            GameMessage.ReviceMsg(CondEnum.MagicLevel, (int)Level);
        }
        else
        {
            // A new game starts at stage 1 and level 0 with 100 gold and 3 charges, and only id 1
            // discovered.
            CurAtkLevel = 1;
            Level = 0;
            AllFindCharacter.Add(1);
            Gold = 100;
            CurProduct = 3;
            //初始化玩家所有角色
            foreach (var characterBase in m_CharacterData.CharacterList)
            {
                Character character = new Character();
                character.Init(characterBase, 1, false);
                AllCharacterDic.Add(characterBase.Id, character);
            }
            //初始化玩家生产文化
            foreach (var productCulData in m_CulData.ProductCulList)
            {
                CurProductCulDic.Add(productCulData.Id, 0);
            }
            //初始化玩家战斗文化
            foreach (var battleCulData in m_CulData.BattleCulList)
            {
                CurBattleCulDic.Add(battleCulData.Id, 0);
            }
            //初始化成就
            foreach (var archieveBase in m_ArchieveData.ArchieveList)
            {
                Archieve archieve = new Archieve();
                archieve.Init(archieveBase, 0);
                ArchieveDic.Add(archieveBase.Id, archieve);
            }
            //初始化商店数据
            foreach (var shopBase in m_ShpoData.AllShopList)
            {
                AllShopDic.Add(shopBase.Id, 0);
                AllShopCount.Add(shopBase.Id, 0);
            }
            foreach (var characterIlleBase in m_IlluData.CharacterIlluList)
            {
                CharacterIllDic.Add(characterIlleBase.Id, false);
            }
            foreach (var monsterIlleBase in m_IlluData.MonsterIlluList)
            {
                AllMonsterKillCount.Add(monsterIlleBase.MonsterID, 0);
            }

            // From level 0 this reads the entry for level 1, giving the first requirement.
            var playerLevelBase = m_PlayerData.FindPlayerLevelBase(Level + 1);
            if (playerLevelBase == null)
            {
                MaxExp = 99999999999999999;
            }
            else
            {
                MaxExp = playerLevelBase.Exp;
            }
        }
        // Set last, so Update runs only on fully loaded state.
        IsOneGame = true;
    }

    /// <summary>
    /// 重置所有数据
    /// </summary>
    public void Revert()
    {
        // Clears every collection that LoadData fills, then writes defaults through the property
        // setters so both copies of each pair stay consistent. Level, CurAtkLevel and NoAdTime are
        // not touched here.
        Singleton<BattleManager>.Instance.AlreadyLevel.Clear();
        AllShopCount.Clear();
        AllFindCharacter.Clear();
        CurAllCharacter.Clear();
        AllCharacterDic.Clear();
        CurProductCulDic.Clear();
        CurBattleCulDic.Clear();
        ArchieveDic.Clear();
        AllShopDic.Clear();
        CharacterIllDic.Clear();
        AllMonsterKillCount.Clear();
        AllFindMonsterList.Clear();
        AllSaveKey.Clear();
        AllUnLockSkin.Clear();
        AllAlreadyAwardList.Clear();
        IsOneGame = false;
        ResidueGold = 0;
        m_CurTimeInfo = 0;
        GameTime = 0f;
        m_CurSelectCharacter = null;
        ShopAccumSpeedTime = 0f;
        ShopAddAtkTime = 0f;
        ShopCharacterSpeedTime = 0f;
        ShopGoldUpTime = 0f;
        ShopAutoCompSpeedTime = 0f;
        ShopAutoPoductSpeedTime = 0f;
        ShopElfAutoTime = 0f;
        ShopPartyNightSpeedTime = 0f;
        PartyNightTime = 0f;
        CurProduct = 0;
        CurJinduTime = 0f;
        CurAutoProductTime = 0f;
        CurAutoCompositeTime = 0f;
        CurExp = 0ul;
        Mojing = 0ul;
        Gold = 0ul;
        // Base values: 60 second auto-merge, 60 second auto-produce, 10 seconds per charge, 3
        // charges and 6 board slots. Culture bonuses are added when these are read.
        AutoCompositeTime = 60f;
        AutoProductTime = 60f;
        JinduTime = 10f;
        MaxProduct = 3;
        MaxCapacity = 6;
        CompositeCount = 0ul;
        ShowAdCount = 0ul;
        Singleton<BattleManager>.Instance.MaxAwardGold = 0ul;
        // Destroys the scene objects last, after the id list has already been cleared above.
        DestoryMain();
    }

    /// <summary>
    /// With no stored expiry, the period ends 3 days after the unbiased clock's current time.
    /// Otherwise 3 days are added to the stored expiry, so buying while a period is active adds to
    /// it.
    /// </summary>
    public void AddNoAdTime()
    {
        if (string.IsNullOrEmpty(NoAdTime))
        {
            NoAdTime = MonoSingleton<UnbiasedTime>.Instance.Now().AddDays(3).ToString("yyyy-MM-dd HH:mm:ss");
        }
        else
        {
            DateTime t = System.Convert.ToDateTime(NoAdTime);
            NoAdTime = t.AddDays(3).ToString("yyyy-MM-dd HH:mm:ss");
        }
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }

    /// <summary>
    /// 是否已经不看广告
    /// </summary>
    /// <returns></returns>
    public bool IsNoAd()
    {
        if (string.IsNullOrEmpty(NoAdTime))
        {
            return false;
        }
        // True while the stored expiry is at or after now. An earlier expiry returns false.
        if (DateTime.Compare(System.Convert.ToDateTime(NoAdTime), MonoSingleton<UnbiasedTime>.Instance.Now()) < 0)
        {
            return false;
        }
        return true;
    }

    public bool IsFindMonster(int id)
    {
        return AllFindMonsterList.Contains(id);
    }

    /// <summary>
    /// A monster joins the discovery list once. Its count rises only if LoadData seeded the id from
    /// the monster illustration table.
    /// </summary>
    public void AddKillMonsterCount(int id)
    {
        if (!AllFindMonsterList.Contains(id))
        {
            AllFindMonsterList.Add(id);
        }
        if (AllMonsterKillCount.ContainsKey(id))
        {
            AllMonsterKillCount[id]++;
        }
    }

    public int GetKillMonsterCount(int id)
    {
        if (AllMonsterKillCount.ContainsKey(id))
        {
            return AllMonsterKillCount[id];
        }
        return 0;
    }

    /// <summary>
    /// Pays the gold, then keeps only the remainder over the threshold: 100 for normal monsters and
    /// 10 for mini ones. Example: a normal count of 230 becomes 30. Other types keep their count.
    /// </summary>
    public void AwardKillMonster(int id,MonsterEnum monsterEnum,ulong gold)
    {
        if (AllMonsterKillCount.ContainsKey(id))
        {
            AddGold(gold);
            if (monsterEnum == MonsterEnum.Normal)
            {
                AllMonsterKillCount[id] = AllMonsterKillCount[id] % 100;
            }
            else if (monsterEnum == MonsterEnum.Minni)
            {
                AllMonsterKillCount[id] = AllMonsterKillCount[id] % 10;
            }
            Singleton<ArchiveManager>.Instance.SaveGlobal();
        }
    }

    /// <summary>
    /// 记录存档键
    /// </summary>
    public void SetKey(string key)
    {
        // Saves only when the key is new, so repeated calls with the same key cost nothing.
        if (!AllSaveKey.Contains(key))
        {
            AllSaveKey.Add(key);
            Singleton<ArchiveManager>.Instance.SaveGlobal();
        }
    }

    /// <summary>
    /// 是否已记录存档键
    /// </summary>
    public bool IsContainKey(string key)
    {
        return AllSaveKey.Contains(key);
    }

    /// <summary>
    /// 创建魔城
    /// </summary>
    public void CreateMain()
    {
        // Order matters: offline settlement changes the id list before CreatAll builds objects
        // from it, and the flag is set last, so Update starts only after both.
        ComputeArchiveOfflineTime();
        CreatAll();
        Singleton<GuideManager>.Instance.StartGuide(1);
        Singleton<ArchiveManager>.Instance.SaveGlobal();
        m_IsComputeOfflineOver = true;
    }

    /// <summary>
    /// 创建所有
    /// </summary>
    public void CreatAll()
    {
        // Old objects are released first, so calling this again does not double the board.
        DestoryMain();
        var mainUi = Singleton<UiManager>.Instance.FindWndByName<MainUi>("MainUi.prefab");
        // Ids are sorted from highest to lowest. The i-th id is placed at the i-th content slot of
        // MainUi, so there must be at least as many slots as ids.
        List<int> allChar = CurAllCharacter.OrderByDescending(it => it).ToList();
        for (int i = 0; i < allChar.Count; i++)
        {
            var characterId = allChar[i];
            var characterBase = m_CharacterData.FindCharacter(characterId);
            var character = AllCharacterDic[characterId];
            string outLook = characterBase.OutLook;
            // The skin prefab is used only when the skin flag is set and the skin path is not
            // empty. Otherwise the normal look is used.
            if (character.IsSkin && !string.IsNullOrEmpty(characterBase.SkinLook))
            {
                outLook = characterBase.SkinLook;
            }
            var obj = Singleton<ObjectManager>.Instance.InstantiateObject(outLook, true);
            obj.transform.position = Singleton<UiManager>.Instance.UIPointToWorld(mainUi.m_Panel.m_AllContentTrsList[i].position);
            var charBehavior = obj.GetComponent<CharacterBehavior>();
            charBehavior.Init(character);
            CurAllCharacterBehvior.Add(charBehavior);
        }
    }

    /// <summary>
    /// 计算离线时间
    /// </summary>
    public void ComputeArchiveOfflineTime()
    {
        // Elapsed time is the unbiased clock's now minus the saved CurTime, capped at 86400
        // seconds (24 hours).
        var archiveData = Singleton<ArchiveManager>.Instance.GetData();
        if (archiveData != null)
        {
            if (!string.IsNullOrEmpty(archiveData.CurTime))
            {
                DateTime now = MonoSingleton<UnbiasedTime>.Instance.Now();
                System.DateTime dt1970 = System.Convert.ToDateTime(archiveData.CurTime);
                System.TimeSpan toNow = new System.TimeSpan(now.Ticks - dt1970.Ticks);
                double retimespan = toNow.TotalSeconds;
                if (retimespan > 86400)//最多领取24小时的离线奖励
                {
                    retimespan = 86400;
                }
                // With zero or negative elapsed time, the one-second loop in ComputeOfflineTime
                // does not run.
                ComputeOfflineTime((decimal)retimespan);
                //作弊惩罚
                if (retimespan <= -300)
                {
                    GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(328));
                    if (CurAllCharacter.Count > 0)
                    {
                        // List.Remove removes only the first matching copy, so exactly one
                        // character of the top tier is lost.
                        CurAllCharacter.Remove(CurAllCharacter.OrderByDescending(it => it).First());
                    }
                }
                Singleton<ArchiveManager>.Instance.SaveGlobal();
            }
        }
    }
    /// <summary>
    /// 删除顶级角色
    /// </summary>
    public void DeleteTop()
    {
        // The same penalty as in ComputeArchiveOfflineTime, available on demand. Only the id list
        // changes; scene objects stay until CreatAll runs.
        GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(328));
        if (CurAllCharacter.Count > 0)
        {
            CurAllCharacter.Remove(CurAllCharacter.OrderByDescending(it => it).First());
        }
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }
    /// <summary>
    /// 销毁当前生成的所有角色
    /// </summary>
    public void DestoryMain()
    {
        // Releases every tracked object and clears the list. CurAllCharacter is left alone, so
        // CreatAll can rebuild from it.
        foreach (var behavior in CurAllCharacterBehvior)
        {
            behavior.Destory();
            Singleton<ObjectManager>.Instance.ReleaseObject(behavior.gameObject);
        }
        CurAllCharacterBehvior.Clear();
    }
    /// <summary>
    /// 消耗游戏币 分给经验
    /// </summary>
    public void ConsumeGold(ulong gold)
    {
        // Example: a residue of 70 plus 250 spent gives 320, so exp is 3 and the residue is left
        // at 20.
        ResidueGold += gold;
        var exp = ResidueGold / 100;
        ResidueGold -= exp * 100;
        AddExp(exp);
    }

    /// <summary>
    /// 加经验
    /// </summary>
    /// <param name="exp"></param>
    public void AddExp(ulong exp)
    {
        // Unsigned, so only zero is rejected, and nothing is reported.
        if (exp <= 0)
        {
            return;
        }
        CurExp = CurExp + exp;
        ulong gold = 0;
        ulong addMojing = 0;
        // One call may cross several levels. Example: CurExp 50 plus 300 with requirements 100
        // then 200 gives 350, then 250 after the first level, then 50 after the second.
        while (CurExp >= MaxExp)
        {
            CurExp -= MaxExp;
            // Rewards from every level crossed are summed into gold and addMojing, so one popup
            // shows them all.
            LevelUp(ref gold, ref addMojing);
        }
        GameMessage.ReviceMsg(CondEnum.MagicLevel, (int)Level);
        // The popup and the save happen only when some level paid a reward.
        if (gold > 0 || addMojing > 0)
        {
            var ui = Singleton<UiManager>.Instance.PopUpWnd("LevelUpUi.prefab") as LevelUpUi;
            ui.LevelUp(gold, addMojing);
            Singleton<ArchiveManager>.Instance.SaveGlobal();
        }
    }

    #region 外部产品
   
    /// <summary>
    /// 自动合成外部API
    /// </summary>
    /// <returns></returns>
    public bool AutoCompositeNoCreate()
    {
        //按角色Id排序
        var allChar = from t in CurAllCharacter group t by t into g orderby g.Key select g;
        bool isCompositeAlready = false;
        // Groups are visited lowest id first. The first unlocked group with at least two copies is
        // merged and the loop ends, so each call merges at most one pair.
        foreach (var idGroup in allChar)
        {
            if (AllCharacterDic[idGroup.Key].LockAutoCom)
            {
                continue;
            }
            if (idGroup.Count() >= 2)
            {
                // Both taken entries equal the group key, so list[0] is simply that id.
                var list = idGroup.OrderBy(_ => Guid.NewGuid()).Take(2).ToList();
                var charBase = m_CharacterData.FindCharacter(list[0]);
                // The tier index is id - 1 here, which assumes ids run from 1 in CharacterList
                // order. Composite finds the index with IndexOf instead.
                var charIndex = charBase.Id - 1;
                // The last table entry cannot be merged, so a top-tier pair is skipped and the
                // next group is tried.
                if (charIndex < m_CharacterData.CharacterList.Count - 1)
                {
                    if (Gold < (ulong)charBase.UpGold)
                    {
                        // Too little gold ends the whole pass, not just this group.
                        break;
                    }
                    
                    ReduceGold((ulong)charBase.UpGold);
                    // Two Remove calls take out two copies of the id, one per merged character.
                    CurAllCharacter.Remove(charBase.Id);
                    CurAllCharacter.Remove(charBase.Id);
                    charIndex++;
                    if (charIndex < m_CharacterData.CharacterList.Count - 1)
                    {
                        // The CulProduct6 value is a percent chance to skip one tier, allowed only
                        // when a tier exists beyond the next one. Example: a value of 15 skips in
                        // about 15 of 100 merges.
                        if (UnityEngine.Random.Range(0f, 100f) < GetProtuctCulVal(ProductCulEnum.CulProduct6))
                        {
                            charIndex++;
                        }
                    }
                    var nextCharBase = m_CharacterData.CharacterList[charIndex];
                    if (!AllFindCharacter.Contains(nextCharBase.Id))
                    {
                        AllFindCharacter.Add(nextCharBase.Id);
                        AddMojing((ulong)nextCharBase.FirstAward, false);
                        GameGlobalManager.OpenCommonConfirem(Singleton<LanguageManager>.Instance.GetWordById(14), string.Format(Singleton<LanguageManager>.Instance.GetWordById(15), nextCharBase.FirstAward), null);
                    }
                    CurAllCharacter.Add(nextCharBase.Id);
                    GameMessage.ReviceMsg(CondEnum.LevelUp);
                    CompositeCount++;
                    isCompositeAlready = true;
                    break;
                }
            }
        }
        // Tells OneKeyComposite and the offline loop whether a merge happened, which lets them
        // stop once nothing more can merge.
        return isCompositeAlready;
    }

    /// <summary>
    /// 自动合成
    /// </summary>
    public void AutoComposite()
    {
        // No merging during battle. Groups are built from the scene objects, so this path merges
        // characters that exist on the board.
        if (Singleton<BattleManager>.Instance.IsBattle)
        {
            return;
        }
        //按角色Id排序
        var allChar = from t in CurAllCharacterBehvior group t by t.Character.Data.Id into g orderby g.Key select g;
        foreach (var idGroup in allChar)
        {
            if (AllCharacterDic[idGroup.Key].LockAutoCom)
            {
                continue;
            }
            if (idGroup.Count() >= 2)
            {
                var list = idGroup.OrderBy(_ => Guid.NewGuid()).Take(2).ToList();
                if (list == null || list.Count < 2)
                {
                    // Count was already checked as at least 2, so this break is reached only if
                    // Take returns fewer.
                    break;
                }
                // Runs with hint false, so a failed automatic merge shows no message.
                Composite(list[0], list[1],false);
                break;
            }
        }
    }
    #endregion
    /// <summary>
    /// 角色合成
    /// </summary>
    public bool Composite(CharacterBehavior character1,CharacterBehavior character2, bool hint = true)
    {
        // The tier is found by the data object's position in CharacterList.
        var charIndex = m_CharacterData.CharacterList.IndexOf(character1.Character.Data);
        if (charIndex >= m_CharacterData.CharacterList.Count - 1)
        {
            if (hint)
            {
                GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(16));
            }
            return false;
        }
        // Cost is the UpGold of the first character's tier. On failure nothing is removed.
        if (Gold < (ulong)character1.Character.Data.UpGold)
        {
            if (hint)
            {
                GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(17));
            }
            return false;
        }
        ReduceGold((ulong)character1.Character.Data.UpGold);
        // The effect position is taken before the objects are released, since RemoveCharacter
        // destroys character1.
        Vector3 effPos = character1.transform.position - Vector3.up * 0.07f;
        // Both removals also take one id copy each off CurAllCharacter.
        RemoveCharacter(character1);
        RemoveCharacter(character2);
        charIndex++;
       
        bool isFree = false;
        if (charIndex < m_CharacterData.CharacterList.Count - 1)
        {
            if (UnityEngine.Random.Range(0f, 100f) < GetProtuctCulVal(ProductCulEnum.CulProduct6))
            {
                charIndex++;
                isFree = true;
            }
        }

        var nextCharBase = m_CharacterData.CharacterList[charIndex];
        if (!AllFindCharacter.Contains(nextCharBase.Id))
        {
            AllFindCharacter.Add(nextCharBase.Id);
            AddMojing((ulong)nextCharBase.FirstAward, false);
            Singleton<GuideManager>.Instance.FinishCurGuide();
            // Both buttons of the discovery dialog start guide 2, so the guide continues either
            // way.
            GameGlobalManager.OpenCommonConfirem(Singleton<LanguageManager>.Instance.GetWordById(14), string.Format(Singleton<LanguageManager>.Instance.GetWordById(15), nextCharBase.FirstAward), () => { Singleton<GuideManager>.Instance.StartGuide(2); }, () => { Singleton<GuideManager>.Instance.StartGuide(2); });
        }
        if (isFree)
        {
            // Effect 11 marks a tier-skipping merge, and effect 2 a normal one.
            Singleton<EffectManager>.Instance.CreateEffect(11, effPos, true, true, null, LoadResPriority.RES_HIGHT, false, 1f);
        }
        else
        {
            Singleton<EffectManager>.Instance.CreateEffect(2, effPos, true, true, null, LoadResPriority.RES_HIGHT, false, 1f);
        }
        // Uses the shared Character record for the new tier, so its level and skin apply.
        Character nextChar = AllCharacterDic[nextCharBase.Id];
        string outLook = nextChar.Data.OutLook;
        if (nextChar.IsSkin && !string.IsNullOrEmpty(nextChar.Data.SkinLook))
        {
            outLook = nextChar.Data.SkinLook;
        }
        var obj = Singleton<ObjectManager>.Instance.InstantiateObject(outLook, true);
        obj.transform.position = effPos;
        var charBehavior = obj.GetComponent<CharacterBehavior>();
        charBehavior.Init(nextChar);
        CurAllCharacterBehvior.Add(charBehavior);
        // Adding the id along with the object keeps CurAllCharacter and CurAllCharacterBehvior in
        // step.
        CurAllCharacter.Add(nextCharBase.Id);
        GameMessage.ReviceMsg(CondEnum.LevelUp);
        CompositeCount++;
        Singleton<ArchiveManager>.Instance.SaveGlobal();
        return true;
    }

    /// <summary>
    /// 一键Lv.2合Lv.6
    /// </summary>
    public void OneKeyComposite()
    {
        // Merges ids until AutoCompositeNoCreate returns false, when no pair is left or gold runs
        // short, then rebuilds every object once.
        do
        {

        } while (AutoCompositeNoCreate());
        CreatAll();
    }

    #region 角色相关
    /// <summary>
    /// Remove角色
    /// </summary>
    /// <param name="character"></param>
    public void RemoveCharacter(CharacterBehavior character)
    {
        // Does nothing for an object not in the list. Otherwise it removes one copy of the id, the
        // object entry, and the scene object.
        if (CurAllCharacterBehvior.Contains(character))
        {
            CurAllCharacter.Remove(character.Character.Data.Id);
            CurAllCharacterBehvior.Remove(character);
            character.Destory();
            Singleton<ObjectManager>.Instance.ReleaseObject(character.gameObject);
        }
    }
    /// <summary>
    /// 判断是否已经合成过，用于图标展示
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsCompositeAlready(int id)
    {
        // Discovery, not current ownership. It stays true after every copy is gone.
        return AllFindCharacter.Contains(id);
    }

    /// <summary>
    /// 获取角色
    /// </summary>
    public Character FinCharacter(int id)
    {
        // Null for an id that is not in the table.
        if (AllCharacterDic.ContainsKey(id))
        {
            return AllCharacterDic[id];
        }
        return null;
    }

    /// <summary>
    /// 升级角色
    /// </summary>
    public void UpCharacter(int id)
    {
        // Saves after Up whether or not the upgrade went through. Up itself saves only on success.
        Character character = FinCharacter(id);
        if (character != null)
        {
            character.Up();
            Singleton<ArchiveManager>.Instance.SaveGlobal();
        }
    }
    #endregion

    #region 文化相关
    /// <summary>
    /// 生产文化
    /// </summary>
    /// <param name="productCulEnum"></param>
    public void ProtuctCul(int productCulEnum)
    {
        // An UpCount of 0 or less means no cap. This only raises the level; the price from
        // GetProductCost is not deducted here.
        ProductCulData productCulData = m_CulData.FindProduct(productCulEnum);
        if (productCulData.UpCount > 0 && CurProductCulDic[productCulEnum] >= productCulData.UpCount)
        {
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(18));
            return;
        }
        CurProductCulDic[productCulEnum]++;
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }
    /// <summary>
    /// 获取生产文化作用值
    /// </summary>
    /// <param name="productCulEnum"></param>
    /// <returns></returns>
    public float GetProtuctCulVal(ProductCulEnum productCulEnum)
    {
        // Linear: value per level times level. Example: a Value of 5 at level 3 gives 15. Level 0
        // gives 0, which switches off the timer checks that test for a positive value.
        int curLv = CurProductCulDic[(int)productCulEnum];
        float val = m_CulData.FindProduct((int)productCulEnum).Value * curLv;
        return val;
    }

    /// <summary>
    /// 获取生产文化消耗
    /// </summary>
    public ulong GetProductCost(int productCulEnum)
    {
        int curLv = CurProductCulDic[productCulEnum];
        var productCul = m_CulData.FindProduct(productCulEnum);
        // Example: BaseCost 100 plus level 2 times AddCost 50 gives 200. The sum is int before the
        // cast to ulong.
        int cost = productCul.BaseCost + curLv * productCul.AddCost;
        return (ulong)cost;
    }
    /// <summary>
    /// 战斗文化
    /// </summary>
    /// <param name="battleCulEnum"></param>
    public void BattleCul(int battleCulEnum)
    {
        BattleCulData battleCulData = m_CulData.FindBattle(battleCulEnum); 
        if (battleCulData.UpCount > 0 && CurBattleCulDic[battleCulEnum] >= battleCulData.UpCount)
        {
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(18));
            return;
        }
        // Culture 10 adds 180 seconds of party night each time it is raised. Culture 11 grants
        // 10000000 experience through AddExp.
        if (battleCulEnum == 10)
        {
            PartyNightTime = PartyNightTime + 180f;
            // A negative remainder would leave the sum below 180, so the full 180 seconds is
            // written instead.
            if (PartyNightTime < 0)
            {
                PartyNightTime = 180f;
            }
        }
        else if (battleCulEnum == 11)
        {
            AddExp(10000000);
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(329));
        }
        CurBattleCulDic[battleCulEnum]++;
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }

    /// <summary>
    /// 获取战斗文化作用值
    /// </summary>
    /// <param name="battleCulEnum"></param>
    /// <returns></returns>
    public float GetBattleCulVal(BattleCulEnum battleCulEnum)
    {
        int curLv = CurBattleCulDic[(int)battleCulEnum];
        // Same linear rule as the production cultures: value per level times level.
        float val = m_CulData.FindBattle((int)battleCulEnum).Value * curLv;
        return val;
    }

    /// <summary>
    /// 获取战斗文化消耗
    /// </summary>
    public ulong GetBattleCost(int battleCulEnum)
    {
        int curLv = CurBattleCulDic[battleCulEnum];
        var battleCul = m_CulData.FindBattle(battleCulEnum);
        int cost = battleCul.BaseCost + curLv * battleCul.AddCost;
        return (ulong)cost;
    }
    #endregion

    #region 商店相关
    /// <summary>
    /// 获取商品冷却时间
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public float GetShopCD(int id)
    {
        if (AllShopDic.ContainsKey(id))
        {
            // The remaining cooldown in seconds, 0 when ready or when the id is unknown.
            return AllShopDic[id];
        }
        return 0;
    }

    /// <summary>
    /// 开始购买商品之后，设置商品冷却时间
    /// </summary>
    /// <param name="id"></param>
    public void SetShopCD(int id)
    {
        if (AllShopDic.ContainsKey(id))
        {
            // Restarts the cooldown at the item's configured CD. Ids not in the dictionary are
            // ignored.
            AllShopDic[id] = m_ShpoData.FindShopById(id).CD;
        }
    }

    /// <summary>
    /// 次数刷新
    /// </summary>
    /// <param name="id"></param>
    public void SetShopCount(int id)
    {
        if (AllShopCount.ContainsKey(id))
        {
            // Counts uses of known ids only. Nothing in this class resets the count.
            AllShopCount[id] += 1;
        }
    }

    /// <summary>
    /// 获取商品已经使用次数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetShopCount(int id)
    {
        if (AllShopCount.ContainsKey(id))
        {
            return AllShopCount[id];
        }
        return 0;
    }
    #endregion

    /// <summary>
    /// 结算离线时间
    /// </summary>
    /// <param name="second"></param>
    public void ComputeOfflineTime(decimal second, bool isContainShop = true)
    {
        if (isContainShop)
        {
            // Cooling ids are collected first and changed afterwards, because writing values while
            // enumerating Keys can invalidate the enumerator.
            m_CacheIdList.Clear();
            foreach (var key in AllShopDic.Keys)
            {
                if (AllShopDic[key] > 0)
                {
                    m_CacheIdList.Add(key);
                }
            }
            foreach (var key in m_CacheIdList)
            {
                AllShopDic[key] -= (float)second;
                if (AllShopDic[key] <= 0)
                {
                    AllShopDic[key] = 0;
                }
            }
            m_CacheIdList.Clear();
        }
        int compositeCount = 0;
        int charactCount = 0;
        // One pass per simulated second. The loop runs while second stays above 0, so a fraction
        // still gets a pass. Example: 2.5 runs passes at 2.5, 1.5 and 0.5, three in all.
        while (second > decimal.Zero)
        {
            if (GetProtuctCulVal(ProductCulEnum.CulProduct4) > 0)
            {
                CurAutoCompositeTime = CurAutoCompositeTime + 1;
                float autoCompositeTime = AutoCompositeTime - GetProtuctCulVal(ProductCulEnum.CulProduct4);
                // Shop speed-ups halve the intervals only when called with isContainShop false.
                // The archive path passes true and keeps the full intervals.
                if (!isContainShop)
                {
                    if (ShopAutoCompSpeedTime > 0)
                    {
                        autoCompositeTime = autoCompositeTime / 2;
                    }
                }
                // Each merge through AutoCompositeNoCreate changes ids only; the objects are built
                // later by CreatAll.
                if (CurAutoCompositeTime >= autoCompositeTime)
                {
                    CurAutoCompositeTime = 0;
                    if (AutoCompositeNoCreate())
                    {
                        compositeCount++;
                    }
                }
            }

            if (GetProtuctCulVal(ProductCulEnum.CulProduct5) > 0)
            {
                CurAutoProductTime = CurAutoProductTime + 1;
                float autoProductTime = AutoProductTime - GetProtuctCulVal(ProductCulEnum.CulProduct5);
                if (!isContainShop)
                {
                    if (ShopAutoPoductSpeedTime > 0)
                    {
                        autoProductTime = autoProductTime / 2;
                    }
                }
                if (CurAutoProductTime >= autoProductTime)
                {
                    // The timer restarts even when no character could be added.
                    if (AutoProductNoCreate())
                    {
                        charactCount++;
                    }
                    CurAutoProductTime = 0;
                }
            }

            if (CurProduct < MaxProduct)
            {
                CurJinduTime = CurJinduTime + 1;
                // Charges accrue only up to MaxProduct. No shop or party-night divisor applies
                // offline.
                float jinduTime = JinduTime - JinduTime * GetProtuctCulVal(ProductCulEnum.CulProduct2) / 100;
                if (CurJinduTime >= jinduTime)
                {
                    CurProduct++;
                    CurJinduTime = 0;
                }
            }
            second--;
        }

        if (charactCount > 0 || compositeCount > 0)
        {
            if (isContainShop)
            {
                // The two hint texts tell the archive settlement apart from other callers. Each
                // shows the spawn count first and the merge count second.
                GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(19), charactCount, compositeCount));
            }
            else
            {
                GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(20), charactCount, compositeCount));
            }
        }
    }
    #endregion

    #region 等级相关
    public bool LevelUp(ref ulong gold, ref ulong mojing)
    {
        // The cap is the Level of the last entry in PlayerLevelList. At the cap this returns false
        // and changes nothing.
        var maxLv = m_PlayerData.PlayerLevelList[m_PlayerData.PlayerLevelList.Count - 1].Level;
        if (Level + 1 <= maxLv)
        {
            var playerLevelBase = m_PlayerData.FindPlayerLevelBase(Level + 1);
            if (playerLevelBase != null)
            {
                // Rewards are paid with hints through AddGold and AddMojing, and are also summed
                // into the ref totals for AddExp's popup.
                AddGold(playerLevelBase.Gold);
                AddMojing(playerLevelBase.MagicMirror);
                gold += playerLevelBase.Gold;
                mojing += playerLevelBase.MagicMirror;
            }
            Level++;
            // The requirement comes from the next level's entry, as LoadData sets it, clamped to
            // the top level. At the cap MaxExp repeats the last requirement.
            var maxExpLv = Level + 1;
            if (maxExpLv > maxLv)
            {
                maxExpLv = maxLv;
            }
            MaxExp = m_PlayerData.FindPlayerLevelBase(maxExpLv).Exp;
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// 刷新
    /// </summary>
    public void Update()
    {
        // Frame work waits until the cheat flag is clear, a game is loaded, the scene is ready and
        // offline settlement is done.
        if (IsCheat)
        {
            return;
        }
        if (!IsOneGame)
        {
            return;
        }
        if (!Singleton<GameMapManager>.Instance.AlreadyLoadScene)
        {
            return;
        }
        if (!m_IsComputeOfflineOver)
        {
            return;
        }
        UpdateShop();
        // Unscaled time, so pausing or slowing with timeScale does not stop these clocks.
        GameTime = GameTime + Time.unscaledDeltaTime;//当前游戏是为了计算领取离线奖励
        m_CurTimeInfo += Time.unscaledDeltaTime;
        // Every 30 seconds: reports 30 seconds to two conditions and saves the game.
        if(m_CurTimeInfo >= 30)
        {
            m_CurTimeInfo = 0;
            GameMessage.ReviceMsg(CondEnum.TimeOnline, 30);
            GameMessage.ReviceMsg(CondEnum.ShowAd, 30);//这个时间累积60分钟给奖励
            Singleton<ArchiveManager>.Instance.SaveGlobal();
        }
        
        if (!Singleton<BattleManager>.Instance.IsBattle)
        {
            if(PartyNightTime >= 0)
            {
                // Party night counts down with scaled Time.deltaTime and only outside battle,
                // while the auto timers use unscaled time.
                PartyNightTime = PartyNightTime - Time.deltaTime;
                if (PartyNightTime < 0)
                {
                    PartyNightTime = 0;
                }
            }
            //自动合成时间
            if (GetProtuctCulVal(ProductCulEnum.CulProduct4) > 0)
            {
                CurAutoCompositeTime = CurAutoCompositeTime + Time.unscaledDeltaTime;
                float autoCompositeTime = AutoCompositeTime - GetProtuctCulVal(ProductCulEnum.CulProduct4);
                if (ShopAutoCompSpeedTime > 0)
                {
                    autoCompositeTime = autoCompositeTime / 2;
                }
                // Party night replaces the culture- and shop-adjusted interval with 0.2 seconds,
                // halved to 0.1 seconds when item 13 is active.
                if (PartyNightTime > 0)
                {
                    autoCompositeTime = 0.2f;
                    if (ShopPartyNightSpeedTime > 0)
                    {
                        autoCompositeTime = autoCompositeTime / 2;
                    }
                }
                if (CurAutoCompositeTime >= autoCompositeTime)
                {
                    CurAutoCompositeTime = 0;
                    AutoComposite();
                }
            }
      
            //自动生产时间
            if (GetProtuctCulVal(ProductCulEnum.CulProduct5) > 0)
            {
                CurAutoProductTime = CurAutoProductTime + Time.unscaledDeltaTime;
                float autoProductTime = AutoProductTime - GetProtuctCulVal(ProductCulEnum.CulProduct5);
                if (ShopAutoPoductSpeedTime > 0)
                {
                    autoProductTime = autoProductTime / 2;
                }
                if (PartyNightTime > 0)
                {
                    autoProductTime = 0.2f;
                    if (ShopPartyNightSpeedTime > 0)
                    {
                        autoProductTime = autoProductTime / 2;
                    }
                }
                if (CurAutoProductTime >= autoProductTime)
                {
                    // Goes through OnClickProduct, so a spawn still needs a free slot and a
                    // charge.
                    AutoProduct();
                    CurAutoProductTime = 0;
                }
            }
        }
        //进度时间
        if (CurProduct < MaxProduct)
        {
            CurJinduTime = CurJinduTime + Time.unscaledDeltaTime;
            // Example: JinduTime 10, a CulProduct2 value of 20, item 4 active and party night
            // gives 8, then 8/3, then 8/9, about 0.89 seconds.
            float jinduTime = JinduTime - JinduTime * GetProtuctCulVal(ProductCulEnum.CulProduct2) / 100;
            if (ShopAccumSpeedTime > 0)
            {
                jinduTime = jinduTime / 3;
            }
            if (!Singleton<BattleManager>.Instance.IsBattle)
            {
                if (PartyNightTime > 0)
                {
                    jinduTime = jinduTime / 3;
                }
            }
            if (CurJinduTime >= jinduTime)
            {
                CurProduct++;
                CurJinduTime = 0;
            }
        }
        // Dragging is handled after the timers, so a merge started on release uses the board as it
        // stands this frame.
        DragCharacter();
    }

    /// <summary>
    /// Scratch list shared by UpdateShop and ComputeOfflineTime. Each clears it before and after
    /// use.
    /// </summary>
    private List<int> m_CacheIdList = new List<int>();
    private void UpdateShop()
    {
        // While WaitUi is shown, every shop cooldown and buff timer stops.
        if (Singleton<UiManager>.Instance.IsShowWindow("WaitUi.prefab"))
        {
            return;
        }
        m_CacheIdList.Clear();
        //先简易粗暴做(方案二用Buff管理商店Buff,邮件方式获取Buff,每件产品作用采取方式累加)
        foreach (var key in AllShopDic.Keys)
        {
            if (AllShopDic[key] > 0)
            {
                m_CacheIdList.Add(key);
            }
        }
        foreach (var key in m_CacheIdList)
        {
            // Reaching 0 raises ShopAction once, because an item at 0 is not collected again on
            // the next frame.
            AllShopDic[key] -= Time.deltaTime;
            if (AllShopDic[key] <= 0)
            {
                AllShopDic[key] = 0;
                if (ShopAction != null)
                {
                    ShopAction();
                }
            }
        }
        m_CacheIdList.Clear();

        // Each buff timer counts down only while positive and stops at 0.
        if (ShopGoldUpTime > 0)
        {
            ShopGoldUpTime = ShopGoldUpTime - Time.deltaTime;
            if (ShopGoldUpTime < 0)
            {
                ShopGoldUpTime = 0;
            }
        }
        if (ShopCharacterSpeedTime > 0)
        {
            ShopCharacterSpeedTime = ShopCharacterSpeedTime - Time.deltaTime;
            if (ShopCharacterSpeedTime < 0)
            {
                ShopCharacterSpeedTime = 0;
            }
        }
        if (ShopAddAtkTime > 0)
        {
            ShopAddAtkTime = ShopAddAtkTime - Time.deltaTime;
            if (ShopAddAtkTime < 0)
            {
                ShopAddAtkTime = 0;
            }
        }
        if (ShopAccumSpeedTime > 0)
        {
            ShopAccumSpeedTime = ShopAccumSpeedTime - Time.deltaTime;
            if (ShopAccumSpeedTime < 0)
            {
                ShopAccumSpeedTime = 0;
            }
        }
        if (ShopAutoCompSpeedTime > 0)
        {
            ShopAutoCompSpeedTime = ShopAutoCompSpeedTime - Time.deltaTime;
            if (ShopAutoCompSpeedTime < 0)
            {
                ShopAutoCompSpeedTime = 0;
            }
        }
        if (ShopAutoPoductSpeedTime > 0)
        {
            ShopAutoPoductSpeedTime = ShopAutoPoductSpeedTime - Time.deltaTime;
            if (ShopAutoPoductSpeedTime < 0)
            {
                ShopAutoPoductSpeedTime = 0;
            }
        }
        if (ShopElfAutoTime > 0)
        {
            ShopElfAutoTime = ShopElfAutoTime - Time.deltaTime;
            if (ShopElfAutoTime < 0)
            {
                ShopElfAutoTime = 0;
            }
        }
        if (ShopPartyNightSpeedTime > 0)
        {
            ShopPartyNightSpeedTime = ShopPartyNightSpeedTime - Time.deltaTime;
            if (ShopPartyNightSpeedTime < 0)
            {
                ShopPartyNightSpeedTime = 0;
            }
        }
    }

    /// <summary>
    /// 角色拖拽
    /// </summary>
    private void DragCharacter()
    {
        // No dragging during battle, while any of these windows is open, or during stage
        // selection.
        if (Singleton<BattleManager>.Instance.IsBattle || Singleton<UiManager>.Instance.IsShowWindow("ArchieveUi.prefab") || Singleton<UiManager>.Instance.IsShowWindow("ShopUi.prefab") ||
            Singleton<UiManager>.Instance.IsShowWindow("SettingUi.prefab") || Singleton<UiManager>.Instance.IsShowWindow("InfoUi.prefab") || Singleton<UiManager>.Instance.IsShowWindow("CulUi.prefab")
            || MainUi.m_IsSelectLevel)
        {
            return;
        }
        bool isCanDrag = true;
        // During a guide, only guide 1 allows dragging.
        if (Singleton<GuideManager>.Instance.IsGuide && Singleton<GuideManager>.Instance.LastGuide != null)
        {
            if (Singleton<GuideManager>.Instance.LastGuide.Id == 1)
            {
                isCanDrag = true;
            }
            else
            {
                isCanDrag = false;
            }
        }
        if (!isCanDrag)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            // A zero-direction ray of length 10 picks the character under the cursor on the player
            // layer.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 10, Singleton<LayerManager>.Instance.PlayerMask);
            if (hit.collider != null)
            {
                var target = hit.collider.gameObject.GetComponent<CharacterBehavior>();
                if (target != null)
                {
                    // Characters whose FirstProduct flag is false are stopped at once when picked
                    // up.
                    if (!target.FirstProduct)
                    {
                        target.ImmediateStop();
                    }
                    m_CurSelectCharacter = target;
                    return;
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (m_CurSelectCharacter != null)
            {
                // The limits scale with ScreenScale: x bounds are divided by it and y bounds
                // multiplied by it.
                var x = Mathf.Clamp(mousePos.x, (-1.5f / Singleton<GameGlobalManager>.Instance.ScreenScale), (1.5f / Singleton<GameGlobalManager>.Instance.ScreenScale));
                var y = Mathf.Clamp(mousePos.y, (-2.8f * Singleton<GameGlobalManager>.Instance.ScreenScale), (2.2f * Singleton<GameGlobalManager>.Instance.ScreenScale));
                m_CurSelectCharacter.transform.position = new Vector3(x, y, 0);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_CurSelectCharacter != null && m_CurSelectCharacter.Character != null)
            {
                // The partner is the first other character with the same id within 0.3 units of
                // the dropped position.
                CharacterBehavior other = CurAllCharacterBehvior.Where(it => m_CurSelectCharacter != null && it != m_CurSelectCharacter && it.Character.Data.Id == m_CurSelectCharacter.Character.Data.Id && Vector2.Distance(m_CurSelectCharacter.transform.position, it.transform.position) <= 0.3f).FirstOrDefault();
                if (other != null)
                {
                    Composite(m_CurSelectCharacter, other,true);
                }
                // The selection is cleared whether or not a merge happened.
                m_CurSelectCharacter = null;
            }
        }

    }

    /// <summary>
    /// 自动调用
    /// </summary>
    public void AutoProduct(bool isShoot = true)
    {
        // Skipped during battle. Otherwise it is the same as a click with hints turned off.
        if (Singleton<BattleManager>.Instance.IsBattle)
        {
            return;
        }
        OnClickProduct(false, isShoot);
    }

    /// <summary>
    /// 点击生产产品
    /// </summary>
    public void OnClickProduct(bool hint = true,bool isShoot = true)
    {
        // The board is full when the count of ids, copies included, reaches MaxCapacity.
        if (CurAllCharacter.Count >= MaxCapacity)
        {
            // Guide 2 hands over to guide 3 when production is blocked or runs out.
            if (Singleton<GuideManager>.Instance.IsGuide && Singleton<GuideManager>.Instance.LastGuide != null && Singleton<GuideManager>.Instance.LastGuide.Id == 2)
            {
                Singleton<GuideManager>.Instance.FinishCurGuide();
                Singleton<GuideManager>.Instance.StartGuide(3);
            }
            if(hint)
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(10));
            return;
        }

        if (CurProduct <= 0)
        {
            if (Singleton<GuideManager>.Instance.IsGuide && Singleton<GuideManager>.Instance.LastGuide != null && Singleton<GuideManager>.Instance.LastGuide.Id == 2)
            {
                Singleton<GuideManager>.Instance.FinishCurGuide();
                Singleton<GuideManager>.Instance.StartGuide(3);
            }
            if(hint)
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(11));
            return;
        }

        // One charge is spent before the character is spawned.
        CurProduct--;
        Product(isShoot);
        if (Singleton<GuideManager>.Instance.IsGuide && Singleton<GuideManager>.Instance.LastGuide != null && Singleton<GuideManager>.Instance.LastGuide.Id == 2)
        {
            if (CurAllCharacter.Count >= MaxCapacity || CurProduct <= 0)
            {
                Singleton<GuideManager>.Instance.FinishCurGuide();
                Singleton<GuideManager>.Instance.StartGuide(3);
            }
        }
    }

    /// <summary>
    /// 生成角色
    /// </summary>
    public bool AutoProductNoCreate()
    {
        // Adds an id without a scene object, for offline settlement. CreatAll builds the object
        // later.
        if (CurAllCharacter.Count >= MaxCapacity)
        {
            return false;
        }
        if (CurProduct <= 0)
        {
            return false;
        }
        // Defaults to the first table entry. When the current level's entry has MonsterProductPro
        // weights, RandomChoose picks the index instead.
        CharacterBase charBase = m_CharacterData.CharacterList[0];
        var playerLevelBase = m_PlayerData.FindPlayerLevelBase(Level);
        if (playerLevelBase.MonsterProductPro != null)
        {
            int resultIndex = GameGlobalManager.RandomChoose(playerLevelBase.MonsterProductPro);
            charBase = m_CharacterData.CharacterList[resultIndex];
        }

        if (!AllFindCharacter.Contains(charBase.Id))
        {
            AllFindCharacter.Add(charBase.Id);
            AddMojing((ulong)charBase.FirstAward, false);
            Singleton<GuideManager>.Instance.FinishCurGuide();
            GameGlobalManager.OpenCommonConfirem(Singleton<LanguageManager>.Instance.GetWordById(12), string.Format(Singleton<LanguageManager>.Instance.GetWordById(13), charBase.FirstAward), null);
        }
        
        CurAllCharacter.Add(charBase.Id);
        return true;
    }

    /// <summary>
    /// 生成角色
    /// </summary>
    public void Product(bool isShoot = true,int index = 0)
    {
        // An index past the end of the table spawns nothing.
        if (index > m_CharacterData.CharacterList.Count - 1)
        {
            return;
        }
        CharacterBase charBase = null;
        if (index == 0)
        {
            // Level 0 is looked up as level 1. Only index 0 uses the level weights; other indexes
            // spawn that exact entry.
            int curLevel = 1;
            if (Level != 0)
            {
                curLevel = Level;
            }
            var playerLevelBase = m_PlayerData.FindPlayerLevelBase(curLevel);
            if (playerLevelBase.MonsterProductPro != null)
            {
                int resultIndex = GameGlobalManager.RandomChoose(playerLevelBase.MonsterProductPro);
                charBase = m_CharacterData.CharacterList[resultIndex];
            }
            else
            {
                charBase = m_CharacterData.CharacterList[index];
            }
        }
        else
        {
            charBase = m_CharacterData.CharacterList[index];
        }
        string outLook = charBase.OutLook;
        if (AllCharacterDic.ContainsKey(charBase.Id))
        {
            Character character = AllCharacterDic[charBase.Id];
            if (character.IsSkin && !string.IsNullOrEmpty(character.Data.SkinLook))
            {
                outLook = character.Data.SkinLook;
            }
        }
        var obj = Singleton<ObjectManager>.Instance.InstantiateObject(outLook, true);
        var mainUi = Singleton<UiManager>.Instance.FindWndByName<MainUi>("MainUi.prefab");
        // Without shooting, the character appears at a random content slot. Shooting spawns it at
        // a fixed launch point with an animation and a sound.
        if (!isShoot)
        {
            obj.transform.position = Singleton<UiManager>.Instance.UIPointToWorld(mainUi.m_Panel.m_AllContentTrsList[UnityEngine.Random.Range(0, mainUi.m_Panel.m_AllContentTrsList.Count - 1)].position);
        }
        else
        {
            obj.transform.position = new Vector3(0f, -3.3f, 0f);
            mainUi.PlayerProductAnim();
            MonoSingleton<SoundManager>.Instance.PlayEffectSound("product.wav");
        }
        
        if (!AllFindCharacter.Contains(charBase.Id))
        {
            AllFindCharacter.Add(charBase.Id);
            AddMojing((ulong)charBase.FirstAward, false);
            Singleton<GuideManager>.Instance.FinishCurGuide();
            GameGlobalManager.OpenCommonConfirem(Singleton<LanguageManager>.Instance.GetWordById(12), string.Format(Singleton<LanguageManager>.Instance.GetWordById(13), charBase.FirstAward), null);
        }
       
        var charBehavior = obj.GetComponent<CharacterBehavior>();
        // Uses the shared Character record for that id, so level, skin and flags apply to the new
        // object.
        charBehavior.Init(AllCharacterDic[charBase.Id],false, isShoot);
        
        CurAllCharacterBehvior.Add(charBehavior);
        CurAllCharacter.Add(charBase.Id);
        // Every spawn is saved at once, including each spawn made during Character.Up.
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }
    #endregion
}

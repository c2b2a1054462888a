/*
 * Runs one battle session: SetLevel spawns the first wave, DestoryMonster pays gold per kill and
 * calls NextLevel when the wave is empty, and NextLevel awards experience and Mojing, then moves
 * to the next stage or level or ends the run through Fail. Clear moves the run's Gold, Mojing and
 * CurExp into GamePlayManager, resets state with RevertParam and saves. Gold, Mojing and CurExp
 * are each stored twice under different encoding parameters, so a mismatch between the copies can
 * be detected. Update counts down the frost, attack-up and speed-up buffs, and the lists of live
 * characters and monsters drive the wave-end and defeat checks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class BattleManager : Singleton<BattleManager>
{
    public MonsterData m_MonsterData;
    public LevelData m_LevelData;
    public System.Action GoldChangeAction;
    public System.Action MojingChangeAction;
    public bool IsBattle;
    private BattleUi m_BattleUi;
    public LevelBase CurLevel;
    public int CurLevelIndex;
    /// <summary>
    /// Each run total is held as two encodings of the same value with different parameters, and the
    /// getters decode both and compare them.
    /// </summary>
    private ObscuredULong m_GoldOne;
    private ObscuredULong m_GoldTwo;
    private ObscuredULong m_MojingOne;
    private ObscuredULong m_MojingTwo;
    private ObscuredULong m_CurExpOne;
    private ObscuredULong m_CurExpTwo;

    public ObscuredULong Gold
    {
        get
        {
            // Both halves at zero means the value was never written or was reset, so decoding is
            // skipped.
            if (m_GoldOne == 0 && m_GoldTwo == 0)
                return 0;
            var num = LanridorEncrypt.DecodeNum(m_GoldOne, 23);
            var num2 = LanridorEncrypt.DecodeNum(m_GoldTwo, 12);
            // On a mismatch the smaller decoded value is returned: halves decoding to 500 and 300
            // yield 300, so raising one copy cannot raise the total.
            if (num != num2)
            {
                Debug.LogError("作弊了，修改了金币数量！");
                return num < num2 ? num : num2;
            }

            return num;
        }
        set
        {
            m_GoldOne = LanridorEncrypt.EncryptNum(value, 23);
            m_GoldTwo = LanridorEncrypt.EncryptNum(value, 12);
            // The event fires only after both halves are written, so a listener that reads Gold
            // sees matching copies.
            GoldChangeAction?.Invoke();
        }
    }

    /// <summary>
    /// Uses the same two-copy scheme as Gold with its own parameters, and raises MojingChangeAction
    /// on every write.
    /// </summary>
    public ObscuredULong Mojing
    {
        get
        {
            if (m_MojingOne == 0 && m_MojingTwo == 0)
                return 0;
            var num = LanridorEncrypt.DecodeNum(m_MojingOne, 32);
            var num2 = LanridorEncrypt.DecodeNum(m_MojingTwo, 31);
            if (num != num2)
            {
                Debug.LogError("作弊了，修改了魔晶数量！");
                return num < num2 ? num : num2;
            }

            return num;
        }
        set
        {
            m_MojingOne = LanridorEncrypt.EncryptNum(value, 32);
            m_MojingTwo = LanridorEncrypt.EncryptNum(value, 31);
            MojingChangeAction?.Invoke();
        }
    }

    public ObscuredULong CurExp
    {
        get
        {
            if (m_CurExpOne == 0 && m_CurExpTwo == 0) return 0;
            var num = LanridorEncrypt.DecodeNum(m_CurExpOne, 24);
            var num2 = LanridorEncrypt.DecodeNum(m_CurExpTwo, 43);
            if (num != num2)
            {
                Debug.LogError("作弊了，修改了当前打到的关卡！");
                return num < num2 ? num : num2;
            }

            return num;
        }
        // Unlike Gold and Mojing, writing CurExp raises no change event.
        set
        {
            m_CurExpOne = LanridorEncrypt.EncryptNum(value, 24);
            m_CurExpTwo = LanridorEncrypt.EncryptNum(value, 43);
        }
    }

    /// <summary>
    /// Loads the monster and level tables from ConfigManager; this must run before SetLevel,
    /// because Create and NextLevel read them.
    /// </summary>
    public void Init()
    {
        m_MonsterData =
            Singleton<ConfigManager>.Instance.FindDataByName<MonsterData>(
                "Assets/GameData/Data/ProtobufData/MonsterData.bytes");
        m_LevelData =
            Singleton<ConfigManager>.Instance.FindDataByName<LevelData>(
                "Assets/GameData/Data/ProtobufData/LevelData.bytes");
    }

    public bool IsFrost;
    private float m_FrostTime;
    public bool IsPause;

    /// <summary>
    /// Timers advance only while the cheat flag is off. Frost ends after 10 seconds and attack-up
    /// and speed-up after 20, and each timer returns to zero when its buff expires.
    /// </summary>
    public void Update()
    {
        if (Singleton<GamePlayManager>.Instance.IsCheat)
            return;
        if (IsFrost)
        {
            m_FrostTime += Time.deltaTime;
            if (m_FrostTime >= 10f)
            {
                m_FrostTime = 0;
                IsFrost = false;
            }
        }

        if (IsAtkUp)
        {
            m_AtkUpTime += Time.deltaTime;
            if (m_AtkUpTime >= 20f)
            {
                m_AtkUpTime = 0;
                IsAtkUp = false;
            }
        }

        if (IsSpeedUp)
        {
            m_SpeedUpTime += Time.deltaTime;
            if (m_SpeedUpTime >= 20f)
            {
                m_SpeedUpTime = 0;
                IsSpeedUp = false;
            }
        }
    }

    /// <summary>
    /// Sets every live monster to Idle. Calling it while frost is already active does not reset
    /// m_FrostTime, so the freeze is not extended.
    /// </summary>
    public void Frost()
    {
        IsFrost = true;
        foreach (var monster in m_AllMonster)
            monster.SwitchState(MonsterBehavior.StateEnum.Idle);
    }

    /// <summary>
    /// Starts a battle on the given stage index of levelBase. It looks up the BattleUi window first
    /// because Create reads the spawn points from that window's panel.
    /// </summary>
    public void SetLevel(LevelBase levelBase, int index)
    {
        IsBattle = true;
        CurLevel = levelBase;
        CurLevelIndex = index;
        m_BattleUi = Singleton<UiManager>.Instance.FindWndByName<BattleUi>("BattleUi.prefab");
        Create();
        m_BattleUi.RefreshCharacter();
        m_BattleUi.RefreshShow();
    }

    public void NextLevel()
    {
        // All the work runs inside the callback handed to BattleUi.NextLevel, so the wave is torn
        // down and the next one built only when the UI invokes it.
        m_BattleUi.NextLevel(() =>
        {
            DestoryAll();
            m_FrostTime = 0;
            IsFrost = false;
            var levelContent = CurLevel.LevelContentList[CurLevelIndex];
            // With the experience ad shown, a stage pays 2.5 times its Exp: an Exp of 10 adds 10
            // and then 15.
            CurExp += (ulong) levelContent.Exp;
            if (IsShowExpAd)
                CurExp += (ulong) (levelContent.Exp * 1.5f);
            // Mojing is paid only the first time a stage's Level number is cleared, and
            // AlreadyLevel tracks which ones are paid.
            if (!AlreadyLevel.Contains(levelContent.Level))
            {
                Mojing += levelContent.Mojing;
                AlreadyLevel.Add(levelContent.Level);
            }

            if (CurLevelIndex == CurLevel.LevelContentList.Count - 1)
            {
                // ID is treated as one more than the level's index in LevelList: ID 3 gives index
                // 2, and LevelList[3] follows if it exists.
                var levelIndex = CurLevel.ID - 1;
                if (levelIndex < m_LevelData.LevelList.Count - 1)
                {
                    CurLevelIndex = 0;
                    CurLevel = m_LevelData.LevelList[levelIndex + 1];
                }
                else
                {
                    // The last stage of the last level ends the run: no wave follows the result.
                    Fail(true);
                    return;
                }
            }
            else
                CurLevelIndex++;

            Create();
            m_BattleUi.RefreshCharacter();
            m_BattleUi.RefreshShow();
        });
    }

    /// <summary>
    /// Clears the timed buffs and shows the result screen with the run's Gold and Mojing. In the
    /// calls shown, success is true only when NextLevel has finished the last stage.
    /// </summary>
    public void Fail(bool success = false)
    {
        IsFrost = false;
        IsAtkUp = false;
        IsSpeedUp = false;
        m_BattleUi.Win(Gold, Mojing, success);
    }

    public void DestoryAll()
    {
        DestoryAllCharacter();
        DestoryAllMonster();
    }

    /// <summary>
    /// Commits the run. On a win it raises CurAtkLevel to the current stage's Level, then hands
    /// experience, gold and Mojing to GamePlayManager, resets the run state and saves.
    /// </summary>
    public void Clear(bool isWin = true)
    {
        Singleton<GamePlayManager>.Instance.ComputeArchiveOfflineTime();
        if (isWin)
        {
            var level = CurLevel.LevelContentList[CurLevelIndex].Level;
            if (Singleton<GamePlayManager>.Instance.CurAtkLevel < level)
                Singleton<GamePlayManager>.Instance.CurAtkLevel = level;

            GameMessage.ReviceMsg(CondEnum.CompleteChapter,level);
        }

        // MaxAwardGold is recorded before the ad doubling, so the record holds the earned amount.
        if (Gold > MaxAwardGold)
            MaxAwardGold = Gold;
        Singleton<GamePlayManager>.Instance.AddExp(CurExp);
        if (IsShowAd)
            Gold = Gold * 2;
        Singleton<GamePlayManager>.Instance.AddGold(Gold);
        Singleton<GamePlayManager>.Instance.AddMojing(Mojing);
        for (var i = 0; i < CurLevelIndex - 1; i++)
        {
            var levelContent = CurLevel.LevelContentList[i];
            if (!AlreadyLevel.Contains(levelContent.Level))
                AlreadyLevel.Add(levelContent.Level);
        }

        // This must follow the hand-offs above, because it zeroes the totals that were just added.
        RevertParam();
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }

    /// <summary>
    /// Resets every per-run total and buff. Writing Gold and Mojing here also fires their change
    /// events.
    /// </summary>
    public void RevertParam()
    {
        Gold = 0;
        CurExp = 0;
        Mojing = 0;
        IsBattle = false;
        IsPause = false;
        m_FrostTime = 0;
        IsFrost = false;
        m_AtkUpTime = 0;
        IsAtkUp = false;
        m_SpeedUpTime = 0;
        IsSpeedUp = false;
        IsShowAd = false;
        IsShowExpAd = false;
    }

    /// <summary>
    /// These lists hold the live character and monster objects. A wave ends when m_AllMonster
    /// empties, and the defeat check looks at m_AllCharacter.
    /// </summary>
    private List<CharacterBehavior> m_AllCharacter = new List<CharacterBehavior>();
    private List<MonsterBehavior> m_AllMonster = new List<MonsterBehavior>();
    /// <summary>
    /// Holds the Level numbers of stages whose Mojing has already been paid. RevertParam leaves
    /// this list untouched.
    /// </summary>
    public List<int> AlreadyLevel = new List<int>();
    /// <summary>
    /// Holds the summed base gold of the current wave's monsters, which AwardElfGold pays out at
    /// once.
    /// </summary>
    private ulong m_LevelAllGold;
    public bool IsShowAd;
    public ObscuredULong MaxAwardGold = 0;
    public ObscuredBool IsShowExpAd = false;

    /// <summary>
    /// Spawns the current stage's monsters, each on a different UI spawn point converted to world
    /// space.
    /// </summary>
    private void Create()
    {
        m_LevelAllGold = 0;
        var levelContent = CurLevel.LevelContentList[CurLevelIndex];
        var points = new List<Vector3>();
        foreach (var trans in m_BattleUi.m_Panel.m_AllPoint)
            points.Add(Singleton<UiManager>.Instance.UIPointToWorld(trans.position));
        foreach (var monsterId in levelContent.MonsterList)
        {
            var monster = m_MonsterData.FindMonster(monsterId);
            var obj = Singleton<ObjectManager>.Instance.InstantiateObject(monster.OutLook, true);
            var monsterBehavior = obj.GetComponent<MonsterBehavior>();
            // Each used point is removed, so the panel needs at least as many points as the stage
            // has monsters. With no points left, Random.Range(0, 0) returns 0 and indexing the
            // empty list throws.
            var rollPos = points[Random.Range(0, points.Count)];
            points.Remove(rollPos);
            obj.transform.position = rollPos;
            monsterBehavior.Init(monster);
            m_AllMonster.Add(monsterBehavior);
            m_LevelAllGold += monster.Gold;
        }
    }

    /// <summary>
    /// Spawns a character at a UI position. It uses the skin model when the skin is on and a skin
    /// asset name is set.
    /// </summary>
    public void ShootCharacter(Character character, Vector3 startPos)
    {
        if (character != null)
        {
            MonoSingleton<SoundManager>.Instance.PlayEffectSound("shoot.wav");
            GameMessage.ReviceMsg(CondEnum.Shoot);
            var objName = character.Data.OutLook;
            if (character.IsSkin && !string.IsNullOrEmpty(character.Data.SkinLook))
                objName = character.Data.SkinLook;
            var obj = Singleton<ObjectManager>.Instance.InstantiateObject(objName, true);
            var characterBehavior = obj.GetComponent<CharacterBehavior>();
            characterBehavior.transform.position = Singleton<UiManager>.Instance.UIPointToWorld(startPos);
            characterBehavior.Init(character, true, false);
            m_AllCharacter.Add(characterBehavior);
        }
    }

    /// <summary>
    /// Works the same as ShootCharacter, and also calls Resurgence on the new behavior.
    /// </summary>
    public void ResurgenceShoot(Character character, Vector3 startPos)
    {
        if (character != null)
        {
            MonoSingleton<SoundManager>.Instance.PlayEffectSound("shoot.wav");
            GameMessage.ReviceMsg(CondEnum.Shoot);
            var objName = character.Data.OutLook;
            if (character.IsSkin && !string.IsNullOrEmpty(character.Data.SkinLook))
                objName = character.Data.SkinLook;
            var obj = Singleton<ObjectManager>.Instance.InstantiateObject(objName, true);
            var characterBehavior = obj.GetComponent<CharacterBehavior>();
            characterBehavior.transform.position = Singleton<UiManager>.Instance.UIPointToWorld(startPos);
            characterBehavior.Init(character, true, false);
            characterBehavior.Resurgence();
            m_AllCharacter.Add(characterBehavior);
        }
    }

    /// <summary>
    /// The defeat check is scheduled even when the character was not tracked.
    /// </summary>
    public void DestoryCharacter(CharacterBehavior characterBehavior)
    {
        if (m_AllCharacter.Contains(characterBehavior))
        {
            m_AllCharacter.Remove(characterBehavior);
            characterBehavior.Destory();
            Singleton<ObjectManager>.Instance.ReleaseObject(characterBehavior.gameObject);
            MonoSingleton<SoundManager>.Instance.PlayEffectSound("death.wav");
        }

        MonoSingleton<GameStart>.Instance.StartCoroutine(Wait());
    }

    /// <summary>
    /// Waits one frame, then fails the battle only if no character is alive, BattleUi's
    /// m_AllShootContentList is empty and monsters remain.
    /// </summary>
    IEnumerator Wait()
    {
        yield return null;
        if (m_AllCharacter.Count <= 0 && m_BattleUi.m_AllShootContentList.Count <= 0 && m_AllMonster.Count > 0)
            Fail();
    }

    public void DestoryAllCharacter()
    {
        foreach (var characterBehavior in m_AllCharacter)
        {
            characterBehavior.Destory();
            Singleton<ObjectManager>.Instance.ReleaseObject(characterBehavior.gameObject);
        }

        m_AllCharacter.Clear();
    }

    public MonsterBehavior FindNearMonster(Vector2 pos)
    {
        // Sorts all monsters by distance and returns the closest one, or null when none are alive.
        return m_AllMonster.OrderBy(it => Vector2.Distance(it.transform.position, pos)).FirstOrDefault();
    }

    public void RangeMonsterDeath(Vector2 pos, decimal hurm = 0)
    {
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaiteRangeMonsterDeath(pos, hurm));
    }

    /// <summary>
    /// After the effect and a one-second delay, hits every monster within 2 units of pos. A hurm of
    /// 0 halves each monster's current HP; any other value is subtracted from it.
    /// </summary>
    IEnumerator WaiteRangeMonsterDeath(Vector2 pos, decimal hurm = 0)
    {
        Singleton<EffectManager>.Instance.CreateEffect(3, pos);
        yield return new WaitForSeconds(1);
        // ToList takes a snapshot of the targets, so the loop does not enumerate m_AllMonster
        // while the hits may change it.
        var monsterList = m_AllMonster.Where(it => Vector2.Distance(it.transform.position, pos) <= 2).ToList();
        foreach (var monster in monsterList)
        {
            if (hurm == 0)
                monster.AddHp(-monster.CurHp / 2, false);
            else
                monster.AddHp(-hurm, false);
        }
    }

    public void AllMonsterDeath()
    {
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaitAllDeath());
    }

    IEnumerator WaitAllDeath()
    {
        Singleton<EffectManager>.Instance.CreateEffect(4, Vector3.zero);
        yield return new WaitForSeconds(1);
        // Walking from the end keeps the earlier indices valid if a kill removes the current
        // monster from the list.
        for (var i = m_AllMonster.Count - 1; i >= 0; i--)
            m_AllMonster[i].AddHp(-m_AllMonster[i].CurHp, false);
    }

    /// <summary>
    /// Removes the monster, pays its gold and advances the wave when it was the last one.
    /// </summary>
    public void DestoryMonster(MonsterBehavior monster)
    {
        m_AllMonster.Remove(monster);
        GameMessage.ReviceMsg(CondEnum.KillEnemy);
        // Gold is scaled by the summed percentages of two battle values and truncated to a whole
        // number: a base of 100 with 20 and 30 gives 150, which is tripled to 450 while
        // ShopGoldUpTime is positive.
        ulong goldVal = (ulong) (monster.Data.Gold * (1 + (Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.TreasureArea) +
                                Singleton<GamePlayManager>.Instance.GetBattleCulVal(BattleCulEnum.GodMonsterBattleCul)) / 100f));
        if (Singleton<GamePlayManager>.Instance.ShopGoldUpTime > 0)
            goldVal *= 3;

        Singleton<EffectManager>.Instance.CreateEffect(9, monster.transform.position);
        Gold += goldVal;
        m_BattleUi.MonsterDeath(monster.transform.position);
        Singleton<GamePlayManager>.Instance.AddKillMonsterCount(monster.Data.Id);
        monster.Destory();
        Singleton<ObjectManager>.Instance.ReleaseObject(monster.gameObject);
        // NextLevel is called once per emptied wave, after this monster's object has been
        // released.
        if (m_AllMonster.Count <= 0)
            NextLevel();
    }

    /// <summary>
    /// Pays the whole wave's base gold again, without the kill multipliers, and shows a hint with
    /// the amount.
    /// </summary>
    public void AwardElfGold()
    {
        Gold += m_LevelAllGold;
        GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(4),
            GameGlobalManager.NumUnit(m_LevelAllGold)));
    }

    /// <summary>
    /// Releases every monster without paying gold or calling NextLevel.
    /// </summary>
    public void DestoryAllMonster()
    {
        foreach (var monsterBehavior in m_AllMonster)
        {
            monsterBehavior.Destory();
            Singleton<ObjectManager>.Instance.ReleaseObject(monsterBehavior.gameObject);
        }

        m_AllMonster.Clear();
    }

    /// <summary>
    /// Update reads these buff timers, and each flag clears itself after 20 seconds.
    /// </summary>
    public float m_AtkUpTime;
    public bool IsAtkUp;
    public float m_SpeedUpTime;
    public bool IsSpeedUp;
}

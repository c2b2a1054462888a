using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色数据
/// </summary>
public class Character
{
   /// <summary>
   /// 角色基础数据
   /// </summary>
   public CharacterBase Data;

   /// <summary>
   /// 角色等级
   /// </summary>
   public int Level;

    /// <summary>
    /// 是否锁定自动合成
    /// </summary>
    public bool LockAutoCom;
    /// <summary>
    /// 是否不参与攻击
    /// </summary>
    public bool IsNoBattle;
    /// <summary>
    /// 是否穿上装扮
    /// </summary>
    public bool IsSkin;

    /// <summary>
    /// Attack and crit are stored as two encrypted copies, just like the values in GamePlayManager.
    /// </summary>
    private ObscuredInt m_AtkOne;
    private ObscuredInt m_AtkTwo;

    public ObscuredInt Atk
    {
        get
        {
            if (m_AtkOne == 0 && m_AtkTwo == 0)
            {
                // Unwritten copies fall back to the base config value, not 0.
                return (int)Data.Attack;
            }
            ObscuredInt atkOne = LanridorEncrypt.DecodeNum(m_AtkOne, 15);
            ObscuredInt atkTwo = LanridorEncrypt.DecodeNum(m_AtkTwo, 18);
            if (atkOne != atkTwo)
            {
                Debug.LogError("作弊了，修改了角色攻击力！");
                // On a mismatch the lower copy is used, so tampering cannot raise attack.
                return Math.Min(atkOne, atkTwo);
            }
            return atkOne;
        }
        set
        {
            m_AtkOne = LanridorEncrypt.EncryptNum(value, 15);
            m_AtkTwo = LanridorEncrypt.EncryptNum(value, 18);
        }
    }

    private ObscuredInt m_CriOne;
    private ObscuredInt m_CriTwo;

    public ObscuredInt CriRate
    {
        get
        {
            if (m_CriOne == 0 && m_CriTwo == 0)
            {
                return (int)Data.CriRate;
            }
            ObscuredInt criOne = LanridorEncrypt.DecodeNum(m_CriOne, 15);
            ObscuredInt criTwo = LanridorEncrypt.DecodeNum(m_CriTwo, 18);
            if (criOne != criTwo)
            {
                Debug.LogError("作弊了，修改了角色打出暴击概率！");
                return Math.Min(criOne, criTwo);
            }
            return criOne;
        }
        set
        {
            m_CriOne = LanridorEncrypt.EncryptNum(value, 15);
            m_CriTwo = LanridorEncrypt.EncryptNum(value, 18);
        }
    }

  
    public void Init(CharacterBase data,int level,bool lockAutoCom)
   {
        Level = level;
        LockAutoCom = lockAutoCom;
        Data = data;
        // Attack grows with level: base 50 at level 3 gives 15.
        Atk = (int)(data.Attack * (ulong)level)/10;
        CriRate = data.CriRate;
   }

    /// <summary>
    /// 角色满足条件则升级
    /// </summary>
    public void Up()
    {
        // Level is capped at 100. The player needs 3 + Level copies of this character on the board
        // to upgrade.
        if (Level >= 100)
        {
            return;
        }
        int need = 3 + Level;
        int have = 0;
        foreach(int c in Singleton<GamePlayManager>.Instance.CurAllCharacter)
        {
            if (c == Data.Id)
            {
                have++;
            }
        }
        if (have < need)
        {
            GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(331), need));
            return;
        }
        AttributeAdditionData data = Singleton<ConfigManager>.Instance.GetDataByClassName<AttributeAdditionData>();
        // Sums the bonus rows for this quality whose level is below the current level and that no
        // earlier upgrade has paid. These rows are flagged found after the upgrade.
        var list = data.list.FindAll(it => it.Quality == Data.Quality && it.Level < Level && it.IsFind == 0);
        float value = 0;
        foreach(var c in list)
        {
            value += c.Value;
        }
        int count = 0;
        // Runs 3 + Level passes. Each pass removes one copy of this character, its id and its
        // behavior, and pays crystals for an undiscovered result or otherwise spawns a new
        // character.
        for (int i = 0; i < 3 + Level; i ++)
        {
            CharacterBase charBase = Singleton<GamePlayManager>.Instance.m_CharacterData.CharacterList[0];

            PlayerLevelBase playerLevel = Singleton<GamePlayManager>.Instance.m_PlayerData.FindPlayerLevelBase(Level);
            if (playerLevel != null)
            {
                if (playerLevel.MonsterProductPro != null)
                {
                    int resultIndex = GameGlobalManager.RandomChoose(playerLevel.MonsterProductPro);
                    charBase = Singleton<GamePlayManager>.Instance.m_CharacterData.CharacterList[resultIndex];
                }
            }

            foreach(int c in Singleton<GamePlayManager>.Instance.CurAllCharacter)
            {
                if (c == Data.Id)
                {
                    have--;
                    // RemoveCharacter takes the id off the list with its behavior. The break right
                    // after it exits the loop before the modified list is enumerated again.
                    Singleton<GamePlayManager>.Instance.RemoveCharacter(Singleton<GamePlayManager>.Instance.CurAllCharacterBehvior.Find(it => it.Character.Data.Id == Data.Id));
                    break;
                }
            }
            if (i == 0)
            {
                // The first pass looks at the next tier (Data.Id + 1), so the config must have
                // that id.
                charBase = Singleton<GamePlayManager>.Instance.m_CharacterData.FindCharacter(Data.Id + 1);
            }
            if (!Singleton<GamePlayManager>.Instance.IsCompositeAlready(charBase.Id))
            {
                int mjCount = UnityEngine.Random.Range(charBase.GetMojingMin , charBase.GetMojingMax);
                count += mjCount;
                Singleton<GamePlayManager>.Instance.AddMojing((ulong)mjCount, false);
            }
            else
            {
                Singleton<GamePlayManager>.Instance.Product(false);
            }
        }
        foreach (var v in list)
        {
            v.IsFind = 1;
        }
        Singleton<GamePlayManager>.Instance.AddMojing((ulong)(Data.LevelUpAward + value), false);
        
        Singleton<GamePlayManager>.Instance.ReduceGold((ulong)Data.UpGold * (ulong)Level);
        Level++;
        Atk = (int)(Data.Attack * (ulong)Level) / 10;
        // Adding and then removing the same id leaves the list length unchanged.
        Singleton<GamePlayManager>.Instance.CurAllCharacter.Add(Data.Id);
        Singleton<GamePlayManager>.Instance.CurAllCharacter.Remove(Data.Id);
        GameGlobalManager.OpenCommonConfirem(Singleton<LanguageManager>.Instance.GetWordById(330), string.Format(Singleton<LanguageManager>.Instance.GetWordById(337), count, (Data.LevelUpAward + value)));
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }

    /// <summary>
    /// Special skills by Data.SpecialId: 1 more damage, 2 more crit chance, 3 more crit damage, 4 a
    /// chance to be shot again once when worn out in battle. The value, in percent, is StartParam
    /// plus UpParam for each level above 1.
    /// </summary>
    private static readonly string[] m_SpecialDes = { "", "攻击伤害提升{0}%", "暴击概率提升{0}%", "暴击伤害提升{0}%", "耐久耗尽时有{0}%概率复活" };

    private float GetSpecialVal(int specialId)
    {
        if (Data.SpecialId != specialId)
        {
            return 0;
        }
        return float.Parse(Data.StartParam, System.Globalization.CultureInfo.InvariantCulture) + float.Parse(Data.UpParam, System.Globalization.CultureInfo.InvariantCulture) * (Level - 1);
    }

    public string GetSpecialDes()
    {
        if (Data.SpecialId <= 0 || Data.SpecialId >= m_SpecialDes.Length)
        {
            return "";
        }
        return string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(m_SpecialDes[Data.SpecialId]), GetSpecialVal(Data.SpecialId));
    }

    /// <summary>
    /// Extra damage as a fraction: 0.2 adds a fifth of the attack.
    /// </summary>
    public float AddHurmProb()
    {
        return GetSpecialVal(1) / 100;
    }

    /// <summary>
    /// Crit chance in percent.
    /// </summary>
    public float GetCritProb()
    {
        return CriRate + GetSpecialVal(2);
    }

    /// <summary>
    /// Crit damage bonus as a fraction, on top of the base 1.1 times.
    /// </summary>
    public float GetCritHurm()
    {
        return GetSpecialVal(3) / 100;
    }

    /// <summary>
    /// Chance in percent that a worn-out battle character is shot again.
    /// </summary>
    public float GetResurgenceProb()
    {
        return GetSpecialVal(4);
    }
}

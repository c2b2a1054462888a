using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// 数据包
/// </summary>
[Serializable]
[ProtoBuf.ProtoContractAttribute]
public class Archive
{
    /// <summary>
    /// 当前总金币
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(1)]
    public ulong Gold { get; set; }

    /// <summary>
    /// 当前总宝石
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(2)]
    public ulong Mojing { get; set; }

    /// <summary>
    /// 当前等级
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(3)]
    public int Level { get; set; }

    /// <summary>
    /// 当前经验
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(4)]
    public ulong CurExp { get; set; }

    /// <summary>
    /// 自动合成计时器
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(5)]
    public float CurAutoCompositeTime { get; set; }

    /// <summary>
    /// 自动产出计时器
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(6)]
    public float CurAutoProductTime { get; set; }

    /// <summary>
    /// 禁制计时器
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(7)]
    public float CurJinduTime { get; set; }

    /// <summary>
    /// 当前的保存角色产出文化方式
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(8)]
    public int CurProduct { get; set; }

    /// <summary>
    /// 当前拥有角色Id
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(9)]
    public List<int> CurAllCharacter { get; set; }

    /// <summary>
    /// 当前角色等级
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(10)]
    public List<int> AllCharacterLevel { get; set; }

    /// <summary>
    /// 当前已经就绪应用得购买
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(11)]
    public List<int> ProductCulId { get; set; }

    /// <summary>
    /// 当前已经就绪应用得购买
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(12)]
    public List<int> ProductCulVal { get; set; }

    /// <summary>
    /// 当前战斗词条Id
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(13)]
    public List<int> BattleCulId { get; set; }

    /// <summary>
    /// 当前战斗词条量
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(14)]
    public List<int> BattleCulVal { get; set; }

    /// <summary>
    /// 当前成就Id
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(15)]
    public List<int> ArchieveId { get; set; }

    /// <summary>
    /// 当前成就量，新版没用
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(16)]
    public List<float> ArchieveVal { get; set; }

    /// <summary>
    /// 战斗当前等级
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(17)]
    public int CurAtkLevel { get; set; }

    /// <summary>
    /// 记录下一个游戏时间 1234567890_1-8
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(18)]
    public float GameTime { get; set; }
    /// <summary>
    /// 成就等级
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(19)]
    public List<int> AlreadyLevel { get; set; }

    /// <summary>
    /// 派对时间
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(20)]
    public float PartyNightTime { get; set; }

    /// <summary>
    /// 当前找过的角色id
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(21)]
    public List<int> AllFindCharacter { get; set; }

    /// <summary>
    /// 商店Id
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(22)]
    public List<int> ShopId { get; set; }

    /// <summary>
    /// 商店CD
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(23)]
    public List<float> ShopCD { get; set; }

    /// <summary>
    /// 商店—金币翻倍
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(24)]
    public float ShopGoldUpTime { get; set; }

    /// <summary>
    /// 商店-角色加速
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(25)]
    public float ShopCharacterSpeedTime { get; set; }

    /// <summary>
    /// 商店-全屏加攻
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(26)]
    public float ShopAddAtkTime { get; set; }

    /// <summary>
    /// 商店-角色经验加速
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(27)]
    public float ShopAccumSpeedTime { get; set; }


    /// <summary>
    /// 当前时间，离线用1234567890
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(28)]
    public string CurTime { get; set; }
    /// <summary>
    /// 离线最大收益
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(29)]
    public ulong MaxAwardGold { get; set; }

    /// <summary>
    /// 点击合成总量
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(30)]
    public ulong CompositeCount { get; set; }

    /// <summary>
    /// 角色图鉴ID
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(31)]
    public List<int> CharacterIllId { get; set; }

    /// <summary>
    /// 角色图鉴是否领取
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(32)]
    public List<bool> CharacterIllIsAward { get; set; }



    /// <summary>
    /// 怪物图鉴ID
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(33)]
    public List<int> MonsterId { get; set; }

    /// <summary>
    /// 怪物图鉴击杀次数
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(34)]
    public List<int> MonsterBeKillCount { get; set; }

    /// <summary>
    /// 怪物图鉴是否领取
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(35)]
    public List<int> MonsterBeKillList { get; set; }

    /// <summary>
    /// 钥匙列表
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(36)]
    public List<string> KeyList { get; set; }

    /// <summary>
    /// 合成是否锁住合成面板
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(37)]
    public List<bool> AllCharacterLockCom { get; set; }

    /// <summary>
    /// 红点显示记录
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(38)]
    public List<int> AllShopShowCount { get; set; }


    /// <summary>
    /// 增加保存角色是否被上阵
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(40)]
    public List<bool> AllCharacterIsNoBattle { get; set; }



    /// <summary>
    /// 清理三倍奖励次数
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(39)]
    public ulong ShowAdCount;


    /// <summary>
    /// 清理三倍离线时间
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(41)]
    public string NoAdTime;

    /// <summary>
    /// 商店-自动冷却时间
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(42)]
    public float ShopAutoCompSpeedTime { get; set; }

    /// <summary>
    /// 商店-自动生产加速
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(43)]
    public float ShopAutoPoductSpeedTime { get; set; }

    /// <summary>
    /// 商店-小精灵自动合成
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(44)]
    public float ShopElfAutoTime { get; set; }

    /// <summary>
    /// 商店-派对时间
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(45)]
    public float ShopPartyNightSpeedTime { get; set; }

    /// <summary>
    /// 是否正在使用独立皮肤
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(46)]
    public List<bool> AllCharacterIsSkin { get; set; }

    /// <summary>
    /// 成就等级
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(47)]
    public List<decimal> NewArchieveVal { get; set; }

    /// <summary>
    /// 已解锁的独立的皮肤
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(48)]
    public List<int> AllUnLockSkin { get; set; }

    /// <summary>
    /// Proto tag numbers, not declaration order, are the saved keys. That is why tag 39 after 40
    /// above is harmless, and why a tag already used must never be renumbered or given another
    /// type.
    /// </summary>
    [ProtoBuf.ProtoMemberAttribute(100)]
    public List<uint> AllAlreadyAwardList { get; set; }
}

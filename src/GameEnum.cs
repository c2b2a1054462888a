/// <summary>
/// Condition of an achievement (ArchieveBase.Cond holds the number) and the message that advances
/// it. The senders use other names than GameMessage's cases; a name that means the same thing
/// shares its case's value, so the message reaches the handler with the parameter type it unboxes.
/// </summary>
public enum CondEnum
{
    Composite = 1,          //完成合成
    LevelUp = Composite,
    AuCompoSucCount = Composite,
    KillEnemy = 2,          //杀死敌人
    Launch = 3,             //发射
    Shoot = Launch,
    OnlineTime = 4,         //在线时间 (int 秒)
    TimeOnline = OnlineTime,
    ShowAd = 5,             //看广告
    WatchAd_Time = ShowAd,
    AuShowAd = ShowAd,
    CompCount = ShowAd,     //一键合成的广告
    MowangLevel = 6,        //魔王等级 (int)
    MagicLevel = MowangLevel,
    ConsumeMojing = 7,      //消耗魔晶 (decimal)
    Mojing = ConsumeMojing,
    AwardGold = 8,          //产生金币 (decimal)
    Gold = AwardGold,
    BattleLevel = 9,        //挑战阶段 (int)
    CompleteChapter = BattleLevel,
    ClickElf = 10,          //点击精灵
    Battle_Elf_Click = ClickElf,
    GameTime = 11,          //游戏时间 (int 秒)
    CostTime = GameTime,
    AuFgTime = GameTime,
    LastLevel = 12,
    UPA = 13,               //角色40升级，无处理
}

/// <summary>
/// Production upgrade ids (ProductCulData.Id).
/// </summary>
public enum ProductCulEnum
{
    CulProduct1 = 1,        //容量
    CulProduct2 = 2,        //进度时间减少百分比
    Accum = CulProduct2,
    JianShaoDanWei = CulProduct2,
    CulProduct3 = 3,        //最大累积
    CulProduct4 = 4,        //自动合成
    Comp = CulProduct4,
    JianShaoHCZ = CulProduct4,
    CulProduct5 = 5,        //自动生产
    Product = CulProduct5,
    JianShaoCPZ = CulProduct5,
    CulProduct6 = 6,        //合成跳级概率
}

/// <summary>
/// Battle upgrade ids (BattleCulData.Id). The battle code and the info window name each bonus
/// differently; 10 and 11 are special-cased by number in GamePlayManager.BattleCul.
/// </summary>
public enum BattleCulEnum
{
    Culhurm = 1,
    Increase_Damage = Culhurm,
    BallCom = 2,
    NewIn_Damage = BallCom,
    CulCrit = 3,
    Increase_WS = CulCrit,
    BallCrit = 4,
    NewIn_WS = BallCrit,
    CulCritHurm = 5,
    Increase_Clash = CulCritHurm,
    BallCritHurm = 6,
    NewIn_Clash = BallCritHurm,
    TreasureArea = 7,
    GoldTouShi = TreasureArea,
    GodMonsterBattleCul = 8,
    NewIn_GoldTouShi = GodMonsterBattleCul,
    ShootSpeed = 9,
}

/// <summary>
/// Codex type of a monster: normal ones pay per 100 kills, bosses per 10.
/// </summary>
public enum MonsterEnum
{
    Normal = 1,
    monster = Normal,
    TowardCity = Normal,
    SmallMonster = Normal,
    Minni = 2,
    boss = Minni,
    Boss = Minni,
    BossMonster = Minni,
}

public enum LanguageEnum
{
    CHINESE = 0,
    Chinese_Simple = CHINESE,
    HK = 1,
    Chinese_Traditional = HK,
    ENGLISH = 2,
    English = ENGLISH,
}

/// <summary>
/// What an upgrade or shop item costs. ShopBase.CostType holds the number; 2 (paid) is never
/// listed.
/// </summary>
public enum CostEnum
{
    Gold = 0,
    Mojing = 1,
    CostMojing = Mojing,
    ShowAd = 3,
}

/// <summary>
/// Shop ids that the main screen's hint treats apart. LuckySpeed, AutoMissFind and NoFindSpeed are
/// the paid rows (CostType 2) that the shop never lists.
/// </summary>
public enum ShopEnum
{
    RayNoSpeed = 13,
    LuckySpeed = 14,
    AutoMissFind = 15,
    NoFindSpeed = 16,
}

/// <summary>
/// Effect ids of EffectData passed to EffectManager.CreateEffect(int ...), hence constants.
/// </summary>
public static class EffectEnum
{
    public const int GetBall = 1;
    public const int Effect_Freeze = 5;
}

public enum GuideEnum
{
    GUIDE_CLICK = 1,
    GUIDE_DOWN = 2,
    GUIDE_PERSIST = 3,
}

public enum GuideTriEnum
{
    GuideTriTime = 1,
    GuideTriAni = 2,
    GuideTriClick = 3,
    GuideTriEnter = 4,
    GuideTriDrag = 5,
}

public enum HandEnum
{
    NoHand = 0,
    DownHand = 1,
}

/// <summary>
/// Message ids sent to the native platform side.
/// </summary>
public enum CSMsgID
{
    CMID_SHOW_PERSONAL_RECOMMAND = 1,
}

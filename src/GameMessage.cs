/*
 * Acts as a static message hub. Callers report a game condition through ReviceMsg, which finds the
 * matching static delegate and invokes it when anything has subscribed, passing the first extra
 * argument where that condition carries a value. Subscribers attach to the public static fields
 * directly, so all state is shared process-wide and the singleton instance itself holds nothing.
 */
using UnityEngine;

public class GameMessage : Singleton<GameMessage>
{
    /// <summary>
    /// Fields with no type argument carry no payload; the generic ones receive paralist[0] cast to
    /// their type.
    /// </summary>
    public static System.Action CompositeHandler;//完成合成
    public static System.Action KillEnemyHandler;//杀死敌人
    public static System.Action LaunchHandler;//任意发射多少次
    public static System.Action ShowAdHandler;//成功看一次广告
    public static System.Action<int> MowangLevelHandler;//魔王达到多少级
    public static System.Action<decimal> ConsumeMojingHandler;//消耗魔晶
    public static System.Action<decimal> AwardGoldHandler;//产生多少金币
    public static System.Action<int> OnlineTimeHandler;//在线时间
    public static System.Action<int> BattleLevelHandler;//挑战达到X阶段

    public static System.Action ClickElfHandler;//点击精灵
    public static System.Action<int> GameTimeHandler;//游戏运行中
    public static System.Action<int> LastLevelHandler;//关卡最后一次出现

    /// <summary>
    /// A condition with no subscriber, or a CondEnum value missing from the switch, does nothing.
    /// For valued conditions paralist must hold at least one element, or indexing throws. The
    /// element must be boxed as exactly the cast type, since unboxing a boxed int as decimal, for
    /// example, throws InvalidCastException.
    /// </summary>
    public static void ReviceMsg(CondEnum msg, params object[] paralist)
    {
        switch (msg)
        {
            case CondEnum.Composite:
                {
                    // The null check skips the call when nobody has subscribed; invoking a null
                    // delegate would throw.
                    if (null != CompositeHandler)
                    {
                        CompositeHandler();
                    }
                }
                break;
            case CondEnum.KillEnemy:
                {
                    if (null != KillEnemyHandler)
                    {
                        KillEnemyHandler();
                    }
                }
                break;
            case CondEnum.Launch:
                {
                    if (null != LaunchHandler)
                    {
                        LaunchHandler();
                    }
                }
                break;
            case CondEnum.OnlineTime:
                {
                    if (null != OnlineTimeHandler)
                    {
                        // Unboxing requires a boxed int here; a long or float argument throws
                        // rather than converts.
                        OnlineTimeHandler((int)paralist[0]);
                    }
                }
                break;
            case CondEnum.ShowAd:
                {
                    if (null != ShowAdHandler)
                    {
                        ShowAdHandler();
                    }
                }
                break;
            case CondEnum.MowangLevel:
                {
                    if (null != MowangLevelHandler)
                    {
                        MowangLevelHandler((int)paralist[0]);
                    }
                }
                break;
            case CondEnum.ConsumeMojing:
                {
                    if (null != ConsumeMojingHandler)
                    {
                        // Expects a boxed decimal, so a caller passing the literal 5 (an int) gets
                        // an InvalidCastException, while 5m works.
                        ConsumeMojingHandler((decimal)paralist[0]);
                    }
                }
                break;
            case CondEnum.AwardGold:
                {
                    if (null != AwardGoldHandler)
                    {
                        AwardGoldHandler((decimal)paralist[0]);
                    }
                }
                break;
            case CondEnum.BattleLevel:
                {
                    if (null != BattleLevelHandler)
                    {
                        BattleLevelHandler((int)paralist[0]);
                    }
                }
                break;
            case CondEnum.ClickElf:
                {
                    if (null != ClickElfHandler)
                    {
                        ClickElfHandler();
                    }
                }
                break;
            case CondEnum.GameTime:
                {
                    if (null != GameTimeHandler)
                    {
                        GameTimeHandler((int)paralist[0]);
                    }
                }
                break;
            case CondEnum.LastLevel:
                {
                    if (null != LastLevelHandler)
                    {
                        LastLevelHandler((int)paralist[0]);
                    }
                }
                break;

        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The rules under the achievements and codex window: every achievement row counts the message its
/// game sender raises, and the codex rewards pay once and stay claimed across a restart.
/// </summary>
[Collection("InProcess")]
public class ArchieveTests
{
    [Fact]
    public void EveryAchievementRowCountsTheMessageItsSenderRaises()
    {
        var game = FreshGame.Start();
        // Each condition as the game raises it: AddGold and ReduceMojing pass decimals, the
        // level, stage and time senders ints, the others nothing.
        var sent = new Dictionary<CondEnum, object[]>
        {
            [CondEnum.Composite] = new object[0],
            [CondEnum.KillEnemy] = new object[0],
            [CondEnum.Launch] = new object[0],
            [CondEnum.OnlineTime] = new object[] { 30 },
            [CondEnum.ShowAd] = new object[0],
            [CondEnum.MowangLevel] = new object[] { 1 },
            [CondEnum.ConsumeMojing] = new object[] { 5m },
            [CondEnum.AwardGold] = new object[] { 50m },
            [CondEnum.BattleLevel] = new object[] { 1 },
            [CondEnum.ClickElf] = new object[0],
            [CondEnum.GameTime] = new object[] { 3600 },
            [CondEnum.LastLevel] = new object[] { 1 },
        };
        foreach (int cond in game.ArchieveDic.Values.Select(it => it.Data.Cond).Distinct())
            GameMessage.ReviceMsg((CondEnum)cond, sent[(CondEnum)cond]);

        Assert.All(game.ArchieveDic.Values, it => Assert.True(it.CurPlan > 0, it.Data.Name));
    }

    [Fact]
    public void CodexRewardsPayOnceAndStayClaimedAfterARestart()
    {
        var game = FreshGame.Start();
        // A normal monster pays per 100 kills and a boss per 10; the kills past them stay counted.
        MonsterIlluBase normal = game.m_IlluData.MonsterIlluList.First(it => it.MonsterType == MonsterEnum.Normal);
        MonsterIlluBase boss = game.m_IlluData.MonsterIlluList.First(it => it.MonsterType == MonsterEnum.Boss);
        for (int i = 0; i < 230; i++)
            game.AddKillMonsterCount(normal.MonsterID);
        for (int i = 0; i < 23; i++)
            game.AddKillMonsterCount(boss.MonsterID);
        ulong gold = game.Gold;
        game.AwardKillMonster(normal.MonsterID, normal.MonsterType, 7);
        game.AwardKillMonster(boss.MonsterID, boss.MonsterType, 5);
        Assert.Equal(gold + 12, (ulong)game.Gold);

        Singleton<ArchiveManager>.Instance.Init();
        game.LoadData();
        Assert.Equal(30, game.GetKillMonsterCount(normal.MonsterID));
        Assert.Equal(3, game.GetKillMonsterCount(boss.MonsterID));
        Assert.True(game.IsFindMonster(normal.MonsterID));
    }
}

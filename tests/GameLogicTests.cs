using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

/// <summary>
/// The save file and the achievements, through GamePlayManager as the start button runs it. The
/// game's singletons live for the whole process, so these tests run one at a time.
/// </summary>
[Collection("InProcess")]
public class GameLogicTests
{
    /// <summary>
    /// Saves go to a folder of the test run's own, never the player's.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTempSaveFolder()
    {
        if (Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") == null)
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "idlemerge-tests-" + Guid.NewGuid()));
    }

    [Fact]
    public void SaveComesBackAfterARestart()
    {
        var game = FreshGame.Start();
        game.AddGold(500, false);
        game.AddMojing(7, false);
        game.CurAllCharacter.AddRange(new[] { 1, 1, 2 });
        game.FinCharacter(2).Level = 3;
        game.FinCharacter(2).IsSkin = true;
        GameMessage.ReviceMsg(CondEnum.LevelUp);
        game.SetKey("StartStory");

        // A restart: the file is read again and the state rebuilt from it.
        Singleton<ArchiveManager>.Instance.Init();
        game.LoadData();

        Assert.Equal(600UL, (ulong)game.Gold);
        Assert.Equal(7UL, (ulong)game.Mojing);
        Assert.Equal(new List<int> { 1, 1, 2 }, game.CurAllCharacter);
        Assert.Equal(3, game.FinCharacter(2).Level);
        Assert.True(game.FinCharacter(2).IsSkin);
        Assert.Equal(1, game.FinCharacter(1).Level);
        Assert.Equal(1m, game.ArchieveDic.Values.First(it => it.Data.Cond == (int)CondEnum.Composite).CurPlan);
        Assert.True(game.IsContainKey("StartStory"));
        DateTime saved = Convert.ToDateTime(Singleton<ArchiveManager>.Instance.GetData().CurTime);
        Assert.True(Math.Abs((DateTime.Now - saved).TotalMinutes) < 1);
    }

    [Fact]
    public void AchievementReachesItsTargetFromMessagesAndPaysOnce()
    {
        var game = FreshGame.Start();
        // A reload leaves the achievements of the last load behind; they must not count twice.
        game.LoadData();
        int finished = 0;
        game.ArchieveFinishAction = () => finished++;
        Archieve merge = game.ArchieveDic.Values.First(it => it.Data.Cond == (int)CondEnum.Composite && !it.Data.Once);
        for (int i = 1; i < merge.Data.Value; i++)
            GameMessage.ReviceMsg(CondEnum.LevelUp);
        Assert.False(merge.IsFinish());
        Assert.Equal(merge.Data.Value - 1, merge.CurPlan);
        GameMessage.ReviceMsg(CondEnum.LevelUp);
        Assert.True(merge.IsFinish());
        Assert.Equal(1, finished);

        ulong mojing = game.Mojing;
        merge.GetAward();
        merge.GetAward();
        Assert.Equal(mojing + (ulong)merge.Data.Award, (ulong)game.Mojing);
        Assert.False(merge.IsFinish());

        // A once-only row unlocks its skin a single time.
        Archieve skin = game.ArchieveDic.Values.First(it => it.Data.Once && it.Data.Cond == (int)CondEnum.MowangLevel);
        GameMessage.ReviceMsg(CondEnum.MagicLevel, (int)skin.Data.Value);
        Assert.True(skin.IsFinish());
        skin.GetAward();
        skin.GetAward();
        Assert.True(skin.IsGetAward());
        Assert.Equal(new List<int> { skin.Data.Award }, game.AllUnLockSkin);
    }
}

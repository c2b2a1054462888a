using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

/// <summary>
/// The achievements, through GamePlayManager as the start button runs it. The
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

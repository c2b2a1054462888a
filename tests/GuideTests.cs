using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// The tutorial through the Player: guide 1 on the first main screen, guide 2 from the first merge
/// giving way to guide 3 when the stock runs out, guide 4 after a level-up, and the skip button.
/// </summary>
public class GuideRunTests
{
    [Fact]
    public void GuidesPointAtTheirTargetsMoveOnByClickOrDragRunOnceAndSkip()
    {
        var run = new PlayerRun();
        string output = run.Play(new[] { "wait 10", "click StartBtn" }.Concat(Enumerable.Repeat("click NextBtn", 8)).Concat(new[]
        {
            "wait 6", "show", "click ProductBtn", "wait 0.5", "show", "click ProductBtn", "wait 1", "show",
            // Guide 1's drag step, on the first minion: the second dragged onto nothing (away from the
            // first) keeps it, however long it waits; the second onto the first merges them and ends it.
            // The later minion is dragged each time: where the two overlap, the pointer takes it.
            "#drag Character1(Clone)[2] away:Character1(Clone)[1]", "wait 3", "show", "#drag Character1(Clone)[2] Character1(Clone)[1]", "wait 0.5", "show",
            // The first merge's dialog starts guide 2, the stock's end guide 3.
            "click ConfirmBtn", "wait 0.5", "show", "click ProductBtn", "click ProductBtn", "click ProductBtn", "wait 0.5", "show",
            "click YanjiuBtn", "wait 0.5", "show", "click CulUi/BackBtn", "wait 0.5", "show",
            // The merge pooled the pointed minion and production handed it out again: its drag brings no guide back.
            "#drag Character1(Clone)[1] away:Character1(Clone)[1]", "wait 1", "show",
            // The tier-3 pair's merge levels up; closing the level-up window starts guide 4; skip hides it.
            "addgold 1000", "addchar 2", "addchar 2", "wait 1", "show", "#drag Character3(Clone)[2] Character3(Clone)[1]", "wait 0.5",
            "click ConfirmBtn", "click LevelUpConfirmBtn", "wait 0.5", "show", "click Guide/Button", "show",
        }).ToArray());
        string[] shows = output.Split("> show");
        Assert.Contains("ui UiRoot/Guide/Mask image alpha 0.50 at 540,1200", shows[1]);
        Assert.Contains("ui UiRoot/Guide/Text text \"Tap the Produce button to summon your first minion!\"", shows[1]);
        Assert.Contains("ui UiRoot/Guide/Button button", shows[1]);
        // The hand bobs 60 to 70 pixels above the production button's centre (540,350).
        Assert.Matches("ui UiRoot/Guide/DownHand\\(Clone\\) image at 540,4[12]\\d", shows[1]);
        Assert.Contains("Guide/Text text \"Summon one more minion!\"", shows[2]);
        Assert.Contains("Guide/Text text \"Drag two matching minions together to merge them into a stronger one!\"", shows[3]);
        Assert.DoesNotContain("Guide/Mask", shows[3]);
        Assert.DoesNotContain("Hand", shows[3]);
        Assert.Contains("Guide/Text text \"Drag two matching minions together", shows[4]);
        Assert.DoesNotContain("UiRoot/Guide", shows[5]);
        Assert.Contains("scene Character2(Clone)", shows[5]);
        Assert.Contains("Guide/Text text \"Keep producing until the castle is full or the stock runs out!\"", shows[6]);
        Assert.Matches("Guide/DownHand\\(Clone\\) image at 540,4[12]\\d", shows[6]);
        Assert.Contains("Guide/Text text \"Visit the lab to improve your castle's production!\"", shows[7]);
        Assert.Matches("Guide/DownHand\\(Clone\\) image at 180,4[12]\\d", shows[7]);
        Assert.Contains("ui UiRoot/WndRoot/CulUi/BackBtn button", shows[8]);
        Assert.DoesNotContain("UiRoot/Guide", shows[8]);
        Assert.DoesNotContain("UiRoot/Guide", shows[10]);
        Assert.Contains("Guide/Text text \"You leveled up! Go invade the humans' lands!\"", shows[12]);
        Assert.Matches("Guide/DownHand\\(Clone\\) image at 900,4[12]\\d", shows[12]);
        Assert.DoesNotContain("UiRoot/Guide", shows[13]);

        // The next start: each guide has run once.
        output += run.Play("wait 10", "click StartBtn", "wait 4", "show");
        Assert.DoesNotContain("UiRoot/Guide", output.Split("> show")[14]);
        Assert.DoesNotContain("Exception", output);
    }
}

/// <summary>
/// The guide queue's rules on the boot prefab's managers, with no frame run.
/// </summary>
[Collection("InProcess")]
public class GuideQueueTests
{
    [Fact]
    public void AGuideWaitsWhileAWindowOfItsListShowsThenStartsAndIsRecorded()
    {
        var game = MergeLevelTests.NewGame();
        Singleton<ConfigManager>.Instance.LoadBinary<GuideData>("Assets/GameData/Data/ProtobufData/GuideData.bytes");
        var guide = Singleton<GuideManager>.Instance;
        guide.Init();
        // The main scene has loaded, as GameMapManager's load marks it.
        typeof(GameMapManager).GetField("m_bAlreadyLoadScene", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(Singleton<GameMapManager>.Instance, true);
        Singleton<UiManager>.Instance.PopUpWnd("CulUi.prefab");
        guide.StartGuide(4);
        guide.Update();
        Assert.False(guide.IsGuide);
        Assert.False(game.IsContainKey("Guide_4"));

        Singleton<UiManager>.Instance.CloseWnd("CulUi.prefab");
        guide.Update();
        Assert.True(guide.IsGuide);
        Assert.Equal(4, guide.LastGuide.Id);
        Assert.True(game.IsContainKey("Guide_4"));
        guide.FinishCurGuide();
    }
}

using System.Linq;
using Xunit;

public class BattleRunTests
{
    static readonly string[] ToStage1 =
    {
        "wait 10", "click StartBtn", "wait 3", "click TalkUi/BackBtn", "wait 10",
    };

    static readonly string[] ChooseStage1 = { "click BattleBtn", "wait 1", "click InvadeItem(Clone)/1Btn", "wait 5" };

    // Two taps on the launcher, then the wave's end and the fade to the next.
    static readonly string[] Wave = { "click GoBtn", "wait 1", "click GoBtn", "wait 5" };

    [Fact]
    public void StageOneIsClearedByTwoMinionsAndLostByOne()
    {
        string won = new PlayerRun().Play(ToStage1.Concat(new[] { "click ProductBtn", "wait 2", "click ProductBtn", "wait 3" })
            .Concat(ChooseStage1).Append("show").Concat(Wave).Concat(Wave).Append("click GoBtn").Append("wait 2").Append("show")
            .Append("click GoBtn").Append("wait 5").Append("show").Append("click AdBtn").Append("wait 1").Append("show")
            .Append("click GoHomeBtn").Append("wait 5").Append("show").ToArray());
        string[] shows = won.Split("> show");
        Assert.Contains("BattleUi/NameText text \"Novice Village  1\"", shows[1]);
        Assert.Contains("BattleUi/ShootParent/ShootContentItem(Clone)/CountTex text \"x2\"", shows[1]);
        Assert.Contains("scene Monster1(Clone)", shows[1]);
        // Third wave: the hero (40 HP) loses 10 a hit (11 on a crit) from a tier-1 minion.
        Assert.Contains("scene Monster3(Clone)", shows[2]);
        Assert.Matches("HPRoot/ReduceHpItem\\(Clone\\)/ContentTex text \"1[01]\"", shows[2]);
        Assert.Contains("HPRoot/HpItem(Clone)/HpImage fill 0.", shows[2]);
        Assert.Contains("WinPanel/Title text \"Victory\"", shows[3]);
        Assert.Contains("WinPanel/AwardGoldTex text \"85\"", shows[3]);
        Assert.Contains("WinPanel/AwardMoJingTex text \"20\"", shows[3]);
        Assert.Contains("WinPanel/AwardGoldTex text \"170\"", shows[4]);
        Assert.Contains("WinPanel/AdObj/AdBtn button(off)", shows[4]);
        Assert.Contains("MainUi/Top/GoldText", shows[5]);
        Assert.DoesNotContain("MainUi/Top/GoldText text \"100\"", shows[5]);
        Assert.DoesNotContain("BattleUi", shows[5]);
        Assert.DoesNotContain("Exception", won);

        // One minion's three hits clear the first two waves but not the hero.
        string lost = new PlayerRun().Play(ToStage1.Concat(new[] { "click ProductBtn", "wait 3" }).Concat(ChooseStage1)
            .Concat(new[] { "click GoBtn", "wait 5", "click GoBtn", "wait 5", "click GoBtn", "wait 6", "show" }).ToArray());
        Assert.Contains("WinPanel/Title text \"Defeat\"", lost);
        Assert.Contains("WinPanel/AwardGoldTex text \"35\"", lost);
        Assert.Contains("scene Monster3(Clone)", lost);
        Assert.DoesNotContain("Exception", lost);
    }
}

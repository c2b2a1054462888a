using Xunit;

public class BattleRunTests
{
    // Each holds several typed lines.
    const string ToMain = "wait 10\nclick StartBtn\nwait 3\nclick TalkUi/BackBtn\nwait 10";
    const string ChooseStage1 = "click BattleBtn\nwait 1\nclick InvadeItem(Clone)/1Btn";
    // Two taps on the launcher, then the wave's end and the fade to the next.
    const string Wave = "click GoBtn\nwait 1\nclick GoBtn\nwait 5";

    [Fact]
    public void StageOneIsClearedByTwoMinionsAndLostByOne()
    {
        string won = new PlayerRun().Play(ToMain, "click ProductBtn", "wait 2", "click ProductBtn", "wait 3", ChooseStage1, "wait 5", "show",
            Wave, Wave, "click GoBtn", "wait 2", "show", "click GoBtn", "wait 5", "show",
            "click AdBtn", "wait 1", "show", "click GoHomeBtn", "wait 5", "show");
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

        // One minion's three hits clear the first two waves but not the hero; then, kept out of
        // battle in the research window, it leaves no one to fight.
        string lost = new PlayerRun().Play(ToMain, "click ProductBtn", "wait 3", ChooseStage1, "wait 5",
            "click GoBtn", "wait 5", "click GoBtn", "wait 5", "click GoBtn", "wait 6", "show", "click GoHomeBtn", "wait 5",
            "click YanjiuBtn", "wait 1", "click NoBattleTog", "click CulUi/BackBtn", "wait 1", ChooseStage1, "wait 1", "show");
        shows = lost.Split("> show");
        Assert.Contains("WinPanel/Title text \"Defeat\"", shows[1]);
        Assert.Contains("WinPanel/AwardGoldTex text \"35\"", shows[1]);
        Assert.Contains("scene Monster3(Clone)", shows[1]);
        Assert.Contains("HintItem(Clone)/ContentTex text \"No minion can fight.\"", shows[2]);
        Assert.DoesNotContain("BattleUi", shows[2]);
        Assert.DoesNotContain("Exception", lost);
    }
}

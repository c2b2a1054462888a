using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BattleRunTests
{
    // Each holds several typed lines.
    const string ToMain = "wait 10\nclick StartBtn\nwait 3\nclick TalkUi/BackBtn\nwait 10";
    const string ChooseStage1 = "click BattleBtn\nwait 1\nclick InvadeItem(Clone)/1Btn";

    [Fact]
    public void StageOneIsClearedByTwoMinionsAndLostByOne()
    {
        // The launcher fires by itself; a show every half second while the waves are fought.
        string won = new PlayerRun().Play(ToMain, "click ProductBtn", "wait 2", "click ProductBtn", "wait 3", ChooseStage1, "wait 5", "show",
            string.Concat(Enumerable.Repeat("wait 0.5\nshow\n", 36)), "click AdBtn", "wait 1", "show", "click GoHomeBtn", "wait 5", "show",
            "click BattleBtn", "wait 1", "show", "click InvadeItem(Clone)/1Btn", "wait 5", "show");
        string[] shows = won.Split("> show");
        Assert.Contains("BattleUi/NameText text \"Novice Village  1\"", shows[1]);
        Assert.Contains("BattleUi/ShootParent/ShootContentItem(Clone)/CountTex text \"x2\"", shows[1]);
        Assert.Contains("scene Monster1(Clone)", shows[1]);
        string[] fight = shows[2..37];
        // The hero of the third wave (40 HP) loses 10 a hit (11 on a crit) from a tier-1 minion.
        Assert.Contains(fight, it => it.Contains("scene Monster3(Clone)") && it.Contains("HPRoot/HpItem(Clone)/HpImage fill 0."));
        Assert.Contains(fight, it => Regex.IsMatch(it, "HPRoot/ReduceHpItem\\(Clone\\)/ContentTex text \"1[01]\""));
        Assert.Contains(fight, it => it.Contains("BattleUi/GoldText text \"10\""));
        Assert.Contains("WinPanel/Title text \"Victory\"", fight[^1]);
        Assert.Contains("WinPanel/AwardGoldTex text \"85\"", fight[^1]);
        Assert.Contains("WinPanel/AwardMoJingTex text \"20\"", fight[^1]);
        Assert.Contains("WinPanel/AwardGoldTex text \"170\"", shows[38]);
        Assert.Contains("WinPanel/AdObj/AdBtn button(off)", shows[38]);
        Assert.Contains("MainUi/Top/GoldText", shows[39]);
        Assert.DoesNotContain("MainUi/Top/GoldText text \"100\"", shows[39]);
        Assert.DoesNotContain("BattleUi", shows[39]);
        // The pooled windows come back as authored: no stage list until BattleBtn, no last result.
        Assert.DoesNotContain("MainUi/InvadePanel", shows[39]);
        Assert.Contains("InvadePanel/Image/InvadeContent/InvadeItem(Clone)/1Btn button", shows[40]);
        Assert.Contains("BattleUi/NameText text \"Novice Village  1\"", shows[41]);
        Assert.DoesNotContain("WinPanel", shows[41]);
        Assert.DoesNotContain("ElfBtn", shows[41]);
        Assert.DoesNotContain("Exception", won);

        // One minion, shot by a tap each wave: its three hits clear the first two waves but not the
        // hero; then, kept out of battle in the research window, it leaves no one to fight.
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

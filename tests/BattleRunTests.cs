using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BattleRunTests
{
    // Each holds several typed lines.
    const string ToMain = "wait 10\nclick StartBtn\nwait 3\nclick TalkUi/BackBtn\nwait 10";
    const string ChooseStage1 = "click BattleBtn\nwait 1\nclick InvadeItem(Clone)/1Btn";
    const string Leave = "click BattleUi/BackBtn\nclick ConfirmBtn\nwait 1";

    static string Text(string show, string path) => Regex.Match(show, Regex.Escape(path) + " text \"([^\"]*)\"").Groups[1].Value;

    [Fact]
    public void StagesGoOnUntilLeftOrLostAndEveryRegionOpensItsStages()
    {
        // Guide 1 waits for a merge all through, so the launcher fires only when tapped. One minion,
        // shot by a tap each wave: its three hits clear the first two waves but not the hero; then,
        // kept out of battle in the research window, it leaves no one to fight.
        var run = new PlayerRun();
        string output = run.Play(ToMain, "click ProductBtn", "wait 3", ChooseStage1, "wait 5",
            "click GoBtn", "wait 5", "click GoBtn", "wait 5", "click GoBtn", "wait 6", "show", "click GoHomeBtn", "wait 5", "show",
            "click YanjiuBtn", "wait 1", "click NoBattleTog", "click CulUi/BackBtn", "wait 1", ChooseStage1, "wait 1", "show",
            // Two minions, a tap and a show every half second while the waves are fought.
            "click YanjiuBtn", "wait 1", "click NoBattleTog", "click CulUi/BackBtn", "click ProductBtn", "wait 3",
            "click BattleBtn", "wait 1", "show", "click InvadeItem(Clone)/1Btn", "wait 5", "show",
            string.Concat(Enumerable.Repeat("click GoBtn\nwait 0.5\nshow\n", 36)), "wait 1", Leave, "show", "click AdBtn", "wait 1", "show",
            "click GoHomeBtn", "wait 5", "show");
        string[] shows = output.Split("> show");
        Assert.Contains("WinPanel/Title text \"Defeat\"", shows[1]);
        Assert.Contains("WinPanel/AwardGoldTex text \"35\"", shows[1]);
        Assert.Contains("scene Monster3(Clone)", shows[1]);
        Assert.Contains("MainUi/Top/GoldText", shows[2]);
        Assert.DoesNotContain("BattleUi", shows[2]);
        // The pooled windows come back as authored: no stage list until BattleBtn, no last result.
        Assert.DoesNotContain("MainUi/InvadePanel", shows[2]);
        Assert.Contains("HintItem(Clone)/ContentTex text \"No minion can fight.\"", shows[3]);
        Assert.DoesNotContain("BattleUi", shows[3]);
        Assert.Contains("InvadePanel/Image/InvadeContent/InvadeItem(Clone)/1Btn button", shows[4]);

        Assert.Contains("BattleUi/NameText text \"Novice Village  1\"", shows[5]);
        Assert.Contains("BattleUi/ShootParent/ShootContentItem(Clone)/CountTex text \"x2\"", shows[5]);
        Assert.Contains("scene Monster1(Clone)", shows[5]);
        Assert.DoesNotContain("WinPanel", shows[5]);
        Assert.DoesNotContain("ElfBtn", shows[5]);
        string[] fight = shows[6..42];
        // The hero of the third wave (40 HP) loses 10 a hit (11 on a crit) from a tier-1 minion.
        Assert.Contains(fight, it => it.Contains("scene Monster3(Clone)") && it.Contains("HPRoot/HpItem(Clone)/HpImage fill 0."));
        Assert.Contains(fight, it => Regex.IsMatch(it, "HPRoot/ReduceHpItem\\(Clone\\)/ContentTex text \"1[01]\""));
        Assert.Contains(fight, it => it.Contains("BattleUi/GoldText text \"10\""));
        // The chapter goes on past the third stage.
        Assert.Contains(fight, it => it.Contains("BattleUi/NameText text \"Novice Village  4\""));
        // Left: the run's gold and crystals, the gold doubled by the ad.
        Assert.Contains("WinPanel/Title text \"Battle over\"", shows[42]);
        ulong gold = ulong.Parse(Text(shows[42], "BattleUi/GoldText"));
        Assert.True(gold >= 85);
        Assert.Equal(gold.ToString(), Text(shows[42], "WinPanel/AwardGoldTex"));
        Assert.Equal(Text(shows[42], "BattleUi/MojingText"), Text(shows[42], "WinPanel/AwardMoJingTex"));
        Assert.Equal((2 * gold).ToString(), Text(shows[43], "WinPanel/AwardGoldTex"));
        Assert.Contains("WinPanel/AdObj/AdBtn button(off)", shows[43]);
        Assert.Contains("MainUi/Top/GoldText", shows[44]);
        Assert.DoesNotContain("BattleUi", shows[44]);

        // The next start, with no guide: the launcher fires by itself. A region per 50 stages, each
        // stage button open once its stage is reached.
        output += run.Play("wait 10", "click StartBtn", "wait 4", "atklevel 11", "click BattleBtn", "wait 1", "show",
            "click InvadeItem(Clone)/11Btn", "wait 8", "show", Leave, "click GoHomeBtn", "wait 5",
            "atklevel 50", "click BattleBtn", "wait 1", "show", "click BackInvadeBtn",
            "atklevel 51", "click BattleBtn", "wait 1", "click InvadeItem(Clone)[2]/1Btn", "wait 5", "show",
            // The last ten stages, each wave struck down at once.
            Leave, "click GoHomeBtn", "wait 5", "atklevel 100", "click BattleBtn", "wait 1", "click InvadeItem(Clone)[2]/41Btn", "wait 3",
            string.Concat(Enumerable.Repeat("monsterdeath\nwait 3\n", 10)), "show");
        shows = output.Split("> show");
        Assert.Contains("InvadeItem(Clone)/11Btn button\n", shows[45]);
        Assert.Contains("BattleUi/NameText text \"Novice Village  11\"", shows[46]);
        Assert.Contains("HPRoot/ReduceHpItem(Clone)", shows[46]);
        Assert.Contains("InvadeItem(Clone)/NameTex text \"Kingdom Border\"", shows[47]);
        Assert.Contains("InvadeItem(Clone)/1Btn button(off)", shows[47]);
        Assert.Contains("BattleUi/NameText text \"Kingdom Border  1\"", shows[48]);
        // Clearing the last stage ends the run: no wave comes back behind the result.
        Assert.Contains("BattleUi/NameText text \"Kingdom Border  50\"", shows[49]);
        Assert.Contains("WinPanel/Title text \"Victory\"", shows[49]);
        Assert.DoesNotContain("scene Monster", shows[49]);
        Assert.DoesNotContain("Exception", output);
    }
}

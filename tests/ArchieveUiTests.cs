/*
 * Plays the game through PlayerRun until three merges fill the first achievement and a stage
 * records one kill, then opens the achievement window and claims its rewards twice each. Every
 * "show" dumps the UI, so splitting the output on "> show" makes shows[n] the dump after the n-th
 * show.
 */
using System.Text.RegularExpressions;
using Xunit;

public class ArchieveUiTests
{
    /// <summary>
    /// Reads the number in the Mojing text of a dump; if the line is absent the group is empty and
    /// int.Parse throws, which fails the test.
    /// </summary>
    static int Mojing(string show) => int.Parse(Regex.Match(show, "ArchieveUi/MojingText text \"(\\d+)\"").Groups[1].Value);

    [Fact]
    public void MergesReachAnAchievementAndTheWindowPaysItAndTheCodexOnce()
    {
        // Three merges by the one-key merge (each after its ad), then a stage fought with one kill.
        string output = new PlayerRun().Play("wait 10", "click StartBtn", "wait 1", "click TalkUi/BackBtn", "wait 5",
            "click ProductBtn", "click ProductBtn", "click ProductBtn", "click OneKeyCompBtn", "click ConfirmBtn", "wait 1", "click ConfirmBtn",
            "wait 10", "click ProductBtn", "click OneKeyCompBtn", "click ConfirmBtn", "wait 1", "click ConfirmBtn",
            "click BattleBtn", "click 1Btn", "wait 5", "monsterdeath", "wait 3", "click BattleUi/BackBtn", "click ConfirmBtn", "wait 1",
            "click GoHomeBtn", "wait 5", "click LevelUpConfirmBtn",
            "click ArchieveBtn", "show", "click ArchieveItem(Clone)[1]/AwardBtn", "show", "click ArchieveItem(Clone)[1]/AwardBtn", "show",
            "click CharacterTog", "show", "click CharacterIllItem(Clone)/AwardBtn", "show", "click CharacterIllItem(Clone)/AwardBtn",
            "click EnemyTog", "show");
        string[] shows = output.Split("> show");

        Assert.Contains("ArchieveItem(Clone)/NameTex text \"Merge Rookie\"", shows[1]);
        Assert.Contains("ArchieveItem(Clone)/JinDu/JinDuTex text \"3/3\"", shows[1]);
        Assert.Contains("Tabs/ArchieveTog/Hint text \"!\"", shows[1]);
        // The first claim adds 10 Mojing and clears the 3/3 row; the second click on the same
        // button must leave Mojing unchanged.
        Assert.Equal(Mojing(shows[1]) + 10, Mojing(shows[2]));
        Assert.DoesNotContain("JinDuTex text \"3/3\"", shows[2]);
        Assert.Equal(Mojing(shows[2]), Mojing(shows[3]));

        Assert.Contains("CharacterIllItem(Clone)/Name2 text \"Imp\"", shows[4]);
        Assert.Contains("CharacterIllItem(Clone)/AwardBtn button", shows[4]);
        // The character codex pays 20 once; after that its button is gone, so the Player reports
        // nothing to click.
        Assert.Equal(Mojing(shows[4]) + 20, Mojing(shows[5]));
        Assert.DoesNotContain("AwardBtn button", shows[5]);
        Assert.Contains("player: nothing to click at CharacterIllItem(Clone)/AwardBtn", shows[5]);

        Assert.Contains("MonsterIllItem(Clone)/NameText text \"Villager\"", shows[6]);
        Assert.Contains("MonsterIllItem(Clone)/CountTex text \"x1\"", shows[6]);
        Assert.DoesNotContain("Exception", output);
    }
}

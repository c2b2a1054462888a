using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The tester console through the Player: typed lines that the Player doesn't know reach
/// TestCommandLine and act on the running game.
/// </summary>
public class ConsoleTests
{
    [Fact]
    public void TypedCommandsActOnTheRunningGame()
    {
        string output = new PlayerRun().Play("wait 10", "click StartBtn", "wait 3", "click TalkUi/BackBtn", "wait 10",
            "addgold 500", "hello world", "addgold x", "level 3", "addchar 2", "wait 1.5", "show",
            "popwindow ShopUi.prefab", "wait 1", "show", "click ShopUi/BackBtn",
            // Auto-produce bought, one product spent: an hour away refills the stock and fills the field.
            "addmojing 100", "click YanjiuBtn", "wait 1", "click ProductTog", "click CulItem(Clone)[5]/UpBtn", "click CulUi/BackBtn",
            "click ProductBtn", "wait 0.5", "show", "jumptime 3600", "wait 0.5", "show",
            "story 1", "wait 3", "show", "click TalkUi/BackBtn", "wait 2", "story 1", "wait 1", "show", "click TalkUi/BackBtn", "wait 2",
            "click BattleBtn", "wait 1", "click InvadeItem(Clone)/1Btn", "wait 5", "show", "elf 1", "wait 1.1", "show",
            "addprob", "atklevel 2", "monsterdeath", "compo 2", "showad 2", "elf 2", "elf 3", "elf 4", "elf 5", "elf 6", "elf 7", "wait 2");
        string[] shows = output.Split("> show").Skip(1).ToArray();

        Assert.Contains("console: not taken: hello world", output);
        Assert.Contains("Exception: System.FormatException: The input string 'x' was not in a correct format.", output);
        // 100 at the start; the level set after the parse error.
        Assert.Contains("MainUi/Top/GoldText text \"600\"", shows[0]);
        Assert.Contains("MainUi/Top/LevelText text \"3\"", shows[0]);
        // The argument is an index into the character list: 2 is the third tier.
        Assert.Contains("scene Character3(Clone)", shows[0]);
        Assert.Contains("MainUi/Top/CapacityText text \"1\"", shows[0]);
        // The pop returns false, so the console reports it not taken, but the shop is open.
        Assert.Contains("ShopUi/BackBtn button", shows[1]);

        Assert.Contains("ProductBtn/JinduText text \"2/3\"", shows[2]);
        Assert.Contains("HintItem(Clone)/ContentTex text \"While you were away: 4 minions produced, 0 merges.\"", shows[3]);
        Assert.Contains("MainUi/Top/CapacityText text \"6\"", shows[3]);
        Assert.Contains("ProductBtn/JinduText text \"3/3\"", shows[3]);

        Assert.Contains("TalkUi/Frame/ContentText text \"Where am I? Why has my castle fallen into ruin...\"", shows[4]);
        // The story told again opens as authored, not under the fade of its last close.
        Assert.Contains("TalkUi/Frame/TalkName text \"Demon King\"", shows[5]);
        Assert.DoesNotContain("TalkUi/BlackImage", shows[5]);

        // Before the first minion reaches it, the wave's monster dies and pays its gold.
        Assert.Contains("scene Monster1(Clone)", shows[6]);
        Assert.DoesNotContain("scene Monster1(Clone)", shows[7]);
        Assert.Contains("BattleUi/GoldText text \"10\"", shows[7]);

        foreach (string line in new[] { "addprob", "atklevel 2", "monsterdeath", "compo 2", "showad 2", "elf 2", "elf 7" })
            Assert.Contains("console: took " + line, output);
        Assert.Single(Regex.Matches(output, "Exception:.*"));
    }
}

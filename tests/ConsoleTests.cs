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
            "story 1", "wait 3", "show", "click TalkUi/BackBtn", "wait 2", "story 1", "wait 1", "show", "click TalkUi/BackBtn", "wait 2",
            "click BattleBtn", "wait 1", "click InvadeItem(Clone)/1Btn", "wait 5", "show", "elf 1", "wait 1.1", "show",
            "elf 4", "elf 5", "elf 6", "wait 1.5", "show",
            "addprob", "atklevel 2", "monsterdeath", "compo 2", "showad 2", "elf 2", "elf 7", "wait 2");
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

        Assert.Contains("TalkUi/Frame/ContentText text \"Where am I? Why has my castle fallen into ruin...\"", shows[2]);
        // The story told again opens as authored, not under the fade of its last close.
        Assert.Contains("TalkUi/Frame/TalkName text \"Demon King\"", shows[3]);
        Assert.DoesNotContain("TalkUi/BlackImage", shows[3]);

        // Before the first minion reaches it, the wave's monster dies and pays its gold.
        Assert.Contains("scene Monster1(Clone)", shows[4]);
        Assert.DoesNotContain("scene Monster1(Clone)", shows[5]);
        Assert.Contains("BattleUi/GoldText text \"10\"", shows[5]);
        // The attack and speed boosts run; from 30 to 199 crystals are granted.
        Assert.Contains("BattleUi/AtkUp/Image fill", shows[6]);
        Assert.Contains("BattleUi/SpeedUp/Image fill", shows[6]);
        Assert.Matches("HintItem\\(Clone\\)/ContentTex text \"\\+([3-9]\\d|1\\d\\d) crystals\"", shows[6]);

        foreach (string line in new[] { "addprob", "atklevel 2", "monsterdeath", "compo 2", "showad 2", "elf 2", "elf 7" })
            Assert.Contains("console: took " + line, output);
        Assert.Single(Regex.Matches(output, "Exception:.*"));
    }
}

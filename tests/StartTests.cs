/*
 * Boots the game through PlayerRun, waits past the update screen to the menu, then opens and
 * closes the age-rating dialog, checking each UI dump split on "> show".
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TheUpdateScreenLeadsToTheMenuWhoseAgeButtonOpensTheDialog()
    {
        string output = new PlayerRun().Play("wait 10", "show", "click AgeBtn", "show", "click ConfirmBtn", "show");

        string[] shows = output.Split("> show");
        // The version text as the menu formats it, with no space after the colon.
        Assert.Contains("MenuUi/VersionText text \"Version:1.0.0\"", shows[1]);
        Assert.Contains("MenuUi/StartBtn button", shows[1]);
        Assert.DoesNotContain("UpdateUi", shows[1]);
        Assert.Contains("CommonConfirm(Clone)/Frame/Title text \"Age rating\"", shows[2]);
        Assert.Contains("CommonConfirm(Clone)/Frame/ConfirmBtn/Text text \"OK\"", shows[2]);
        Assert.DoesNotContain("CommonConfirm", shows[3]);
        Assert.DoesNotContain("Exception", output);
    }
}

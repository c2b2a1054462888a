/*
 * Drives the game through one PlayerRun twice. The first play opens the info window and every
 * settings page, then watches a rewarded video. The second restarts, checks that the sound setting
 * was kept and starts a new game. The checks read the UI dumps and the log lines printed for the
 * platform, in-app browser and ads calls.
 */
using Xunit;

public class InfoSettingTests
{
    /// <summary>
    /// The first boot: wait out the update screen, press start and close the opening story.
    /// </summary>
    static readonly string[] Start = { "wait 10", "click StartBtn", "wait 1", "click TalkUi/BackBtn", "wait 5" };

    [Fact]
    public void InfoShowsTheStateAndSettingsKeepTheSoundAndStartANewGame()
    {
        var run = new PlayerRun();
        string first = run.Play([.. Start, "level 3", "addchar 2", "click ConfirmBtn", "click InfoBtn", "show", "click InfoUi/BackBtn",
            "click SetBtn", "click BGSoundTog", "click PrivacyBtn", "click PlayerInfoInquireBtn", "click PlayerInfoBtn", "show",
            "click BackPlayerInfoDetailBtn", "click BackPlayerInfoInquireBtn", "click PlayerInfoCollectBtn", "click JingPosBtn",
            "click BackAndroidPlayerInfoBtn", "click AdSetBtn", "show", "click AdTog", "click BackAdSetBtn", "click PrivacyQuanBtn", "click BackPrivacyBtn",
            "click UserBtn", "show", "click CloseBtn", "click ShopBtn", "wait 1", "click ShopItem(Clone)[1]/ShowBtn", "wait 1"]);
        string[] shows = first.Split("> show");
        Assert.Contains("InfoUi/Info/LevelText text \"3\"", shows[1]);
        Assert.Contains("InfoUi/Info/UpCharacterText text \"Skeleton\"", shows[1]);
        Assert.Contains("PlayerInfoDetailPanel/RenzhengText text \"Not verified\"", shows[2]);
        Assert.Contains("[Platform] message", first);
        Assert.Contains("AdSetPanel/AdTog toggle on", shows[3]);
        Assert.Contains("[InAppBrowser] https://docs.example/privacy-full.html", first);
        Assert.Contains("[InAppBrowser] https://docs.example/user-agreement.html", first);
        // Closing the user agreement leaves no settings panel open.
        Assert.DoesNotContain("Panel/", shows[4]);
        // The ads SDK loads each rewarded video as the ad toggle says: on at the start, off after it.
        Assert.Contains("LoadRewardVideoAd YOUR_RIT_ID personalized on", first.Split("> click AdTog")[0]);
        // The text after ShowRewardVideoAd holds the next ad load, which comes after AdTog was
        // switched off.
        Assert.Contains("LoadRewardVideoAd YOUR_RIT_ID personalized off", first.Split("ShowRewardVideoAd")[1]);

        // A restart keeps the sound setting; a confirmed new game goes back to the menu, and the
        // next start tells the opening story again.
        string second = run.Play("wait 10", "click StartBtn", "wait 5", "click SetBtn", "show", "click NewGameBtn", "click ConfirmBtn", "wait 5",
            "show", "click StartBtn", "wait 1", "show");
        shows = second.Split("> show");
        Assert.Contains("SettingUi/BGSoundTog toggle off", shows[1]);
        // The second run loads its ad with personalization off before any start click, so the ad
        // setting was kept as well.
        Assert.Contains("LoadRewardVideoAd YOUR_RIT_ID personalized off", second.Split("> click StartBtn")[0]);
        Assert.Contains("MenuUi/StartBtn button", shows[2]);
        Assert.DoesNotContain("MainUi", shows[2]);
        Assert.Contains("TalkUi/Frame/ContentText", shows[3]);
        Assert.DoesNotContain("Exception", first + second);
    }
}

using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The shop and the upgrades window, played through the Player from a new game's main screen.
/// </summary>
public class ShopCulPlayTests
{
    static readonly string[] ToMainScreen = { "wait 10", "click StartBtn", "wait 3", "click TalkUi/BackBtn", "wait 10" };

    static string[] Shows(string output) => output.Split("> show").Skip(1).ToArray();

    // The lines of the n-th listed shop item (from 1).
    static string Item(string show, int n) => show.Split("ShopItem(Clone)/NameTex")[n];

    static int Award(string show) => int.Parse(Regex.Match(show, "WinPanel/AwardGoldTex text \"(\\d+)\"").Groups[1].Value);

    static int Crystals(string show) => int.Parse(Regex.Match(show, "CulUi/MojingText text \"(\\d+)\"").Groups[1].Value);

    [Fact]
    public void ShopSellsBoostsForCrystalsOrAnAdAndTheNoAdPeriodSkipsTheAd()
    {
        string output = new PlayerRun().Play(ToMainScreen.Concat(new[]
        {
            "click ShopBtn", "wait 1",
            "click ShopItem(Clone)[4]/ShowBtn", "show",
            "click ShopItem(Clone)[1]/ShowBtn", "show", "wait 1", "show",
            "click ShopItem(Clone)[1]/ShowBtn", "show",
            "addmojing 200", "click ShopItem(Clone)[2]/ShowBtn", "click ShopItem(Clone)[9]/ShowBtn", "wait 1",
            "click ShopItem(Clone)[3]/ShowBtn", "show", "wait 1", "show",
            // The battle's double-gold ad button, in the no-ad period too.
            "click ShopUi/BackBtn", "click ProductBtn", "wait 2", "click ProductBtn", "wait 3",
            "click BattleBtn", "wait 1", "click InvadeItem(Clone)/1Btn", "wait 5",
            "click GoBtn", "wait 5", "click BattleUi/BackBtn", "click ConfirmBtn", "wait 1", "show", "click AdBtn", "show",
            "click GoHomeBtn", "wait 5", "click InfoBtn", "show",
        }).ToArray());

        string[] shows = Shows(output);
        // Too few crystals: a hint, nothing paid, the item still ready.
        Assert.Contains("HintItem(Clone)/ContentTex text \"Not enough crystals.\"", shows[0]);
        Assert.Contains("ShopUi/MojingText text \"0\"", shows[0]);
        Assert.Contains("JinDuTex text \"Ready\"", Item(shows[0], 4));
        // Through the ad: WaitUi while it plays, then the boost runs and the item cools down.
        Assert.Contains("WaitUi/WaitText", shows[1]);
        Assert.DoesNotContain("WaitUi", shows[2]);
        Assert.Matches("Time left: 29\\ds", Item(shows[2], 1));
        Assert.Matches("Cooling down: 59\\ds", Item(shows[2], 1));
        Assert.Contains("\"Cooling down. Come back later.\"", shows[3]);
        // For crystals (20, then 100 for the no-ad period); after it the ad item grants with no ad.
        Assert.Matches("Time left: 29\\ds", Item(shows[5], 2));
        Assert.Contains("ShopUi/MojingText text \"80\"", shows[5]);
        Assert.DoesNotContain("WaitUi", shows[4]);
        Assert.Matches("Time left: 29\\ds", Item(shows[5], 3));
        Assert.Equal(2 * Award(shows[6]), Award(shows[7]));
        Assert.DoesNotContain("WaitUi", shows[7]);
        Assert.Single(Regex.Matches(output, "ShowRewardVideoAd"));
        // The four grants of the shop and the double gold are counted once each, the two in the
        // no-ad period too.
        Assert.Contains("Info/ShowAdCountText text \"5 times\"", shows[8]);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void UpgradesPayTheirCostRaiseTheValueAndStopAtTheTopLevel()
    {
        var run = new PlayerRun();
        string output = run.Play(ToMainScreen.Concat(new[]
        {
            "click ProductBtn", "wait 2", "click ProductBtn", "wait 2", "click ProductBtn", "wait 12", "click ProductBtn", "wait 3",
            "level 30", "click YanjiuBtn", "wait 1", "show",
            "click CulCharacterItem(Clone)/UpBtn", "wait 1", "show",
            "click BattleTog", "click CulItem(Clone)[11]/UpBtn", "show",
            "addmojing 600", "addgold 500", "click CulItem(Clone)[1]/UpBtn", "show",
            "click ProductTog", "click CulItem(Clone)[1]/UpBtn", "show",
        }).Concat(Enumerable.Repeat("click CulItem(Clone)[1]/UpBtn", 10)).Append("show").ToArray());
        // The next start, with the guide done: held, a row repeats until the crystals run out.
        output += run.Play("wait 10", "click StartBtn", "wait 4", "click YanjiuBtn", "wait 1", "click ProductTog",
            "hold CulItem(Clone)[2]/UpBtn 3", "show",
            "addmojing 550", "click BattleTog", "click CulItem(Clone)[10]/UpBtn", "wait 1", "show",
            "click CulItem(Clone)[11]/UpBtn", "click CulUi/BackBtn", "wait 1", "show");

        string[] shows = Shows(output);
        // A character: four of it on the field and its gold cost; the level and attack rise.
        Assert.Contains("CulCharacterItem(Clone)/DesTex text \"Level: 1/10\"", shows[0]);
        Assert.Contains("CulCharacterItem(Clone)/ContentTex text \"Attack: 10  Durability: 3\"", shows[0]);
        Assert.Contains("CulUi/GoldText text \"100\"", shows[0]);
        Assert.Contains("CulCharacterItem(Clone)/DesTex text \"Level: 2/10\"", shows[1]);
        Assert.Contains("CulCharacterItem(Clone)/ContentTex text \"Attack: 20  Durability: 3\"", shows[1]);
        Assert.Contains("CulCharacterItem(Clone)/UpBtn/ValueText text \"40\"", shows[1]);
        Assert.Contains("CulUi/GoldText text \"80\"", shows[1]);
        // Too few crystals for the experience potion: a hint, its cost red, nothing paid.
        int crystals = Crystals(shows[1]);
        Assert.Contains("\"Not enough crystals.\"", shows[2]);
        Assert.Contains("UpBtn/ValueText text \"<color=#DC143C>500</color>\"", shows[2]);
        Assert.Equal(crystals, Crystals(shows[2]));
        // A battle row paid in gold: 80 + 500 - 100, and 3100 from level 31, which the experience of
        // the gold spent reaches (the console set the level, not the requirement).
        Assert.Contains("CulUi/GoldText text \"3.58K\"", shows[3]);
        Assert.Contains("CulUi/LevelText text \"31\"", shows[3]);
        Assert.Contains("CulItem(Clone)/ContentTex text \"Damage +5%\"", shows[3]);
        // A production row paid in crystals, up to its top level; the tenth more click finds no button.
        Assert.Contains("CulItem(Clone)/ContentTex text \"Castle capacity: 7\"", shows[4]);
        Assert.Equal(crystals + 600 + 310 - 10, Crystals(shows[4]));
        Assert.Contains("CulItem(Clone)/ContentTex text \"Castle capacity: 16\"", shows[5]);
        Assert.Contains("CulItem(Clone)/AlreadyObj", shows[5]);
        Assert.Equal(crystals + 600 + 310 - 550, Crystals(shows[5]));
        Assert.Contains("player: nothing to click at CulItem(Clone)[1]/UpBtn", output);
        // Eight or nine levels of 10, 20, 30... from the crystals left.
        Assert.Matches("CulItem\\(Clone\\)/ContentTex text \"Production time -(40|45)%\"", shows[6]);
        Assert.Contains("HintItem(Clone)/ContentTex text \"Not enough crystals.\"", shows[6]);
        // Party Night bought in an English game: its row counts down under its English name.
        Assert.Matches("CulItem\\(Clone\\)/ContentTex text \"Party Night: 1[78]\\ds left\"", shows[7]);
        // The experience potion takes the level well past 30.
        Assert.Contains("MainUi/Top/LevelText text \"310\"", shows[8]);
        Assert.DoesNotContain("Exception", output);

        // A new game with fifteen tier 2: three upgrades use 4, 5 and 6 of them, each pass taking
        // one off the field with its id, and the quality's level-1 bonus is paid once.
        output = new PlayerRun().Play(ToMainScreen.Concat(new[] { "addchar 1", "wait 1", "click ConfirmBtn" })
            .Concat(Enumerable.Repeat("addchar 1", 14)).Concat(new[]
        {
            "addgold 1000", "click YanjiuBtn", "wait 1", "click CulCharacterItem(Clone)[2]/UpBtn", "wait 1", "show",
            "click ConfirmBtn", "click CulCharacterItem(Clone)[2]/UpBtn", "wait 1", "show",
            "click ConfirmBtn", "click LevelUpConfirmBtn", "click CulCharacterItem(Clone)[2]/UpBtn", "wait 1", "show",
        }).ToArray());
        shows = Shows(output);
        Assert.Equal(11, Regex.Matches(shows[0], "scene Character2").Count);
        Assert.Contains($"MainUi/Top/CapacityText text \"{Regex.Matches(shows[0], "scene Character").Count}\"", shows[0]);
        Assert.Contains("crystals from the minions used, 25 crystals upgrade bonus.\"", shows[1]);
        Assert.Contains("CulCharacterItem(Clone)/DesTex text \"Level: 4/10\"", shows[2]);
        Assert.Contains("crystals from the minions used, 20 crystals upgrade bonus.\"", shows[2]);
        Assert.DoesNotContain("Exception", output);
    }
}

/// <summary>
/// The rules the shop and the upgrades rest on, through GamePlayManager on a new game.
/// </summary>
[Collection("InProcess")]
public class ShopCulRuleTests
{
    [Fact]
    public void UpgradeCostAndValueGrowWithTheLevelAndPartyNightHasNoCap()
    {
        var game = FreshGame.Start();
        BattleCulData damage = game.m_CulData.FindBattle((int)BattleCulEnum.Culhurm);
        game.BattleCul(damage.Id);
        Assert.Equal((ulong)(damage.BaseCost + damage.AddCost), game.GetBattleCost(damage.Id));
        Assert.Equal(damage.Value, game.GetBattleCulVal(BattleCulEnum.Culhurm));
        // Party night has no cap: each one adds 180 s.
        game.BattleCul(10);
        game.BattleCul(10);
        Assert.Equal(360f, (float)game.PartyNightTime);
    }

    [Fact]
    public void NoAdPeriodLastsThreeDaysAndBuyingAgainExtendsIt()
    {
        var game = FreshGame.Start();
        Assert.False(game.IsNoAd());
        game.AddNoAdTime();
        Assert.True(game.IsNoAd());
        DateTime end = Convert.ToDateTime((string)game.NoAdTime);
        Assert.InRange((end - DateTime.Now).TotalHours, 71.9, 72.1);
        game.AddNoAdTime();
        Assert.Equal(end.AddDays(3), Convert.ToDateTime((string)game.NoAdTime));
        game.NoAdTime = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss");
        Assert.False(game.IsNoAd());
    }
}

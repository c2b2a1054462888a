using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start through the opening story to the main screen, through the Player.
/// </summary>
public class MainScreenTests
{
    [Fact]
    public void FirstStartPlaysTheStoryLineByLineThenTheMainScreenAndTheSecondGoesStraightThere()
    {
        var run = new PlayerRun();
        string output = run.Play("wait 10", "click StartBtn", "wait 2.1", "show", "click NextBtn", "wait 2.1", "show",
            "click NextBtn", "wait 2.1", "show", "click NextBtn", "wait 2.1", "show", "click NextBtn", "wait 6", "show",
            "click ProductBtn", "click ProductBtn", "wait 1");

        string[] shows = output.Split("> show");
        Assert.Contains("TalkUi/Frame/TalkName text \"Demon King\"", shows[1]);
        Assert.Contains("TalkUi/Frame/ContentText text \"Where am I? Why has my castle fallen into ruin...\"", shows[1]);
        Assert.Contains("TalkUi/Frame/TalkName text \"Jack\"", shows[2]);
        Assert.Contains("ContentText text \"Young Demon King, you are finally awake. The heroes took everything from you.\"", shows[2]);
        Assert.Contains("ContentText text \"Then I will summon new minions and take it all back!\"", shows[3]);
        Assert.Contains("ContentText text \"Tap Produce to summon minions, and merge two of a kind into a stronger one.\"", shows[4]);
        Assert.DoesNotContain("TalkUi", shows[5]);
        Assert.Contains("MainUi/Top/LevelText text \"0\"", shows[5]);
        Assert.Contains("MainUi/Top/ExpSlider fill 0.00", shows[5]);
        Assert.Contains("MainUi/Top/GoldText text \"100\"", shows[5]);
        Assert.Contains("MainUi/Top/MojingText text \"0\"", shows[5]);
        Assert.Contains("MainUi/Top/CapacityText text \"0\"", shows[5]);
        Assert.Contains("MainUi/Top/MaxCapacityText text \"6\"", shows[5]);

        output += run.Play("wait 10", "click StartBtn", "wait 4", "show");
        shows = output.Split("> show");
        Assert.DoesNotContain("TalkUi", shows[6]);
        Assert.Contains("scene Character1(Clone) at 270,1620", shows[6]);
        Assert.Contains("scene Character1(Clone) at 450,1620", shows[6]);
        Assert.Contains("MainUi/Top/CapacityText text \"2\"", shows[6]);
        Assert.DoesNotContain("Exception", output);
    }
}

/// <summary>
/// The main screen's play through the Player: production, merges, capacity and level-up.
/// </summary>
public class MainPlayTests
{
    static int Count(string show, string text) => show.Split(text).Length - 1;

    [Fact]
    public void ProduceMergeByDragAndByOneKeyFillTheFieldAndLevelUp()
    {
        var run = new PlayerRun();
        string output = run.Play("wait 10", "click StartBtn", "click NextBtn", "click NextBtn", "click NextBtn", "click NextBtn",
            "click NextBtn", "click NextBtn", "click NextBtn", "click NextBtn", "wait 6",
            "click ProductBtn", "click ProductBtn", "wait 1.5", "show",
            // Two tier-3 and two more tier-1 from the tester console: the field holds its 6.
            "addchar 2", "addchar 2", "addchar 0", "addchar 0", "wait 1.5", "click ProductBtn", "wait 0.2", "show");
        string[] shows = output.Split("> show");
        Assert.Equal(2, Count(shows[1], "scene Character1(Clone)"));
        Assert.Contains("MainUi/ProductBtn/JinduText text \"1/3\"", shows[1]);
        Assert.Contains("MainUi/Top/CapacityText text \"6\"", shows[2]);
        Assert.Contains("HintItem(Clone)/ContentTex text \"The castle is full. Merge first!\"", shows[2]);
        Assert.Equal(4, Count(shows[2], "scene Character1(Clone)"));

        // The next start stands them on the slots, highest tier first.
        output += run.Play("wait 10", "click StartBtn", "wait 4", "addgold 1000", "drag 630 1620 810 1620", "wait 0.5", "show",
            "drag 270 1620 450 1620", "wait 0.5", "show",
            "click LevelUpConfirmBtn", "click ConfirmBtn", "click ConfirmBtn", "click OneKeyCompBtn", "click ConfirmBtn", "wait 1", "show");
        shows = output.Split("> show");
        Assert.Equal(2, Count(shows[3], "scene Character1(Clone)"));
        Assert.Equal(1, Count(shows[3], "scene Character2(Clone)"));
        Assert.Contains("CommonConfirm(Clone)/Frame/Content text \"You merged a new minion and got 20 crystals.\"", shows[3]);
        Assert.Contains("MainUi/Top/MojingText text \"60\"", shows[3]);

        // 150 gold spent on the tier-3 merge is a level's experience.
        Assert.Contains("scene Character4(Clone)", shows[4]);
        Assert.Contains("MainUi/Top/LevelText text \"1\"", shows[4]);
        Assert.Contains("LevelUpUi/Frame/GoldText text \"100\"", shows[4]);
        Assert.Contains("LevelUpUi/Frame/MojingText text \"10\"", shows[4]);

        // One key, after the ad: the tier-1 pair, then the tier-2 pair it makes, paying 20 and 50
        // gold as a drag merge does, and the experience of the gold spent.
        Assert.DoesNotContain("LevelUpUi", shows[5]);
        Assert.Contains("MainUi/Top/GoldText text \"960\"", shows[5]);
        Assert.Contains("MainUi/Top/ExpSlider fill 0.25", shows[5]);
        Assert.Contains("scene Character4(Clone) at 270,1620", shows[5]);
        Assert.Contains("scene Character3(Clone) at 450,1620", shows[5]);
        Assert.Contains("MainUi/Top/CapacityText text \"2\"", shows[5]);
        Assert.DoesNotContain("Exception", output);
    }
}

/// <summary>
/// The merge and level rules of GamePlayManager, on the boot prefab's managers with no frame run.
/// </summary>
[Collection("InProcess")]
public class MergeLevelTests
{
    static GameObject s_Boot;

    internal static GamePlayManager NewGame()
    {
        s_Boot ??= EngineHost.Boot("Assets/GameData/Prefabs/GameStart.prefab");
        // Other in-process tests point the UI and the pools elsewhere; GameStart's Awake set them here.
        Singleton<UiManager>.Instance.Init(s_Boot);
        Singleton<ObjectManager>.Instance.RecyclePoolObj = s_Boot.transform.Find("RecyclePool");
        Singleton<ObjectManager>.Instance.UIRecyclePool = s_Boot.transform.Find("UiRoot/UIRecycle");
        Singleton<GameGlobalManager>.Instance.RegisterWindows();
        Singleton<SettingManager>.Instance.m_CloseEffect = true;
        return FreshGame.Start();
    }

    /// <summary>
    /// A character of tier id on the field, as CreatAll puts one there.
    /// </summary>
    static CharacterBehavior Spawn(GamePlayManager game, int id)
    {
        var spawned = Singleton<ObjectManager>.Instance.InstantiateObject(game.m_CharacterData.FindCharacter(id).OutLook, true);
        var behavior = spawned.GetComponent<CharacterBehavior>();
        behavior.Init(game.AllCharacterDic[id]);
        game.CurAllCharacterBehvior.Add(behavior);
        game.CurAllCharacter.Add(id);
        return behavior;
    }

    [Fact]
    public void PairMergesIntoNextTierForGoldAndFirstFindPaysCrystalsOnce()
    {
        var game = NewGame();
        Assert.True(game.Composite(Spawn(game, 1), Spawn(game, 1)));
        Assert.Equal(new List<int> { 2 }, game.CurAllCharacter);
        Assert.Equal(2, game.CurAllCharacterBehvior.Single().Character.Data.Id);
        Assert.Equal(80UL, (ulong)game.Gold);
        Assert.Equal(20UL, (ulong)game.Mojing);

        Assert.True(game.Composite(Spawn(game, 1), Spawn(game, 1)));
        Assert.Equal(new List<int> { 2, 2 }, game.CurAllCharacter);
        Assert.Equal(60UL, (ulong)game.Gold);
        Assert.Equal(20UL, (ulong)game.Mojing);

        // Too little gold for tier 3's price, and the top tier: the field stays as it was.
        Assert.False(game.Composite(Spawn(game, 3), Spawn(game, 3)));
        Assert.False(game.Composite(Spawn(game, 6), Spawn(game, 6)));
        Assert.Equal(new List<int> { 2, 2, 3, 3, 6, 6 }, game.CurAllCharacter);
        Assert.Equal(6, game.CurAllCharacterBehvior.Count);
        Assert.Equal(60UL, (ulong)game.Gold);
    }

    [Fact]
    public void OneKeyMergeTakesLowestPairsFirstAndSkipsLockedTiers()
    {
        var game = NewGame();
        game.CurAllCharacter.AddRange(new[] { 1, 1, 2, 4, 4 });
        game.AllCharacterDic[4].LockAutoCom = true;
        while (game.AutoCompositeNoCreate())
        {
        }
        Assert.Equal(new List<int> { 4, 4, 3 }, game.CurAllCharacter);
        Assert.Equal(60UL, (ulong)game.Mojing);
    }

    [Fact]
    public void ExperienceCrossesLevelsPayingEachAndKeepsTheRest()
    {
        var game = NewGame();
        // Spent gold turns into experience, 100 to 1, the rest carried over.
        game.ReduceGold(50);
        Assert.Equal(0, (int)game.Level);
        game.AddGold(60, false);
        game.ReduceGold(60);
        Assert.Equal(1, (int)game.Level);
        Assert.Equal(0UL, (ulong)game.CurExp);
        Assert.Equal(4UL, (ulong)game.MaxExp);
        Assert.Equal(150UL, (ulong)game.Gold);
        Assert.Equal(10UL, (ulong)game.Mojing);

        // Levels 2 and 3 need 4 and 9: 15 crosses both and keeps 2; one popup shows both rewards.
        game.AddExp(15);
        Assert.Equal(3, (int)game.Level);
        Assert.Equal(2UL, (ulong)game.CurExp);
        Assert.Equal(16UL, (ulong)game.MaxExp);
        Assert.Equal(650UL, (ulong)game.Gold);
        Assert.Equal(60UL, (ulong)game.Mojing);
        var panel = Singleton<UiManager>.Instance.FindWndByName<LevelUpUi>("LevelUpUi.prefab").GameObject.GetComponent<LevelUpPanel>();
        Assert.Equal("500", panel.m_UpAwardGoldText.text);
        Assert.Equal("50", panel.m_UpMojingText.text);
    }
}

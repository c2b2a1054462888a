/*
 * Checks saving in three ways. SavePlayTests runs the Player on one save folder across several
 * starts and rewrites the protobuf Archive file between plays to fake time away or a clock set
 * ahead. SaveRuleTests works in process on the GamePlayManager and ArchiveManager singletons: a
 * round trip of every save field, the clock tolerance and the doubled encrypted copies.
 * MemoryEditTests boots its own copy of the engine and game assemblies, changes gold in memory by
 * reflection and expects the cheat dialog.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

/// <summary>
/// Saving, loading, the time away and the clock check, through the Player on one save folder.
/// </summary>
public class SavePlayTests
{
    /// <summary>
    /// Later boots have no TalkUi/BackBtn click, because once the story is told the save's KeyList
    /// holds StartStory, as asserted below.
    /// </summary>
    const string Start = "wait 10\nclick StartBtn\nwait 4";

    /// <summary>
    /// Counts occurrences by splitting, which gives one piece more than there are matches: "a x b
    /// x" split on "x" gives 3 pieces, so 2.
    /// </summary>
    static int Count(string show, string text) => show.Split(text).Length - 1;

    /// <summary>
    /// Returns what follows the path in a dump, either text "..." or fill N; when the path is
    /// absent the unmatched group gives an empty string.
    /// </summary>
    static string Text(string show, string path) => Regex.Match(show, Regex.Escape(path) + " (text \"[^\"]*\"|fill [0-9.]+)").Groups[1].Value;

    // Stock plus the running product's share: how far production has come.
    static double Production(string show)
    {
        // Substring(5) drops "fill " to leave the number, and the stock count before the slash in
        // JinduText is added to it: 2 in stock with fill 0.40 gives 2.4.
        double fill = double.Parse(Text(show, "ProductBtn/JinduSlider").Substring(5), CultureInfo.InvariantCulture);
        return int.Parse(Regex.Match(show, "JinduText text \"(\\d+)/").Groups[1].Value) + fill;
    }

    static Archive Load(PlayerRun run)
    {
        using FileStream file = File.OpenRead(Path.Combine(run.SaveFolder, "Archive"));
        return ProtoBuf.Serializer.Deserialize<Archive>(file);
    }

    /// <summary>
    /// What a change of the device's clock does to the save: its time lies that far from now.
    /// </summary>
    static void MoveSaveTime(PlayerRun run, TimeSpan fromNow)
    {
        Archive save = Load(run);
        // Written in the same "yyyy-MM-dd HH:mm:ss" local format; a negative span puts the save in
        // the past, as if the player had been away that long.
        save.CurTime = DateTime.Now.Add(fromNow).ToString("yyyy-MM-dd HH:mm:ss");
        using FileStream file = File.Create(Path.Combine(run.SaveFolder, "Archive"));
        ProtoBuf.Serializer.Serialize(file, save);
    }

    [Fact]
    public void PlayComesBackAfterQuitTimeAwayProducesAndAClockSetBackCostsTheTopMinion()
    {
        var run = new PlayerRun();
        // Gold from the console is kept only by the save that pausing makes.
        string output = run.Play("wait 10", "click StartBtn", "wait 3", "click TalkUi/BackBtn", "wait 10",
            "click ProductBtn", "wait 2", "click ProductBtn", "addchar 2", "addchar 2", "addchar 2", "addchar 2", "addgold 1000", "pause");

        // Two seconds in the background: the product timer has run them on resume.
        output += run.Play(Start, "show", "pause", "#away 2", "resume", "show",
            "drag 270 1380 450 1380", "drag 270 1620 450 1620", "drag 630 1620 810 1620", "wait 1",
            "click LevelUpConfirmBtn", "click ConfirmBtn", "click ConfirmBtn", "click ConfirmBtn",
            "click YanjiuBtn", "wait 1", "click ProductTog", "click CulItem(Clone)[5]/UpBtn", "click CulUi/BackBtn",
            "click ShopBtn", "wait 1", "click ShopItem(Clone)[1]/ShowBtn", "wait 1", "click ShopUi/BackBtn", "wait 1", "show");
        // played is the save written by the second play; again, read after the third play, must
        // agree with it on the fields no window shows.
        Archive played = Load(run);
        output += run.Play(Start, "show", "click YanjiuBtn", "wait 1", "click ProductTog", "show",
            "click CulUi/BackBtn", "click ShopBtn", "wait 1", "show");
        Archive again = Load(run);
        // shows[1] and [2] are before and after the two seconds away; [3] ends the second play;
        // [4] to [6] are the third play's main screen, research tab and shop.
        string[] shows = output.Split("> show");

        // The 1000 added by the console survived through the save made on pause; gold is shown in
        // thousands with two decimals.
        Assert.Contains("MainUi/Top/GoldText text \"1.10K\"", shows[1]);
        double away = Production(shows[2]) - Production(shows[1]);
        // The production gained across pause, two seconds away and resume; the bounds accept that
        // share of a product, but neither nothing nor a whole product.
        Assert.InRange(away, 0.2, 0.6);
        // Minion positions in the resumed game, before the drags that follow move them.
        Assert.Contains("scene Character3(Clone) at 810,1620", shows[2]);
        Assert.Contains("scene Character1(Clone) at 450,1380", shows[2]);

        // The merges, the level they paid for, the upgrade and the shop boost are back.
        foreach (string path in new[] { "Top/GoldText", "Top/MojingText", "Top/LevelText", "Top/ExpSlider", "Top/CapacityText" })
        {
            // Each top-bar value at the end of the second play must come back unchanged at the
            // next start; NotEmpty makes sure the path was found at all.
            string before = Text(shows[3], path);
            Assert.NotEmpty(before);
            Assert.Equal(before, Text(shows[4], path));
        }
        Assert.Contains("MainUi/Top/LevelText text \"1\"", shows[4]);
        // Level 1 with experience half full, the fill printed with two decimals.
        Assert.Contains("MainUi/Top/ExpSlider fill 0.50", shows[4]);
        Assert.Equal(2, Count(shows[4], "scene Character4(Clone)"));
        Assert.Equal(1, Count(shows[4], "scene Character2(Clone)"));
        Assert.Contains("CulItem(Clone)/ContentTex text \"Auto-produce time -5s\"", shows[5]);
        // The \d covers seconds that pass during the test: 290 to 299 s of boost left and 500 to
        // 599 s of cooldown.
        Assert.Matches("Time left: 29\\ds", shows[6]);
        Assert.Matches("Cooling down: 5\\d\\ds", shows[6]);
        // The parts with no window here, as the next start saved them again.
        Assert.Equal(played.NewArchieveVal, again.NewArchieveVal);
        // Looks up achievement id 1 through the parallel ArchieveId list: its value is the three
        // merges.
        Assert.Equal(3m, again.NewArchieveVal[again.ArchieveId.IndexOf(1)]);
        Assert.Equal(played.KeyList, again.KeyList);
        Assert.Contains("StartStory", again.KeyList);
        // All four minion kinds made by the console and the merges are recorded as found, in any
        // order.
        Assert.Equal(new[] { 1, 2, 3, 4 }, again.AllFindCharacter.OrderBy(it => it));
        Assert.Equal(played.CharacterIllIsAward, again.CharacterIllIsAward);

        // An hour away: auto-production fills the castle.
        MoveSaveTime(run, TimeSpan.FromHours(-1));
        output += run.Play(Start, "show");
        // The clock ten minutes ahead of the save: the top minion is lost.
        MoveSaveTime(run, TimeSpan.FromMinutes(10));
        output += run.Play(Start, "show");
        shows = output.Split("> show");
        // shows[7] and [8] come from the two starts after the save time was moved.
        Assert.Contains("HintItem(Clone)/ContentTex text \"While you were away: 3 minions produced, 0 merges.\"", shows[7]);
        Assert.Contains("MainUi/Top/CapacityText text \"6\"", shows[7]);
        Assert.Equal(3, Count(shows[7], "scene Character1(Clone)"));
        Assert.Contains("HintItem(Clone)/ContentTex text \"Cheating detected: your top minion is lost.\"", shows[8]);
        Assert.Equal(1, Count(shows[8], "scene Character4(Clone)"));
        // After the top minion is lost, one Character4 is left and the capacity reads 5, one less
        // than after the hour away.
        Assert.Contains("MainUi/Top/CapacityText text \"5\"", shows[8]);
        Assert.DoesNotContain("Exception", output);
    }
}

/// <summary>
/// The save and the clock rules, through GamePlayManager and ArchiveManager as the start button runs
/// them.
/// </summary>
[Collection("InProcess")]
public class SaveRuleTests
{
    /// <summary>
    /// The save file that the in-process game reads, under the stub engine's persistentDataPath.
    /// </summary>
    static string SavePath => Path.Combine(UnityEngine.Application.persistentDataPath, "Archive");

    [Fact]
    public void EveryPartOfTheSaveIsWrittenBackAsItWasRead()
    {
        var game = FreshGame.Start();
        var characters = game.m_CharacterData.CharacterList;
        var shops = game.m_ShpoData.AllShopList;
        var codex = game.m_IlluData;
        // Every field gets a value unlike a fresh game's, and each list is sized from the loaded
        // tables so that loading maps each entry onto a row.
        var saved = new Archive
        {
            Gold = 1234, Mojing = 56, Level = 3, CurExp = 7, CurAtkLevel = 4, CurProduct = 2,
            CurAutoCompositeTime = 1.5f, CurAutoProductTime = 2.5f, CurJinduTime = 3.5f, GameTime = 99.5f, PartyNightTime = 60f,
            ShopGoldUpTime = 10f, ShopCharacterSpeedTime = 11f, ShopAddAtkTime = 12f, ShopAccumSpeedTime = 13f,
            ShopAutoCompSpeedTime = 14f, ShopAutoPoductSpeedTime = 15f, ShopElfAutoTime = 16f, ShopPartyNightSpeedTime = 17f,
            MaxAwardGold = 800, CompositeCount = 9, ShowAdCount = 2, NoAdTime = "2030-01-02 03:04:05", CurTime = "2024-05-06 07:08:09",
            AlreadyLevel = new() { 1, 2 }, CurAllCharacter = new() { 3, 1, 1 }, AllFindCharacter = new() { 1, 2, 3 },
            AllUnLockSkin = new() { 2 }, AllAlreadyAwardList = new() { 7u }, KeyList = new() { "StartStory", "Guide_1" },
            MonsterBeKillList = new() { 1 },
            AllCharacterLevel = characters.Select(it => it.Id + 1).ToList(),
            AllCharacterLockCom = characters.Select(it => it.Id == 2).ToList(),
            AllCharacterIsNoBattle = characters.Select(it => it.Id == 3).ToList(),
            AllCharacterIsSkin = characters.Select(it => it.Id == 2).ToList(),
            ProductCulId = game.m_CulData.ProductCulList.Select(it => it.Id).ToList(),
            ProductCulVal = game.m_CulData.ProductCulList.Select(it => it.Id % 3).ToList(),
            BattleCulId = game.m_CulData.BattleCulList.Select(it => it.Id).ToList(),
            BattleCulVal = game.m_CulData.BattleCulList.Select(it => it.Id % 2).ToList(),
            CharacterIllId = codex.CharacterIlluList.Select(it => it.Id).ToList(),
            CharacterIllIsAward = codex.CharacterIlluList.Select((it, i) => i == 0).ToList(),
            MonsterId = codex.MonsterIlluList.Select(it => it.MonsterID).ToList(),
            MonsterBeKillCount = codex.MonsterIlluList.Select((it, i) => i + 5).ToList(),
            ShopId = shops.Select(it => it.Id).ToList(),
            ShopCD = shops.Select((it, i) => i * 10f).ToList(),
            AllShopShowCount = shops.Select((it, i) => i % 2).ToList(),
            ArchieveId = game.m_ArchieveData.ArchieveList.Select(it => it.Id).ToList(),
            NewArchieveVal = game.m_ArchieveData.ArchieveList.Select((it, i) => (decimal)i).ToList(),
        };
        using (FileStream file = File.Create(SavePath))
        {
            ProtoBuf.Serializer.Serialize(file, saved);
        }

        // Init reads the file written above, LoadData copies it into the game and SaveGlobal
        // writes the game's state back, so each field travels the whole path.
        Singleton<ArchiveManager>.Instance.Init();
        game.LoadData();
        Singleton<ArchiveManager>.Instance.SaveGlobal();

        Archive back;
        using (FileStream file = File.OpenRead(SavePath))
        {
            back = ProtoBuf.Serializer.Deserialize<Archive>(file);
        }
        // Saving stamps the current time, so CurTime must differ. It is copied back before the
        // strict comparison, which also fails on any extra member in back.
        Assert.NotEqual(saved.CurTime, back.CurTime);
        back.CurTime = saved.CurTime;
        Assert.Equivalent(saved, back, true);
    }

    [Fact]
    public void AClockLessThanFiveMinutesBehindTheSaveCostsNothing()
    {
        var game = FreshGame.Start();
        game.CurAllCharacter.AddRange(new[] { 1, 4 });
        Singleton<ArchiveManager>.Instance.SaveGlobal();
        // The save time is put 4 minutes ahead of now, as if the clock had been moved back 4
        // minutes since saving.
        Singleton<ArchiveManager>.Instance.GetData().CurTime = DateTime.Now.AddMinutes(4).ToString("yyyy-MM-dd HH:mm:ss");

        // Under the five-minute limit nothing is removed; the 10-minute case in SavePlayTests
        // costs the top minion.
        game.ComputeArchiveOfflineTime();
        Assert.Equal(new[] { 1, 4 }, game.CurAllCharacter);
    }

    /// <summary>
    /// Each value is kept as two encrypted copies; a copy raised on its own does not raise the value.
    /// </summary>
    [Fact]
    public void DoubleCopiesThatDisagreeGiveTheLowerValue()
    {
        // Writes a private field by name; GetField gives null for an unknown name, so a renamed
        // field fails here with a NullReferenceException.
        static void Set(object owner, string copy, object value) =>
            owner.GetType().GetField(copy, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);

        var game = FreshGame.Start();
        // Only the second copy of gold is raised; Gold still reads 100, the value a fresh game
        // starts with here.
        Set(game, "m_GoldTwo", LanridorEncrypt.EncryptNum((ObscuredULong)5000UL, 17));
        Assert.Equal(100UL, (ulong)game.Gold);
        // Set normally, so both copies hold 4; then the first copy is raised to 9 and the read
        // still gives 4.
        game.CurJinduTime = 4f;
        Set(game, "m_CurJinduTimeOne", LanridorEncrypt.EncryptFloatNum(9f, 17));
        Assert.Equal(4f, (float)game.CurJinduTime);

        var battle = Singleton<BattleManager>.Instance;
        // The same rule on BattleManager, this time with its first copy raised.
        battle.Gold = 30;
        Set(battle, "m_GoldOne", LanridorEncrypt.EncryptNum((ObscuredULong)900UL, 23));
        Assert.Equal(30UL, (ulong)battle.Gold);

        Character minion = game.FinCharacter(1);
        int atk = minion.Atk;
        // A minion's second attack copy raised by 50 leaves Atk at its old value.
        Set(minion, "m_AtkTwo", LanridorEncrypt.EncryptNum((ObscuredInt)(atk + 50), 18));
        Assert.Equal(atk, (int)minion.Atk);
    }
}

/// <summary>
/// What a memory editor does, on a copy of the game loaded on its own: its engine and singletons
/// (and its quit) are not the other tests'. The save folder is theirs, so it runs among them.
/// </summary>
[Collection("InProcess")]
public class MemoryEditTests
{
    /// <summary>
    /// Loads each requested assembly from the test's output folder into this context, so the engine
    /// and game types get their own statics. Returning null for other names leaves them to the
    /// default context.
    /// </summary>
    sealed class OwnCopy : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }

    [Fact]
    public void GoldChangedInMemoryOpensTheCheatDialogWhoseButtonsQuit()
    {
        // Starts without a save, so the copy boots a fresh game.
        File.Delete(Path.Combine(UnityEngine.Application.persistentDataPath, "Archive"));
        // The game reads the system language from the culture: English texts, as the Player tests have.
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
        var copy = new OwnCopy();
        Type host = copy.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.EngineHost");
        // Calls a static EngineHost method of the copy, choosing the overload by the runtime types
        // of the arguments, such as string or float.
        object Host(string method, params object[] args) =>
            host.GetMethod(method, args.Select(it => it.GetType()).ToArray()).Invoke(null, args);
        // The same boot the Player uses: the update screen, start, then closing the story.
        Host("Boot", "Assets/GameData/Prefabs/GameStart.prefab");
        Host("RunSeconds", 10f);
        Host("Click", "StartBtn");
        Host("RunSeconds", 3f);
        Host("Click", "TalkUi/BackBtn");
        Host("RunSeconds", 10f);

        // The plain copy of gold, which the editor finds and changes; the research window reads gold.
        Assembly game = copy.LoadFromAssemblyName(new AssemblyName("Game"));
        Type manager = game.GetType("GamePlayManager");
        // The copy's Singleton<GamePlayManager>.Instance, reached by name because its types are
        // not the test's own.
        object play = game.GetType("Singleton`1").MakeGenericType(manager).GetProperty("Instance").GetValue(null);
        FieldInfo goldOne = manager.GetField("m_GoldOne", BindingFlags.NonPublic | BindingFlags.Instance);
        object gold = goldOne.GetValue(play);
        // If the field holds a struct, GetValue gives a boxed copy, so the change is made on that
        // box and written back with SetValue.
        gold.GetType().GetField("fakeValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gold, 999999UL);
        goldOne.SetValue(play, gold);
        Host("Click", "YanjiuBtn");
        Host("RunSeconds", 0.5f);

        string show = (string)Host("Show");
        Assert.Contains("CommonConfirm(Clone)/Frame/Title text \"Warning\"", show);
        Assert.Contains("CommonConfirm(Clone)/Frame/Content text \"Cheating detected. The game will quit.\"", show);
        // Quitting stays false while the dialog is open and turns true only after its button is
        // clicked.
        Assert.False((bool)host.GetProperty("Quitting").GetValue(null));
        Host("Click", "CommonConfirm(Clone)/Frame/CancleBtn");
        Assert.True((bool)host.GetProperty("Quitting").GetValue(null));
    }
}

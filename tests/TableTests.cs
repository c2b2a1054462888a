using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The tables as the game reads them: exported from Assets/GameData/Data/Xml by the build, loaded
/// through ConfigManager.
/// </summary>
[Collection("InProcess")]
public class TableTests
{
    const string Dir = "Assets/GameData/Data/ProtobufData/";

    static T Load<T>() where T : ExcelBase
    {
        return Singleton<ConfigManager>.Instance.LoadBinary<T>(Dir + typeof(T).Name + ".bytes");
    }

    [Fact]
    public void EveryTableLoadsFromItsXmlAndFindsItsRows()
    {
        ConfigManager config = Singleton<ConfigManager>.Instance;
        config.Clear();
        Assert.NotNull(Load<MapData>().GetSetByName("Main"));
        Assert.NotNull(Load<PlayerData>().FindPlayerLevelBase(0));
        Assert.NotNull(Load<TaskData>());
        Assert.NotNull(Load<CharacterData>().FindCharacter(1));
        Assert.NotNull(Load<CulData>().FindBattle(11));
        Assert.NotNull(Load<LevelData>().FindLevel(1));
        Assert.NotNull(Load<MonsterData>().FindMonster(1));
        Assert.NotNull(Load<ArchieveData>().FindArchieve(1));
        Assert.NotNull(Load<ShopData>().FindShopById(13));
        Assert.NotNull(Load<EffectData>().FindEffectPropByID(EffectEnum.Effect_Freeze));
        Assert.NotNull(Load<IlluData>().FindMonsterIll(1));
        Assert.Equal(7, Load<ElfData>().ElfList.Count);
        Assert.NotNull(Load<TalkData>().FindTalkById(1));
        Assert.NotNull(Load<GuideData>().FindeGuideById(1));
        Assert.NotNull(Load<TextData>().FindTextBaseById(1));

        // GamePlayManager loads the same paths again after GameGlobalManager: the kept table returns.
        Assert.Same(config.FindDataByName<PlayerData>(Dir + "PlayerData.bytes"), Load<PlayerData>());
        // Nothing loads AttributeAdditionData by path; Character reads it by its class.
        Assert.NotEmpty(config.GetDataByClassName<AttributeAdditionData>().list);
    }

    [Fact]
    public void WordIsFoundByIdAndByItsContent()
    {
        Singleton<ConfigManager>.Instance.Clear();
        LanguageManager language = Singleton<LanguageManager>.Instance;
        language.Init();
        language.CurrentLanguage = LanguageEnum.ENGLISH;

        Assert.Equal("+{0} gold", language.GetWordById(4));
        // The content is hashed in its escaped form: this one holds "<", ">" and quotes.
        string content = "年轻的魔王你好，我是<color=#FF00FF>大魔王杰克</color>，我给刚进入这个世界的你留下了许多宝藏，你可以在战斗中使用我的科技，也可以通过“魔王功绩”解锁我给你准备的新伙伴和新科技，另外30级之后可以解锁一个解放双手的神奇科技！";
        Assert.StartsWith("Hello, young Demon King. I am <color=#FF00FF>", language.GetWordByContent(content));
        Assert.Equal("Triple gold for {0} min", language.GetWordByContent("金币翻倍{0}分钟"));
        Assert.Equal("no such text", language.GetWordByContent("no such text"));
        language.CurrentLanguage = LanguageEnum.CHINESE;
        Assert.Equal("+{0}金币", language.GetWordById(4));
    }

    [Fact]
    public void StagesFollowTheirChapterAndNameTheirMonsters()
    {
        Singleton<ConfigManager>.Instance.Clear();
        LevelData levels = Load<LevelData>();
        MonsterData monsters = Load<MonsterData>();
        IlluData codex = Load<IlluData>();
        for (int i = 0; i < levels.LevelList.Count; i++)
        {
            // BattleManager moves to the next chapter by position: ID n stands at index n - 1.
            LevelBase chapter = levels.LevelList[i];
            Assert.Equal(i + 1, chapter.ID);
            // The invade panel shows a region per 50 stages.
            Assert.Equal(50, chapter.LevelContentList.Count);
            for (int k = 0; k < chapter.LevelContentList.Count; k++)
            {
                LevelContent stage = chapter.LevelContentList[k];
                Assert.Equal(50 * (chapter.ID - 1) + k + 1, stage.Level);
                // One spawn point of the battle window each.
                Assert.InRange(stage.MonsterList.Count, 1, 6);
                foreach (int id in stage.MonsterList)
                {
                    Assert.NotNull(monsters.FindMonster(id));
                    // ArchieveUi reads the codex row of every monster killed.
                    Assert.NotNull(codex.FindMonsterIll(id));
                }
            }
        }
        Assert.Equal(new List<int> { 1, 2 }, levels.FindLevel(1).LevelContentList[1].MonsterList);
        // A chapter's last stage leads to the next chapter's first.
        Assert.Equal(levels.FindLevel(1).LevelContentList[^1].Level + 1, levels.FindLevel(2).LevelContentList[0].Level);
    }

    [Fact]
    public void PlayerLevelsAreFoundByLevelAndCoverEveryLevel()
    {
        Singleton<ConfigManager>.Instance.Clear();
        PlayerData player = Load<PlayerData>();
        List<PlayerLevelBase> rows = player.PlayerLevelList;
        // LevelUp takes the top level from the last row, and production reads the row of the
        // current level (0 included) without a null check.
        for (int level = 0; level <= rows[rows.Count - 1].Level; level++)
        {
            Assert.Equal(level, player.FindPlayerLevelBase(level).Level);
        }
        Assert.Null(player.FindPlayerLevelBase(rows[rows.Count - 1].Level + 1));
        // Merging and the saved positional lists take character id n at index n - 1.
        List<CharacterBase> characters = Load<CharacterData>().CharacterList;
        Assert.Equal(Enumerable.Range(1, characters.Count), characters.Select(it => it.Id));
        foreach (PlayerLevelBase row in rows)
        {
            Assert.InRange(row.MonsterProductPro.Count, 1, characters.Count);
        }
    }
}

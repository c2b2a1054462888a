using Xunit;

/// <summary>
/// The rules a battle's damage and rewards rest on, on a new game's state.
/// </summary>
[Collection("InProcess")]
public class BattleTests
{
    static GamePlayManager NewGame()
    {
        var game = FreshGame.Start();
        Singleton<BattleManager>.Instance.Init();
        return game;
    }

    [Fact]
    public void AttackGrowsWithLevelAndTheDamageSpecialAddsItsPercent()
    {
        var game = NewGame();
        Character slime = game.FinCharacter(1);
        Assert.Equal(10, (int)slime.Atk);
        Assert.Equal(0f, slime.AddHurmProb());
        // The skeleton's special: 10% more damage, 2% more a level above 1.
        Character skeleton = new Character();
        skeleton.Init(game.m_CharacterData.FindCharacter(3), 3, false);
        Assert.Equal(180, (int)skeleton.Atk);
        Assert.Equal(0.14f, skeleton.AddHurmProb(), 4);
    }

    [Fact]
    public void CollectingPaysTheRunDoubledByTheAdOnceAndKeepsTheBestStage()
    {
        var game = NewGame();
        var battle = Singleton<BattleManager>.Instance;
        ulong gold = game.Gold, mojing = game.Mojing;
        battle.CurLevel = battle.m_LevelData.FindLevel(1);
        battle.CurLevelIndex = 2;
        battle.Gold = 40;
        battle.Mojing = 5;
        battle.IsShowAd = true;
        battle.Clear(true);

        Assert.Equal(gold + 80, (ulong)game.Gold);
        Assert.Equal(mojing + 5, (ulong)game.Mojing);
        // The best run is recorded before the doubling.
        Assert.Equal(40UL, (ulong)battle.MaxAwardGold);
        Assert.Equal(3, (int)game.CurAtkLevel);
        Assert.Equal(0UL, (ulong)battle.Gold);
        Assert.False(battle.IsShowAd);

        // A later run that ends on an earlier stage pays without the ad and lowers nothing.
        battle.CurLevelIndex = 0;
        battle.Gold = 10;
        battle.Clear(true);
        Assert.Equal(gold + 90, (ulong)game.Gold);
        Assert.Equal(3, (int)game.CurAtkLevel);
        Assert.Equal(40UL, (ulong)battle.MaxAwardGold);
    }
}

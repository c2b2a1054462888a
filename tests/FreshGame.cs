/// <summary>
/// A new game's state, as the start button makes it on an empty save, for the in-process tests.
/// </summary>
static class FreshGame
{
    public static GamePlayManager Start()
    {
        Singleton<LanguageManager>.Instance.Init();
        var game = Singleton<GamePlayManager>.Instance;
        game.Init();
        Singleton<ArchiveManager>.Instance.DeleteGlobalArchive();
        Singleton<ArchiveManager>.Instance.Init();
        game.LoadData();
        return game;
    }
}

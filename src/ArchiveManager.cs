using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// 存档管理
/// Keeps the save file "Archive" (protobuf) in Application.persistentDataPath. GetData gives the
/// last save, read by Init or written by SaveGlobal, or null when there is none (a new game).
/// </summary>
public class ArchiveManager : Singleton<ArchiveManager>
{
    private const string ARCHIVENAME = "Archive";

    private Archive m_Archive;

    private string ArchivePath
    {
        get { return Path.Combine(Application.persistentDataPath, ARCHIVENAME); }
    }

    /// <summary>
    /// 读取存档
    /// </summary>
    public void Init()
    {
        m_Archive = null;
        if (File.Exists(ArchivePath))
        {
            using (FileStream stream = File.OpenRead(ArchivePath))
            {
                m_Archive = ProtoBuf.Serializer.Deserialize<Archive>(stream);
            }
        }
    }

    public Archive GetData()
    {
        return m_Archive;
    }

    /// <summary>
    /// 保存存档
    /// Writes the state that GamePlayManager.LoadData reads back. Nothing is written before a game
    /// is loaded, so an empty state never replaces the save.
    /// </summary>
    public void SaveGlobal()
    {
        GamePlayManager game = Singleton<GamePlayManager>.Instance;
        if (!game.IsOneGame)
        {
            return;
        }
        Archive archive = new Archive();
        archive.Gold = game.Gold;
        archive.Mojing = game.Mojing;
        archive.Level = game.Level;
        archive.CurExp = game.CurExp;
        archive.CurAutoCompositeTime = game.CurAutoCompositeTime;
        archive.CurAutoProductTime = game.CurAutoProductTime;
        archive.CurJinduTime = game.CurJinduTime;
        archive.CurProduct = game.CurProduct;
        archive.CurAtkLevel = game.CurAtkLevel;
        archive.GameTime = game.GameTime;
        archive.PartyNightTime = game.PartyNightTime;
        archive.ShopGoldUpTime = game.ShopGoldUpTime;
        archive.ShopCharacterSpeedTime = game.ShopCharacterSpeedTime;
        archive.ShopAddAtkTime = game.ShopAddAtkTime;
        archive.ShopAccumSpeedTime = game.ShopAccumSpeedTime;
        archive.ShopAutoCompSpeedTime = game.ShopAutoCompSpeedTime;
        archive.ShopAutoPoductSpeedTime = game.ShopAutoPoductSpeedTime;
        archive.ShopElfAutoTime = game.ShopElfAutoTime;
        archive.ShopPartyNightSpeedTime = game.ShopPartyNightSpeedTime;
        archive.CompositeCount = game.CompositeCount;
        archive.ShowAdCount = game.ShowAdCount;
        archive.NoAdTime = game.NoAdTime;
        archive.MaxAwardGold = Singleton<BattleManager>.Instance.MaxAwardGold;
        archive.AlreadyLevel = new List<int>(Singleton<BattleManager>.Instance.AlreadyLevel);
        // Read back with Convert.ToDateTime to work out the time away.
        archive.CurTime = MonoSingleton<UnbiasedTime>.Instance.Now().ToString("yyyy-MM-dd HH:mm:ss");

        archive.CurAllCharacter = new List<int>(game.CurAllCharacter);
        archive.AllFindCharacter = new List<int>(game.AllFindCharacter);
        archive.AllUnLockSkin = new List<int>(game.AllUnLockSkin);
        archive.AllAlreadyAwardList = new List<uint>(game.AllAlreadyAwardList);
        archive.KeyList = new List<string>(game.AllSaveKey);
        archive.MonsterBeKillList = new List<int>(game.AllFindMonsterList);

        // Entry i belongs to character id i + 1, as LoadData reads it.
        List<Character> characters = game.AllCharacterDic.Values.OrderBy(it => it.Data.Id).ToList();
        archive.AllCharacterLevel = characters.Select(it => it.Level).ToList();
        archive.AllCharacterLockCom = characters.Select(it => it.LockAutoCom).ToList();
        archive.AllCharacterIsNoBattle = characters.Select(it => it.IsNoBattle).ToList();
        archive.AllCharacterIsSkin = characters.Select(it => it.IsSkin).ToList();

        archive.ProductCulId = game.CurProductCulDic.Keys.ToList();
        archive.ProductCulVal = game.CurProductCulDic.Values.ToList();
        archive.BattleCulId = game.CurBattleCulDic.Keys.ToList();
        archive.BattleCulVal = game.CurBattleCulDic.Values.ToList();
        archive.CharacterIllId = game.CharacterIllDic.Keys.ToList();
        archive.CharacterIllIsAward = game.CharacterIllDic.Values.ToList();
        archive.MonsterId = game.AllMonsterKillCount.Keys.ToList();
        archive.MonsterBeKillCount = game.AllMonsterKillCount.Values.ToList();
        archive.ShopId = game.AllShopDic.Keys.ToList();
        archive.ShopCD = game.AllShopDic.Values.ToList();
        archive.AllShopShowCount = archive.ShopId.Select(it => game.GetShopCount(it)).ToList();
        // Progress goes to NewArchieveVal only: LoadData adds the ArchieveVal entries as well.
        archive.ArchieveId = game.ArchieveDic.Keys.ToList();
        archive.NewArchieveVal = game.ArchieveDic.Values.Select(it => it.CurPlan).ToList();

        using (MemoryStream stream = new MemoryStream())
        {
            ProtoBuf.Serializer.Serialize(stream, archive);
            File.WriteAllBytes(ArchivePath, stream.ToArray());
        }
        m_Archive = archive;
    }

    /// <summary>
    /// 删除存档
    /// </summary>
    public void DeleteGlobalArchive()
    {
        if (File.Exists(ArchivePath))
        {
            File.Delete(ArchivePath);
        }
        m_Archive = null;
    }
}

/*
 * Fills a player stats window once in Awake from GamePlayManager and BattleManager values: level,
 * newest character, battle bonuses, production timings, best reward and counters. The back button
 * or Escape closes it; Escape is ignored while the LevelUpUi popup is showing.
 */
using System.Linq;

public class InfoUi : Window
{

    public InfoPanel m_Panel;
    
    public override void Awake(params object[] paralist)
    {
        m_Panel = GameObject.GetComponent<InfoPanel>();
        AddButtonClickListener(m_Panel.m_BackBtn, OnClickBack);
        
        Show();
    }

    void OnClickBack()
    {
        UiManager.Instance.CloseWnd(this, false);

    }

    public override void Update()
    {
        if (!UiManager.Instance.IsShowWindow("LevelUpUi.prefab"))
        {
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
            {
                OnClickBack();
            }
        }
    }

    void Show()
    {
        m_Panel.m_LevelText.text = GamePlayManager.Instance.Level.ToString();
        // The character with the highest id in AllFindCharacter is shown; First throws if that
        // collection is empty.
        int characterId = GamePlayManager.Instance.AllFindCharacter.OrderByDescending(it => it).First();
        m_Panel.m_UpCharacterText.text = GamePlayManager.Instance.FinCharacter(characterId).Data.Name;
        // Each bonus percentage sums the Increase_ and NewIn_ values of the same stat.
        m_Panel.m_AddAtkText.text = string.Format("{0}%", GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.Increase_Damage) + GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.NewIn_Damage));
        m_Panel.m_AddGoldText.text = string.Format("{0}%", GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.GoldTouShi) + GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.NewIn_GoldTouShi));
        m_Panel.m_CritText.text = string.Format("{0}%", GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.Increase_WS) + GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.NewIn_WS));
        // Crit damage starts from a base of 10; values of 5 and 3 display as 18%.
        m_Panel.m_CritHurmText.text = string.Format("{0}%", 10 + GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.Increase_Clash) + GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.NewIn_Clash));
        m_Panel.m_ShootSpeedText.text = string.Format("{0}%", GamePlayManager.Instance.GetBattleCulVal(BattleCulEnum.ShootSpeed));
        // Production time is cut by a percentage, while the auto production and auto composite
        // times below are cut by flat amounts; JinduTime 10 with JianShaoDanWei 20 gives 10 - 10 *
        // 20 / 100 = 8.
        m_Panel.m_ProductText.text = string.Format(LanguageManager.Instance.GetWordById(50), (GamePlayManager.Instance.JinduTime - GamePlayManager.Instance.JinduTime * GamePlayManager.Instance.GetProtuctCulVal(ProductCulEnum.JianShaoDanWei) / 100));
        m_Panel.m_AutoProductText.text = string.Format(LanguageManager.Instance.GetWordById(50), (GamePlayManager.Instance.AutoProductTime - GamePlayManager.Instance.GetProtuctCulVal(ProductCulEnum.JianShaoCPZ)));
        m_Panel.m_AutoCompositeText.text = string.Format(LanguageManager.Instance.GetWordById(50), (GamePlayManager.Instance.AutoCompositeTime - GamePlayManager.Instance.GetProtuctCulVal(ProductCulEnum.JianShaoHCZ)));
        m_Panel.m_MaxAwardText.text = GameGlobalManager.NumUnit(BattleManager.Instance.MaxAwardGold);
        m_Panel.m_CompositeCountText.text = GameGlobalManager.NumUnit(GamePlayManager.Instance.CompositeCount);
        m_Panel.m_ShowAdCountText.text = string.Format(LanguageManager.Instance.GetWordById(51),GameGlobalManager.NumUnit(GamePlayManager.Instance.ShowAdCount));
    }

}

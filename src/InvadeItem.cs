/*
 * Shows one row of five stage buttons and starts a battle when an unlocked one is clicked. Show
 * unlocks each button by comparing curLevel with the row's stage thresholds. A click checks that
 * at least one character can fight, saves, opens the battle UI and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvadeItem : BaseUItem
{
    public Text m_NameTex;
    public Button m_1Btn;
    public Button m_11Btn;
    public Button m_21Btn;
    public Button m_31Btn;
    public Button m_41Btn;
    public GameObject m_Lock1Obj;
    public GameObject m_Lock11Obj;
    public GameObject m_Lock21Obj;
    public GameObject m_Lock31Obj;
    public GameObject m_Lock41Obj;

    /// <summary>
    /// Each row spans 50 stages starting at 50 * (level - 1) + 1. E.g. row 3 starts at 101, and its
    /// buttons unlock at 101, 111, 121, 131 and 141. levelId keeps the row number before level is
    /// overwritten.
    /// </summary>
    public void Show(string name, int level, int curLevel)
    {
        int levelId = level;
        level = 50 * (level - 1) + 1;

        m_NameTex.text = name;
        // A locked button has its Button component disabled and shows its lock object; only
        // unlocked buttons get a click listener.
        if (curLevel >= level)
        {
            m_1Btn.enabled = true;
            m_Lock1Obj.SetActive(false);
            // The offset 0, 10, 20, 30 or 40 is passed through as the index for
            // BattleManager.SetLevel.
            AddButtonClickListener(m_1Btn, () => OnClickBattle(levelId, 0));
        }
        else
        {
            m_1Btn.enabled = false;
            m_Lock1Obj.SetActive(true);
        }

        if (curLevel >= level + 10)
        {
            m_11Btn.enabled = true;
            m_Lock11Obj.SetActive(false);
            AddButtonClickListener(m_11Btn, () => OnClickBattle(levelId, 10));
        }
        else
        {
            m_11Btn.enabled = false;
            m_Lock11Obj.SetActive(true);
        }

        if (curLevel >= level + 20)
        {
            m_21Btn.enabled = true;
            m_Lock21Obj.SetActive(false);
            AddButtonClickListener(m_21Btn, () => OnClickBattle(levelId, 20));
        }
        else
        {
            m_21Btn.enabled = false;
            m_Lock21Obj.SetActive(true);
        }

        if (curLevel >= level + 30)
        {
            m_31Btn.enabled = true;
            m_Lock31Obj.SetActive(false);
            AddButtonClickListener(m_31Btn, () => OnClickBattle(levelId, 30));
        }
        else
        {
            m_31Btn.enabled = false;
            m_Lock31Obj.SetActive(true);
        }

        if (curLevel >= level + 40)
        {
            m_41Btn.enabled = true;
            m_Lock41Obj.SetActive(false);
            AddButtonClickListener(m_41Btn, () => OnClickBattle(levelId, 40));
        }
        else
        {
            m_41Btn.enabled = false;
            m_Lock41Obj.SetActive(true);
        }
    }

    private void OnClickBattle(int level, int index)
    {
        bool CanOpenBattle = false;
        // Any owned character not marked IsNoBattle is enough; if none is found, a hint is shown
        // and nothing else happens.
        foreach (var id in Singleton<GamePlayManager>.Instance.CurAllCharacter)
        {
            Character cha = Singleton<GamePlayManager>.Instance.FinCharacter(id);
            if (cha != null && !cha.IsNoBattle)
            {
                CanOpenBattle = true;
            }
        }
        if (!CanOpenBattle)
        {
            GameGlobalManager.OpenHint(Singleton<LanguageManager>.Instance.GetWordById(327));
            return;
        }
        // The level is looked up by row number, not by the row's first stage.
        LevelBase levelBase = Singleton<GamePlayManager>.Instance.m_LevelData.FindLevel(level);
        Singleton<ArchiveManager>.Instance.SaveGlobal();
        Singleton<UiManager>.Instance.PopUpWnd("BattleUi.prefab");

        // SetLevel runs only in the load callback, after the Game scene is loaded; MainUi is
        // closed once the load has been started.
        Singleton<GameMapManager>.Instance.LoadScene("Game", () =>
        {
            Singleton<BattleManager>.Instance.SetLevel(levelBase, index);
        });
        Singleton<UiManager>.Instance.CloseWnd("MainUi.prefab", false);
    }
}

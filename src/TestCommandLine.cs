/*
 * Parses typed debug commands and applies them to game managers reached through singletons.
 * CommandLine matches a keyword by prefix and reads an optional number from the second
 * space-separated word. It then calls the matching manager and returns true when a keyword
 * matched, false otherwise. DeleteData and AddIllCount can't be reached through CommandLine.
 */
using UnityEngine;

public class TestCommandLine : Singleton<TestCommandLine>
{
    public TestCommandLine()
    {
        Init();
    }

    public void Init()
    {
    }

    public void DeleteData()
    {
        Singleton<ArchiveManager>.Instance.DeleteGlobalArchive();
    }

    public void AddIllCount()
    {
        // Adds 100 kills for every id in AllFindMonsterList, one call each, so 3 listed monsters
        // mean 300 calls.
        foreach (int monsterId in Singleton<GamePlayManager>.Instance.AllFindMonsterList)
        {
            for (int i = 0; i < 100; i++)
            {
                Singleton<GamePlayManager>.Instance.AddKillMonsterCount(monsterId);
            }
        }
    }

    public bool CommandLine(string content)
    {
        // Checked on the raw text before lowercasing, so the window name keeps its case. No later
        // keyword starts with "popwindow", so the method still returns false after opening the
        // window. Two spaces after the keyword leave args[1] empty, and nothing opens.
        if (content.StartsWith("popwindow"))
        {
            string[] args = content.Split(' ');
            string windowName = string.Empty;
            if (args.Length >= 2)
            {
                windowName = args[1];
            }
            if (!string.IsNullOrEmpty(windowName))
            {
                Singleton<UiManager>.Instance.PopUpWnd(windowName, true, false, null);
            }
        }
        // Trimming strips whitespace at both ends. Lowercasing also changes the arguments.
        // Prefix matching means "addgold5" still hits addgold, with an amount of 0.
        content = content.ToLower().TrimEnd().TrimStart();
        // No keyword here is a prefix of another, so branch order doesn't change which one
        // matches. A new keyword that extends an existing one, such as one starting with "level",
        // has to be placed before it.
        if (content.StartsWith("addgold"))
        {
            string[] args = content.Split(' ');
            ulong gold = 0;
            if (args.Length >= 2)
            {
                // ulong.Parse throws on text that isn't a non-negative integer, such as "addgold
                // -5" or "addgold abc"; the same holds for every Parse below.
                gold = ulong.Parse(args[1]);
            }
            Singleton<GamePlayManager>.Instance.AddGold(gold, true);
        }
        else if (content.StartsWith("addmojing"))
        {
            string[] args = content.Split(' ');
            ulong mojing = 0;
            if (args.Length >= 2)
            {
                mojing = ulong.Parse(args[1]);
            }
            Singleton<GamePlayManager>.Instance.AddMojing(mojing, true);
        }
        else if (content.StartsWith("atklevel"))
        {
            string[] args = content.Split(' ');
            int curAtkLevel = 0;
            if (args.Length >= 2)
            {
                curAtkLevel = int.Parse(args[1]);
            }
            Singleton<GamePlayManager>.Instance.CurAtkLevel = curAtkLevel;
        }
        else if (content.StartsWith("jumptime"))
        {
            string[] args = content.Split(' ');
            ulong seconds = 0;
            if (args.Length >= 2)
            {
                seconds = ulong.Parse(args[1]);
            }
            // The message gets the seconds as an int and ComputeOfflineTime the full ulong, and
            // CreatAll runs only after the offline time has been applied.
            GameMessage.ReviceMsg(CondEnum.AuFgTime, (int)seconds);
            Singleton<GamePlayManager>.Instance.ComputeOfflineTime(seconds, true);
            Singleton<GamePlayManager>.Instance.CreatAll();
        }
        else if (content.StartsWith("story"))
        {
            string[] args = content.Split(' ');
            int id = 0;
            if (args.Length >= 2)
            {
                id = int.Parse(args[1]);
            }
            Singleton<TalkManager>.Instance.StartStory(id, null);
        }
        else if (content.StartsWith("addprob"))
        {
            // Sets a static field on BattleUi to 100 without reading any argument, so anything
            // after the keyword is ignored.
            BattleUi.TestProb = 100f;
        }
        else if (content.StartsWith("monsterdeath"))
        {
            Singleton<BattleManager>.Instance.AllMonsterDeath();
        }
        else if (content.StartsWith("level"))
        {
            string[] args = content.Split(' ');
            int level = 0;
            if (args.Length >= 2)
            {
                level = int.Parse(args[1]);
            }
            Singleton<GamePlayManager>.Instance.Level = level;
        }
        else if (content.StartsWith("addchar"))
        {
            string[] args = content.Split(' ');
            int characterIndex = 0;
            if (args.Length >= 2)
            {
                characterIndex = int.Parse(args[1]);
            }
            Singleton<GamePlayManager>.Instance.Product(true, characterIndex);
        }
        else if (content.StartsWith("compo"))
        {
            string[] args = content.Split(' ');
            ulong count = 0;
            if (args.Length >= 2)
            {
                count = ulong.Parse(args[1]);
            }
            for (ulong i = 0; i < count; i++)
            {
                // One message per count, so "compo 5" sends AuCompoSucCount five times.
                GameMessage.ReviceMsg(CondEnum.AuCompoSucCount);
            }
        }
        else if (content.StartsWith("showad"))
        {
            string[] args = content.Split(' ');
            ulong count = 0;
            if (args.Length >= 2)
            {
                count = ulong.Parse(args[1]);
            }
            for (ulong i = 0; i < count; i++)
            {
                GameMessage.ReviceMsg(CondEnum.AuShowAd);
            }
        }
        else if (content.StartsWith("elf"))
        {
            string[] args = content.Split(' ');
            int elfId = 0;
            if (args.Length >= 2)
            {
                elfId = int.Parse(args[1]);
            }
            // Ids 1 to 7 each trigger one effect directly, without reading ElfData. Any other id,
            // including the 0 used when no number is given, does nothing but still returns true.
            if (elfId == 1)
            {
                Singleton<BattleManager>.Instance.AllMonsterDeath();
            }
            else if (elfId == 2)
            {
                // The centre comes from Input.mousePosition passed through UIPointToWorld, so the
                // result depends on where the pointer is when the command runs.
                Singleton<BattleManager>.Instance.RangeMonsterDeath(Singleton<UiManager>.Instance.UIPointToWorld(Input.mousePosition), 0m);
            }
            else if (elfId == 3)
            {
                Singleton<BattleManager>.Instance.Frost();
                Singleton<EffectManager>.Instance.CreateEffect(EffectEnum.Effect_Freeze, Vector3.zero, true, true, null, LoadResPriority.RES_HIGHT, false, 1f);
            }
            else if (elfId == 4)
            {
                Singleton<BattleManager>.Instance.IsAtkUp = true;
                // Both the flag and its timer are set, so repeating the command resets the timer
                // to 0 each time.
                Singleton<BattleManager>.Instance.m_AtkUpTime = 0f;
            }
            else if (elfId == 5)
            {
                Singleton<BattleManager>.Instance.IsSpeedUp = true;
                Singleton<BattleManager>.Instance.m_SpeedUpTime = 0f;
            }
            else if (elfId == 6)
            {
                // Unity's integer Random.Range excludes the maximum, so the amount is 30 to 199.
                // It is added to BattleManager.Mojing rather than through AddMojing, and shown in
                // a hint formatted from text id 9.
                ulong mojing = (ulong)UnityEngine.Random.Range(30, 200);
                Singleton<BattleManager>.Instance.Mojing += mojing;
                GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(9), mojing));
            }
            else if (elfId == 7)
            {
                Singleton<BattleManager>.Instance.AwardElfGold();
            }
        }
        else
        {
            return false;
        }

        return true;
    }
}

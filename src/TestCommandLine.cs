using UnityEngine;

/// <summary>
/// Tester console. CommandLine turns one typed line into a game action. Arguments are split on
/// single spaces, so a doubled space gives an empty argument and a parse error.
/// </summary>
public class TestCommandLine : Singleton<TestCommandLine>
{
    public TestCommandLine()
    {
        this.Init();
    }

    public void Init()
    {
    }

    public void DeleteData()
    {
        Singleton<ArchiveManager>.Instance.DeleteGlobalArchive();
    }

    /// <summary>
    /// Adds 100 kills to every monster in AllFindMonsterList. It makes one AddKillMonsterCount call
    /// per kill, so anything that runs per kill runs each time.
    /// </summary>
    public void AddIllCount()
    {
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
        // This is checked before lowercasing so the window name keeps its case. After the pop, the
        // lowercased text matches no branch below, so the method still returns false.
        if (content.StartsWith("popwindow"))
        {
            string[] array = content.Split(new char[]
            {
                ' '
            });
            string empty = string.Empty;
            if (array.Length >= 2)
            {
                empty = array[1];
            }
            if (!string.IsNullOrEmpty(empty))
            {
                Singleton<UiManager>.Instance.PopUpWnd(empty, true, false, (System.Action)null, new object[0]);
            }
        }
        // Trim with an empty char array strips whitespace. Lowercasing also changes the arguments.
        // Prefix matching means "addgold5" still hits addgold, with an amount of 0.
        content = content.ToLower().TrimEnd(new char[0]).TrimStart(new char[0]);
        if (content.StartsWith("addgold"))
        {
            string[] array2 = content.Split(new char[]
            {
                ' '
            });
            ulong num = 0uL;
            if (array2.Length >= 2)
            {
                // A missing argument leaves 0. A non-numeric, negative or too large argument makes
                // Parse throw, and the exception leaves this method.
                num = ulong.Parse(array2[1]);
            }
            Singleton<GamePlayManager>.Instance.AddGold(num, true);
        }
        else if (content.StartsWith("addmojing"))
        {
            string[] array3 = content.Split(new char[]
            {
                ' '
            });
            ulong num2 = 0uL;
            if (array3.Length >= 2)
            {
                num2 = ulong.Parse(array3[1]);
            }
            Singleton<GamePlayManager>.Instance.AddMojing(num2, true);
        }
        else if (content.StartsWith("atklevel"))
        {
            string[] array4 = content.Split(new char[]
            {
                ' '
            });
            int curAtkLevel = 0;
            if (array4.Length >= 2)
            {
                curAtkLevel = int.Parse(array4[1]);
            }
            Singleton<GamePlayManager>.Instance.CurAtkLevel = curAtkLevel;
        }
        else if (content.StartsWith("jumptime"))
        {
            string[] array5 = content.Split(new char[]
            {
                ' '
            });
            ulong num3 = 0uL;
            if (array5.Length >= 2)
            {
                num3 = ulong.Parse(array5[1]);
            }
            // The message gets the value cast to int, while ComputeOfflineTime gets the full
            // ulong.
            GameMessage.ReviceMsg(CondEnum.AuFgTime, new object[]
            {
                (int)num3
            });
            Singleton<GamePlayManager>.Instance.ComputeOfflineTime(num3, true);
            Singleton<GamePlayManager>.Instance.CreatAll();
        }
        else if (content.StartsWith("story"))
        {
            string[] array6 = content.Split(new char[]
            {
                ' '
            });
            int id = 0;
            if (array6.Length >= 2)
            {
                id = int.Parse(array6[1]);
            }
            Singleton<TalkManager>.Instance.StartStory(id, null);
        }
        else if (content.StartsWith("addprob"))
        {
            string[] array7 = content.Split(new char[]
            {
                ' '
            });
            // Any argument is ignored, and TestProb is always set to 100.
            BattleUi.TestProb = 100f;
        }
        else if (content.StartsWith("monsterdeath"))
        {
            string[] array8 = content.Split(new char[]
            {
                ' '
            });
            Singleton<BattleManager>.Instance.AllMonsterDeath();
        }
        else if (content.StartsWith("level"))
        {
            string[] array9 = content.Split(new char[]
            {
                ' '
            });
            int level = 0;
            if (array9.Length >= 2)
            {
                level = int.Parse(array9[1]);
            }
            Singleton<GamePlayManager>.Instance.Level = level;
        }
        else if (content.StartsWith("addchar"))
        {
            string[] array10 = content.Split(new char[]
            {
                ' '
            });
            int num4 = 0;
            if (array10.Length >= 2)
            {
                num4 = int.Parse(array10[1]);
            }
            Singleton<GamePlayManager>.Instance.Product(true, num4);
        }
        else if (content.StartsWith("compo"))
        {
            string[] array11 = content.Split(new char[]
            {
                ' '
            });
            ulong num5 = 0uL;
            if (array11.Length >= 2)
            {
                num5 = ulong.Parse(array11[1]);
            }
            // Sends one AuCompoSucCount message per count, and a count of 0 sends none.
            for (ulong num6 = 0uL; num6 < num5; num6 += 1uL)
            {
                GameMessage.ReviceMsg(CondEnum.AuCompoSucCount, new object[0]);
            }
        }
        else if (content.StartsWith("showad"))
        {
            string[] array12 = content.Split(new char[]
            {
                ' '
            });
            ulong num7 = 0uL;
            if (array12.Length >= 2)
            {
                num7 = ulong.Parse(array12[1]);
            }
            for (ulong num8 = 0uL; num8 < num7; num8 += 1uL)
            {
                GameMessage.ReviceMsg(CondEnum.AuShowAd, new object[0]);
            }
        }
        else if (content.StartsWith("elf"))
        {
            string[] array13 = content.Split(new char[]
            {
                ' '
            });
            int num9 = 0;
            if (array13.Length >= 2)
            {
                num9 = int.Parse(array13[1]);
            }
            // Picks a helper effect by number from 1 to 7. Any other number does nothing but still
            // returns true.
            if (num9 == 1)
            {
                Singleton<BattleManager>.Instance.AllMonsterDeath();
            }
            else if (num9 == 2)
            {
                // Centred on the pointer position, mapped from UI space to world space.
                Singleton<BattleManager>.Instance.RangeMonsterDeath(Singleton<UiManager>.Instance.UIPointToWorld(Input.mousePosition), 0m);
            }
            else if (num9 == 3)
            {
                Singleton<BattleManager>.Instance.Frost();
                Singleton<EffectManager>.Instance.CreateEffect(5, Vector3.zero, true, true, null, LoadResPriority.RES_HIGHT, false, 1f);
            }
            else if (num9 == 4)
            {
                Singleton<BattleManager>.Instance.IsAtkUp = true;
                Singleton<BattleManager>.Instance.m_AtkUpTime = 0f;
            }
            else if (num9 == 5)
            {
                Singleton<BattleManager>.Instance.IsSpeedUp = true;
                Singleton<BattleManager>.Instance.m_SpeedUpTime = 0f;
            }
            else if (num9 == 6)
            {
                // Random.Range with int bounds excludes the upper bound, so the grant is 30 to
                // 199.
                ulong num10 = (ulong)UnityEngine.Random.Range(30, 200);
                Singleton<BattleManager>.Instance.Mojing += num10;
                // Word 9 is used as a format string, with the granted amount as its only argument.
                GameGlobalManager.OpenHint(string.Format(Singleton<LanguageManager>.Instance.GetWordById(9), num10));
            }
            else if (num9 == 7)
            {
                Singleton<BattleManager>.Instance.AwardElfGold();
            }
        }
        else
        {
            // Only unrecognised commands return false.
            return false;
        }

        return true;
    }
}

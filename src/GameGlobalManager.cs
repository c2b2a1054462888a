/*
 * Runs game start-up as a coroutine that computes UI scaling, loads bundle and language setup,
 * reads every binary config table, then initialises the map, talk, guide, gameplay and battle
 * managers while advancing a loading bar. Config loading comes before GameMapManager.Init and any
 * effect creation, because both look their tables up in ConfigManager. Also offers a queued,
 * de-duplicated hint display, a deferred confirm dialog, a per-frame update fan-out to the other
 * managers, number formatting with unit suffixes, and weighted random index selection.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class GameGlobalManager : Singleton<GameGlobalManager>
{
    public float ScreenScale { get; set; } = 1; // 缩放系数
    /// <summary>
    /// Matches three common portrait widths to reference heights. For example, a 1080x2340 screen
    /// gives 2340 / 2400 = 0.975, and any other width gives 1.
    /// </summary>
    public void ComputeScreen()
    {
        if (UnityEngine.Screen.width == 1080)
        {
            ScreenScale = UnityEngine.Screen.height / 2400f;
        }
        else if (UnityEngine.Screen.width == 720)
        {
            ScreenScale = UnityEngine.Screen.height / 1600f;
        }
        else if (UnityEngine.Screen.width == 1440)
        {
            ScreenScale = UnityEngine.Screen.height / 3200f;
        }
        else
        {
            ScreenScale = 1;
        }
    }
    //////////////////////////////////////////////////////////////////////////////////////
    public IEnumerator Init(Image slider, Text text)
    {
        // Must be run by a coroutine runner. Each yield gives one frame for the loading bar to
        // redraw between steps.
        slider.fillAmount = 0;

        // 计算其他分辨率下ui的缩放
        ComputeScreen();
        yield return null;

        // AB管理器加载配置文件
        if (ResourceManager.DebugMode <= 100)
        {
            // The bundle config is loaded only when ResourceManager.DebugMode is 100 or less.
            Singleton<AssetBundleManager>.Instance.LoadAssetBundleConfig();
        }

        // 语言初始化
        Singleton<LanguageManager>.Instance.Init();
        slider.fillAmount = 0.2f;
        yield return null;

        // 加载全局配置文件
        LoadGlobalConfig();
        // LoadGlobalConfig clears ConfigManager first, so it has to run before the managers below
        // that read their tables from it.
        slider.fillAmount = 1;
        yield return null;

        // 初始化飘字
        MonoSingleton<GameStart>.Instance.StartCoroutine(CreatHit());

        // GameMapManager.Init fetches MapData from ConfigManager, which is why it follows
        // LoadGlobalConfig.
        Singleton<GameMapManager>.Instance.Init();
        slider.fillAmount = 0.1f;

        // 剧情初始化
        Singleton<TalkManager>.Instance.Init();
        slider.fillAmount = 0.3f;

        // 新手引导初始化
        Singleton<GuideManager>.Instance.Init();
        slider.fillAmount = 0.5f;

        yield return null;

        // 预加载游戏对象
        PreLoad();
        slider.fillAmount = 0.8f;

        yield return null;

        // 初始化游戏管理
        Singleton<GamePlayManager>.Instance.Init();

        //初始化战斗
        Singleton<BattleManager>.Instance.Init();
        slider.fillAmount = 1.0f;

        yield return null;
    }

    /// <summary>
    /// 预加载基础游戏物体
    /// </summary>
    private void PreLoad()
    {

    }

    /// <summary>
    /// 加载配置文件
    /// </summary>
    public void LoadGlobalConfig()
    {
        //先清除所有的配置文件
        Singleton<ConfigManager>.Instance.Clear();

        //加载地图列表数据
        Singleton<ConfigManager>.Instance.LoadBinary<MapData>("Assets/GameData/Data/ProtobufData/MapData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<PlayerData>("Assets/GameData/Data/ProtobufData/PlayerData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<TaskData>("Assets/GameData/Data/ProtobufData/TaskData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<CharacterData>("Assets/GameData/Data/ProtobufData/CharacterData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<CulData>("Assets/GameData/Data/ProtobufData/CulData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<LevelData>("Assets/GameData/Data/ProtobufData/LevelData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<MonsterData>("Assets/GameData/Data/ProtobufData/MonsterData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<ArchieveData>("Assets/GameData/Data/ProtobufData/ArchieveData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<ShopData>("Assets/GameData/Data/ProtobufData/ShopData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<EffectData>("Assets/GameData/Data/ProtobufData/EffectData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<IlluData>("Assets/GameData/Data/ProtobufData/IlluData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<ElfData>("Assets/GameData/Data/ProtobufData/ElfData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<TalkData>("Assets/GameData/Data/ProtobufData/TalkData.bytes");

        Singleton<ConfigManager>.Instance.LoadBinary<GuideData>("Assets/GameData/Data/ProtobufData/GuideData.bytes");

    }

    /// <summary>
    /// 注册窗口
    /// </summary>
    public void RegisterWindows()
    {
        //全局公用窗口
        Singleton<UiManager>.Instance.Register<UpdateUi>("UpdateUi.prefab");
        Singleton<UiManager>.Instance.Register<LoadingUi>("LoadingUi.prefab");
        Singleton<UiManager>.Instance.Register<MenuUi>("MenuUi.prefab");
        Singleton<UiManager>.Instance.Register<MainUi>("MainUi.prefab");
        Singleton<UiManager>.Instance.Register<CulUi>("CulUi.prefab");

        Singleton<UiManager>.Instance.Register<BattleUi>("BattleUi.prefab");
        Singleton<UiManager>.Instance.Register<ArchieveUi>("ArchieveUi.prefab");
        Singleton<UiManager>.Instance.Register<ShopUi>("ShopUi.prefab");
        Singleton<UiManager>.Instance.Register<InfoUi>("InfoUi.prefab");
        Singleton<UiManager>.Instance.Register<LevelUpUi>("LevelUpUi.prefab");
        Singleton<UiManager>.Instance.Register<SettingUi>("SettingUi.prefab");
        Singleton<UiManager>.Instance.Register<TalkUi>("TalkUi.prefab");
        Singleton<UiManager>.Instance.Register<WaitUi>("WaitUi.prefab");
    }

    #region ---------------飘字---------------
    /// <summary>
    /// Pending hint texts in arrival order. Being static, it lets OpenHint be called before Init
    /// has started the display loop.
    /// </summary>
    private static List<string> HitCacheList = new List<string>();
    /// <summary>
    /// A text already waiting is not queued again. The same text can be queued again once it has
    /// been shown.
    /// </summary>
    public static void OpenHint(string content)
    {
        if (!HitCacheList.Contains(content))
        {
            HitCacheList.Add(content);
        }
    }

    /// <summary>
    /// Never ends. It shows the oldest hint, waits 0.6 seconds, and otherwise checks again every
    /// frame, so hints appear one at a time.
    /// </summary>
    IEnumerator CreatHit()
    {
        while (true)
        {
            if (HitCacheList.Count != 0)
            {
                var content = HitCacheList[0];
                HitCacheList.RemoveAt(0);

                GameObject obj = Singleton<ObjectManager>.Instance.InstantiateObject("Assets/GameData/Prefabs/UGUI/Item/HintItem.prefab", false, ResourceType.RES_Dynamic, true);
                obj.transform.SetParent(Singleton<UiManager>.Instance.WndRoot, false);
                obj.GetComponent<HintItem>().Show(content);

                yield return new WaitForSeconds(.6f);
            }
            else
            {
                yield return null;
            }
        }
    }
    #endregion

    #region ---------------通用确认弹框---------------
    public static void OpenCommonConfirem(string title, string content, UnityAction confirmCallBack = null, UnityAction cancleCallBack = null, string confirmText = "", string cancleText = "")
    {
        MonoSingleton<GameStart>.Instance.StartCoroutine(WaitForOpenCommonConfirm( title,  content,  confirmCallBack,  cancleCallBack,  confirmText,  cancleText));
    }
    private static IEnumerator WaitForOpenCommonConfirm(string title, string content, UnityAction confirmCallBack, UnityAction cancleCallBack, string confirmText = "", string cancleText = "")
    {
        // The dialog is created one frame later rather than at the moment of the call.
        yield return null;
        var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("CommonConfirm"));
        obj.transform.SetParent(Singleton<UiManager>.Instance.WndRoot, false);
        obj.GetComponent<CommonConfirm>().Show(title, content, confirmCallBack, cancleCallBack,confirmText,cancleText);
    }
    #endregion //---------------通用确认弹框---------------

    /// <summary>
    /// 全局统一更新
    /// </summary>
    public void OnUpdate()
    {
        // Called once per frame. Timers are updated after the UI and before the guide, gameplay
        // and battle managers.
        Singleton<UiManager>.Instance.OnUpdate();
        Singleton<TimerManager>.Instance.UpdateAllTimer();
        Singleton<GuideManager>.Instance.Update();
        Singleton<GamePlayManager>.Instance.Update();
        Singleton<BattleManager>.Instance.Update();
    }

    /// <summary>
    /// 判断是否是游戏场景 处理Game相关逻辑
    /// </summary>
    /// <param name="name">场景名称</param>
    public bool IsGameScene(string name)
    {
        // Only the exact, case-sensitive name "Game" returns true.
        if (name == "Game")
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 全局FixedUpdate
    /// </summary>
    public void FixedUpdate()
    {
        Singleton<UiManager>.Instance.OnFixedUpdate();
    }

    /// <summary>
    /// 全局LateUpdate
    /// </summary>
    public void LateUpdate()
    {

    }

    /// <summary>
    /// Built on the first call and reused afterwards, so it reflects the language current at that
    /// time.
    /// </summary>
    private static string[] m_UnitArray = null;
    /// <summary>
    /// 单位处理，中文单位取自语言表（万进制），英文单位：KMBT
    /// </summary>
    public static string NumUnit(decimal num, bool retain = true)
    {
        if (m_UnitArray == null)
        {
            if (Singleton<LanguageManager>.Instance.CurrentLanguage == LanguageEnum.Chinese_Simple || Singleton<LanguageManager>.Instance.CurrentLanguage == LanguageEnum.Chinese_Traditional)
            {
                // 中文处理
                m_UnitArray = new string[] { Singleton<LanguageManager>.Instance.GetWordById(5), Singleton<LanguageManager>.Instance.GetWordById(6), Singleton<LanguageManager>.Instance.GetWordById(7), Singleton<LanguageManager>.Instance.GetWordById(8) };
            }
            else if (Singleton<LanguageManager>.Instance.CurrentLanguage == LanguageEnum.English)
            {
                m_UnitArray = new string[] { "K", "M", "B", "T" };
            }

        }

        // Chinese counts in steps of 10,000 per unit, and other languages in steps of 1,000.
        if (Singleton<LanguageManager>.Instance.CurrentLanguage == LanguageEnum.Chinese_Simple || Singleton<LanguageManager>.Instance.CurrentLanguage == LanguageEnum.Chinese_Traditional)
        {
            decimal temp = num;
            // Values below one unit step are printed as plain integers with no suffix.
            if (temp < 10000) return num.ToString("0");

            int i = 0;
            // Each pass moves up one unit while at least one more step remains. For example,
            // 123456789 passes once, giving i = 1 and temp = 12345.6789.
            while ((temp / 10000 / 10000) >= 1)
            {
                i += 1;
                if (i >= m_UnitArray.Length)
                {
                    i = m_UnitArray.Length - 1;
                    break;
                }
                temp = temp / 10000;
            }

            // Continuing the example, 12345.6789 / 10000 gives "1.23" with unit index 1 when
            // retain is true, and "1" when it is false.
            if (retain)
                return (temp / 10000).ToString("0.00") + m_UnitArray[i];
            else
                return (temp / 10000).ToString("0") + m_UnitArray[i];
        }
        else
        {
            decimal temp = num;
            if (temp < 1000) return num.ToString("0");

            int i = 0;
            // For example, 1500000 passes once, giving i = 1 and temp = 1500, which formats as
            // "1.50M".
            while ((temp / 1000 / 1000) >= 1)
            {
                i += 1;
                if (i >= m_UnitArray.Length)
                {
                    i = m_UnitArray.Length - 1;
                    break;
                }
                temp = temp / 1000;
            }

            if (retain)
                return (temp / 1000).ToString("0.00") + m_UnitArray[i];
            else
                return (temp / 1000).ToString("0") + m_UnitArray[i];
        }
    }

    /// <summary>
    /// 根据概率权重选择下标 index从0开始算
    /// 如传入的list为25, 20, 5, 20, 30, 那么获得2的概率为5/100，而不是5%
    /// </summary>
    public static int RandomChoose(List<float> probs)
    {
        // Picks index i with probability weight[i] / total. A null list returns 0, and so does an
        // empty one, because there are no buckets.
        float total = 0;
        if (probs == null) return 0;

        Dictionary<int, float> tableList = new Dictionary<int, float>();
        for (int i = 0; i < probs.Count; i++)
        {
            total += probs[i];

            tableList.Add(i, probs[i]);
        }

        // Sorting by weight only reorders the buckets. Each bucket keeps its width, so the odds
        // are unchanged. For 25, 20, 5, 20, 30 the buckets run 2:[0,5], 1:(5,25], 3:(25,45],
        // 0:(45,70], 4:(70,100].
        tableList = tableList.OrderBy(o => o.Value).ToDictionary(p => p.Key, o => o.Value);

        // Random.value can return both 0 and 1, so the point lies in [0, total], and <= lets the
        // upper end land in the last bucket.
        float randomPoint = UnityEngine.Random.value * total;
        float bucketStart = 0;
        foreach (var key in tableList.Keys)
        {
            float cur = tableList[key];

            if (randomPoint <= cur + bucketStart)
                return key;

            bucketStart = bucketStart + cur;
        }

        // Reached only when no bucket matched.
        return 0;
    }
    /// <summary>
    /// 整数权重版本
    /// </summary>
    public static int RandomChoose(List<int> probs)
    {
        // Same bucket walk as the float version, with integer weights and running start.
        int total = 0;          //概率总数(百分比分母)
        if (probs == null) return 0;

        Dictionary<int, int> tableList = new Dictionary<int, int>();
        for (int i = 0; i < probs.Count; i++)
        {
            total += probs[i];

            tableList.Add(i, probs[i]);
        }

        tableList = tableList.OrderBy(o => o.Value).ToDictionary(p => p.Key, o => o.Value);

        float randomPoint = UnityEngine.Random.value * total;   //取概率分母以内的随机数
        int bucketStart = 0;
        foreach (var key in tableList.Keys)
        {
            int cur = tableList[key];

            if (randomPoint <= cur + bucketStart)
                return key;

            bucketStart = bucketStart + cur;
        }

        return 0;
    }

}

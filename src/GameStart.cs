/*
 * Bootstraps the game from one persistent object. Awake starts analytics, initialises the
 * platform, setting, object, resource, hot-patch and UI managers in that order, and hands the
 * object manager its pool roots. Start arms cheat detection and opens the update window, and the
 * per-frame callbacks forward to GameGlobalManager. It also tracks unscaled play time for a logout
 * event, and saves or rebuilds state when the app is paused or resumed.
 */
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class GameStart : MonoSingleton<GameStart>
{
    /// <summary>
    /// Child paths under this object, resolved with transform.Find in Awake; a missing child yields
    /// null for that pool root.
    /// </summary>
    private const string RECYCLEPOOLPOINT = "RecyclePool";
    private const string UIRECYCLEPOOLPOINT = "UiRoot/UIRecycle";
    private const string SCENEOBJECTPOINT = "SceneObject";

    public Camera m_UiCamera;
    public GameObject m_GuideObj;
    private float m_GameTime;

    protected override void Awake()
    {
        base.Awake();
        Application.runInBackground = true;
        string channelId = "guanfang";
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", channelId);
        // 开启友盟Log日志，默认关闭。
        Umeng.Analytics.SetLogEnabled(false);
        Singleton<PlatformMsgManager>.Instance.Init();
        Singleton<SettingManager>.Instance.Init();
        Singleton<ObjectManager>.Instance.Init();
        Singleton<ResourceManager>.Instance.Init(this);
        // Keeps this object, and the pool roots beneath it, alive across scene loads.
        GameObject.DontDestroyOnLoad(gameObject);
        Singleton<ObjectManager>.Instance.RecyclePoolObj = transform.Find(RECYCLEPOOLPOINT);
        Singleton<ObjectManager>.Instance.UIRecyclePool = transform.Find(UIRECYCLEPOOLPOINT);
        Singleton<ObjectManager>.Instance.SceneObject = transform.Find(SCENEOBJECTPOINT);
        Singleton<HotPathchManager>.Instance.Init(this);
        Singleton<UiManager>.Instance.Init(MonoSingleton<GameStart>.Instance.gameObject);
    }

    private void OnSpeedCheatChecked()
    {
        Debug.LogError("作弊：修改游戏时间速度！");
    }

    /// <summary>
    /// When an obscured value is tampered with, the game calls DeleteTop, flags IsCheat and shows a
    /// confirm dialog whose confirm and cancel both quit the application.
    /// </summary>
    private void OnObscuredTypeCheatingDetected()
    {
        Debug.LogError("作弊：修改变量！");
        Singleton<GamePlayManager>.Instance.DeleteTop();
        Singleton<GamePlayManager>.Instance.IsCheat = true;
        GameGlobalManager.OpenCommonConfirem(Singleton<LanguageManager>.Instance.GetWordById(344),
           Singleton<LanguageManager>.Instance.GetWordById(346),
           delegate ()
           {
               Application.Quit();

           },
           delegate ()
           {
               Application.Quit();
           }, "", "");

    }
    private void OnEnable()
    {
    }
    private void OnDisable()
    {
    }

    // Use this for initialization
    void Start()
    {
        SpeedHackDetector.StartDetection(OnSpeedCheatChecked);
        ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);
        Singleton<GameGlobalManager>.Instance.RegisterWindows();
        Singleton<UiManager>.Instance.PopUpWnd("UpdateUi.prefab");
    }

    // Update is called once per frame
    void Update()
    {
        Singleton<GameGlobalManager>.Instance.OnUpdate();
        // Unscaled delta so the total ignores Time.timeScale; it is sent in seconds, as a string,
        // on quit.
        m_GameTime += Time.unscaledDeltaTime;
    }

    void FixedUpdate()
    {
        Singleton<GameGlobalManager>.Instance.FixedUpdate();
    }

    void LateUpdate()
    {
        Singleton<GameGlobalManager>.Instance.LateUpdate();
    }

    void OnDestory()
    {
    }

    void OnApplicationQuit()
    {
        JsonData data = new JsonData();
        data["onlinetime"] = m_GameTime.ToString();
        ByteDance.Union.LGSDKCore.AppLogService.OnEventV3("ohayoo_game_logout", data.ToJson());
    }

    void OnApplicationFocus(bool focusState)
    {
        
    }

    void OnApplicationPause(bool pauseState)
    {
        // On pause the UnbiasedTime session ends and, inside a game but outside battle, the global
        // archive is saved.
        if (pauseState)
        {
            MonoSingleton<UnbiasedTime>.Instance.SessionEnd();
            if (Singleton<GamePlayManager>.Instance.IsOneGame)
            {
                if (!Singleton<BattleManager>.Instance.IsBattle)
                {
                    Singleton<ArchiveManager>.Instance.SaveGlobal();
                }
            }
        }
        else
        {
            // Read before CloseWnd, because closing the wait window would make the check false;
            // when it was open, the offline catch-up below is skipped.
            bool isShowWait = Singleton<UiManager>.Instance.IsShowWindow("WaitUi.prefab");
            Singleton<UiManager>.Instance.CloseWnd("WaitUi.prefab", false);
            MonoSingleton<UnbiasedTime>.Instance.SessionStart();
            if (!isShowWait)
            {
                if (Singleton<GamePlayManager>.Instance.IsOneGame)
                {
                    if (!Singleton<BattleManager>.Instance.IsBattle)
                    {
                        // Runs only outside battle, in the same case in which the pause branch
                        // saves.
                        Singleton<GamePlayManager>.Instance.ComputeArchiveOfflineTime();
                        Singleton<GamePlayManager>.Instance.CreatAll();
                        Singleton<ArchiveManager>.Instance.SaveGlobal();
                    }
                }
            }
        }
    }

}

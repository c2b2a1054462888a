/*
 * Switches Unity scenes through an empty intermediate scene while driving a simulated 0 to 100
 * progress value for the loading window. LoadScene hides open windows, opens LoadingUi and starts
 * the LoadSceneAsync coroutine. That coroutine clears caches, unloads through EmptyScene, loads
 * the target with activation held back, starts the map's FX from MapData, activates the scene, and
 * finally fires the callbacks. The FX object is kept in m_CurrentFXPrefab and released by
 * ClearCache at the next scene switch, because it is not unloaded with the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameMapManager : Singleton<GameMapManager>
{
    public delegate void LoadSceneEvent();
    public LoadSceneEvent LoadScenenOverCallBack;
    public LoadSceneEvent LoadScenenEnterCallBack;
    private bool m_bAlreadyLoadScene;
    public bool AlreadyLoadScene
    {
        get { return m_bAlreadyLoadScene; }
    }

    private string m_CurrentMapName;
    public string CurrentMapName
    {
        get { return m_CurrentMapName; }
    }

    /// <summary>
    /// Static integer percentage, from 0 to 100, advanced at most 1 per frame by LoadSceneAsync.
    /// </summary>
    public static int LoadingProgress;

    public static float MapProgress;

    private MapData m_MapData;

    MapBase m_CurrentSetting;

    GameObject m_CurrentFXPrefab;

    public void Init()
    {
        m_MapData = Singleton<ConfigManager>.Instance.FindDataByName<MapData>("Assets/GameData/Data/ProtobufData/MapData.bytes");
    }

    /// <summary>
    /// x and y are packed into a Vector2 and passed to LoadSceneAsync.
    /// </summary>
    public void LoadScene(string strMapName, System.Action callBack = null, float x = 0, float y = 0)
    {
        //进入全屏的ui全部关闭
        Singleton<UiManager>.Instance.HideAllWnd();

        LoadingProgress = 0;
        MonoSingleton<GameStart>.Instance.StartCoroutine(LoadSceneAsync(strMapName, callBack, new Vector2(x, y)));
        Singleton<UiManager>.Instance.PopUpWnd("LoadingUi.prefab", true, false, null, strMapName);
    }

    private void SetSceneData(string name)
    {
        // Names with no entry in MapData leave m_CurrentSetting null, and no FX is loaded.
        m_CurrentSetting = m_MapData.GetSetByName(name);
        if (m_CurrentSetting == null)
        {
            return;
        }

        //这里是异步加载场景通用FX，不会随场景自动卸载，需要额外管理释放
        if (!string.IsNullOrEmpty(m_CurrentSetting.SceneFX))
            Singleton<ObjectManager>.Instance.InstantiateObjectAsync(m_CurrentSetting.SceneFX, OnMapEffectLoadFinish, LoadResPriority.RES_HIGHEST, ResourceType.RES_Dynamic);
    }

    private IEnumerator LoadSceneAsync(string strMapName, System.Action callBack, Vector2 pos)
    {
        if (LoadScenenEnterCallBack != null)
            LoadScenenEnterCallBack();

        // Stays false from here until the new scene has activated.
        m_bAlreadyLoadScene = false;

        //清理所有场景有关的内存垃圾和管理列表
        ClearCache();

        // Loading EmptyScene first unloads the previous scene before the collection below.
        AsyncOperation unLoadScene = SceneManager.LoadSceneAsync("EmptyScene");
        while (unLoadScene != null && !unLoadScene.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        // Runs after the old scene is gone, so its objects can be collected.
        System.GC.Collect();

        LoadingProgress = 0;
        int targetProgress = 0;

        AsyncOperation asyncScene = SceneManager.LoadSceneAsync(strMapName);
        // If the load could not start or is already done, the activation steps and callbacks are
        // skipped and only an error is logged.
        if (asyncScene != null && !asyncScene.isDone)
        {
            //禁止自动切换场景
            asyncScene.allowSceneActivation = false;

            //因为资源加载的进度值(0-0.9)在利用yield return new WaitForEndOfFrame();其他程序运行时候会始终为0.9的时候
            //导致页面加载进度卡死长时间等待；因此为了这里让其自动向加载的资源progress进度靠近。
            //模拟一个进度条，是为了在加载很快的场景下，进度条不会立刻就闪现加载结束，
            //使进度条有一个从0-100%的过渡过程，避免因为该场景空档期太短，导致用户无法与游戏交互，感觉画面卡死了
            while (asyncScene.progress < 0.9f)
            {
                // With activation held back, Unity's progress stops at 0.9, so the target peaks
                // near 90.
                targetProgress = (int)(asyncScene.progress * 100);
                yield return new WaitForEndOfFrame();
                // Progress steps up by 1 per frame toward the target instead of jumping.
                while (LoadingProgress < targetProgress)
                {
                    LoadingProgress += 1;
                    yield return new WaitForEndOfFrame();
                }
            }

            // The map name and FX request are set before activation, so the FX load can overlap
            // the final progress frames.
            m_CurrentMapName = strMapName;
            SetSceneData(m_CurrentMapName);

            targetProgress = 100;
            // Counts on to 98 one frame at a time, then jumps to 100 below.
            while (LoadingProgress < targetProgress - 2)
            {
                LoadingProgress += 1;
                yield return new WaitForEndOfFrame();//每帧执行一次
            }

            LoadingProgress = 100;

            //允许切换场景
            asyncScene.allowSceneActivation = true;
            // The flag and the callbacks wait until the scene has activated and its objects exist.
            while (!asyncScene.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            //设置场景切换完毕
            m_bAlreadyLoadScene = true;

            //调用场景切换完毕后的回调方法
            if (LoadScenenOverCallBack != null)
                LoadScenenOverCallBack();

            if (null != callBack)
                callBack();
        }
        else
        {
            Debug.LogError("地图加载出错！");
        }
    }

    /// <summary>
    /// Stores the FX instance so ClearCache can release it when the next scene load begins.
    /// </summary>
    private void OnMapEffectLoadFinish(string path, Object obj, object param1 = null, object param2 = null, object param3 = null)
    {
        m_CurrentFXPrefab = obj as GameObject;
    }

    /// <summary>
    /// Called at the start of each scene switch, before EmptyScene loads.
    /// </summary>
    private void ClearCache()
    {
        if (m_CurrentFXPrefab != null)
        {
            Singleton<ObjectManager>.Instance.ReleaseObject(m_CurrentFXPrefab, 0, true, true);
            m_CurrentFXPrefab = null;
        }
        Singleton<ObjectManager>.Instance.ClearCache();
        Singleton<ResourceManager>.Instance.ClearCache();
        System.GC.Collect();
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 窗口管理. Windows are registered and opened by their prefab's file name, e.g. "MainUi.prefab"
/// under Assets/GameData/Prefabs/UGUI/Panel/. An open window stays open while hidden, until
/// CloseWnd.
/// </summary>
public class UiManager : Singleton<UiManager>
{
    private const string PANELPATH = "Assets/GameData/Prefabs/UGUI/Panel/";

    /// <summary>
    /// The canvas object; its scale is that of a UI unit in the world.
    /// </summary>
    public Transform UiRoot { get; private set; }

    /// <summary>
    /// Parent of the windows and popups.
    /// </summary>
    public Transform WndRoot { get; private set; }

    /// <summary>
    /// Parent of HP bars, damage numbers and flying gold.
    /// </summary>
    public Transform HPRoot { get; private set; }

    public Canvas UICanvas { get; private set; }

    public EventSystem m_EventSystem;

    private Camera m_UiCamera;

    private Dictionary<string, Type> m_RegisterDic = new Dictionary<string, Type>();

    // Open windows, shown or hidden, in the order they opened.
    private List<Window> m_WindowList = new List<Window>();

    /// <summary>
    /// Finds UiRoot (the Canvas), UiRoot/WndRoot, UiRoot/HPRoot and UiRoot/EventSystem under
    /// root (GameStart's object), and the UI camera that GameStart holds.
    /// </summary>
    public void Init(GameObject root)
    {
        UiRoot = root.transform.Find("UiRoot");
        WndRoot = root.transform.Find("UiRoot/WndRoot");
        HPRoot = root.transform.Find("UiRoot/HPRoot");
        UICanvas = UiRoot.GetComponent<Canvas>();
        m_EventSystem = root.transform.Find("UiRoot/EventSystem").GetComponent<EventSystem>();
        GameStart gameStart = root.GetComponent<GameStart>();
        if (gameStart != null)
        {
            m_UiCamera = gameStart.m_UiCamera;
        }
        m_WindowList.Clear();
    }

    public void Register<T>(string wndName) where T : Window, new()
    {
        m_RegisterDic[wndName] = typeof(T);
    }

    /// <summary>
    /// Shows the window wndName, creating it (and calling its Awake) when it isn't open, then calls
    /// OnShow. bTop puts it above the others; resource loads the prefab from Resources/. callback
    /// runs when the window closes. Returns null for a name not registered.
    /// </summary>
    public Window PopUpWnd(string wndName, bool bTop = true, bool resource = false, Action callback = null, params object[] paralist)
    {
        Window wnd = FindWndByName<Window>(wndName);
        if (wnd == null)
        {
            Type type;
            if (!m_RegisterDic.TryGetValue(wndName, out type))
            {
                Debug.LogError("窗口未注册：" + wndName);
                return null;
            }
            GameObject obj = resource
                ? UnityEngine.Object.Instantiate(Resources.Load<GameObject>(wndName.Replace(".prefab", "")))
                : Singleton<ObjectManager>.Instance.InstantiateObject(PANELPATH + wndName, false, ResourceType.UIPrefab);
            if (obj == null)
            {
                Debug.LogError("窗口预制体不存在：" + wndName);
                return null;
            }
            // Named by the window, so that guide paths under WndRoot can find its controls.
            obj.name = wndName.Replace(".prefab", "");
            obj.transform.SetParent(WndRoot, false);
            wnd = (Window)Activator.CreateInstance(type);
            wnd.GameObject = obj;
            wnd.Name = wndName;
            m_WindowList.Add(wnd);
            wnd.Awake(paralist);
        }
        if (callback != null)
        {
            wnd.CloseCallBack = callback;
        }
        if (bTop)
        {
            wnd.GameObject.transform.SetAsLastSibling();
        }
        wnd.GameObject.SetActive(true);
        wnd.OnShow(paralist);
        return wnd;
    }

    /// <summary>
    /// Closes an open window: OnClose, then its object goes back to the pool (or is destroyed),
    /// then its close callback runs. A window that isn't open is ignored.
    /// </summary>
    public void CloseWnd(Window wnd, bool destroy = false)
    {
        if (wnd == null || !m_WindowList.Remove(wnd))
        {
            return;
        }
        wnd.OnClose();
        if (destroy)
        {
            UnityEngine.Object.Destroy(wnd.GameObject);
        }
        else
        {
            Singleton<ObjectManager>.Instance.ReleaseObject(wnd.GameObject);
        }
        Action callback = wnd.CloseCallBack;
        wnd.CloseCallBack = null;
        if (callback != null)
        {
            callback();
        }
    }

    public void CloseWnd(string wndName, bool destroy = false)
    {
        CloseWnd(FindWndByName<Window>(wndName), destroy);
    }

    /// <summary>
    /// The open window wndName, shown or hidden; null when it isn't open.
    /// </summary>
    public T FindWndByName<T>(string wndName) where T : Window
    {
        foreach (Window wnd in m_WindowList)
        {
            if (wnd.Name == wndName)
            {
                return wnd as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Whether wndName is open and shown.
    /// </summary>
    public bool IsShowWindow(string wndName)
    {
        Window wnd = FindWndByName<Window>(wndName);
        return wnd != null && wnd.GameObject.activeSelf;
    }

    /// <summary>
    /// Hides every open window; they stay open for FindWndByName and the next PopUpWnd.
    /// </summary>
    public void HideAllWnd()
    {
        foreach (Window wnd in m_WindowList.ToArray())
        {
            wnd.GameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Calls Update on each shown window. Windows open and close windows from Update, so this walks
    /// a copy and skips those closed meanwhile.
    /// </summary>
    public void OnUpdate()
    {
        foreach (Window wnd in m_WindowList.ToArray())
        {
            if (m_WindowList.Contains(wnd) && wnd.GameObject.activeSelf)
            {
                wnd.Update();
            }
        }
    }

    /// <summary>
    /// Windows have no fixed-step work: their Update runs once a frame from OnUpdate.
    /// </summary>
    public void OnFixedUpdate()
    {
    }

    /// <summary>
    /// A point in UI world space to the game world (z 0): through the screen, from the UI camera to
    /// Camera.main.
    /// </summary>
    public Vector3 UIPointToWorld(Vector3 uiPos)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(m_UiCamera.WorldToScreenPoint(uiPos));
        world.z = 0;
        return world;
    }

    /// <summary>
    /// A game-world point to its position under the UI root (the anchored position of a centred
    /// child).
    /// </summary>
    public Vector2 WorldToUIPoint(Vector3 worldPos)
    {
        Vector3 uiWorld = m_UiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(worldPos));
        return UiRoot.InverseTransformPoint(uiWorld);
    }
}

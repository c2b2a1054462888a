/*
 * Tests UiManager's window rules without the Player. BootUi builds the object tree that
 * UiManager.Init expects and registers a probe window on the WaitUi prefab. Each test then pops
 * up, hides, closes and reopens that window. The probe counts its Awake and OnShow calls, so a new
 * window object can be told from a reused one.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The window rules, on a UI hierarchy built as the boot prefab holds it.
/// </summary>
[Collection("InProcess")]
public class WindowTests
{
    /// <summary>
    /// A window on the WaitUi view that counts its Awake and OnShow calls, and can close itself and
    /// open a window from its Update as LoadingUi does.
    /// </summary>
    class ProbeWnd : Window
    {
        /// <summary>
        /// Awake runs once for each window object, and OnShow runs at every pop-up.
        /// </summary>
        public int Awakes, Shows;
        public string OpenOnUpdate;
        /// <summary>
        /// Writes through the view's WaitPanel, so this throws if the prefab lacks that component
        /// or its text.
        /// </summary>
        public override void Awake(params object[] paralist) { Awakes++; GameObject.GetComponent<WaitPanel>().m_WaitText.text = "wait"; }
        public override void OnShow(params object[] paralist) { Shows++; }
        public override void Update()
        {
            if (OpenOnUpdate == null) return;
            // Closes itself before popping up a window of the same name, so UiManager must create
            // a new window object while its OnUpdate is running.
            Singleton<UiManager>.Instance.CloseWnd(this);
            Singleton<UiManager>.Instance.PopUpWnd(OpenOnUpdate);
        }
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The hierarchy UiManager.Init looks up, under a root that stands for GameStart's object.
    /// </summary>
    static void BootUi()
    {
        var root = new GameObject("GameStart");
        var uiRoot = Child(root.transform, "UiRoot");
        uiRoot.AddComponent<Canvas>();
        Child(uiRoot.transform, "WndRoot");
        Child(uiRoot.transform, "HPRoot");
        Child(uiRoot.transform, "EventSystem").AddComponent<EventSystem>();
        Singleton<ObjectManager>.Instance.Init();
        Singleton<ObjectManager>.Instance.UIRecyclePool = Child(uiRoot.transform, "UIRecycle").transform;
        Singleton<ObjectManager>.Instance.RecyclePoolObj = new GameObject("RecyclePool").transform;
        Singleton<UiManager>.Instance.Init(root);
        Singleton<UiManager>.Instance.Register<ProbeWnd>("WaitUi.prefab");
    }

    [Fact]
    public void OpenWindowIsShownAgainNotCreatedTwiceAndHiddenOneIsFound()
    {
        BootUi();
        var ui = Singleton<UiManager>.Instance;
        var wnd = (ProbeWnd)ui.PopUpWnd("WaitUi.prefab");
        Assert.Same(wnd, ui.PopUpWnd("WaitUi.prefab"));
        Assert.Equal(1, wnd.Awakes);
        Assert.Equal(2, wnd.Shows);
        // Only one view sits under WndRoot, so the second pop-up did not instantiate another.
        Assert.Equal(1, ui.WndRoot.childCount);

        ui.HideAllWnd();
        Assert.False(ui.IsShowWindow("WaitUi.prefab"));
        Assert.Same(wnd, ui.FindWndByName<ProbeWnd>("WaitUi.prefab"));
        Assert.Same(wnd, ui.PopUpWnd("WaitUi.prefab"));
        Assert.True(ui.IsShowWindow("WaitUi.prefab"));
        Assert.Equal(1, wnd.Awakes);

        // A name that was never registered gives null rather than throwing.
        Assert.Null(ui.PopUpWnd("NoSuchUi.prefab"));
    }

    [Fact]
    public void ClosingRunsCallbackOnceAndReopeningReusesTheView()
    {
        BootUi();
        var ui = Singleton<UiManager>.Instance;
        int closed = 0;
        var wnd = (ProbeWnd)ui.PopUpWnd("WaitUi.prefab", true, false, () => closed++);
        GameObject view = wnd.GameObject;

        // Closed first by name and then by the object; the callback passed to PopUpWnd must still
        // run only once.
        ui.CloseWnd("WaitUi.prefab", false);
        ui.CloseWnd(wnd, false);
        Assert.Equal(1, closed);
        Assert.Null(ui.FindWndByName<ProbeWnd>("WaitUi.prefab"));
        Assert.False(view.activeSelf);

        var reopened = (ProbeWnd)ui.PopUpWnd("WaitUi.prefab");
        // The closed view was kept inactive and is used again, but the window object is new, so
        // its Awake count is 1.
        Assert.Same(view, reopened.GameObject);
        Assert.Equal(1, reopened.Awakes);
    }

    [Fact]
    public void WindowClosingItselfAndOpeningOneFromUpdate()
    {
        BootUi();
        var ui = Singleton<UiManager>.Instance;
        var wnd = (ProbeWnd)ui.PopUpWnd("WaitUi.prefab");
        wnd.OpenOnUpdate = "WaitUi.prefab";
        // One OnUpdate runs the probe's Update, which replaces the window with a new one of the
        // same name that is shown.
        ui.OnUpdate();
        Assert.NotSame(wnd, ui.FindWndByName<ProbeWnd>("WaitUi.prefab"));
        Assert.True(ui.IsShowWindow("WaitUi.prefab"));
    }
}

/*
 * Exercises ObjectManager's pool, HintItem's rise and TimerManager through the stub engine, each
 * test reinitialising the singletons it uses. Time moves only through EngineHost, and timers tick
 * only when a test calls UpdateAllTimer after each frame.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The pool rule. The singletons live for the whole process, so the framework's test classes
/// share one collection and run one at a time.
/// </summary>
[Collection("InProcess")]
public class FrameworkTests
{
    const string HintPath = "Assets/GameData/Prefabs/UGUI/Item/HintItem.prefab";

    [Fact]
    public void ReleasedObjectComesBackFromPoolUnlessDestroyed()
    {
        var pool = Singleton<ObjectManager>.Instance;
        pool.Init();
        var recycle = new GameObject("UIRecycle");
        recycle.AddComponent<RectTransform>();
        pool.UIRecyclePool = recycle.transform;
        GameObject hint = pool.InstantiateObject(HintPath, false, ResourceType.RES_Dynamic, true);
        Assert.NotNull(hint.GetComponent<HintItem>().m_ContentTex);
        GameObject content = hint.transform.Find("ContentTex").gameObject;
        // A child is switched off before release, to prove that a reused instance comes back reset
        // to its prefab state.
        content.SetActive(false);

        pool.ReleaseObject(hint);
        Assert.False(hint.activeSelf);
        Assert.Same(pool.UIRecyclePool, hint.transform.parent);
        GameObject again = pool.InstantiateObject(HintPath, false, ResourceType.RES_Dynamic, true);
        Assert.Same(hint, again);
        Assert.True(again.activeSelf);
        // As its prefab authors it, not as its last user left it.
        Assert.True(content.activeSelf);

        // With these extra arguments the released object is destroyed rather than pooled, so the
        // next request builds a new one.
        pool.ReleaseObject(again, 0, true, true);
        Assert.NotSame(hint, pool.InstantiateObject(HintPath, false, ResourceType.RES_Dynamic, true));
    }

    [Fact]
    public void HintRisesSixtyFromWhereItStandsInItsParent()
    {
        Singleton<ObjectManager>.Instance.Init();
        var parent = new GameObject("WndRoot");
        parent.AddComponent<RectTransform>().position = new Vector3(0, 500, 0);
        GameObject hint = Singleton<ObjectManager>.Instance.InstantiateObject(HintPath, false, ResourceType.RES_Dynamic, true);
        hint.transform.SetParent(parent.transform, false);
        hint.GetComponent<HintItem>().Show("hint");
        // After 2.1 seconds the rise has finished, and the anchored y must be 60 to one decimal
        // place.
        EngineHost.RunSeconds(2.1f);
        Assert.Equal(60f, ((RectTransform)hint.transform).anchoredPosition.y, 1);
    }

    [Fact]
    public void TimerTicksLessItsPauseSinceTheLastTickAndAPooledFastTimerComesBackOrdinary()
    {
        var timers = Singleton<TimerManager>.Instance;
        void Run(float seconds)
        {
            // Thirty frames per simulated second, each followed by one timer update; for 1.05 s
            // that is 32 passes (i runs 0 to 31, below 31.5), and for 0.2 s it is 6.
            for (int i = 0; i < seconds * 30; i++)
            {
                EngineHost.RunFrames(1);
                timers.UpdateAllTimer();
            }
        }
        // A one-tick fast timer, dropped at a scene change, goes back to the pool when it ticks.
        timers.CreateFastTimer(0.1f, (time, paralist) => { }, 1, false, true);
        Run(0.2f);
        var elapsed = new System.Collections.Generic.List<float>();
        TimerInfo timer = timers.CreateTimer(1f, (time, paralist) => elapsed.Add(time), 3);
        timer.Enabled = true;
        // This timer may reuse the pooled fast timer's object, but it must not keep that timer's
        // scene-change close, so it stays enabled.
        timers.ChangeSceneCloseTimer();
        Assert.True(timer.Enabled);

        Run(1.05f);
        // Two seconds of pause between the first and second tick must not count, so each reported
        // interval stays between 0.95 and 1.1 s.
        timer.Paused = true;
        Run(2f);
        timer.Paused = false;
        Run(2.5f);
        Assert.Equal(3, elapsed.Count);
        Assert.All(elapsed, it => Assert.InRange(it, 0.95f, 1.1f));
        Assert.False(timer.Enabled);
    }
}

using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The pool and hot-patch rules. The singletons live for the whole process, so the framework's
/// test classes share one collection and run one at a time.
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
        content.SetActive(false);

        pool.ReleaseObject(hint);
        Assert.False(hint.activeSelf);
        Assert.Same(pool.UIRecyclePool, hint.transform.parent);
        GameObject again = pool.InstantiateObject(HintPath, false, ResourceType.RES_Dynamic, true);
        Assert.Same(hint, again);
        Assert.True(again.activeSelf);
        // As its prefab authors it, not as its last user left it.
        Assert.True(content.activeSelf);

        pool.ReleaseObject(again, 0, true, true);
        Assert.NotSame(hint, pool.InstantiateObject(HintPath, false, ResourceType.RES_Dynamic, true));
    }

    [Fact]
    public void PatchFolderSettingGivesPatchUntilDownloaded()
    {
        var hot = Singleton<HotPathchManager>.Instance;
        hot.ReadVersion();
        Assert.Equal("1.0.0", hot.CurrentVersion);

        Environment.SetEnvironmentVariable("HOTPATCH_DIR", null);
        hot.Init(null);
        bool? found = null;
        hot.CheckVersion(h => found = h);
        Assert.False(found);

        string dir = Path.Combine(Path.GetTempPath(), "hotpatch-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        if (Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") == null)
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dir, "save"));
        string file = Path.GetFileName(dir) + ".ab";
        File.WriteAllText(Path.Combine(dir, "patchlist.txt"), "1.0.1\nfixes\n" + file + "\n");
        File.WriteAllText(Path.Combine(dir, file), "bundle");
        Environment.SetEnvironmentVariable("HOTPATCH_DIR", dir);
        hot.Init(null);
        hot.CheckVersion(h => found = h);
        Assert.True(found);
        Assert.Equal("fixes", hot.CurrentPatches.Des);

        bool done = false;
        IEnumerator download = hot.StartDownLoadAB(() => done = true);
        while (download.MoveNext()) { }
        Environment.SetEnvironmentVariable("HOTPATCH_DIR", null);
        Assert.True(done);
        Assert.Equal("1.0.1", hot.CurrentVersion);
        hot.CheckVersion(h => found = h);
        Assert.False(found);
    }
}

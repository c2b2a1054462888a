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
}

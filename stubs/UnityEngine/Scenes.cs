// Stand-in for the Unity engine (not the engine itself): scene loading. Scenes are not written:
// every scene loads empty, so loading one only clears the objects not kept with DontDestroyOnLoad.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;
        internal AsyncOperation(string sceneName) { this.sceneName = sceneName; }

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Queue<AsyncOperation> loads = new Queue<AsyncOperation>();

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation(sceneName);
            loads.Enqueue(op);
            return op;
        }

        // Run once a frame: the first load's progress climbs to 0.9 over three frames, then it
        // activates once allowed.
        internal static void Advance()
        {
            if (loads.Count == 0) return;
            AsyncOperation op = loads.Peek();
            if (op.progress < 0.9f) { op.progress = Mathf.Min(0.9f, op.progress + 0.3f); return; }
            if (!op.allowSceneActivation) return;
            loads.Dequeue();
            Runtime.UnloadScene();
            op.progress = 1f;
            op.isDone = true;
        }
    }
}

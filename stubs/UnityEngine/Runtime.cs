// Stand-in for the Unity engine (not the engine itself): the player loop. It keeps the scene's
// objects, sends the script messages found by reflection, runs coroutines and destroys objects.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        /// <summary>
        /// Every frame lasts exactly this step, about 0.033 s, however much time really passes;
        /// Unity measures each frame's own length.
        /// </summary>
        internal const float Step = 1f / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        // Every component in the scene but the transforms, in creation order.
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool inFrame, pastEndOfFrame, quitRequested;

        internal static void Register(Component c) { if (!(c is Transform)) live.Add(c); }

        // Brings the messages of an object (and its children) in line with its state: Awake the first
        // time it is active, OnEnable/OnDisable when its active-and-enabled state changes.
        internal static void Sync(GameObject go, bool recurse = true)
        {
            if (!go.inScene || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is Behaviour b)) continue;
                if (b is MonoBehaviour mb && !mb.awoken && go.activeInHierarchy) { mb.awoken = true; Send(mb, "Awake"); }
                bool want = go.activeInHierarchy && b.enabled && !b.destroyed;
                if (want == b.enabledNow) continue;
                b.enabledNow = want;
                if (b is MonoBehaviour m)
                {
                    // Deactivating the object (not disabling the script) ends its coroutines, as in Unity.
                    if (!go.activeInHierarchy) m.StopAllCoroutines();
                    Send(m, want ? "OnEnable" : "OnDisable");
                }
            }
            if (recurse)
                foreach (Transform t in go.transformValue.children.ToArray()) Sync(t.gameObject);
        }

        static MethodInfo Message(Type type, string name, Type[] sig)
        {
            if (messages.TryGetValue((type, name + sig.Length), out MethodInfo found)) return found;
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethod(name, any, null, sig, null);
            return messages[(type, name + sig.Length)] = found;
        }

        internal static void Send(MonoBehaviour b, string name)
        {
            MethodInfo m = Message(b.GetType(), name, Type.EmptyTypes);
            if (m != null) Call(() => m.Invoke(b, null));
        }

        internal static void Send(MonoBehaviour b, string name, bool arg)
        {
            MethodInfo m = Message(b.GetType(), name, new[] { typeof(bool) });
            if (m != null) Call(() => m.Invoke(b, new object[] { arg }));
        }

        internal static void Call(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        // Prints an exception as Unity's console does, in short: its type and message, then the
        // first frame of the game's own code.
        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine($"Exception: {e.GetType().FullName}: {e.Message}");
            StackFrame frame = new StackTrace(e, true).GetFrames()?.FirstOrDefault(f => IsGameCode(f.GetMethod()));
            if (frame != null)
            {
                MethodBase m = frame.GetMethod();
                string at = frame.GetFileName() != null ? $" in {Path.GetFileName(frame.GetFileName())}:{frame.GetFileLineNumber()}" : "";
                Console.WriteLine($"  at {m.DeclaringType?.FullName}.{m.Name}{at}");
            }
            Console.Out.Flush();
        }

        static bool IsGameCode(MethodBase m)
        {
            Type t = m?.DeclaringType;
            if (t == null || t.Assembly == typeof(Runtime).Assembly) return false;
            string ns = t.Namespace ?? "";
            return !ns.StartsWith("System") && !ns.StartsWith("Microsoft");
        }

        internal static IEnumerable<MonoBehaviour> Scripts() =>
            live.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.isActiveAndEnabled).ToArray();

        internal static void Broadcast(string name, bool? arg = null)
        {
            foreach (MonoBehaviour b in Scripts())
                if (b.isActiveAndEnabled) { if (arg.HasValue) Send(b, name, arg.Value); else Send(b, name); }
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            switch (o)
            {
                case GameObject go when !go.inScene:
                    Debug.LogError($"Destroying assets is not permitted to avoid data loss: {go.name}");
                    break;
                case GameObject go:
                    DestroyTree(go);
                    break;
                case Transform t:
                    Debug.LogError($"Can't destroy Transform component of '{t.name}'. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is Behaviour b && b.enabledNow)
                    {
                        b.enabledNow = false;
                        if (b is MonoBehaviour m) { m.StopAllCoroutines(); Send(m, "OnDisable"); }
                    }
                    if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    live.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        // OnDisable, then OnDestroy, for the object and everything under it; then they are gone.
        static void DestroyTree(GameObject go)
        {
            GameObject[] all = go.Descendants(true).ToArray();
            foreach (GameObject g in all)
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (!b.enabledNow) continue;
                    b.enabledNow = false;
                    if (b is MonoBehaviour m) { m.StopAllCoroutines(); Send(m, "OnDisable"); }
                }
            foreach (GameObject g in all)
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
                    if (m.awoken) Send(m, "OnDestroy");
            Transform p = go.transformValue.parentValue;
            if (p is not null) p.children.Remove(go.transformValue); else roots.Remove(go);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) { c.destroyed = true; live.Remove(c); }
            }
        }

        // One frame of the player loop.
        internal static void Frame()
        {
            // Input that the host sent between frames was handled, in Unity, inside a frame whose
            // end carries out its Destroy calls before the next frame's scripts run.
            FlushDestroys();
            inFrame = true;
            pastEndOfFrame = false;
            Input.BeginFrame();
            MonoBehaviour[] scripts = Scripts().ToArray();
            foreach (MonoBehaviour b in scripts)
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in scripts) if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            // FixedUpdate and the Rigidbody2D step below run exactly once a frame, after Update,
            // with the same fixed step; Unity runs its fixed steps before Update, on their own
            // clock, zero or several times in a frame.
            foreach (MonoBehaviour b in scripts) if (b.started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
            foreach (Rigidbody2D r in live.OfType<Rigidbody2D>().ToArray())
                if (!r.destroyed && r.gameObject.activeInHierarchy) r.Integrate(Time.fixedDeltaTime * Time.timeScale);
            RunCoroutines(false);
            foreach (MonoBehaviour b in scripts) if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            pastEndOfFrame = true;
            RunCoroutines(true);
            FlushDestroys();
            SceneManager.Advance();
            Time.Advance();
            inFrame = false;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.AtEndOfFrame != endOfFrame) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.Stop();
                else if (c.Ready()) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Loading a scene: every root object not kept with DontDestroyOnLoad goes.
        internal static void UnloadScene()
        {
            foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
        }
    }
}

// Stand-in for the Unity engine (not the engine itself): the object model (Object, GameObject,
// Component, Behaviour, MonoBehaviour), coroutine handles and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => id;

        internal static bool Alive(Object o) => o is not null && !o.destroyed;
        internal virtual Object CopyAsset() { var c = (Object)MemberwiseClone(); c.id = ++nextId; return c; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : (o is null && !Alive(this));
        public override int GetHashCode() => id;

        // Destroy takes effect at the end of the frame, as in Unity.
        public static void Destroy(Object obj) { if (Alive(obj)) Runtime.QueueDestroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (Alive(go)) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone.Instantiate(original, null, false, true);
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool inScene;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] internal Transform transformValue;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transformValue = new Transform();
            Attach(transformValue);
            if (inScene) Runtime.roots.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => transformValue;
        /// <summary>
        /// This stub accepts any string; Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy
        {
            get
            {
                if (!inScene || destroyed) return false;
                for (Transform t = transformValue; t is not null; t = t.parentValue)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Runtime.Sync(this);
        }

        internal void Attach(Component c) { c.gameObjectValue = this; components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && transformValue is not RectTransform) transformValue.BecomeRect();
                return transformValue;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (inScene) Runtime.Register(c);
            Runtime.Sync(this, false);
            return c;
        }

        public T GetComponent<T>() => Find<T>(components);
        internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        /// <summary>
        /// This stub tests only activeSelf, starting from this object, so it still returns
        /// components when an ancestor is inactive; Unity tests activeInHierarchy and returns none
        /// then.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Descendants(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();

        static T Find<T>(IEnumerable<Component> list)
        {
            foreach (Component c in list) if (c is T t && !c.destroyed) return t;
            return default;
        }

        // This object and its descendants in hierarchy order; inactive ones (and what is under
        // them) are left out unless asked for.
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeSelfValue) yield break;
            yield return this;
            foreach (Transform c in transformValue.children.ToArray())
                foreach (GameObject g in c.gameObject.Descendants(includeInactive)) yield return g;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;

        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transformValue;
        public override string name { get => gameObjectValue?.name; set { if (gameObjectValue is not null) gameObjectValue.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        // Whether OnEnable has been sent and OnDisable not yet: what the engine last saw.
        [NonSerialized] internal bool enabledNow;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject is not null) Runtime.Sync(gameObject, false);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && enabledNow && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Runtime.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) c.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitFor;
        int readyFrame;
        float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool AtEndOfFrame => waitFor is WaitForEndOfFrame;

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        // Whether the thing waited for is over (checked in the frame's coroutine phases).
        internal bool Ready()
        {
            if (Time.frameCount < readyFrame) return false;
            switch (waitFor)
            {
                case WaitForSeconds _: return Time.time >= resumeTime;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs the coroutine up to its next yield.
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Runtime.Report(e); Stop(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitFor = y;
                // Inside a frame: the next frame, or for WaitForEndOfFrame this frame's end unless it is running.
                readyFrame = Time.frameCount + (Runtime.inFrame && (!(y is WaitForEndOfFrame) || Runtime.pastEndOfFrame) ? 1 : 0);
                if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
        public string componentMenu { get; }
        public int componentOrder { get; }
    }
}

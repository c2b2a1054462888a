// Stand-in for the Unity engine (not the engine itself): cameras, canvases, renderers and
// materials, audio, animation, 2D colliders and bodies, and the plain assets (Sprite, TextAsset ...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    // Orthographic: screen pixel (0,0) is the bottom-left of the camera's view.
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// A new camera is orthographic in this stub, whereas in Unity a new camera starts in
        /// perspective.
        /// </summary>
        bool m_Orthographic = true;
        float m_OrthographicSize = 5f;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

        public static Camera main =>
            Runtime.live.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera");

        Vector2 View => new Vector2(2 * m_OrthographicSize * Screen.width / Screen.height, 2 * m_OrthographicSize);

        /// <summary>
        /// The camera's rotation and its orthographic flag are not read: points always map as a
        /// straight-ahead orthographic view. Unity turns the mapping with the camera and uses
        /// perspective when orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width - 0.5f) * View.x, c.y + (position.y / Screen.height - 0.5f) * View.y, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(((position.x - c.x) / View.x + 0.5f) * Screen.width, ((position.y - c.y) / View.y + 0.5f) * Screen.height, position.z - c.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // An unknown name still gives a shader here, whereas Unity's Shader.Find returns null
            // for it.
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        HashSet<string> keywords = new HashSet<string>();
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name; }

        public Shader shader { get; set; }
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetVector(string name, Vector4 value) => properties[name] = value;

        void Copy(Material m) { keywords = new HashSet<string>(m.keywords); properties = new Dictionary<string, object>(m.properties); }
        internal override Object CopyAsset() { var c = (Material)base.CopyAsset(); c.Copy(this); return c; }
    }

    // Bounds come from a size (in the object's own units) times its scale, around its position.
    public class Renderer : Component
    {
        static Material defaultMaterial;
        Vector2 m_Size = Vector2.one;
        Material m_Material;
        [NonSerialized] bool ownsMaterial;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), 0));
            }
        }
        public Material sharedMaterial
        {
            get => m_Material ?? (defaultMaterial ??= new Material(Shader.Find("Sprites/Default")));
            set { m_Material = value; ownsMaterial = false; }
        }
        // The first read gives this renderer its own copy, as in Unity.
        public Material material
        {
            get
            {
                if (!ownsMaterial) { m_Material = Instantiate(sharedMaterial); ownsMaterial = true; }
                return m_Material;
            }
            set => sharedMaterial = value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class SkinnedMeshRenderer : Renderer { }

    public sealed class TrailRenderer : Renderer
    {
        // No trail is simulated, so there are no points to clear.
        public void Clear() { }
    }

    public sealed class ParticleSystem : Component
    {
        public float startRotation { get; set; }

        // No particles are simulated, so playing, pausing and clearing leave nothing to keep.
        public void Play(bool withChildren = true) { }
        public void Pause(bool withChildren = true) { }
        public void Clear(bool withChildren = true) { }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] internal string state;
        /// <summary>
        /// Only the state name is kept. No clip is evaluated, so nothing the state would animate
        /// ever changes, unlike in Unity.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
    }

    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object
    {
        // Clips are blank placeholders: they last no time.
        internal float length => 0f;
    }

    public sealed class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public byte[] bytes => (byte[])data.Clone();
        public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
    }

    // No sound is made; the source keeps its play state for the clip's length (blank clips: no time).
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying => playing && (loop || clip != null && Time.unscaledTime - startedAt <= clip.length);

        public void Play() { playing = true; startedAt = Time.unscaledTime; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Collider : Component { }
    public class Collision { }

    public class Collider2D : Behaviour
    {
        internal Vector2 Center => transform.position;
        internal virtual bool Holds(Vector2 point) => false;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        /// <summary>
        /// This box does not turn with the object's rotation, whereas Unity's collider does.
        /// </summary>
        internal override bool Holds(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector2 d = point - Center;
            return Math.Abs(d.x) <= Math.Abs(m_Size.x * s.x) / 2 && Math.Abs(d.y) <= Math.Abs(m_Size.y * s.y) / 2;
        }
    }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    // Moves by its velocity under gravity each FixedUpdate; no collisions are solved.
    public sealed class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        float m_AngularVelocity;

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            m_Velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        /// <summary>
        /// Torque is divided by mass here, whereas Unity divides it by the body's rotational
        /// inertia.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            m_AngularVelocity += torque / mass * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);

        internal void Integrate(float dt)
        {
            m_Velocity += new Vector2(0, -9.81f) * gravityScale * dt;
            transform.position += (Vector3)(m_Velocity * dt);
            if (m_AngularVelocity != 0)
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, e.z + m_AngularVelocity * dt);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        // The game casts with a zero direction: a query of the colliders that hold the origin.
        // The last created one wins.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            for (int i = Runtime.live.Count - 1; i >= 0; i--)
                if (Runtime.live[i] is Collider2D c && !c.destroyed && c.isActiveAndEnabled
                    && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Holds(origin))
                    return new RaycastHit2D { collider = c };
            return new RaycastHit2D();
        }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}

// Stand-in for the Unity engine (not the engine itself): the host side that a Unity player does,
// shared by the Player console and the tests: boot the first scene's prefab, run frames, and act
// as the user does (click, key, drag, pause) and print what is on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static bool Quitting { get; private set; }

        // Instantiates the boot prefab (the first scene's stand-in) as a root object: its Awake and
        // OnEnable run; no frame runs yet.
        public static GameObject Boot(string prefabPath)
        {
            Application.playing = true;
            GameObject prefab = UnityEditor.AssetDatabase.LoadAssetAtPath<GameObject>(prefabPath)
                ?? throw new FileNotFoundException("No boot prefab at " + prefabPath);
            return (GameObject)Clone.Instantiate(prefab, null, false, true, prefab.name);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !Quitting; i++)
            {
                Runtime.Frame();
                if (Runtime.quitRequested) Quit();
            }
        }

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds / Runtime.Step - 1e-3));

        // OnApplicationQuit to every script, and the PlayerPrefs saved.
        public static void Quit()
        {
            if (Quitting) return;
            Quitting = true;
            Runtime.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Pause()
        {
            Runtime.Broadcast("OnApplicationPause", true);
            Runtime.Broadcast("OnApplicationFocus", false);
            RunFrames(1);
        }

        public static void Resume()
        {
            Runtime.Broadcast("OnApplicationPause", false);
            Runtime.Broadcast("OnApplicationFocus", true);
            RunFrames(1);
        }

        public static void Key(KeyCode key)
        {
            Input.PressKey(key);
            RunFrames(1);
        }

        public static bool Key(string keyName)
        {
            if (!Enum.TryParse(keyName, true, out KeyCode key)) return false;
            Key(key);
            return true;
        }

        // Mouse down at the start, about ten frames moving with the button held, then up at the end.
        // As the event system does with a physics raycaster on the camera, the object under the
        // pointer at the start gets the pointer down, and on release the pointer up and the end of
        // the drag.
        public static void Drag(float x1, float y1, float x2, float y2)
        {
            Vector2 from = new Vector2(x1, y1), to = new Vector2(x2, y2);
            Collider2D pressed = Camera.main == null ? null : Physics2D.Raycast(Camera.main.ScreenToWorldPoint(from), Vector2.zero, float.PositiveInfinity, -1).collider;
            PointerEventData data = Pointer(from);
            if (pressed != null) Send<IPointerDownHandler>(pressed.gameObject, h => h.OnPointerDown(data));
            Input.SetMouse(true, from);
            RunFrames(1);
            for (int i = 1; i <= 10; i++)
            {
                Input.SetMouse(true, Vector2.Lerp(from, to, i / 10f));
                RunFrames(1);
            }
            data.position = to;
            if (pressed != null)
            {
                Send<IPointerUpHandler>(pressed.gameObject, h => h.OnPointerUp(data));
                Send<IEndDragHandler>(pressed.gameObject, h => h.OnEndDrag(data));
            }
            Input.SetMouse(false, to);
            RunFrames(1);
        }

        // Presses and releases the pointer on the topmost active object whose path ends with the
        // given name or "a/b" path (a part may be "Name[n]", below), as the event system does, then runs a frame. False when there
        // is no such object with a pointer handler, or its control is not interactable.
        public static bool Click(string nameOrPath) => Hold(nameOrPath, 0);

        // As Click, with the game run for that many seconds between the press and the release.
        public static bool Hold(string nameOrPath, float seconds)
        {
            string[] parts = nameOrPath.Trim('/').Split('/');
            GameObject target = Runtime.roots.ToArray().Reverse().SelectMany(TopFirst)
                .FirstOrDefault(g => Matches(g, parts) && Handler<IPointerClickHandler>(g) != null
                    || Matches(g, parts) && Handler<IPointerDownHandler>(g) != null);
            if (target is null) return false;
            GameObject clicked = Handler<IPointerClickHandler>(target);
            Selectable control = clicked?.GetComponent<Selectable>();
            if (control != null && (!control.IsActive() || !control.IsInteractable())) return false;

            PointerEventData data = Pointer(ScreenPoint(target.transform));
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            RunSeconds(seconds);
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            RunFrames(1);
            return true;
        }

        static PointerEventData Pointer(Vector2 position) =>
            new PointerEventData(Runtime.live.OfType<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled)) { position = position };

        // Topmost first: later siblings and their children before earlier ones, children before parents.
        static IEnumerable<GameObject> TopFirst(GameObject g)
        {
            if (!g.activeSelfValue) yield break;
            for (int i = g.transformValue.children.Count - 1; i >= 0; i--)
                foreach (GameObject x in TopFirst(g.transformValue.children[i].gameObject)) yield return x;
            yield return g;
        }

        // A part "Name[n]" names the n-th active sibling so named, counted from 1 in the order that
        // Show lists them (list items share one name).
        static bool Matches(GameObject g, string[] parts)
        {
            Transform t = g.transformValue;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parentValue)
                if (t is null || !Matches(t, parts[i])) return false;
            return true;
        }

        static bool Matches(Transform t, string part)
        {
            int open = part.LastIndexOf('[');
            if (!part.EndsWith("]") || open < 0 || !int.TryParse(part[(open + 1)..^1], out int n)) return t.name == part;
            string name = part[..open];
            if (t.name != name || t.parentValue is null) return false;
            var same = t.parentValue.children.Where(c => c.name == name && c.gameObject.activeSelfValue).ToList();
            return n >= 1 && n <= same.Count && same[n - 1] == t;
        }

        // The object that takes an event: the target or the nearest parent with an enabled handler.
        static GameObject Handler<T>(GameObject target)
        {
            for (Transform t = target.transformValue; t is not null; t = t.parentValue)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static IEnumerable<T> Handlers<T>(GameObject g) =>
            g.components.Where(c => !c.destroyed && c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>();

        static void Send<T>(GameObject target, Action<T> send)
        {
            GameObject g = Handler<T>(target);
            if (g is not null) foreach (T h in Handlers<T>(g).ToArray()) Runtime.Call(() => send(h));
        }

        // Under a canvas with a camera, through that camera; under one without, world units are
        // pixels; elsewhere through Camera.main.
        static Vector2 ScreenPoint(Transform t)
        {
            Canvas canvas = null;
            for (Transform p = t; p is not null; p = p.parentValue) canvas = p.GetComponent<Canvas>() ?? canvas;
            Camera cam = canvas != null ? canvas.worldCamera : Camera.main;
            return canvas != null && cam == null ? (Vector2)t.position : cam != null ? (Vector2)cam.WorldToScreenPoint(t.position) : (Vector2)t.position;
        }

        // One line per thing on screen. Under a canvas: "ui <path from the canvas> button|toggle on|
        // text "..."|fill 0.35|image [alpha 0.50] at <x>,<y>"; elsewhere: "scene <name> at <x>,<y>" in screen pixels.
        public static string Show()
        {
            var lines = new StringBuilder();
            foreach (GameObject root in Runtime.roots.ToArray()) Show(root, null, lines);
            return lines.ToString();
        }

        static void Show(GameObject g, string uiPath, StringBuilder lines)
        {
            if (!g.activeSelfValue) return;
            Canvas canvas = g.GetComponent<Canvas>();
            string path = uiPath != null ? uiPath + "/" + g.name : canvas != null && canvas.enabled ? g.name : null;
            var parts = new List<string>();
            if (path != null)
            {
                foreach (Component c in g.components)
                {
                    if (c is Button button) parts.Add(button.enabled && button.IsInteractable() ? "button" : "button(off)");
                    else if (c is Behaviour b && !b.enabled) continue;
                    else if (c is Toggle toggle) parts.Add(toggle.isOn ? "toggle on" : "toggle off");
                    else if (c is Text text) parts.Add("text \"" + text.text.Replace("\n", "\\n") + "\"");
                    else if (c is Image image && image.fillAmount < 1f) parts.Add("fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                }
                // A bare image (a mask, a pointing hand): its see-through alpha and where it stands.
                if (parts.Count == 0 && g.components.OfType<Image>().FirstOrDefault(i => i.enabled) is Image bare)
                {
                    Vector2 p = ScreenPoint(g.transformValue);
                    parts.Add("image" + (bare.color.a < 1f ? " alpha " + bare.color.a.ToString("0.00", CultureInfo.InvariantCulture) : "")
                        + string.Format(CultureInfo.InvariantCulture, " at {0},{1}", Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y)));
                }
                if (parts.Count > 0) lines.Append("ui ").Append(path).Append(' ').AppendLine(string.Join(" ", parts));
            }
            else if (g.components.Any(c => c is Renderer || c is Collider2D col && col.enabled))
            {
                Camera cam = Camera.main;
                string at = cam == null ? "?" : string.Format(CultureInfo.InvariantCulture, "{0},{1}",
                    Mathf.RoundToInt(cam.WorldToScreenPoint(g.transformValue.position).x), Mathf.RoundToInt(cam.WorldToScreenPoint(g.transformValue.position).y));
                lines.Append("scene ").Append(g.name).Append(" at ").AppendLine(at);
            }
            foreach (Transform c in g.transformValue.children.ToArray()) Show(c.gameObject, path, lines);
        }
    }
}

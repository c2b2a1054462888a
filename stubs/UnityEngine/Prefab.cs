// Stand-in for the Unity engine (not the engine itself): prefabs, read from a plain XML format of
// this stand-in's own (a Unity prefab file is not read). <GameObject name=".." active=".." layer=".."
// tag=".."> nests child GameObjects; any other element is a component by type name, whose
// attributes set its fields or properties. A reference names an object by its path from the root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Prefab
    {
        static Dictionary<string, Type> componentTypes;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static GameObject Load(string file, string assetPath)
        {
            XDocument doc = XDocument.Load(file, LoadOptions.SetLineInfo);
            var links = new List<Action<GameObject>>();
            GameObject root = Build(doc.Root, null, assetPath, links, Path.GetFileNameWithoutExtension(file));
            foreach (Action<GameObject> link in links) link(root);
            return root;
        }

        static Exception Error(string file, XElement e, string message) =>
            new InvalidDataException($"{file}({((IXmlLineInfo)e).LineNumber}): <{e.Name.LocalName}>: {message}");

        static GameObject Build(XElement e, Transform parent, string file, List<Action<GameObject>> links, string defaultName)
        {
            if (e.Name.LocalName != "GameObject") throw Error(file, e, "expected a GameObject");
            var go = new GameObject((string)e.Attribute("name") ?? defaultName, false);
            if (parent is not null) { go.transformValue.parentValue = parent; parent.children.Add(go.transformValue); }
            foreach (XAttribute a in e.Attributes())
            {
                switch (a.Name.LocalName)
                {
                    case "name": break;
                    case "active": go.activeSelfValue = (bool)Parse(a.Value, typeof(bool), file, e); break;
                    case "tag": go.tag = a.Value; break;
                    case "layer":
                        go.layer = int.TryParse(a.Value, out int n) ? n : LayerMask.NameToLayer(a.Value);
                        if (go.layer < 0 || go.layer > 31) throw Error(file, e, $"unknown layer '{a.Value}'");
                        break;
                    default: throw Error(file, e, $"unknown attribute '{a.Name.LocalName}'");
                }
            }
            foreach (XElement child in e.Elements())
            {
                if (child.Name.LocalName == "GameObject") { Build(child, go.transformValue, file, links, "GameObject"); continue; }
                Type type = ComponentType(child.Name.LocalName) ?? throw Error(file, child, "unknown component type");
                Component c = go.AddComponent(type);
                foreach (XAttribute a in child.Attributes()) Set(c, a, file, child, links);
            }
            // As the editor does when a control is added: its graphic is the one on its object.
            foreach (Selectable s in go.components.OfType<Selectable>())
                if (s.targetGraphic == null) s.targetGraphic = go.GetComponent<Graphic>();
            return go;
        }

        static Type ComponentType(string name)
        {
            if (componentTypes == null)
            {
                foreach (string a in new[] { "Game", "Plugins" })
                    try { Assembly.Load(a); } catch (Exception) { }
                componentTypes = new Dictionary<string, Type>();
                // The game's and plug-ins' types come first, then the engine's own.
                var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name)).Append(engine);
                foreach (Assembly a in assemblies)
                    foreach (Type t in Types(a))
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                        {
                            componentTypes.TryAdd(t.Name, t);
                            componentTypes.TryAdd(t.FullName, t);
                        }
            }
            return componentTypes.TryGetValue(name, out Type type) ? type : null;
        }

        static Type[] Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        // A script's public or [SerializeField] field; an engine component's serialized field
        // (m_Text for "text", set as Unity loads it, past the property); else a public property.
        static (Type type, Action<object> set) Member(Component c, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            string backing = "m_" + char.ToUpperInvariant(name[0]) + name.Substring(1);
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                // This stub still sets a public field marked [NonSerialized]; Unity's serializer
                // skips such fields.
                if (f != null && t.Assembly != engine && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                    return (f.FieldType, v => f.SetValue(c, v));
                f = t.GetField(backing, flags);
                if (f != null && t.Assembly == engine) return (f.FieldType, v => f.SetValue(c, v));
            }
            // Unity's serializer never sets properties, so this stub runs setter code, and
            // whatever that setter triggers, which loading a real Unity prefab would not.
            PropertyInfo p = c.GetType().GetProperties().FirstOrDefault(x => x.Name == name && x.SetMethod != null && x.SetMethod.IsPublic);
            return p == null ? (null, null) : (p.PropertyType, v => p.SetValue(c, v));
        }

        static void Set(Component c, XAttribute a, string file, XElement e, List<Action<GameObject>> links)
        {
            string name = a.Name.LocalName;
            (Type type, Action<object> set) = Member(c, name);
            if (type == null) throw Error(file, e, $"no field or property '{name}' on {c.GetType().Name}");
            try
            {
                if (IsReference(type) && !a.Value.StartsWith("Assets/"))
                    links.Add(root => set(Reference(root, a.Value, type, file, e)));
                else set(Parse(a.Value, type, file, e));
            }
            catch (Exception x) when (!(x is InvalidDataException))
            {
                throw Error(file, e, $"bad value for '{name}': {x.Message}");
            }
        }

        static Type Element(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool IsReference(Type t)
        {
            Type one = Element(t) ?? t;
            return one == typeof(GameObject) || typeof(Component).IsAssignableFrom(one);
        }

        static object Reference(GameObject root, string value, Type type, string file, XElement e)
        {
            Type one = Element(type);
            if (one == null) return Find(root, value.Trim(), type, file, e);
            return List(value.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).Select(s => Find(root, s, one, file, e)), type, one);
        }

        static object Find(GameObject root, string path, Type type, string file, XElement e)
        {
            GameObject target = path == "" || path == "." ? root : root.transformValue.Find(path)?.gameObject;
            if (target is null) throw Error(file, e, $"no object '{path}' in the prefab");
            if (type == typeof(GameObject)) return target;
            return target.GetComponent(type) ?? throw Error(file, e, $"'{path}' has no {type.Name}");
        }

        static object List(IEnumerable<object> items, Type type, Type one)
        {
            object[] all = items.ToArray();
            if (type.IsArray)
            {
                Array a = Array.CreateInstance(one, all.Length);
                for (int i = 0; i < all.Length; i++) a.SetValue(all[i], i);
                return a;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (object o in all) list.Add(o);
            return list;
        }

        static float[] Floats(string s, int min, int max)
        {
            float[] f = s.Split(',').Select(x => float.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
            if (f.Length < min || f.Length > max) throw new FormatException($"expected {min} to {max} numbers in '{s}'");
            return f;
        }

        static object Parse(string s, Type t, string file, XElement e)
        {
            if (t == typeof(string)) return s;
            if (t == typeof(bool)) return s == "1" || (s != "0" && bool.Parse(s));
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2)) { float[] f = Floats(s, 2, 2); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { float[] f = Floats(s, 2, 3); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
            if (t == typeof(Vector4)) { float[] f = Floats(s, 4, 4); return new Vector4(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Color)) { float[] f = Floats(s, 3, 4); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
            if (t == typeof(Color32)) return (Color32)(Color)Parse(s, typeof(Color), file, e);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var prefab = (GameObject)Assets.Load(s, typeof(GameObject)) ?? throw Error(file, e, $"no prefab '{s}'");
                return t == typeof(GameObject) ? prefab : prefab.GetComponent(t) ?? throw Error(file, e, $"'{s}' has no {t.Name}");
            }
            if (typeof(Object).IsAssignableFrom(t)) return Assets.Load(s, t) ?? throw Error(file, e, $"no asset '{s}'");
            Type one = Element(t);
            if (one != null) return List(s.Split(';').Where(x => x.Trim().Length > 0).Select(x => Parse(x.Trim(), one, file, e)), t, one);
            // A type that converts from a plain value (an obscured int, say) takes that value.
            MethodInfo conv = t.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType != t
                    && (m.GetParameters()[0].ParameterType.IsPrimitive || m.GetParameters()[0].ParameterType == typeof(string)));
            if (conv != null) return conv.Invoke(null, new[] { Parse(s, conv.GetParameters()[0].ParameterType, file, e) });
            throw Error(file, e, $"can't read a {t.Name} from '{s}'");
        }
    }
}

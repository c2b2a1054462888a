// Stand-in for the Unity engine (not the engine itself): Object.Instantiate. A copy of a hierarchy
// gets new components (their constructors run) whose serialized fields are copied from the
// original; references into the copied hierarchy point at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Clone
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool asRoot, string name = null)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                Object asset = original.CopyAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component from) CopyFields(from, p.Value, from.GetType(), map, 0);
            copy.name = name ?? src.name + "(Clone)";

            Transform st = src.transform, ct = copy.transform;
            if (asRoot && st.parentValue is not null)
            {
                ct.localPosition = st.position;
                ct.localRotation = st.rotation;
                ct.localScale = st.lossyScale;
            }
            bool inScene = parent is null || parent.gameObject.inScene;
            foreach (GameObject g in copy.Descendants(true))
            {
                g.inScene = inScene;
                if (inScene) foreach (Component c in g.components) Runtime.Register(c);
            }
            ct.parentValue = parent;
            if (parent is not null) parent.children.Add(ct); else if (inScene) Runtime.roots.Add(copy);
            if (parent is not null && worldPositionStays)
            {
                ct.position = st.position;
                ct.rotation = st.rotation;
                ct.localScale = Vector3.Unscale(st.lossyScale, parent.lossyScale);
            }
            Runtime.Sync(copy);
            return map[original];
        }

        // New objects and components of the same types, outside the scene, no fields copied yet.
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelfValue = src.activeSelfValue };
            if (src.transformValue is RectTransform) go.transformValue.BecomeRect();
            map[src] = go;
            map[src.transformValue] = go.transformValue;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transformValue.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transformValue.parentValue = go.transformValue;
                go.transformValue.children.Add(cc.transformValue);
            }
            return go;
        }

        // The engine's own components copy all their state; scripts copy their public and
        // [SerializeField] fields, as Unity serializes them. Listeners added from code are not copied.
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] f)) return f;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo fi in t.GetFields(flags))
                {
                    // UnityEvent fields are never copied, so a copy keeps the event its
                    // constructor made, whereas Unity copies the event's serialized persistent
                    // listeners.
                    if ((fi.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(UnityEventBase).IsAssignableFrom(fi.FieldType)) continue;
                    if (t.Assembly == engine || Serialized(fi)) list.Add(fi);
                }
            return fieldCache[type] = list.ToArray();
        }

        internal static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && SerializedType(f.FieldType);

        static bool SerializedType(Type t)
        {
            if (t.IsArray) return SerializedType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializedType(t.GetGenericArguments()[0]);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(type)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null here. Unity's serializer gives a copied script an empty
            // string, an empty array or list, or a new object of a serializable class in place of
            // null.
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) n.Add(CopyValue(x, map, depth));
                return n;
            }
            if (depth < 10 && SerializedType(t))
            {
                // This copies the value's own runtime type, whereas Unity copies by the field's
                // declared type, so there a derived object in a base-typed field comes back as the
                // base type.
                object n = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}

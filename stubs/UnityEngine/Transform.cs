// Stand-in for the Unity engine (not the engine itself): Transform, RectTransform and
// RectTransformUtility. Rects are read with centred anchors: anchoredPosition is the local position.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        Vector3 positionValue;
        Quaternion rotationValue = Quaternion.identity;
        Vector3 eulerValue;
        Vector3 scaleValue = Vector3.one;
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => positionValue; set => positionValue = value; }
        public Vector3 localScale { get => scaleValue; set => scaleValue = value; }
        public Quaternion localRotation
        {
            get => rotationValue;
            set { rotationValue = value; eulerValue = value.eulerAngles; }
        }
        // The angles are kept as set, as Unity's inspector keeps them.
        public Vector3 localEulerAngles
        {
            get => eulerValue;
            set { eulerValue = value; rotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get => parentValue is null ? positionValue : parentValue.TransformPoint(positionValue);
            set => positionValue = parentValue is null ? value : parentValue.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentValue is null ? rotationValue : parentValue.rotation * rotationValue;
            set => localRotation = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentValue is null ? scaleValue : Vector3.Scale(parentValue.lossyScale, scaleValue);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = rotationValue * Vector3.Scale(scaleValue, p) + positionValue;
            return parentValue is null ? inParent : parentValue.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentValue is null ? p : parentValue.InverseTransformPoint(p);
            return Vector3.Unscale(Quaternion.Inverse(rotationValue) * (inParent - positionValue), scaleValue);
        }

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentValue is not null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentValue)) return;
            for (Transform t = p; t is not null; t = t.parentValue)
                if (ReferenceEquals(t, this)) throw new InvalidOperationException($"SetParent: {name} can't be its own ancestor");
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            GameObject go = gameObject;
            if (parentValue is null) Runtime.roots.Remove(go); else parentValue.children.Remove(this);
            parentValue = p;
            if (p is not null) p.children.Add(this); else if (go.inScene) Runtime.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                scaleValue = p is null ? ws : Vector3.Unscale(ws, p.lossyScale);
            }
            Runtime.Sync(go);
        }

        int SiblingCount => parentValue is not null ? parentValue.children.Count : Runtime.roots.Count;

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(SiblingCount - 1);
        public void SetSiblingIndex(int index)
        {
            if (parentValue is null && !Runtime.roots.Contains(gameObject)) return;
            index = Math.Max(0, Math.Min(index, SiblingCount - 1));
            if (parentValue is not null) { parentValue.children.Remove(this); parentValue.children.Insert(index, this); }
            else { Runtime.roots.Remove(gameObject); Runtime.roots.Insert(index, gameObject); }
        }

        // A path of child names separated by '/', inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        // Makes this object's transform a RectTransform, as AddComponent<RectTransform> does.
        internal void BecomeRect()
        {
            var r = new RectTransform { positionValue = positionValue, rotationValue = rotationValue,
                eulerValue = eulerValue, scaleValue = scaleValue, parentValue = parentValue, children = children };
            foreach (Transform c in children) c.parentValue = r;
            if (parentValue is not null) parentValue.children[parentValue.children.IndexOf(this)] = r;
            GameObject go = gameObject;
            go.components[go.components.IndexOf(this)] = r;
            r.gameObjectValue = go;
            go.transformValue = r;
            destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_SizeDelta = new Vector2(100, 100);
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// Anchors are only stored. They never move or stretch the rect here, while in Unity
        /// anchors that differ make the rect follow its parent's size.
        /// </summary>
        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // sizeDelta is taken as the full size, as Unity does only when both anchors coincide.
            // With pivot (0.5, 0.5) and size (100, 100), the local corners run from (-50, -50) to
            // (50, 50).
            float x0 = -m_Pivot.x * m_SizeDelta.x, y0 = -m_Pivot.y * m_SizeDelta.y;
            float x1 = x0 + m_SizeDelta.x, y1 = y0 + m_SizeDelta.y;
            fourCornersArray[0] = TransformPoint(new Vector3(x0, y0, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(x0, y1, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(x1, y1, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(x1, y0, 0));
        }

        internal bool Contains(Vector2 local)
        {
            float x0 = -m_Pivot.x * m_SizeDelta.x, y0 = -m_Pivot.y * m_SizeDelta.y;
            return local.x >= x0 && local.x <= x0 + m_SizeDelta.x && local.y >= y0 && local.y <= y0 + m_SizeDelta.y;
        }
    }

    public sealed class RectTransformUtility
    {
        // With no camera the canvas is drawn over the screen: world units are pixels.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            localPoint = rect.InverseTransformPoint(world);
            // This is always true here; Unity returns false when the screen point can't be
            // projected onto the rect's plane.
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            return rect.Contains(local);
        }
    }
}

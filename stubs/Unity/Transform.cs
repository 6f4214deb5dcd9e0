// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, sibling order, local and world
// position/rotation/scale; a RectTransform's world position is in screen pixels, as on an overlay canvas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] protected Vector3 localPos;
        [NonSerialized] Quaternion localRot = Quaternion.identity;
        [NonSerialized] Vector3 localScl = Vector3.one;

        internal override void Attach(GameObject go) => base.Attach(go);
        internal virtual void CopyLocal(Transform src) { localPos = src.localPos; localRot = src.localRot; localScl = src.localScl; }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.ToList().SelectMany(c => c.SelfAndDescendants()));

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var before = Engine.ActiveStates(gameObject);
            Vector3 pos = position; Quaternion rot = rotation;
            SetParentSilently(p);
            // Only position and rotation are restored here, whereas Unity's SetParent with
            // worldPositionStays also adjusts the local scale to keep the world scale.
            if (worldPositionStays) { position = pos; rotation = rot; }
            Engine.ApplyActiveChanges(before);
        }
        internal void SetParentSilently(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!gameObject.destroyed) Engine.roots.Add(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, whereas in Unity root objects also have a
            // sibling order within their scene.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public virtual Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? q : parentT.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = parentT == null ? p : parentT.InverseTransformPoint(p);
            var r = Quaternion.Inverse(localRot) * (q - localPosition);
            return new Vector3(Div(r.x, localScl.x), Div(r.y, localScl.y), Div(r.z, localScl.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
    }

    public class RectTransform : Transform
    {
        [NonSerialized] Vector2 anchoredPos, size = new Vector2(100, 100), pivotV = new Vector2(0.5f, 0.5f),
            anchorMinV = new Vector2(0.5f, 0.5f), anchorMaxV = new Vector2(0.5f, 0.5f);

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r) { anchoredPos = r.anchoredPos; size = r.size; pivotV = r.pivotV; anchorMinV = r.anchorMinV; anchorMaxV = r.anchorMaxV; }
        }

        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = new Vector2(Mathf.Lerp(anchorMinV.x, anchorMaxV.x, pivotV.x), Mathf.Lerp(anchorMinV.y, anchorMaxV.y, pivotV.y));
                return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
            }
        }

        public override Vector3 localPosition
        {
            get { var r = AnchorReference + anchoredPos; return new Vector3(r.x, r.y, localPos.z); }
            set { anchoredPos = new Vector2(value.x, value.y) - AnchorReference; localPos = value; }
        }
        public Vector2 anchoredPosition { get => anchoredPos; set => anchoredPos = value; }
        public Vector2 sizeDelta
        {
            get => size;
            set
            {
                if (size == value) return;
                size = value;
                foreach (var b in gameObject.GetComponents<Behaviour>())
                    if (b.isActiveAndEnabled) Engine.Send(b, "OnRectTransformDimensionsChange");
            }
        }
        public Vector2 pivot { get => pivotV; set => pivotV = value; }
        public Vector2 anchorMin { get => anchorMinV; set => anchorMinV = value; }
        public Vector2 anchorMax { get => anchorMaxV; set => anchorMaxV = value; }
        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                var s = size + new Vector2((anchorMaxV.x - anchorMinV.x) * pr.width, (anchorMaxV.y - anchorMinV.y) * pr.height);
                return new Rect(-pivotV.x * s.x, -pivotV.y * s.y, s.x, s.y);
            }
        }
    }
}

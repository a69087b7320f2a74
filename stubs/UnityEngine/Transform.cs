// Stand-in for Unity's Transform and RectTransform: the hierarchy (parent, children, root,
// foreach), positions (a child's world position is its parent's plus its local position; rotation
// and scale are kept per object and not applied to children), euler angles with LookAt, Rotate and
// RotateAround, and the RectTransform values the scripts read and write. Every GameObject here
// carries a RectTransform, so UI and scene objects behave alike.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Vector3 euler;
        internal Vector3 scale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            List<GameObject> tree = SelfAndDescendants();
            var before = tree.ConvertAll(g => g.activeInHierarchy);
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) position = world;
            for (int i = 0; i < tree.Count; i++)
                if (tree[i].activeInHierarchy != before[i]) Engine.ActiveChanged(tree[i], !before[i]);
        }

        internal List<GameObject> SelfAndDescendants()
        {
            var list = new List<GameObject>();
            var queue = new Queue<Transform>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                list.Add(t.gameObject);
                foreach (Transform c in t.children) queue.Enqueue(c);
            }
            return list;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
            set { localPos = parentTransform == null ? value : value - parentTransform.position; }
        }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 eulerAngles { get { return euler; } set { euler = value; } }

        /// <summary>Turns the object so that its forward axis points at the target.</summary>
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d.magnitude < 1e-6f) return;
            float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
            euler = new Vector3(Mathf.Repeat(pitch, 360f), Mathf.Repeat(yaw, 360f), 0);
        }
        public void LookAt(Transform target) { LookAt(target.position); }

        public void Rotate(Vector3 axis, float angle)
        {
            euler = new Vector3(Mathf.Repeat(euler.x + axis.x * angle, 360f), Mathf.Repeat(euler.y + axis.y * angle, 360f), Mathf.Repeat(euler.z + axis.z * angle, 360f));
        }
        public void Rotate(Vector3 eulers) { euler += eulers; }

        /// <summary>Moves the position around the point on the axis by angle degrees and turns the object with it.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis.normalized;
            Vector3 v = position - point;
            float a = angle * Mathf.Deg2Rad, cos = Mathf.Cos(a), sin = Mathf.Sin(a);
            Vector3 r = v * cos + Vector3.Cross(k, v) * sin + k * (Vector3.Dot(k, v) * (1 - cos));
            position = point + r;
            Rotate(k, angle);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 size = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { get { return localPos; } set { localPos = new Vector3(value.x, value.y, localPos.z); } }
        public Vector3 anchoredPosition3D { get { return localPos; } set { localPos = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(size, Vector2.one - pivot); }
            set { Vector2 d = value - offsetMax; size += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        public Rect rect { get { return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y); } }
    }
}

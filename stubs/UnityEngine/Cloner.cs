// Stand-in for what Unity does with serialized data: Instantiate's deep copy of an object tree,
// and SceneData, the host's helper that fills the serialized fields of a scene built in code the
// way a saved scene would have them filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        /// <summary>Serialized as Unity would: public or [SerializeField] script fields, and the stand-in's own state.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool own = t.Assembly == typeof(Object).Assembly;
                    if (own || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        /// <summary>Deep copy of the original's tree under parent; references into the tree, Button listeners included, point at the copies.</summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject root = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            List<GameObject> tree = root.transform.SelfAndDescendants();
            foreach (GameObject g in tree)
            {
                var copy = new GameObject(g == root ? g.name + "(Clone)" : g.name, false)
                {
                    activeSelfFlag = g.activeSelfFlag, tag = g.tag
                };
                map[g] = copy;
                map[g.transform] = copy.transform;
                pairs.Add((g.transform, copy.transform));
                if (g != root)
                {
                    Transform p = (Transform)map[g.transform.parent];
                    copy.transform.parentTransform = p;
                    p.children.Add(copy.transform);
                }
                foreach (Component c in g.components.Where(c => !(c is Transform)))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = copy;
                    copy.components.Add(n);
                    map[c] = n;
                    pairs.Add((c, n));
                }
            }
            foreach (var (from, to) in pairs)
                foreach (FieldInfo f in SerializedFields(from.GetType()))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            GameObject newRoot = (GameObject)map[root];
            if (parent != null)
            {
                newRoot.transform.parentTransform = parent;
                parent.children.Add(newRoot.transform);
            }
            foreach (GameObject g in tree)
            {
                var copy = (GameObject)map[g];
                if (copy.activeInHierarchy) Engine.ActiveChanged(copy, true);
            }
            return (T)map[original];
        }

        /// <summary>A listener on an object of the tree, or a lambda that captured one, is pointed at the copy.</summary>
        static Delegate RemapListener(Delegate d, Dictionary<Object, Object> map)
        {
            object target = d.Target;
            if (target is Object t) return map.TryGetValue(t, out Object nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d;
            if (target == null || !target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) return d;
            object closure = Activator.CreateInstance(target.GetType());
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(closure, f.GetValue(target) is Object o && map.TryGetValue(o, out Object no) ? no : f.GetValue(target));
            return Delegate.CreateDelegate(d.GetType(), closure, d.Method);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object n) ? n : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case UnityEventBase e:
                    var ev = (UnityEventBase)Activator.CreateInstance(e.GetType(), true);
                    foreach (Delegate d in e.listeners) ev.listeners.Add(RemapListener(d, map));
                    return ev;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object x in l) list.Add(Remap(x, map));
                    return list;
                default:
                    return value;
            }
        }
    }

    /// <summary>
    /// The host's helper for building a scene in code: it fills the serialized fields as a saved
    /// scene has them. A null field of a GameObject or Component type gets the nearest ancestor
    /// holding that component, else a new child object carrying it (filled the same way in turn);
    /// a field whose name contains "prefab" gets a template kept out of the scene, which Instantiate
    /// copies; null arrays and lists become empty, null strings empty, null serializable objects new.
    /// Only script types are looked for among the ancestors; an engine component (Image, Animator,
    /// ...) is always the field owner's own child. A template cannot point at the scene, so its
    /// fields of its owner's type stay null, for the owner to set after Instantiate.
    /// </summary>
    public static class SceneData
    {
        public static void Fill(GameObject root) { Fill(root, null); }

        static void Fill(GameObject root, Type owner)
        {
            var work = new Queue<GameObject>();
            work.Enqueue(root);
            while (work.Count > 0)
            {
                GameObject g = work.Dequeue();
                foreach (Component c in g.components.ToArray())
                {
                    if (c.GetType().Assembly == typeof(Object).Assembly) continue;
                    foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
                        if ((f.GetValue(c) == null || f.GetValue(c) is Object o && !o) && (owner == null || !f.FieldType.IsAssignableFrom(owner)))
                            f.SetValue(c, Make(f, g, c));
                }
                foreach (Transform child in g.transform.children.ToArray()) work.Enqueue(child.gameObject);
            }
        }

        static object Make(FieldInfo f, GameObject owner, Component c)
        {
            Type t = f.FieldType;
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            bool isObject = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (!isObject)
                return t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null || !(t.IsSerializable || typeof(UnityEventBase).IsAssignableFrom(t))
                    ? null : Activator.CreateInstance(t);
            if (t.IsAbstract) return null;
            if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Engine.BuildingTemplate = true;
                var template = new GameObject(f.Name);
                Engine.BuildingTemplate = false;
                Object made = Attach(template, t);
                Fill(template, c.GetType());
                return made;
            }
            if (t.Assembly != typeof(Object).Assembly)
                for (Transform a = owner.transform.parent; a != null; a = a.parent)
                {
                    Component found = a.gameObject.GetComponent(t);
                    if (found != null) return found;
                }
            var child = new GameObject(f.Name);
            child.transform.SetParent(owner.transform, false);
            return Attach(child, t);
        }

        static Object Attach(GameObject g, Type t)
        {
            if (t == typeof(GameObject)) return g;
            return g.AddComponent(t);
        }
    }
}

// The stand-in's own player loop (Unity cannot run here). It does what Unity does for the
// scripts: Awake/OnEnable on creation or activation, Start before the first Update, FixedUpdate at
// Time.fixedDeltaTime steps, Update, coroutines and Invoke, Animator states, LateUpdate, Destroy
// at the end of the frame, scene activation, and the application messages the host sends. An
// exception in a script callback is logged and the loop goes on. The host (example, tests) calls
// Frame with the frame time and registers a builder for each scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferAwake;
        internal static AsyncOperation pendingScene;

        /// <summary>Builders of the scenes, by name; SceneManager.LoadSceneAsync runs them.</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        /// <summary>Set while SceneData makes prefab templates: objects made then stay out of the scene.</summary>
        internal static bool BuildingTemplate;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by script callbacks, logged and kept.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Forgets every object and timer, for a fresh start of the game in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            all.Clear(); pendingDestroy.Clear(); invokes.Clear(); Exceptions.Clear();
            SceneBuilders.Clear(); pendingScene = null; QuitRequested = false; deferAwake = 0;
            Time.Reset(); Input.Reset();
        }

        internal static void Register(GameObject go) { all.Add(go); }
        /// <summary>Every object without a parent, prefab templates included, for the host's scene builders.</summary>
        public static List<GameObject> Roots() { return all.Where(g => !g.destroyed && g.transform.parent == null).ToList(); }
        internal static List<GameObject> Live() { return all.Where(g => !g.destroyed && !g.IsTemplate).ToList(); }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject g in Live())
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb) yield return mb;
        }
        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabledFlag && mb.go.activeInHierarchy; }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methods[(type, name)] = m;
            return m;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (args == null || args.Length == 0)) args = new object[] { ps[0].HasDefaultValue ? ps[0].DefaultValue : null };
                return m.Invoke(target, ps.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (Exception e) { LogException(e); }
            return null;
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m, args);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && deferAwake == 0 && c.go.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Message(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (deferAwake > 0) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Animator anim)
                {
                    if (active) anim.Activated(); else anim.ResetState();
                }
                if (!(c is MonoBehaviour mb)) continue;
                if (active) Wake(mb);
                else
                {
                    mb.StopAllCoroutines();
                    if (mb.awoken && mb.enabledFlag) Message(mb, "OnDisable");
                }
            }
        }

        /// <summary>Runs a scene builder as loading a scene does: Awake and OnEnable come after every object and field is in place.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(g);
            deferAwake++;
            try { SceneBuilders[name](); }
            finally { deferAwake--; }
            foreach (GameObject g in Live())
                if (g.activeInHierarchy) ActiveChanged(g, true);
        }

        internal static void Step(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any yield other than WaitForSeconds or a nested IEnumerator, null included,
                // resumes on the next frame that advances time, after Update and Invoke; Unity
                // instead holds a yielded AsyncOperation until it is done and resumes
                // WaitForEndOfFrame later in the same frame.
                co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : Time.time + 1e-6f;
                return;
            }
            co.done = true;
            co.owner.routines.Remove(co);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay) { invokes.Add((mb, method, Time.time + delay)); }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method)); }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in go.transform.SelfAndDescendants())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    all.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken && mb.enabledFlag && mb.go.activeInHierarchy) Message(mb, "OnDisable");
                if (mb.awoken) Message(mb, "OnDestroy");
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        /// <summary>One frame of Unity's player loop, dt seconds after the previous one.</summary>
        public static void Frame(float dt)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (Runs(mb) && !mb.started) { mb.started = true; Message(mb, "Start"); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Behaviours().ToList()) if (Runs(mb) && mb.started) Message(mb, "FixedUpdate");
            }
            List<MonoBehaviour> list = Behaviours().ToList();
            foreach (MonoBehaviour mb in list) if (Runs(mb) && mb.started) Message(mb, "Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.mb.destroyed) Message(inv.mb, inv.method);
            }
            foreach (MonoBehaviour mb in list)
                foreach (Coroutine co in mb.routines.ToList())
                    if (!co.done && co.resumeAt <= Time.time && !mb.destroyed) Step(co);
            foreach (GameObject g in Live())
                if (g.activeInHierarchy)
                    foreach (Animator a in g.GetComponents<Animator>()) a.Tick(dt);
            foreach (MonoBehaviour mb in Behaviours().ToList()) if (Runs(mb) && mb.started) Message(mb, "LateUpdate");
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene != null)
            {
                pendingScene.Ready();
                if (pendingScene.allowSceneActivation)
                {
                    AsyncOperation op = pendingScene;
                    pendingScene = null;
                    LoadScene(op.sceneName);
                    op.Done();
                }
            }
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause(paused) to every running script, as a phone does on going to the background.</summary>
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void ApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }
        public static void ApplicationQuit() { Broadcast("OnApplicationQuit"); }

        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours().ToList()) if (Runs(mb)) Message(mb, message, args);
        }
    }
}

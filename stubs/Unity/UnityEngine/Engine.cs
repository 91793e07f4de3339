// Stand-in for the Unity player loop: MonoBehaviour with its messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit), coroutines and InvokeRepeating on
// simulated time, end-of-frame Destroy and scene loading. The host (or a test) drives it with
// Engine.Step; nothing here sleeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unity resumes after the next physics step; no FixedUpdate runs here, so Advance treats this
    /// like yield null and resumes on the next frame.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running coroutine: a stack of iterators (nested ones on top) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private int resumeFrame;
        private float resumeTime;
        private Coroutine waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (waitingOn != null) return waitingOn.done;
                return Engine.frame >= resumeFrame && Time.time >= resumeTime;
            }
        }

        internal void Advance()
        {
            waitingOn = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.Report(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                resumeFrame = Engine.frame + 1;
                resumeTime = 0f;
                if (current is WaitForSeconds wait) resumeTime = Time.time + wait.seconds;
                else if (current is Coroutine other) waitingOn = other;
                return;
            }
        }
    }

    /// <summary>
    /// Has no isDone or progress, unlike Unity's; a coroutine that yields one waits one frame, like
    /// any yield that Advance does not recognise.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public static class Time
    {
        internal static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static int frame;
        internal static int creating;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<(string name, bool additive)> pendingLoads = new List<(string, bool)>();

        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public float next;
            public float rate;
        }

        /// <summary>The host registers how each scene is built: the builder creates its objects.</summary>
        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>Every live object, for the host to show.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(g => !g.destroyed); }
        }

        /// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.scale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in Live().ToList())
            {
                if (mb.started || !mb.live) continue;
                mb.started = true;
                object result = Call(mb, "Start");
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            // No FixedUpdate message is ever sent; Unity calls it on its fixed physics steps.
            foreach (MonoBehaviour mb in Live().ToList()) if (mb.live && mb.started) Call(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !c.Ready) continue;
                c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Invoke i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.next > Time.time) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                i.next += i.rate > 0f ? i.rate : float.PositiveInfinity;
                Call(i.owner, i.method);
            }
            foreach (MonoBehaviour mb in Live().ToList()) if (mb.live && mb.started) Call(mb, "LateUpdate");
            Input.EndFrame();
            FlushDestroyed();
            while (pendingLoads.Count > 0)
            {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Load(load.name, load.additive);
            }
        }

        /// <summary>Runs frames until that much game time has gone by.</summary>
        public static void Run(float seconds, float frameTime)
        {
            float end = Time.time + seconds * Time.scale;
            while (Time.time < end) Step(frameTime);
        }

        /// <summary>What Unity does when the player quits: OnApplicationQuit everywhere, prefs saved.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Live().ToList()) Call(mb, "OnApplicationQuit");
            // Unlike Unity at exit, no OnDisable or OnDestroy follows, and all objects stay in
            // place.
            PlayerPrefs.Save();
        }

        /// <summary>Unloads everything, kept objects too, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) if (g.transform.parent == null) destroyQueue.Add(g);
            FlushDestroyed();
            coroutines.Clear();
            invokes.Clear();
            loadedScenes.Clear();
            pendingLoads.Clear();
            Time.scale = 1f;
            Time.time = 0f;
        }

        internal static void RequestLoad(string name, bool additive)
        {
            pendingLoads.Add((name, additive));
        }

        /// <summary>Builds a scene now: the old one's objects go unless kept, the builder makes the new
        /// ones, then they wake (Awake, OnEnable) as a loaded scene does.</summary>
        public static void Load(string name, bool additive)
        {
            if (name == null || !builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (!additive)
            {
                foreach (GameObject g in objects.ToList())
                    if (g.transform.parent == null && !g.keptOnLoad) destroyQueue.Add(g);
                FlushDestroyed();
                coroutines.RemoveAll(c => !c.owner);
                loadedScenes.Clear();
            }
            loadedScenes.Add(name);
            int first = objects.Count;
            creating++;
            try { build(); }
            finally { creating--; }
            foreach (GameObject g in objects.Skip(first).ToList()) Refresh(g);
            FlushDestroyed();
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed)
                    foreach (Component c in g.components.ToList())
                        if (c is MonoBehaviour mb && mb.live && !mb.destroyed) yield return mb;
        }

        /// <summary>Brings a component's messages up to date with its object's active flag and its
        /// enabled flag: Awake once when first active, OnEnable/OnDisable on each change.</summary>
        internal static void Refresh(GameObject g, Component only = null)
        {
            if (creating > 0 || g.destroyed) return;
            foreach (Component c in only != null ? new List<Component> { only } : g.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (g.activeInHierarchy && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool nowLive = mb.enabled && g.activeInHierarchy && !mb.destroyed;
                if (nowLive != mb.live)
                {
                    mb.live = nowLive;
                    Call(mb, nowLive ? "OnEnable" : "OnDisable");
                }
                if (!g.activeInHierarchy) foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
            }
        }

        private static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go)
                {
                    foreach (GameObject g in go.transform.Descendants().ToList())
                    {
                        foreach (Component c in g.components.ToList()) DestroyComponent(c);
                        g.destroyed = true;
                        objects.Remove(g);
                    }
                    go.transform.parent?.children.Remove(go.transform);
                }
                else if (o is Component c && !(c is Transform))
                {
                    // A Transform given to Destroy is skipped silently here; Unity refuses it with
                    // an error message.
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live) Call(mb, "OnDisable");
                mb.live = false;
                if (mb.awoken) Call(mb, "OnDestroy");
                foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
            }
            c.destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }
}

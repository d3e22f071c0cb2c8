// Stand-in for the Unity engine (UnityEngine): the player loop. StandIn is the stand-in-only entry the host and
// tests call; Engine runs the lifecycle messages, coroutines, Invoke, deferred destroys and scene builds as Unity orders them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        /// <summary>One frame: advances Time, runs Later actions, Start, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, pending destroys and scene loads.</summary>
        public static void Step(float deltaTime) { Engine.Step(deltaTime); }
        /// <summary>Runs the action at the next Step.</summary>
        public static void Later(Action action) { Engine.later.Add(action); }
        /// <summary>The builder creates the scene's objects; SceneManager.LoadScene(buildIndex or name) calls it.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) { SceneManager.Register(buildIndex, name, build); }
        /// <summary>Destroys every object and clears scenes, registrations, time, queues and caches.</summary>
        public static void Reset() { Engine.Reset(); QuitRequested = false; }
        /// <summary>Set by Application.Quit: the player is asked to end, as a device ends the app.</summary>
        public static bool QuitRequested { get; internal set; }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static float unscaledDeltaTime { get { return Engine.unscaledDeltaTime; } }
        public static int frameCount { get { return Engine.frameCount; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
        /// <summary>
        /// These two are only stored: Step never caps deltaTime at maximumDeltaTime as Unity does,
        /// and no FixedUpdate runs on fixedDeltaTime.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    internal sealed class Invocation
    {
        public MonoBehaviour owner; public string method; public double due; public float repeat; public bool done;
    }

    internal static class Engine
    {
        internal static double time, unscaledTime;
        internal static float deltaTime, unscaledDeltaTime, timeScale = 1f;
        internal static int frameCount;
        internal static bool inStep;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static List<Action> later = new List<Action>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroy = new List<KeyValuePair<Object, double>>();

        // Scene build: lifecycle of the building scene's objects waits until the builder returns (as a scene file is loaded whole).
        internal static SceneData building;
        static bool awakening;
        static List<Component> buildQueue = new List<Component>();
        internal static readonly List<Action> buildChecks = new List<Action>();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static object Send(object target, string message)
        {
            MethodInfo m = Method(target.GetType(), message);
            return m == null ? null : Call(target, m);
        }

        internal static void Try(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabledField; }

        internal static bool Suppressed(GameObject g) { return building != null && !awakening && g.RootScene == building.handle; }

        // Awake (once) then OnEnable, for a component whose object is active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.destroyed && !c.enabledCalled && IsEnabled(c) && c.go.activeInHierarchy) { c.enabledCalled = true; Send(c, "OnEnable"); }
        }

        internal static void Sleep(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        internal static void Attached(Component c)
        {
            components.Add(c);
            if (Suppressed(c.go)) buildQueue.Add(c);
            else Wake(c);
        }

        internal static void Activate(GameObject g)
        {
            if (Suppressed(g)) return;
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (ReferenceEquals(c.go, g)) Wake(c);
            }
            foreach (Transform t in g.transform.children.ToArray())
                if (t.go.activeSelfField && ReferenceEquals(t.parentT, g.transform)) Activate(t.go);
        }

        internal static void Deactivate(GameObject g)
        {
            if (Suppressed(g)) return;
            foreach (Component c in g.components.ToArray())
            {
                Sleep(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, null);
            }
            foreach (Transform t in g.transform.children.ToArray())
                if (t.go.activeSelfField) Deactivate(t.go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || b.go == null || Suppressed(b.go) || !b.go.activeInHierarchy) return;
            if (b.enabledField) Wake(b); else Sleep(b);
        }

        internal static void Build(SceneData scene, Action build)
        {
            SceneData prevBuilding = building; bool prevAwakening = awakening; List<Component> prevQueue = buildQueue;
            building = scene; awakening = false; buildQueue = new List<Component>();
            int checks = buildChecks.Count;
            try
            {
                if (build != null) Try(build);
                for (int i = checks; i < buildChecks.Count; i++) buildChecks[i]();
                buildChecks.RemoveRange(checks, buildChecks.Count - checks);
                awakening = true;
                for (int i = 0; i < buildQueue.Count; i++) Wake(buildQueue[i]);
            }
            finally { building = prevBuilding; awakening = prevAwakening; buildQueue = prevQueue; }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Run(co);
            return co;
        }

        // Steps the coroutine until it yields something to wait for, or ends.
        static void Run(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.frame = frameCount;
                if (y is WaitForSeconds w) co.resumeAt = time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (frameCount <= co.frame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return time >= co.resumeAt;
                case WaitForEndOfFrame _: return false;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co)) Run(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner) && (match == null || match(co))) co.done = true;
        }

        // ---- Invoke ----
        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = time + delay, repeat = repeat });
        }

        static void RunInvokes()
        {
            invokes.RemoveAll(i => i.done);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.done) continue;
                if (inv.owner.destroyed) { inv.done = true; continue; }
                if (time < inv.due) continue;
                if (inv.repeat > 0) inv.due += inv.repeat; else inv.done = true;
                MethodInfo m = Method(inv.owner.GetType(), inv.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                    inv.done = true;
                }
                else Call(inv.owner, m);
            }
        }

        // ---- destroy ----
        internal static void Destroy(Object o, float t)
        {
            if (o is null || o.destroyed) return;
            if (t > 0) timedDestroy.Add(new KeyValuePair<Object, double>(o, time + t));
            else if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void ProcessDestroys()
        {
            for (int i = timedDestroy.Count - 1; i >= 0; i--)
                if (time >= timedDestroy[i].Value) { toDestroy.Add(timedDestroy[i].Key); timedDestroy.RemoveAt(i); }
            for (int guard = 0; toDestroy.Count > 0 && guard < 100; guard++)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            switch (o)
            {
                case GameObject g: DestroyObject(g); break;
                case Transform t: Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead."); break;
                case Component c:
                    Sleep(c);
                    if (c is MonoBehaviour mb) Forget(mb);
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                    c.go.components.Remove(c);
                    break;
                default:
                    if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
                    o.destroyed = true;
                    break;
            }
        }

        static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb, null);
            foreach (Invocation i in invokes) if (ReferenceEquals(i.owner, mb)) i.done = true;
        }

        static void DestroyObject(GameObject g)
        {
            if (g.activeInHierarchy) Deactivate(g);
            var all = new List<GameObject>();
            Collect(g, all);
            foreach (GameObject x in all)
                foreach (Component c in x.components.ToArray())
                {
                    if (c is MonoBehaviour mb) Forget(mb);
                    if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                    c.destroyed = true;
                }
            g.transform.parentT?.children.Remove(g.transform);
            g.transform.parentT = null;
            foreach (GameObject x in all) x.destroyed = true;
            objects.RemoveAll(x => x.destroyed);
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform t in g.transform.children) Collect(t.go, into);
        }

        // ---- the frame ----
        internal static void Step(float dt)
        {
            if (inStep) throw new InvalidOperationException("StandIn.Step called inside a frame");
            inStep = true;
            try
            {
                frameCount++;
                unscaledDeltaTime = dt;
                // Unity limits deltaTime to Time.maximumDeltaTime; here the whole given step is
                // used, so Step(2f) moves time by 2 s times timeScale.
                deltaTime = dt * timeScale;
                time += deltaTime;
                unscaledTime += dt;
                ProcessDestroys();   // destroys asked for between frames (a scene build, the host) are done before the frame

                List<Action> actions = later;
                later = new List<Action>();
                foreach (Action a in actions) Try(a);

                components.RemoveAll(c => c.destroyed);
                Component[] snap = components.ToArray();
                foreach (Component c in snap)
                    if (!c.started && Live(c))
                    {
                        c.started = true;
                        if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb && Live(c)) mb.StartCoroutine(routine);
                    }
                // Only Start, Update and LateUpdate are sent each frame; Unity's FixedUpdate,
                // physics and collision messages, OnGUI and rendering callbacks have no
                // counterpart in this loop.
                foreach (Component c in snap) if (c.started && Live(c)) Send(c, "Update");
                ResumeCoroutines(false);
                RunInvokes();
                foreach (Component c in snap) if (c.started && Live(c)) Send(c, "LateUpdate");
                ResumeCoroutines(true);
                ProcessDestroys();
                SceneManager.EndOfFrame();
            }
            finally { inStep = false; }
        }

        static bool Live(Component c) { return !c.destroyed && c.enabledCalled && c.go.activeInHierarchy; }

        internal static void Reset()
        {
            for (int guard = 0; guard < 5; guard++)
            {
                GameObject[] roots = objects.FindAll(g => !g.destroyed && g.transform.parentT == null).ToArray();
                if (roots.Length == 0) break;
                foreach (GameObject g in roots) DestroyNow(g);
            }
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear();
            toDestroy.Clear(); timedDestroy.Clear(); later.Clear(); buildChecks.Clear();
            building = null; awakening = false; buildQueue = new List<Component>();
            time = unscaledTime = 0; deltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f;
            Time.maximumDeltaTime = 1f / 3f; Time.fixedDeltaTime = 0.02f;
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }
    }
}

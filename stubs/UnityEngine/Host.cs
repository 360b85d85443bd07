// Plain stand-in for the Unity engine: the player loop (Host), lifecycle messages called by name,
// coroutines, Invoke timers, deferred Destroy, Time and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour host;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal bool done;
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>What the start and the tests use in place of the Unity player.</summary>
    public static class Host
    {
        public static string PrefsPath;
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static float FixedDeltaTime = -1;
        public static readonly List<Action> Ticks = new List<Action>();
        public static readonly List<Func<bool>> BusyChecks = new List<Func<bool>>();
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<WWW> requests = new List<WWW>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame = -1;
        internal static int frameCount;
        internal static int scriptDepth; // > 0 while the engine runs script code (which then handles its own exceptions)
        internal static double time;
        internal static float deltaTime;

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        public static IEnumerable<GameObject> Roots
        {
            get { return roots.ToArray(); }
        }

        /// <summary>Drops the scene and the prefabs (their objects then compare equal to null) and all pending work.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots)
                MarkDestroyed(go);
            foreach (GameObject go in prefabs)
                MarkDestroyed(go);
            roots.Clear();
            prefabs.Clear();
            pendingDestroy.Clear();
            requests.Clear();
            routines.Clear();
            invokes.Clear();
            Ticks.Clear();
            BusyChecks.Clear();
            Errors.Clear();
            Input.Current = new Touch[0];
            PlayerPrefs.Unload();
            lastFrame = -1;
            deltaTime = 0;
        }

        public static bool IsBusy
        {
            get
            {
                foreach (Coroutine c in routines)
                    if (!c.done)
                        return true;
                foreach (WWW w in requests)
                    if (!w.isDone)
                        return true;
                foreach (Func<bool> f in BusyChecks.ToArray())
                    if (f())
                        return true;
                return false;
            }
        }

        public static void MarkPrefab(GameObject go)
        {
            GameObject root = go.Root;
            roots.Remove(root);
            root.prefab = true;
            prefabs.Add(root);
            Refresh(root);
        }

        /// <summary>One frame: Start, Update, coroutines, due invokes, Ticks, then end of frame.</summary>
        public static void RunFrame()
        {
            frameCount++;
            double now = clock.Elapsed.TotalSeconds;
            if (FixedDeltaTime >= 0)
                deltaTime = FixedDeltaTime;
            else
                deltaTime = lastFrame < 0 ? 0.02f : (float)Math.Min(0.1, now - lastFrame);
            lastFrame = now;
            time += deltaTime;

            List<Behaviour> all = new List<Behaviour>();
            foreach (GameObject r in roots.ToArray())
                Collect(r, all);
            foreach (Behaviour b in all)
                if (!b.started && b.enabledValue && b.go.Live)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (Behaviour b in all)
                if (b.started && b.enabledValue && b.go.Live)
                    Call(b, "Update");

            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || c.wait is WaitForEndOfFrame)
                    continue;
                if (c.host.destroyed || c.host.go == null || c.host.go.destroyed)
                {
                    Stop(c);
                    continue;
                }
                if (Ready(c))
                    Step(c);
            }

            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.due > time || !invokes.Contains(inv))
                    continue;
                invokes.Remove(inv);
                if (inv.target.destroyed)
                    continue;
                if (FindMethod(inv.target.GetType(), inv.method) == null)
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                Call(inv.target, inv.method);
            }

            foreach (Action tick in Ticks.ToArray())
                Guard(tick);

            // These coroutines resume after the Ticks in the same frame, before deferred destroys;
            // Unity resumes them after the frame is rendered.
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.wait is WaitForEndOfFrame)
                    Step(c);
            routines.RemoveAll(c => c.done);
            requests.RemoveAll(w => w.isDone);

            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                Guard(() => DestroyNow(o));
            }
        }

        static void Collect(GameObject go, List<Behaviour> into)
        {
            if (!go.activeSelfValue)
                return;
            foreach (Component c in go.components)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enabledValue)
                    into.Add(b);
            }
            foreach (Transform t in go.transform.children)
                Collect(t.go, into);
        }

        // ---- lifecycle messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m))
                return m;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                    break;
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a parameterless method by name (any access); an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return;
            try
            {
                object result;
                scriptDepth++;
                try
                {
                    result = m.Invoke(c, null);
                }
                finally
                {
                    scriptDepth--;
                }
                // Any message that returns an IEnumerator becomes a coroutine here, including
                // Awake, OnEnable and Update; Unity allows this for Start but not for Awake or
                // Update.
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour mb = c as MonoBehaviour;
                if (routine != null && mb != null)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
        }

        internal static void Report(Exception e)
        {
            string line = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            Errors.Add(line);
            Debug.LogError(line);
        }

        /// <summary>Runs engine-called script code, recording an exception instead of throwing it.</summary>
        public static void Guard(Action action)
        {
            scriptDepth++;
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                scriptDepth--;
            }
        }

        /// <summary>Brings go's tree in line with its active state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
                RefreshOne(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (ReferenceEquals(child.parentRef, go.transform))
                    Refresh(child.go);
        }

        internal static void RefreshOne(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.destroyed || b.go == null)
                return;
            GameObject go = b.go;
            if (!b.awoken && go.Live)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.destroyed)
                return;
            bool live = go.Live;
            if (live && b.enabledValue && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
            else if (!live || !b.enabledValue)
                Disable(b);
            if (!go.Live)
                StopRoutines(b as MonoBehaviour);
        }

        internal static void ChildrenChanged(Transform parent)
        {
            if (parent.destroyed || !parent.go.Live)
                return;
            foreach (Component c in parent.go.components.ToArray())
                if (c is Behaviour && !c.destroyed)
                    Call(c, "OnTransformChildrenChanged");
        }

        /// <summary>
        /// OnDisable is called but never OnDestroy, which Unity calls on each script that is
        /// destroyed, directly or with its object.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                Transform parent = go.transform.parentRef;
                Disable(go);
                go.transform.Attach(null);
                roots.Remove(go);
                MarkDestroyed(go);
                if (parent != null)
                    ChildrenChanged(parent);
                return;
            }
            Component c = (Component)o;
            // Destroying a Transform is silently ignored here, whereas Unity refuses it and logs
            // an error.
            if (c is Transform)
                return;
            Disable(c);
            Forget(c);
            if (c.go != null)
                c.go.components.Remove(c);
            c.destroyed = true;
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                Disable(c);
            foreach (Transform t in go.transform.children.ToArray())
                Disable(t.go);
        }

        static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.enabledCalled)
            {
                b.enabledCalled = false;
                Call(b, "OnDisable");
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                Forget(c);
            }
            foreach (Transform t in go.transform.children)
                MarkDestroyed(t.go);
        }

        static void Forget(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            StopRoutines(mb);
            CancelInvokes(mb);
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour host, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.host = host;
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            object w = c.wait;
            if (w is WWW)
                return ((WWW)w).isDone;
            if (w is Coroutine)
                return ((Coroutine)w).done;
            return frameCount > c.waitFrame;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    scriptDepth++;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    finally
                    {
                        scriptDepth--;
                    }
                }
                catch (Exception e)
                {
                    Report(e);
                    Stop(c);
                    return;
                }
                if (c.done)
                    return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                        Stop(c);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                c.wait = y;
                c.waitFrame = frameCount;
                return;
            }
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
        }

        internal static void StopRoutines(MonoBehaviour host)
        {
            if (host == null)
                return;
            foreach (Coroutine c in routines)
                if (ReferenceEquals(c.host, host))
                    Stop(c);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float seconds)
        {
            Invocation inv = new Invocation();
            inv.target = target;
            inv.method = method;
            inv.due = time + seconds;
            invokes.Add(inv);
        }

        internal static void CancelInvokes(MonoBehaviour target)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.target, target));
        }
    }

    public static class Time
    {
        /// <summary>Real seconds since the previous frame (at most 0.1), or Host.FixedDeltaTime when that is set.</summary>
        public static float deltaTime
        {
            get { return Host.deltaTime; }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Both methods write to standard error, whereas Unity sends messages to its console and
        /// log file and marks errors by log type rather than an ERROR prefix.
        /// </summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("ERROR: " + message);
        }
    }
}

// Stand-in for the Unity engine loop: not the real Unity. The host calls Engine.RunFrame to run
// one frame; scripts are reached by name through reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal interface ITicker
    {
        GameObject TickOwner { get; }
        bool Tick(float deltaTime);
    }

    internal sealed class InvokeTimer
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double due;
        internal float rate;
        internal bool repeat;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeTimer> timers = new List<InvokeTimer>();
        internal static readonly List<ITicker> tickers = new List<ITicker>();
        internal static bool building;
        internal static string pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>
        /// Unlike Unity, a frame here sends no FixedUpdate and runs no physics step, so rigidbody
        /// velocities set by scripts move nothing unless the host moves them.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Time.Advance(seconds);
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour m && m.live && !m.started)
                {
                    m.started = true;
                    Message(m, "Start");
                }
            }
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour m && m.live && m.started) Message(m, "Update");
            }
            ResumeCoroutines(false);
            RunTimers();
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour m && m.live && m.started) Message(m, "LateUpdate");
            }
            foreach (var t in tickers.ToArray())
            {
                if (!tickers.Contains(t)) continue;
                bool keep = false;
                try
                {
                    keep = !(t.TickOwner is null) && !t.TickOwner.destroyed && t.Tick(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (!keep) tickers.Remove(t);
            }
            ResumeCoroutines(true);
            if (pendingScene != null) LoadPendingScene();
        }

        public static void Clear()
        {
            DropScene();
            pendingScene = null;
            building = false;
            Time.Reset();
        }

        // Disables and drops every object with its coroutines, invokes and tweens.
        static void DropScene()
        {
            DestroyObjects(new List<GameObject>(objects));
            coroutines.Clear();
            timers.Clear();
            tickers.Clear();
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            DropScene();
            SceneManager.SetActive(name);
            building = true;
            try
            {
                SceneManager.RaiseLoaded();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = false;
            }
            foreach (var go in objects.ToArray()) Sync(go);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !(endOfFrame ? co.endOfFrame : co.Ready)) continue;
                co.Step();
                if (co.done) coroutines.Remove(co);
            }
        }

        static void RunTimers()
        {
            foreach (var t in timers.ToArray())
            {
                if (!timers.Contains(t) || Time.timeD + 1e-6 < t.due) continue;
                if (t.repeat) t.due += t.rate;
                else timers.Remove(t);
                if (Methods(t.owner.GetType(), t.method).Length == 0)
                {
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                    continue;
                }
                Message(t.owner, t.method);
            }
        }

        // Brings a GameObject's components in line with its active state: Awake once and OnEnable
        // when it is active, OnDisable when it is not.
        internal static void Sync(GameObject go)
        {
            if (building || go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                if (go.destroyed) return;
                if (go.activeInHierarchy) Enable(c);
                else Disable(c);
            }
        }

        internal static void Enable(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Message(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.live && !c.IsDead && c.gameObject.activeInHierarchy)
            {
                b.live = true;
                Message(c, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            if (c is Behaviour b && b.live)
            {
                b.live = false;
                Message(c, "OnDisable");
                // Every Disable stops the script's coroutines and Invoke timers; in Unity, setting
                // only enabled to false leaves coroutines running, and only deactivating or
                // destroying the GameObject stops them.
                if (c is MonoBehaviour m) StopAll(m);
                if (c is AudioSource a) a.Stop();
            }
        }

        internal static void StopAll(MonoBehaviour m)
        {
            foreach (var co in coroutines)
            {
                if (ReferenceEquals(co.owner, m)) co.done = true;
            }
            coroutines.RemoveAll(co => ReferenceEquals(co.owner, m));
            timers.RemoveAll(t => ReferenceEquals(t.owner, m));
        }

        internal static void DestroyObjects(List<GameObject> list)
        {
            foreach (var go in list)
            {
                foreach (var c in go.components.ToArray()) Disable(c);
            }
            foreach (var go in list)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c.awoken) Message(c, "OnDestroy");
                }
            }
            foreach (var go in list)
            {
                go.destroyed = true;
                objects.Remove(go);
                foreach (var c in go.components) Forget(c);
            }
        }

        internal static void Forget(Component c)
        {
            c.destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour m) StopAll(m);
        }

        /// <summary>
        /// Destruction happens at once here: OnDisable and OnDestroy run and the object leaves the
        /// lists immediately. Unity's Object.Destroy waits until after the current Update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var parent = go.transform.parentT;
                DestroyObjects(go.Subtree());
                if (!(parent is null)) parent.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Disable(c);
                if (c.awoken) Message(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // Methods of that name with at most one parameter, from the script's class up to
        // MonoBehaviour, private ones included.
        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                    }
                }
                methodCache[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        // Calls a script method by name, like Unity's messages; an IEnumerator result runs as a
        // coroutine. Exceptions are logged, not thrown.
        internal static void Message(Component c, string name, object arg = null, bool hasArg = false)
        {
            if (!(c is MonoBehaviour mb)) return;
            MethodInfo pick = null;
            object[] args = null;
            foreach (var m in Methods(c.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                {
                    pick = m;
                    args = new[] { arg };
                    break;
                }
                if (ps.Length == 0 && pick == null) pick = m;
            }
            if (pick == null) return;
            object result = null;
            try
            {
                result = pick.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }
    }

    public static class Time
    {
        static readonly Stopwatch watch = Stopwatch.StartNew();
        static double scaled, unscaled;

        public static float time => (float)scaled;
        public static float unscaledTime => (float)unscaled;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Counts from this class's first use in the stub, while Unity counts from application
        /// start.
        /// </summary>
        public static float realtimeSinceStartup => (float)watch.Elapsed.TotalSeconds;
        public static int frameCount { get; private set; }

        internal static double timeD => scaled;
        internal static double unscaledTimeD => unscaled;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            // No cap is applied, unlike Unity, which clamps deltaTime to Time.maximumDeltaTime.
            deltaTime = seconds * timeScale;
            scaled += deltaTime;
            unscaled += seconds;
        }

        internal static void Reset()
        {
            scaled = unscaled = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}

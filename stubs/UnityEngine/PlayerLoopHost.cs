// Stand-in for the Unity engine: the player loop. It sends the MonoBehaviour messages in Unity's order (Awake, OnEnable, Start,
// FixedUpdate, Update, coroutines, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit), runs the RuntimeInitializeOnLoadMethod
// methods and drives frames. The Player and the tests drive it: Initialize, RunStartup, RunFrame/RunFrames, Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class PlayerLoopHost
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<(Object target, double due)> s_DestroyQueue = new List<(Object, double)>();
        static readonly HashSet<Object> s_Queued = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_FixedAccumulator;
        static bool s_QuitSent;

        /// <summary>Simulated seconds per frame when RealTime is off (the default: frames are deterministic).</summary>
        public static float FrameDeltaTime = 1f / 60f;
        /// <summary>When on, each frame's delta comes from the wall clock and RunFrame waits for Application.targetFrameRate (default 60).</summary>
        public static bool RealTime;
        /// <summary>When on, an exception thrown by a message is rethrown instead of logged (tests).</summary>
        public static bool RethrowExceptions;
        /// <summary>Exceptions thrown by messages and coroutines, as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Called each frame after the input devices begin their frame and before any message: the Player feeds its input script here.</summary>
        public static event Action<int> FrameInput;
        /// <summary>True once Application.Quit has been handled (OnApplicationQuit sent).</summary>
        public static bool QuitRequested => Application.s_QuitRequested;

        /// <summary>Sets Application as the player would: command line, batch mode, persistentDataPath, platform.</summary>
        public static void Initialize(string[] commandLine = null, string persistentDataPath = null, bool? batchMode = null)
        {
            Application.s_CommandLine = commandLine ?? Environment.GetCommandLineArgs();
            Application.isBatchMode = batchMode ?? Array.IndexOf(Application.s_CommandLine, "-batchmode") >= 0;
            if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            Application.isPlaying = true;
        }

        /// <summary>Calls every [RuntimeInitializeOnLoadMethod] of the loaded assemblies in Unity's order.</summary>
        public static void RunStartup()
        {
            var methods = new List<(RuntimeInitializeLoadType, MethodInfo)>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || (assembly != typeof(PlayerLoopHost).Assembly && !assembly.GetReferencedAssemblies().Any(r => r.Name == typeof(PlayerLoopHost).Assembly.GetName().Name))) continue;
                Type[] types; try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type type in types)
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is RuntimeInitializeOnLoadMethodAttribute a && !m.ContainsGenericParameters && m.GetParameters().Length == 0)
                            methods.Add((a.loadType, m));
            }
            foreach (RuntimeInitializeLoadType stage in new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad, RuntimeInitializeLoadType.AfterSceneLoad })
            {
                foreach (var (type, method) in methods)
                    if (type == stage) Guard(() => method.Invoke(null, null));
                if (stage == RuntimeInitializeLoadType.BeforeSceneLoad) SceneManagement.SceneManager.RaiseSceneLoaded();
            }
        }

        public static void RunFrames(int count) { for (int i = 0; i < count && !Application.s_QuitRequested; i++) RunFrame(); }
        public static void RunFrame() => RunFrame(-1f);

        /// <summary>One frame: input, Start, fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Update, coroutines, LateUpdate,
        /// cameras, OnGUI passes, WaitForEndOfFrame, destroys, then quit if asked.</summary>
        public static void RunFrame(float deltaTime)
        {
            double frameStart = s_Clock.Elapsed.TotalSeconds;
            // With RealTime on, the wall-clock delta is capped at 0.1 seconds here, whereas Unity
            // caps Time.deltaTime at Time.maximumDeltaTime, which defaults to one third of a
            // second.
            float dt = deltaTime >= 0f ? deltaTime : RealTime ? (float)Math.Min(frameStart - Time.s_LastFrameClock, 0.1) : FrameDeltaTime;
            if (Time.frameCount == 0 && RealTime && deltaTime < 0f) dt = 0.02f;
            Time.s_LastFrameClock = frameStart;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTimeAsDouble += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.timeAsDouble += Time.deltaTime;
            Time.s_Realtime = RealTime ? frameStart : Time.unscaledTimeAsDouble;
            Guard(HostHooks.BeginInputFrame);
            Guard(() => FrameInput?.Invoke(Time.frameCount));

            RunPendingStarts();
            s_FixedAccumulator += Time.deltaTime;
            int steps = 0;
            // This stub limits catch-up to 8 fixed steps per frame and then discards the remaining
            // accumulated time, whereas Unity bounds catch-up through Time.maximumDeltaTime rather
            // than through a fixed step count.
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-7 && steps < 8)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime; steps++;
                Time.inFixedTimeStep = true;
                Time.fixedTimeAsDouble += Time.fixedDeltaTime;
                RunPendingStarts();
                Broadcast("FixedUpdate");
                Guard(() => HostHooks.SimulatePhysics(Time.fixedDeltaTime));
                StepCoroutines(typeof(WaitForFixedUpdate));
                Time.inFixedTimeStep = false;
            }
            if (steps == 8) s_FixedAccumulator = 0;
            RunPendingStarts();
            Broadcast("Update");
            StepCoroutines(null);
            Broadcast("LateUpdate");
            Guard(Camera.RenderAll);
            Guard(() => HostHooks.RunGUI(InvokeAllOnGUI));
            StepCoroutines(typeof(WaitForEndOfFrame));
            ProcessDestroyQueue();
            if (Application.s_QuitRequested) SendQuit();
            if (RealTime && deltaTime < 0f)
            {
                // A targetFrameRate of zero or less paces frames to 60 per second in this stub,
                // whereas in Unity the default of -1 on desktop platforms leaves the frame rate
                // uncapped.
                double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                double wait = frame - (s_Clock.Elapsed.TotalSeconds - frameStart);
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Quits as the player does at exit: OnApplicationQuit and Application.quitting (once), then every object is destroyed
        /// (OnDisable, OnDestroy) and PlayerPrefs are saved.</summary>
        public static void Shutdown()
        {
            Application.s_QuitRequested = true;
            SendQuit();
            foreach (GameObject go in s_GameObjects.ToArray()) if (go && go.transform.parent == null) DestroyNow(go);
            Guard(PlayerPrefs.Save);
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy are sent), clears time, quit state and statics of the stand-in: a fresh player for the next test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray()) if (go && go.transform.parent == null) DestroyNow(go);
            s_GameObjects.Clear(); s_Behaviours.Clear(); s_DestroyQueue.Clear(); s_Queued.Clear(); s_Coroutines.Clear(); s_ByType.Clear();
            s_FixedAccumulator = 0; s_QuitSent = false; Application.s_QuitRequested = false;
            Time.ResetClock();
            Camera.s_Cameras.Clear();
            PlayerPrefs.Reload();
            Exceptions.Clear();
            HostHooks.Reset();
        }


        // ---- registry ----
        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
            foreach (var entry in s_ByType) if (entry.Key.IsInstanceOfType(go.transform)) entry.Value.Add(go.transform);
        }
        internal static IEnumerable<GameObject> AllGameObjects() => s_GameObjects.Where(g => !g.m_Destroyed);
        // Components by the type asked for, kept from the first query on (AddComponent appends; destroyed ones are dropped when met).
        static readonly Dictionary<Type, List<Component>> s_ByType = new Dictionary<Type, List<Component>>();
        internal static List<T> FindAll<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                if (!s_ByType.TryGetValue(typeof(T), out List<Component> index))
                {
                    s_ByType[typeof(T)] = index = new List<Component>();
                    foreach (GameObject go in s_GameObjects) if (!go.m_Destroyed) foreach (Component c in go.m_Components) if (c is T) index.Add(c);
                }
                index.RemoveAll(c => c.m_Destroyed);
                foreach (Component c in index) if (includeInactive || c.m_GameObject.activeInHierarchy) found.Add((T)(object)c);
                return found;
            }
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.m_Components) if (!c.m_Destroyed && c is T t) found.Add(t);
            }
            return found;
        }
        internal static GameObject[] RootGameObjects() => s_GameObjects.Where(g => !g.m_Destroyed && g.transform.parent == null && !g.m_DontDestroyOnLoad).ToArray();

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (!go) throw new MissingReferenceException("The GameObject has been destroyed.");
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (required != null && go.GetComponent(required) == null) AddComponent(go, required);
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = go;
            go.m_Components.Add(component);
            foreach (var entry in s_ByType) if (entry.Key.IsInstanceOfType(component)) entry.Value.Add(component);
            component.HostAttached();
            if (component is MonoBehaviour mb)
            {
                int order = ExecutionOrder(type), at = s_Behaviours.Count;
                while (at > 0 && ExecutionOrder(s_Behaviours[at - 1].GetType()) > order) at--;
                s_Behaviours.Insert(at, mb);
                if (go.activeInHierarchy) Activate(mb);
            }
            return component;
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; Send(mb, "Awake", null); }
            if (mb.m_Enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) { mb.m_EnableSent = true; Send(mb, "OnEnable", null); }
        }
        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_EnableSent) { mb.m_EnableSent = false; Send(mb, "OnDisable", null); }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            HierarchyActivityChanged(go, was);
        }
        internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (GameObject g in go.Walk(true).ToArray())
            {
                if (!ActiveBelow(g, go)) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (now) Activate(mb);
                    else { Deactivate(mb); foreach (Coroutine co in mb.m_Coroutines) co.m_Stopped = true; }
                }
            }
        }
        // True when g and its ancestors below top are all active themselves: g follows top's change.
        static bool ActiveBelow(GameObject g, GameObject top)
        {
            for (Transform t = g.transform; t != null && t.gameObject != top; t = t.parent) if (!t.gameObject.m_ActiveSelf) return false;
            return true;
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Activate(mb); else Deactivate(mb);
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay <= 0f && !s_Queued.Add(obj)) return;
            s_DestroyQueue.Add((obj, Time.timeAsDouble + delay));
        }
        static void ProcessDestroyQueue()
        {
            var due = s_DestroyQueue.Where(e => e.due <= Time.timeAsDouble).ToList();
            s_DestroyQueue.RemoveAll(e => e.due <= Time.timeAsDouble);
            s_Queued.Clear();
            foreach (var (target, _) in due) if (target) DestroyNow(target);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                GameObject[] tree = go.Walk(true).ToArray();
                if (go.activeInHierarchy)
                    foreach (GameObject g in tree) if (g == go || g.activeInHierarchy) foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) Deactivate(mb);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray()) DestroyComponent(c, false);
                    g.m_Destroyed = true;
                }
                go.transform.m_Parent?.m_Children.Remove(go.transform);
            }
            else if (obj is Component component)
            {
                if (component is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                DestroyComponent(component, true);
                component.m_GameObject.m_Components.Remove(component);
            }
            else
            {
                obj.m_Destroyed = true;
                (obj as IHostDestroyable)?.HostDestroyed();
            }
        }
        static void DestroyComponent(Component c, bool disable)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (disable) Deactivate(mb);
                foreach (Coroutine co in mb.m_Coroutines) co.m_Stopped = true;
                if (mb.m_Awoken) Send(mb, "OnDestroy", null);
            }
            c.m_Destroyed = true;
            c.HostDestroyed();
        }

        // ---- messages ----
        static readonly Dictionary<Type, int> s_Orders = new Dictionary<Type, int>();
        // [DefaultExecutionOrder]: lower orders get each message first; equal orders keep the order the behaviours were added in.
        static int ExecutionOrder(Type type)
        {
            if (!s_Orders.TryGetValue(type, out int order))
                s_Orders[type] = order = (type.GetCustomAttributes(typeof(DefaultExecutionOrder), true).FirstOrDefault() as DefaultExecutionOrder)?.order ?? 0;
            return order;
        }
        static MethodInfo Find(Type type, string message)
        {
            if (s_Methods.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == message && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            return s_Methods[(type, message)] = found;
        }
        static void Send(MonoBehaviour mb, string message, object arg)
        {
            MethodInfo m = Find(mb.GetType(), message);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object result = Guard(() => m.Invoke(mb, args));
            // This stub runs any message method that returns IEnumerator as a coroutine, whereas
            // Unity does this for Start and some event messages but not for Awake, Update,
            // FixedUpdate or LateUpdate.
            if (result is IEnumerator routine && m.ReturnType == typeof(IEnumerator)) StartCoroutine(mb, routine);
        }
        static object Guard(Func<object> call)
        {
            try { return call(); }
            catch (TargetInvocationException e) when (e.InnerException != null) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
            return null;
        }
        static void Guard(Action call) => Guard(() => { call(); return null; });
        static void Report(Exception e)
        {
            if (RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Started && mb.m_Enabled && mb.m_EnableSent && Find(mb.GetType(), message) != null) Send(mb, message, null);
        }
        static void RunPendingStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Started && !mb.m_Destroyed && mb.m_EnableSent && mb.isActiveAndEnabled) { mb.m_Started = true; Send(mb, "Start", null); }
        }
        // GUI.depth is each script's own, kept from the end of its last OnGUI: a lower depth gets the input events first and is drawn last
        // (on top); equal depths keep the component order.
        static void InvokeAllOnGUI()
        {
            bool input = Event.current != null && Event.current.type != EventType.Layout && Event.current.type != EventType.Repaint;
            foreach (MonoBehaviour mb in s_Behaviours.OrderBy(b => input ? b.m_GUIDepth : -b.m_GUIDepth).ToArray())
                if (!mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled && Find(mb.GetType(), "OnGUI") != null) { GUI.depth = mb.m_GUIDepth; Send(mb, "OnGUI", null); mb.m_GUIDepth = GUI.depth; }
        }
        internal static void SendToCamera(Camera camera, string message)
        {
            foreach (Component c in camera.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled && mb.m_Awoken) Send(mb, message, null);
        }
        static void SendQuit()
        {
            if (s_QuitSent) return;
            s_QuitSent = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed && mb.m_Awoken) Send(mb, "OnApplicationQuit", null);
            Application.RaiseQuitting();
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); return null; }
            var co = new Coroutine { m_Root = routine, m_Owner = owner };
            co.m_Stack.Push(routine);
            owner.m_Coroutines.Add(co);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }
        // Runs the coroutine until it yields something to wait on, or ends.
        static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.m_Stopped || co.m_Owner.m_Destroyed) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (!more) { co.m_Stack.Pop(); if (co.m_Stack.Count == 0) { Finish(co); return; } continue; }
                object y = top.Current;
                co.m_YieldFrame = Time.frameCount;
                switch (y)
                {
                    case IEnumerator nested: co.m_Stack.Push(nested); continue;
                    case WaitForSeconds w: co.m_Waiting = w; co.m_WaitUntil = Time.timeAsDouble + w.m_Seconds; return;
                    default: co.m_Waiting = y; return;
                }
            }
        }
        static void Finish(Coroutine co) { co.m_Done = true; co.m_Owner.m_Coroutines.Remove(co); s_Coroutines.Remove(co); }
        // phase: null = after Update (null, WaitForSeconds, Coroutine and anything else); else WaitForFixedUpdate or WaitForEndOfFrame.
        static void StepCoroutines(Type phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Stopped || co.m_Owner.m_Destroyed) { Finish(co); continue; }
                object w = co.m_Waiting;
                if (phase != null) { if (w != null && w.GetType() == phase) Advance(co); continue; }
                if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || co.m_YieldFrame == Time.frameCount) continue;
                if (w is WaitForSeconds && Time.timeAsDouble < co.m_WaitUntil) continue;
                if (w is Coroutine other && !other.m_Done) continue;
                Advance(co);
            }
        }
    }

    // Stand-in for the Unity engine: raised when a destroyed object is used.
    public partial class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    // Non-scene objects (textures, clips) that free something when destroyed.
    internal interface IHostDestroyable { void HostDestroyed(); }
}

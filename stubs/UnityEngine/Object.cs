// Stand-in for the Unity engine: Object lifetime (a destroyed object compares equal to null), GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject. The messages themselves are sent by PlayerLoopHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum FindObjectsSortMode { None, InstanceID }
    public enum FindObjectsInactive { Exclude, Include }

    public partial class Object
    {
        static int s_NextInstanceId;
        readonly int m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
        internal bool m_Destroyed;
        string m_Name = string.Empty;
        public virtual string name { get => m_Name; set => m_Name = value ?? string.Empty; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => m_InstanceId;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) PlayerLoopHost.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) PlayerLoopHost.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so this overload acts exactly like
        /// the one-argument DestroyImmediate. In Unity, the argument must be true to destroy an
        /// asset.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsByType<T>(FindObjectsInactive.Exclude, sortMode);
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            List<T> found = PlayerLoopHost.FindAll<T>(findObjectsInactive == FindObjectsInactive.Include);
            if (sortMode == FindObjectsSortMode.InstanceID) found.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
            return found.ToArray();
        }
        public static T FindFirstObjectByType<T>() where T : Object => FindFirstObjectByType<T>(FindObjectsInactive.Exclude);
        public static T FindFirstObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object => PlayerLoopHost.FindAll<T>(findObjectsInactive == FindObjectsInactive.Include).FirstOrDefault();
    }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_DontDestroyOnLoad;
        readonly Transform m_Transform;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            PlayerLoopHost.Register(this);
            if (components != null) foreach (Type type in components) AddComponent(type);
        }
        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is stored here with no range check. Unity accepts only layers 0 through 31
        /// and reports an error for other values.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Always gives the active scene, whatever scene the object was created in or moved to.
        /// Unity instead gives the scene the GameObject belongs to.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Compares the strings without checking that the tag exists. Unity reports an error when
        /// the tag is not defined in the project.
        /// </summary>
        public bool CompareTag(string value) => tag == value;
        public void SetActive(bool value) => PlayerLoopHost.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => PlayerLoopHost.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) { foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        // This object and its descendants, depth first; inactive branches only when asked.
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                if (!child.m_Destroyed) foreach (GameObject g in child.gameObject.Walk(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }

        /// <summary>
        /// Matches only an exact object name against every active GameObject the host knows of.
        /// Unity's Find also accepts a path containing '/', and walks the hierarchy along it. Here,
        /// such a name matches only an object whose own name contains that slash.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoopHost.AllGameObjects())
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }
    }

    public partial class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string value) => m_GameObject.tag == value;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>() => m_GameObject.GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        // Host hooks for engine components (physics bodies, colliders): called when the component joins its GameObject and when it is destroyed.
        internal virtual void HostAttached() { }
        internal virtual void HostDestroyed() { }
    }

    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; PlayerLoopHost.EnabledChanged(this); } }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_EnableSent, m_Started;
        internal int m_GUIDepth; // GUI.depth as this script left it at the end of its last OnGUI
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoopHost.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Stopped = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines) if (c.m_Root == routine) c.m_Stopped = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines) c.m_Stopped = true; }
        public static void print(object message) => Debug.Log(message);
    }

    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    // Coroutines and what they wait on.
    public partial class YieldInstruction { }
    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Root;
        internal MonoBehaviour m_Owner;
        internal bool m_Stopped, m_Done;
        internal object m_Waiting;
        internal double m_WaitUntil;
        internal int m_YieldFrame;
    }
    public sealed partial class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed partial class WaitForFixedUpdate : YieldInstruction { }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting { get { if (m_Until < 0) m_Until = Time.realtimeSinceStartupAsDouble + waitTime; if (Time.realtimeSinceStartupAsDouble < m_Until) return true; m_Until = -1; return false; } }
    }
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed partial class WaitUntil : CustomYieldInstruction { readonly Func<bool> m_Predicate; public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; } public override bool keepWaiting => !m_Predicate(); }
    public sealed partial class WaitWhile : CustomYieldInstruction { readonly Func<bool> m_Predicate; public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; } public override bool keepWaiting => m_Predicate(); }
}

// Stand-in for the Unity engine: Time, Random (seedable xorshift), Debug, Application, PlayerPrefs (kept in a file under
// persistentDataPath), Screen and the attributes the project puts on its types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class Time
    {
        internal static double s_Realtime, s_LastFrameClock;
        static float s_FixedDeltaTime = 0.02f;
        static float s_DeltaTime;
        static double s_Time;
        public static float time => (float)timeAsDouble;
        // Inside a fixed step, time is the fixed step's time.
        public static double timeAsDouble { get => inFixedTimeStep ? fixedTimeAsDouble : s_Time; internal set => s_Time = value; }
        public static float deltaTime { get => inFixedTimeStep ? s_FixedDeltaTime : s_DeltaTime; internal set => s_DeltaTime = value; }
        public static float unscaledTime => (float)unscaledTimeAsDouble;
        public static double unscaledTimeAsDouble { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = Math.Max(0.0001f, value); }
        public static double fixedTimeAsDouble { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static bool inFixedTimeStep { get; internal set; }
        public static float realtimeSinceStartup => (float)s_Realtime;
        public static double realtimeSinceStartupAsDouble => s_Realtime;
        internal static void ResetClock()
        {
            timeAsDouble = unscaledTimeAsDouble = fixedTimeAsDouble = s_Realtime = s_LastFrameClock = 0;
            s_DeltaTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f; s_FixedDeltaTime = 0.02f; inFixedTimeStep = false;
        }
    }

    public static partial class Random
    {
        [Serializable]
        public partial struct State { internal uint s0, s1, s2, s3; }
        static State s_State = Seed(Environment.TickCount);
        static State Seed(int seed)
        {
            uint s = (uint)seed; State st;
            st.s0 = s; st.s1 = s = 1812433253u * s + 1; st.s2 = s = 1812433253u * s + 1; st.s3 = 1812433253u * s + 1;
            return st;
        }
        public static void InitState(int seed) { s_State = Seed(seed); }
        public static State state { get => s_State; set => s_State = value; }
        static uint Next()
        {
            uint t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1; s_State.s1 = s_State.s2; s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }
        public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive < minInclusive) return maxExclusive + 1 + (int)(Next() % (uint)(minInclusive - maxExclusive));
            return minInclusive + (int)(Next() % (uint)(maxExclusive - minInclusive));
        }
        public static Vector2 insideUnitCircle { get { float a = Range(0f, 2f * Mathf.PI), r = (float)Math.Sqrt(value); return new Vector2((float)Math.Cos(a) * r, (float)Math.Sin(a) * r); } }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public static partial class Debug
    {
        /// <summary>Where log lines go (stderr by default); tests may replace it.</summary>
        public static Action<LogType, string> Sink = (type, text) => Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        public static void Log(object message) => Sink(LogType.Log, message?.ToString() ?? "Null");
        /// <summary>
        /// The context is dropped, while Unity uses it to point at the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Sink(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Sink(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Sink(LogType.Exception, exception?.ToString());
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Sink(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Sink(LogType.Assert, message?.ToString()); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, LinuxServer = 50 }
    public static partial class Application
    {
        internal static bool s_QuitRequested;
        internal static string[] s_CommandLine = Environment.GetCommandLineArgs();
        static string s_PersistentDataPath;
        public static bool isBatchMode { get; internal set; }
        public static bool isPlaying { get; internal set; }
        /// <summary>
        /// Fixed at false, while Unity reports true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        /// <summary>The command line's "-platform NAME" (the Player's flag: -platform WindowsPlayer stands in for the Windows player the
        /// game is built for); LinuxPlayer without it.</summary>
        public static RuntimePlatform platform
        {
            get { int i = Array.IndexOf(s_CommandLine, "-platform"); return i >= 0 && i + 1 < s_CommandLine.Length && Enum.TryParse(s_CommandLine[i + 1], out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer; }
        }
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Syvotix";
        public static string companyName { get; set; } = "Syvotix";
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>Set by the Player (-dataPath) and by tests; defaults to ~/.config/unity3d/&lt;company&gt;/&lt;product&gt; as a Linux player.</summary>
        public static string persistentDataPath
        {
            get => s_PersistentDataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", companyName, productName);
            set { s_PersistentDataPath = value; PlayerPrefs.Reload(); }
        }
        public static string[] GetCommandLineArgs() => (string[])s_CommandLine.Clone();
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> ask in wantsToQuit.GetInvocationList()) if (!ask()) return;
            ExitCode = exitCode; s_QuitRequested = true;
        }
        /// <summary>The code given to Quit (the Player exits with it).</summary>
        public static int ExitCode { get; internal set; }
        internal static void RaiseQuitting() => quitting?.Invoke();
        /// <summary>
        /// Only logs the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    // PlayerPrefs: a key/value file (PlayerPrefs.txt) under persistentDataPath, written by Save (and on quit).
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        internal static void Reload() { s_Values = null; }
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>(StringComparer.Ordinal);
                if (!File.Exists(FilePath)) return s_Values;
                foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    string[] f = line.Split('\t');
                    if (f.Length != 3) continue;
                    string key = Unescape(f[1]), value = Unescape(f[2]);
                    s_Values[key] = f[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : f[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                }
                return s_Values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? string.Empty;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save()
        {
            var b = new StringBuilder();
            foreach (var pair in Values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = pair.Value is IFormattable f ? f.ToString(pair.Value is float ? "R" : null, CultureInfo.InvariantCulture) : (string)pair.Value;
                b.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                string temp = FilePath + ".tmp";
                File.WriteAllText(temp, b.ToString(), new UTF8Encoding(false));
                File.Move(temp, FilePath, true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { throw new PlayerPrefsException("Could not store preferences: " + e.Message); }
        }
    }
    public partial class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    public partial struct Resolution
    {
        public int width, height;
        public RefreshRate refreshRateRatio;
        public int refreshRate => (int)Math.Round(refreshRateRatio.value);
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }
    public partial struct RefreshRate { public uint numerator, denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public static partial class Screen
    {
        // The window starts at 1280 × 720 on a 1920 × 1080 desktop.
        static readonly Resolution s_Desktop = new Resolution { width = 1920, height = 1080, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };
        /// <summary>A fresh player's window (PlayerLoopHost.Reset).</summary>
        internal static void Reset() { width = 1280; height = 720; fullScreen = false; fullScreenMode = FullScreenMode.Windowed; orientation = ScreenOrientation.LandscapeLeft; }
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static Rect safeArea => new Rect(0, 0, width, height);
        /// <summary>
        /// Unity reports the monitor's real mode, but here the desktop is always the same, and
        /// exclusive full screen only swaps in the window size.
        /// </summary>
        public static Resolution currentResolution => fullScreenMode != FullScreenMode.ExclusiveFullScreen ? s_Desktop : new Resolution { width = width, height = height, refreshRateRatio = s_Desktop.refreshRateRatio };
        /// <summary>
        /// Always these two modes, where Unity lists the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } }, new Resolution { width = 1920, height = 1080, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } } };
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, FullScreenMode mode) { Screen.width = width; Screen.height = height; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
    }

    // Attributes the project puts on its types and fields (kept, read by nothing but the host where it says so).
    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4 }
    [AttributeUsage(AttributeTargets.Method)] public partial class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { loadType = RuntimeInitializeLoadType.AfterSceneLoad; }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }
    [AttributeUsage(AttributeTargets.Field)] public partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public partial class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public partial class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public partial class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public partial class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public partial class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public partial class MinAttribute : Attribute { public MinAttribute(float min) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public partial class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public partial class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)] public partial class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public partial class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public partial class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public partial class DefaultExecutionOrder : Attribute { public DefaultExecutionOrder(int order) { this.order = order; } public int order { get; } }
    [AttributeUsage(AttributeTargets.Class)] public partial class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public partial class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method)] public partial class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public partial class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
    public partial interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public partial class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; } public string oldName { get; } }
}
namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All)] public partial class PreserveAttribute : Attribute { }
}

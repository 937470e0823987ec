// Stand-in for the Unity engine: the immediate-mode GUI's value types (Event, GUIContent, GUIStyle, GUIStyleState, GUISkin, RectOffset,
// GUIUtility and the enums), written from the project's callers. Nothing is rendered: text is measured with a plain fixed-width
// metric so layouts that size themselves from CalcSize/CalcHeight get stable numbers.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's EventType, this has no drag-and-drop, command or context-click types, so
    /// Ignore and Used also have other numeric values than in Unity.
    /// </summary>
    public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Ignore, Used }
    [Flags] public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    /// <summary>
    /// Values run from zero in declaration order, unlike Unity's KeyCode, where letters, digits and
    /// many other keys take their ASCII codes, so casts to or from int or char give other results.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Clear, Return, Pause, Escape, Space, Quote, Comma, Minus, Period, Slash, Semicolon, Equals, LeftBracket, Backslash, RightBracket, BackQuote,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Numlock, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, LeftCommand, RightCommand, Print, Menu
    }

    /// <summary>The event of the OnGUI pass that runs now. mousePosition is kept in screen space and read in the current GUI space
    /// (GUI.matrix, groups and scroll views), as the controls drawn there see it.</summary>
    public partial class Event
    {
        internal Vector2 m_ScreenMouse;
        public static Event current { get; set; }
        public EventType type { get; set; }
        public Vector2 mousePosition { get => GUI.ToLocal(m_ScreenMouse); set => m_ScreenMouse = GUI.ToScreen(value); }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public EventModifiers modifiers { get; set; }
        public bool shift => (modifiers & EventModifiers.Shift) != 0;
        public bool control => (modifiers & EventModifiers.Control) != 0;
        public bool alt => (modifiers & EventModifiers.Alt) != 0;
        public bool command => (modifiers & EventModifiers.Command) != 0;
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag;
        /// <summary>
        /// Use on a Layout or Repaint event is silently ignored here, while Unity logs an error for
        /// it.
        /// </summary>
        public void Use() { if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used; }
    }

    public partial class GUIContent
    {
        /// <summary>
        /// Each read returns a new instance, while Unity's GUIContent.none is one shared object.
        /// </summary>
        public static GUIContent none => new GUIContent("");
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }
        public GUIContent() : this("") { }
        public GUIContent(string text) : this(text, null, "") { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(Texture image) : this("", image, "") { }
        public GUIContent(string text, Texture image) : this(text, image, "") { }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
        public GUIContent(GUIContent src) : this(src?.text, src?.image, src?.tooltip) { }
    }

    public partial class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
        internal RectOffset Copy() => new RectOffset(left, right, top, bottom);
    }

    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = Color.white;
        public Texture2D background { get; set; }
        internal GUIStyleState Copy() => new GUIStyleState { textColor = textColor, background = background };
    }

    public partial class GUIStyle
    {
        internal const int DefaultFontSize = 13;
        /// <summary>
        /// Each read returns a new style, while Unity returns one shared instance.
        /// </summary>
        public static GUIStyle none => new GUIStyle();
        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset overflow { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
            padding = other.padding.Copy(); margin = other.margin.Copy(); border = other.border.Copy(); overflow = other.overflow.Copy();
            font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
        }

        // A plain fixed-width metric: each character is 0.55 of the font size wide, each line 1.3 of it high.
        float Size => fontSize > 0 ? fontSize : DefaultFontSize;
        float CharWidth => Size * (fontStyle == FontStyle.Bold || fontStyle == FontStyle.BoldAndItalic ? 0.6f : 0.55f);
        float LineHeight => Mathf.Round(Size * 1.3f);
        string Visible(string text) => richText ? StripTags(text) : text ?? "";
        internal static string StripTags(string text) => text != null && text.IndexOf('<') >= 0 ? Regex.Replace(text, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "") : text ?? "";
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = Visible(content?.text).Split('\n');
            float width = 0f; foreach (string line in lines) width = Math.Max(width, line.Length * CharWidth);
            float w = Mathf.Ceil(width) + padding.horizontal, h = lines.Length * LineHeight + padding.vertical;
            if (content?.image != null) { h = Math.Max(h, content.image.height + padding.vertical); w += content.image.width; }
            return new Vector2(w, h);
        }
        public float CalcHeight(GUIContent content, float width)
        {
            if (!wordWrap) return CalcSize(content).y;
            int perLine = Math.Max(1, (int)((width - padding.horizontal) / CharWidth)), lines = 0;
            foreach (string line in Visible(content?.text).Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            return lines * LineHeight + padding.vertical;
        }
    }

    public partial class GUISkin : ScriptableObject
    {
        static GUIStyle Style(string name, int pad, TextAnchor anchor, bool wrap = false) => new GUIStyle { name = name, padding = new RectOffset(pad, pad, pad / 2 + 1, pad / 2 + 1), margin = new RectOffset(4, 4, 4, 4), alignment = anchor, wordWrap = wrap };
        public Font font { get; set; }
        public GUIStyle box { get; set; } = Style("box", 4, TextAnchor.UpperCenter);
        public GUIStyle label { get; set; } = Style("label", 2, TextAnchor.UpperLeft, true);
        public GUIStyle button { get; set; } = Style("button", 6, TextAnchor.MiddleCenter);
        public GUIStyle toggle { get; set; } = Style("toggle", 4, TextAnchor.UpperLeft);
    }

    public static partial class GUIUtility
    {
        /// <summary>The clipboard, kept in memory.</summary>
        public static string systemCopyBuffer { get; set; } = "";
        /// <summary>Rotation is not drawn; the matrix is left as it is.</summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public sealed partial class GUILayoutOption
    {
        internal readonly string m_Kind; internal readonly float m_Value;
        internal GUILayoutOption(string kind, float value) { m_Kind = kind; m_Value = value; }
    }
}

// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout) and its host (GUIHost). Nothing is rendered: each Repaint
// pass records what the OnGUI code draws (kind, screen rect, text) so the Player can print the screen, and the queued clicks and key
// presses of the input script are delivered as MouseDown/MouseUp/KeyDown passes that the controls answer.
// For the player loop ("unity"): RunPass(EventType.Layout/Repaint, ...) runs one pass; RunPass with an input type (KeyDown, MouseDown,
// MouseUp) runs one pass for each queued input event, all of them in the order they came (so a click that focuses a text field comes
// before the keys typed after it), and later input-type calls of the frame find the queue empty. RunFrame(invokeAllOnGUI) does a whole
// frame: Layout, every queued event in order, then Repaint.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static partial class GUIHost
    {
        static readonly List<Event> s_Queue = new List<Event>();
        static List<string> s_Screen = new List<string>();
        internal static readonly List<string> s_Drawing = new List<string>();
        internal static bool s_Repainting;
        static Vector2 s_Mouse;

        /// <summary>A click at a GUI point (top-left origin): MouseDown then MouseUp, and a press of the mouse's left button.</summary>
        public static void Click(float x, float y)
        {
            s_Mouse = new Vector2(x, y);
            s_Queue.Add(new Event { type = EventType.MouseDown, m_ScreenMouse = s_Mouse, button = 0 });
            s_Queue.Add(new Event { type = EventType.MouseUp, m_ScreenMouse = s_Mouse, button = 0 });
            InputHost.Click(x, Screen.height - y);
        }
        /// <summary>A key press as IMGUI sees it, with the modifiers held on the keyboard.</summary>
        public static void KeyDown(KeyCode key)
        {
            EventModifiers modifiers = EventModifiers.None;
            Keyboard k = Keyboard.current;
            if (k != null)
            {
                if (k[Key.LeftShift].isPressed || k[Key.RightShift].isPressed) modifiers |= EventModifiers.Shift;
                if (k[Key.LeftCtrl].isPressed || k[Key.RightCtrl].isPressed) modifiers |= EventModifiers.Control;
                if (k[Key.LeftAlt].isPressed || k[Key.RightAlt].isPressed) modifiers |= EventModifiers.Alt;
            }
            s_Queue.Add(new Event { type = EventType.KeyDown, keyCode = key, character = Character(key, (modifiers & EventModifiers.Shift) != 0), modifiers = modifiers, m_ScreenMouse = s_Mouse });
        }
        /// <summary>Text typed as IMGUI sees it: one KeyDown a character (no key code), for the focused text field.</summary>
        public static void Type(string text)
        {
            foreach (char c in text) s_Queue.Add(new Event { type = EventType.KeyDown, keyCode = KeyCode.None, character = c, m_ScreenMouse = s_Mouse });
        }
        static char Character(KeyCode key, bool shift)
        {
            if (key >= KeyCode.A && key <= KeyCode.Z) return (char)((shift ? 'A' : 'a') + (key - KeyCode.A));
            if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9) return (char)('0' + (key - KeyCode.Alpha0));
            if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9) return (char)('0' + (key - KeyCode.Keypad0));
            switch (key)
            {
                case KeyCode.Space: return ' ';
                case KeyCode.Minus: case KeyCode.KeypadMinus: return shift ? '_' : '-';
                case KeyCode.Period: case KeyCode.KeypadPeriod: return '.';
                case KeyCode.Comma: return ',';
                case KeyCode.Slash: return '/';
                case KeyCode.Semicolon: return ':';
                case KeyCode.Quote: return '\'';
                case KeyCode.Equals: return '=';
                default: return '\0';
            }
        }

        public static void RunPass(EventType type, Action invokeAllOnGUI)
        {
            if (type == EventType.Layout || type == EventType.Repaint) { Pass(new Event { type = type, m_ScreenMouse = s_Mouse }, invokeAllOnGUI); return; }
            Event[] due = s_Queue.ToArray(); s_Queue.Clear();
            foreach (Event e in due) Pass(e, invokeAllOnGUI);
        }
        public static void RunFrame(Action invokeAllOnGUI)
        {
            RunPass(EventType.Layout, invokeAllOnGUI);
            RunPass(EventType.MouseDown, invokeAllOnGUI);
            RunPass(EventType.Repaint, invokeAllOnGUI);
        }
        /// <summary>Empties the event queue, the screens, keyboard focus, the skin and the scroll heights (PlayerLoopHost.Reset).</summary>
        public static void Reset()
        {
            s_Queue.Clear(); s_Screen = new List<string>(); s_Drawing.Clear(); s_Repainting = false; s_Mouse = Vector2.zero;
            GUI.skin = null; GUI.depth = 0; GUI.s_Focus = 0; GUILayout.s_ScrollHeights.Clear(); GUIUtility.systemCopyBuffer = "";
        }
        /// <summary>The last Repaint, one line per drawn element: kind [x,y,width,height] text (screen space).</summary>
        public static string Describe() => string.Join("\n", s_Screen);

        static void Pass(Event e, Action invokeAllOnGUI)
        {
            GUI.BeginPass();
            s_Repainting = e.type == EventType.Repaint;
            if (s_Repainting) s_Drawing.Clear();
            Event.current = e;
            try { invokeAllOnGUI(); }
            finally
            {
                Event.current = null;
                if (s_Repainting) s_Screen = new List<string>(s_Drawing);
                s_Repainting = false;
            }
        }

        internal static void Record(string kind, Rect screen, string text)
        {
            string n(float v) => Mathf.Round(v).ToString(CultureInfo.InvariantCulture);
            s_Drawing.Add(kind + " [" + n(screen.x) + "," + n(screen.y) + "," + n(screen.width) + "," + n(screen.height) + "] " + (text ?? "").Replace("\n", "\\n"));
        }
    }

    public static partial class GUI
    {
        sealed class Frame { public Vector2 offset; public Rect clip; }
        static readonly Stack<Frame> s_Frames = new Stack<Frame>();
        static Vector2 s_Offset;
        static Rect s_Clip;
        static GUISkin s_Skin;
        static int s_NextId;
        internal static int s_Focus;

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        /// <summary>
        /// Only stored in this stub: it does not order drawing or input across scripts as Unity's
        /// depth does.
        /// </summary>
        public static int depth { get; set; }
        public static string tooltip { get; set; } = "";
        public static GUISkin skin { get => s_Skin ??= new GUISkin(); set => s_Skin = value; }

        internal static void BeginPass()
        {
            s_Frames.Clear(); s_Offset = Vector2.zero; s_Clip = new Rect(0, 0, Screen.width, Screen.height);
            matrix = Matrix4x4.identity; color = backgroundColor = Color.white; enabled = true; changed = false; tooltip = "";
            s_NextId = 0;
            GUILayout.BeginPass();
        }

        // ---- spaces: local (inside groups and scroll views, before GUI.matrix) and screen ----
        internal static Vector2 ToScreen(Vector2 local)
        {
            Matrix4x4 m = matrix; float x = local.x + s_Offset.x, y = local.y + s_Offset.y;
            return new Vector2(m.m00 * x + m.m01 * y + m.m03, m.m10 * x + m.m11 * y + m.m13);
        }
        internal static Vector2 ToLocal(Vector2 screen)
        {
            Matrix4x4 m = matrix;
            // Only the scale and translation of GUI.matrix are undone here, whereas Unity inverts
            // the whole matrix, so under a rotated or sheared matrix a point maps back differently
            // from how ToScreen mapped it.
            float x = m.m00 != 0f ? (screen.x - m.m03) / m.m00 : screen.x, y = m.m11 != 0f ? (screen.y - m.m13) / m.m11 : screen.y;
            return new Vector2(x - s_Offset.x, y - s_Offset.y);
        }
        internal static Rect ScreenRect(Rect r) { Vector2 a = ToScreen(r.min), b = ToScreen(r.max); return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y)); }
        static Rect Intersect(Rect a, Rect b) { float x0 = Math.Max(a.xMin, b.xMin), y0 = Math.Max(a.yMin, b.yMin); return Rect.MinMaxRect(x0, y0, Math.Max(x0, Math.Min(a.xMax, b.xMax)), Math.Max(y0, Math.Min(a.yMax, b.yMax))); }
        static bool Hit(Rect r)
        {
            Event e = Event.current; if (e == null) return false;
            Vector2 p = e.m_ScreenMouse;
            return ScreenRect(r).Contains(p) && s_Clip.Contains(p);
        }
        static void Draw(string kind, Rect r, GUIContent content, string mark = "")
        {
            if (content != null && !string.IsNullOrEmpty(content.tooltip) && Hit(r)) tooltip = content.tooltip;
            if (!GUIHost.s_Repainting) return;
            Rect screen = ScreenRect(r);
            if (screen.xMax <= s_Clip.xMin || screen.xMin >= s_Clip.xMax || screen.yMax <= s_Clip.yMin || screen.yMin >= s_Clip.yMax) return;
            string text = GUIStyle.StripTags(content?.text);
            if (content?.image != null) text = (text.Length > 0 ? text + " " : "") + "<" + content.image.name + ">";
            GUIHost.Record(kind, screen, mark + text);
        }
        static int NextId() => ++s_NextId;
        static GUIContent C(string text) => new GUIContent(text);
        static GUIContent C(Texture image) => new GUIContent(image);

        // ---- labels and boxes ----
        public static void Label(Rect position, string text) => Label(position, C(text), skin.label);
        public static void Label(Rect position, string text, GUIStyle style) => Label(position, C(text), style);
        public static void Label(Rect position, Texture image) => Label(position, C(image), skin.label);
        public static void Label(Rect position, Texture image, GUIStyle style) => Label(position, C(image), style);
        public static void Label(Rect position, GUIContent content) => Label(position, content, skin.label);
        /// <summary>
        /// The style is ignored and only the content is recorded, while Unity draws the label with
        /// the style.
        /// </summary>
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Draw("Label", position, content);
        public static void Box(Rect position, string text) => Box(position, C(text), skin.box);
        public static void Box(Rect position, string text, GUIStyle style) => Box(position, C(text), style);
        public static void Box(Rect position, Texture image) => Box(position, C(image), skin.box);
        public static void Box(Rect position, GUIContent content) => Box(position, content, skin.box);
        /// <summary>
        /// As with labels, the style is not used.
        /// </summary>
        public static void Box(Rect position, GUIContent content, GUIStyle style) => Draw("Box", position, content);

        // ---- buttons ----
        public static bool Button(Rect position, string text) => Button(position, C(text), skin.button);
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, C(text), style);
        public static bool Button(Rect position, Texture image) => Button(position, C(image), skin.button);
        public static bool Button(Rect position, Texture image, GUIStyle style) => Button(position, C(image), style);
        public static bool Button(Rect position, GUIContent content) => Button(position, content, skin.button);
        /// <summary>
        /// The style is ignored, as in every control that goes through Press, and a MouseUp inside
        /// the rect returns true even when the press did not start there, unlike Unity, which
        /// tracks the pressed control.
        /// </summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => Press("Button", position, content, false);
        public static bool RepeatButton(Rect position, string text) => RepeatButton(position, C(text), skin.button);
        public static bool RepeatButton(Rect position, string text, GUIStyle style) => RepeatButton(position, C(text), style);
        /// <summary>
        /// Unlike Unity, whose repeat button returns true on every event while the mouse is held
        /// down over it, this one returns true only for the MouseDown of a click.
        /// </summary>
        public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) => Press("RepeatButton", position, content, true);
        // A button is pressed by the MouseUp of a click inside it; a repeat button while the mouse goes down inside it.
        static bool Press(string kind, Rect position, GUIContent content, bool repeat, string mark = "")
        {
            NextId();
            Draw(kind, position, content, enabled ? mark : mark + "(disabled) ");
            Event e = Event.current;
            if (e == null || !enabled || e.button != 0 || !Hit(position)) return false;
            if (e.type == EventType.MouseDown) { e.Use(); return repeat; }
            if (e.type == EventType.MouseUp) { e.Use(); if (repeat) return false; changed = true; return true; }
            return false;
        }
        public static bool Toggle(Rect position, bool value, string text) => Toggle(position, value, C(text), skin.toggle);
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => Toggle(position, value, C(text), style);
        public static bool Toggle(Rect position, bool value, GUIContent content) => Toggle(position, value, content, skin.toggle);
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) => Press("Toggle", position, content, false, value ? "[x] " : "[ ] ") ? !value : value;
        public static int Toolbar(Rect position, int selected, string[] texts) => Toolbar(position, selected, texts.Select(C).ToArray(), skin.button);
        public static int Toolbar(Rect position, int selected, string[] texts, GUIStyle style) => Toolbar(position, selected, texts.Select(C).ToArray(), style);
        public static int Toolbar(Rect position, int selected, GUIContent[] contents) => Toolbar(position, selected, contents, skin.button);
        public static int Toolbar(Rect position, int selected, GUIContent[] contents, GUIStyle style) => Grid("Toolbar", position, selected, contents, Math.Max(1, contents.Length));
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => SelectionGrid(position, selected, texts.Select(C).ToArray(), xCount, skin.button);
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) => SelectionGrid(position, selected, texts.Select(C).ToArray(), xCount, style);
        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style) => Grid("SelectionGrid", position, selected, contents, Math.Max(1, xCount));
        static int Grid(string kind, Rect position, int selected, GUIContent[] contents, int columns)
        {
            int rows = Math.Max(1, (contents.Length + columns - 1) / columns), result = selected;
            float w = position.width / columns, h = position.height / rows;
            for (int i = 0; i < contents.Length; i++)
                if (Press(kind, new Rect(position.x + (i % columns) * w, position.y + (i / columns) * h, w, h), contents[i], false, i == selected ? "* " : "")) result = i;
            return result;
        }

        // ---- text entry: a click gives the field keyboard focus; printable keys and Backspace then edit it ----
        public static string TextField(Rect position, string text) => Edit("TextField", position, text, -1, false);
        public static string TextField(Rect position, string text, int maxLength) => Edit("TextField", position, text, maxLength, false);
        public static string TextField(Rect position, string text, GUIStyle style) => Edit("TextField", position, text, -1, false);
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => Edit("TextField", position, text, maxLength, false);
        public static string TextArea(Rect position, string text) => Edit("TextArea", position, text, -1, true);
        public static string TextArea(Rect position, string text, int maxLength) => Edit("TextArea", position, text, maxLength, true);
        public static string TextArea(Rect position, string text, GUIStyle style) => Edit("TextArea", position, text, -1, true);
        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style) => Edit("TextArea", position, text, maxLength, true);
        /// <summary>
        /// Unlike Unity's text fields, this one has no cursor, selection, arrow-key movement or
        /// clipboard keys: edits only ever change the end of the text, and the style argument is
        /// ignored.
        /// </summary>
        static string Edit(string kind, Rect position, string text, int maxLength, bool multiline)
        {
            int id = NextId(); text ??= "";
            Draw(kind, position, C(text), s_Focus == id ? "(focused) " : "");
            Event e = Event.current;
            if (e == null || !enabled) return text;
            if (e.type == EventType.MouseDown && Hit(position)) { s_Focus = id; e.Use(); return text; }
            if (e.type != EventType.KeyDown || s_Focus != id) return text;
            string before = text;
            if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
            else if (multiline && (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.KeypadEnter)) text += "\n";
            else if (e.character >= ' ' && !e.control) text += e.character;
            else return text;
            if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            e.Use();
            if (text != before) changed = true;
            return text;
        }
        /// <summary>Names are not needed here: nothing asks for the focused control by name.</summary>
        public static void SetNextControlName(string name) { }

        // ---- textures ----
        public static void DrawTexture(Rect position, Texture image) => DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => DrawTexture(position, image, scaleMode, true, 0f);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) => DrawTexture(position, image, scaleMode, alphaBlend, 0f);
        /// <summary>
        /// Scale mode, alpha blending and aspect are ignored and only the texture's name is
        /// recorded, whereas Unity fits the image to the rect by the scale mode.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) => Draw("Texture", position, new GUIContent(image != null ? "<" + image.name + ">" : ""));
        /// <summary>
        /// Color, border width and border radius are ignored.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect, Color color, float borderWidth, float borderRadius) => DrawTexture(position, image, scaleMode, alphaBlend, imageAspect);
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) => DrawTextureWithTexCoords(position, image, texCoords, true);
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) => Draw("Texture", position, new GUIContent(image != null ? "<" + image.name + ">" : ""));

        // ---- groups and scroll views: they move the origin and clip what is inside ----
        static void Push(Rect clipLocal, Vector2 origin)
        {
            s_Frames.Push(new Frame { offset = s_Offset, clip = s_Clip });
            s_Clip = Intersect(s_Clip, ScreenRect(clipLocal));
            s_Offset += origin;
        }
        static void Pop() { if (s_Frames.Count == 0) return; Frame f = s_Frames.Pop(); s_Offset = f.offset; s_Clip = f.clip; }
        public static void BeginGroup(Rect position) => Push(position, position.position);
        /// <summary>
        /// The style is ignored and nothing is drawn, while Unity draws the group's background with
        /// it.
        /// </summary>
        public static void BeginGroup(Rect position, GUIStyle style) => Push(position, position.position);
        public static void BeginGroup(Rect position, string text) { Draw("Group", position, C(text)); Push(position, position.position); }
        public static void BeginGroup(Rect position, GUIContent content, GUIStyle style) { Draw("Group", position, content); Push(position, position.position); }
        public static void EndGroup() => Pop();
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => BeginScrollView(position, scrollPosition, viewRect, false, false);
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) => BeginScrollView(position, scrollPosition, viewRect, false, false);
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background) => BeginScrollView(position, scrollPosition, viewRect, alwaysShowHorizontal, alwaysShowVertical);
        /// <summary>
        /// Unlike Unity, no scrollbars are drawn and none take room inside position, and the
        /// always-show flags and scrollbar styles of the other overloads are ignored.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            Event e = Event.current;
            if (e != null && e.type == EventType.ScrollWheel && Hit(position)) { scrollPosition += e.delta * 20f; e.Use(); }
            scrollPosition = new Vector2(Mathf.Clamp(scrollPosition.x, 0f, Math.Max(0f, viewRect.width - position.width)), Mathf.Clamp(scrollPosition.y, 0f, Math.Max(0f, viewRect.height - position.height)));
            Draw("ScrollView", position, C(scrollPosition.y > 0 || scrollPosition.x > 0 ? "scrolled " + Mathf.Round(scrollPosition.x) + "," + Mathf.Round(scrollPosition.y) : ""));
            Push(position, position.position - viewRect.position - scrollPosition);
            return scrollPosition;
        }
        public static void EndScrollView() => Pop();
        /// <summary>
        /// The flag is ignored.
        /// </summary>
        public static void EndScrollView(bool handleScrollWheel) => Pop();
    }

    /// <summary>A plain automatic layout: inside an area (or the screen) each control takes the next row at the full width.</summary>
    public static partial class GUILayout
    {
        sealed class Frame { public float x, y, width, cursor, bottom; public Rect scrollRect; public int scrollIndex = -1; }
        static readonly Stack<Frame> s_Frames = new Stack<Frame>();
        internal static readonly Dictionary<int, float> s_ScrollHeights = new Dictionary<int, float>();
        static int s_ScrollCount;
        const float Spacing = 4f;

        internal static void BeginPass() { s_Frames.Clear(); s_ScrollCount = 0; }
        static Frame Top => s_Frames.Count > 0 ? s_Frames.Peek() : Root();
        static Frame Root() { var f = new Frame { width = Screen.width, bottom = Screen.height }; s_Frames.Push(f); return f; }
        static Rect Next(GUIContent content, GUIStyle style)
        {
            Frame f = Top;
            float width = Math.Max(0f, f.width - style.margin.horizontal), height = style.CalcHeight(content, width);
            var r = new Rect(f.x + style.margin.left, f.cursor, width, height);
            f.cursor += height + Spacing;
            return r;
        }

        public static void BeginArea(Rect screenRect) { GUI.BeginGroup(screenRect); s_Frames.Push(new Frame { width = screenRect.width, bottom = screenRect.height }); }
        public static void BeginArea(Rect screenRect, GUIStyle style) => BeginArea(screenRect);
        public static void EndArea() { if (s_Frames.Count > 0) s_Frames.Pop(); GUI.EndGroup(); }

        /// <summary>
        /// Layout options are ignored here and in the other GUILayout controls: each control is
        /// placed at once at the frame's full width and at the height CalcHeight gives, whereas
        /// Unity sizes controls from the options in the Layout pass.
        /// </summary>
        public static void Label(string text, params GUILayoutOption[] options) => Label(new GUIContent(text), GUI.skin.label, options);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Label(new GUIContent(text), style, options);
        public static void Label(GUIContent content, params GUILayoutOption[] options) => Label(content, GUI.skin.label, options);
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Label(Next(content, style), content, style);
        public static bool Button(string text, params GUILayoutOption[] options) => Button(new GUIContent(text), GUI.skin.button, options);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => Button(new GUIContent(text), style, options);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => Button(content, GUI.skin.button, options);
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(Next(content, style), content, style);

        /// <summary>Takes the rest of the current frame; the content height is the one measured in the pass before.</summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            Frame f = Top;
            int index = s_ScrollCount++;
            var rect = new Rect(f.x, f.cursor, f.width, Math.Max(0f, f.bottom - f.cursor));
            // Heights are keyed by the order of scroll views within a pass, so a scroll view gets
            // the content height measured in the previous pass, and adding or removing one ahead
            // of it shifts the heights; Unity measures content during the Layout event of the same
            // frame.
            s_ScrollHeights.TryGetValue(index, out float contentHeight);
            scrollPosition = GUI.BeginScrollView(rect, scrollPosition, new Rect(0, 0, Math.Max(0f, rect.width - 16f), contentHeight));
            f.cursor = f.bottom;
            // The 16 points are kept free as for a vertical scrollbar, whether or not the content
            // overflows.
            s_Frames.Push(new Frame { width = Math.Max(0f, rect.width - 16f), bottom = float.PositiveInfinity, scrollRect = rect, scrollIndex = index });
            return scrollPosition;
        }
        /// <summary>
        /// The style is ignored.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => BeginScrollView(scrollPosition, options);
        public static void EndScrollView()
        {
            if (s_Frames.Count > 0 && s_Frames.Peek().scrollIndex >= 0) { Frame f = s_Frames.Pop(); s_ScrollHeights[f.scrollIndex] = f.cursor; }
            GUI.EndScrollView();
        }
    }
}

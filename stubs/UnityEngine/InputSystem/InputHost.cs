// Stand-in for the Unity engine: the host's side of the Input System. The player loop calls BeginFrame at the start of each frame;
// the Player's input script calls Press/Release with Input System control names: keys ("space", "enter", "escape", "upArrow", "w",
// "leftShift", "1", "f5", optionally "keyboard/..."), mouse buttons ("mouse/leftButton") and gamepad controls ("gamepad/buttonSouth",
// "gamepad/start", "gamepad/leftStick/up", "gamepad/dpad/left", "gamepad2/..." for a second pad). A change made during a frame shows
// in that frame (wasPressedThisFrame) and no longer after the next BeginFrame. A key press is also queued for
// IMGUI as a KeyDown event. Touch/Untouch put one finger on the touchscreen and lift it; the touchscreen is added at the first touch.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public static partial class InputHost
    {
        internal static int s_Frame;
        static readonly List<ButtonControl> s_ReleaseNextFrame = new List<ButtonControl>();
        static int s_TouchId;

        static bool s_Ready;
        // The desktop's keyboard and mouse, there before anything asks for them.
        internal static void EnsureDevices()
        {
            if (s_Ready) return;
            s_Ready = true;
            Keyboard.s_Current = new Keyboard(); InputSystem.Add(Keyboard.s_Current);
            Mouse.s_Current = new Mouse(); InputSystem.Add(Mouse.s_Current);
        }

        public static void BeginFrame()
        {
            EnsureDevices();
            s_Frame++;
            foreach (ButtonControl b in s_ReleaseNextFrame) b.Set(0f);
            s_ReleaseNextFrame.Clear();
        }
        /// <summary>Removes every device and pending release (PlayerLoopHost.Reset): the keyboard and mouse come back fresh when next asked for.</summary>
        public static void Reset()
        {
            s_Ready = false; s_Frame = 0; s_TouchId = 0; s_ReleaseNextFrame.Clear(); InputSystem.s_Devices.Clear(); Gamepad.s_All.Clear();
            Keyboard.s_Current = null; Mouse.s_Current = null; Gamepad.current = null; Touchscreen.current = null;
        }
        public static void Press(string control) => Set(control, true);
        public static void Release(string control) => Set(control, false);

        /// <summary>A mouse click at a screen point (origin at the bottom left): the left button goes down now and up next frame.</summary>
        internal static void Click(float x, float y)
        {
            Mouse.current.position.Set(new Vector2(x, y));
            Mouse.current.leftButton.Set(1f);
            s_ReleaseNextFrame.Add(Mouse.current.leftButton);
        }

        /// <summary>A finger at a GUI point (top-left origin, as for a click): it goes down with a new touch id, or moves while down.</summary>
        public static void Touch(float x, float y)
        {
            EnsureDevices();
            if (Touchscreen.current == null) { Touchscreen.current = new Touchscreen(); InputSystem.Add(Touchscreen.current); }
            TouchControl finger = Touchscreen.current.touches[0];
            if (!finger.press.isPressed) finger.touchId.m_Value = ++s_TouchId;
            finger.position.Set(new Vector2(x, Screen.height - y));
            finger.press.Set(1f);
        }
        /// <summary>Lifts the finger; its touch id and last position stay.</summary>
        public static void Untouch() => Touchscreen.current?.touches[0].press.Set(0f);

        static void Set(string control, bool down)
        {
            EnsureDevices();
            string path = (control ?? "").Trim();
            int slash = path.IndexOf('/');
            string head = slash < 0 ? "" : path.Substring(0, slash).ToLowerInvariant(), rest = slash < 0 ? path : path.Substring(slash + 1);
            if (head.StartsWith("gamepad")) { Button(Pad(head), rest, control).Set(down ? 1f : 0f); return; }
            if (head == "mouse")
            {
                ButtonControl b = rest switch { "leftButton" => Mouse.current.leftButton, "rightButton" => Mouse.current.rightButton, "middleButton" => Mouse.current.middleButton, _ => throw Unknown(control) };
                b.Set(down ? 1f : 0f); return;
            }
            if (head != "" && head != "keyboard") throw Unknown(control);
            Key key = KeyFor(rest) ?? throw Unknown(control);
            KeyControl k = Keyboard.current[key];
            bool was = k.isPressed;
            k.Set(down ? 1f : 0f);
            if (down && !was && KeyCodeFor(key) is KeyCode code) GUIHost.KeyDown(code);
        }
        static ArgumentException Unknown(string control) => new ArgumentException("Unknown input control: " + control);

        // "gamepad" is the first pad, "gamepadN" the N-th; pads are added as the script first names them.
        static Gamepad Pad(string head)
        {
            int number = head.Length > "gamepad".Length && int.TryParse(head.Substring("gamepad".Length), out int n) ? n : 1;
            if (number < 1 || number > 8) throw new ArgumentException("Unknown gamepad: " + head);
            while (Gamepad.s_All.Count < number) { var pad = new Gamepad(Gamepad.s_All.Count + 1); Gamepad.s_All.Add(pad); InputSystem.Add(pad); }
            return Gamepad.current = Gamepad.s_All[number - 1];
        }
        static ButtonControl Button(Gamepad pad, string name, string control)
        {
            string[] parts = name.Split('/');
            if (parts.Length == 2)
            {
                DpadControl d = parts[0] switch { "leftStick" => pad.leftStick, "rightStick" => pad.rightStick, "dpad" => pad.dpad, _ => throw Unknown(control) };
                return parts[1] switch { "up" => d.up, "down" => d.down, "left" => d.left, "right" => d.right, _ => throw Unknown(control) };
            }
            return name switch
            {
                "buttonSouth" => pad.buttonSouth, "buttonEast" => pad.buttonEast, "buttonWest" => pad.buttonWest, "buttonNorth" => pad.buttonNorth,
                "leftShoulder" => pad.leftShoulder, "rightShoulder" => pad.rightShoulder, "leftTrigger" => pad.leftTrigger, "rightTrigger" => pad.rightTrigger,
                "start" or "startButton" => pad.startButton, "select" or "selectButton" => pad.selectButton,
                "leftStickPress" or "leftStickButton" => pad.leftStickButton, "rightStickPress" or "rightStickButton" => pad.rightStickButton,
                _ => throw Unknown(control)
            };
        }

        // Key control names: the Key name with a lower-case first letter, and the digits as "0".."9".
        internal static string ControlName(Key key) => key >= Key.Digit1 && key <= Key.Digit0 ? (key == Key.Digit0 ? "0" : ((int)(key - Key.Digit1) + 1).ToString()) : char.ToLowerInvariant(key.ToString()[0]) + key.ToString().Substring(1);
        static Key? KeyFor(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) return name[0] == '0' ? Key.Digit0 : Key.Digit1 + (name[0] - '1');
            return Enum.TryParse(name, true, out Key key) && key != Key.None && Enum.IsDefined(typeof(Key), key) && !char.IsDigit(name[0]) ? key : null;
        }
        static KeyCode? KeyCodeFor(Key key)
        {
            if (key >= Key.Digit1 && key <= Key.Digit9) return KeyCode.Alpha1 + (key - Key.Digit1);
            if (key >= Key.Numpad0 && key <= Key.Numpad9) return KeyCode.Keypad0 + (key - Key.Numpad0);
            switch (key)
            {
                case Key.Digit0: return KeyCode.Alpha0;
                case Key.Enter: return KeyCode.Return;
                case Key.Backquote: return KeyCode.BackQuote;
                case Key.LeftCtrl: return KeyCode.LeftControl;
                case Key.RightCtrl: return KeyCode.RightControl;
                case Key.LeftMeta: return KeyCode.LeftCommand;
                case Key.RightMeta: return KeyCode.RightCommand;
                case Key.ContextMenu: return KeyCode.Menu;
                case Key.PrintScreen: return KeyCode.Print;
                case Key.NumLock: return KeyCode.Numlock;
                case Key.NumpadEnter: return KeyCode.KeypadEnter;
                case Key.NumpadDivide: return KeyCode.KeypadDivide;
                case Key.NumpadMultiply: return KeyCode.KeypadMultiply;
                case Key.NumpadPlus: return KeyCode.KeypadPlus;
                case Key.NumpadMinus: return KeyCode.KeypadMinus;
                case Key.NumpadPeriod: return KeyCode.KeypadPeriod;
                case Key.NumpadEquals: return KeyCode.KeypadEquals;
            }
            return Enum.TryParse(key.ToString(), out KeyCode code) ? code : null;
        }
    }
}

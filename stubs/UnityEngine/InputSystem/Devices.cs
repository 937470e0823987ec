// Stand-in for the Unity engine: the Input System's devices (Keyboard, Mouse, Gamepad, Touchscreen), the Key enum and InputSystem,
// written from the project's callers. The Player is a desktop: a keyboard and a mouse are there from the start; a gamepad is added
// when the input script first uses it, and a touchscreen when it first touches.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem.Layouts
{
    public partial struct InputDeviceDescription
    {
        public string interfaceName { get; set; }
        public string manufacturer { get; set; }
        public string product { get; set; }
        public string serial { get; set; }
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// The members kept here follow Unity's order, but Unity's Key enum also has OEM1 to OEM5,
    /// IMESelected and alias names such as LeftWindows and LeftCommand, which this stub lacks.
    /// </summary>
    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu,
        Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock, NumLock, PrintScreen, ScrollLock, Pause,
        NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus, NumpadPeriod, NumpadEquals,
        Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public partial class InputDevice : InputControl
    {
        static int s_NextId;
        /// <summary>
        /// Ids here are taken from a static counter starting at 1 when the device is built, whether
        /// or not it is ever added; Unity leaves a device at InputDevice.InvalidDeviceId (0) until
        /// it is added to the system and assigns its id then.
        /// </summary>
        public int deviceId { get; } = ++s_NextId;
        public bool added { get; internal set; }
        public bool enabled { get; internal set; } = true;
        public string layout { get; internal set; } = "";
        public InputDeviceDescription description { get; internal set; }
        internal InputDevice() { m_Device = this; }
    }

    public partial class Keyboard : InputDevice
    {
        readonly KeyControl[] m_Keys;
        internal static Keyboard s_Current;
        public static Keyboard current { get { InputHost.EnsureDevices(); return s_Current; } }
        internal Keyboard()
        {
            name = layout = displayName = "Keyboard";
            Key[] keys = (Key[])Enum.GetValues(typeof(Key));
            m_Keys = new KeyControl[keys.Length];
            foreach (Key k in keys) if (k != Key.None) m_Keys[(int)k] = new KeyControl { m_Device = this, keyCode = k, name = InputHost.ControlName(k), displayName = k.ToString() };
        }
        public KeyControl this[Key key] => key > Key.None && (int)key < m_Keys.Length ? m_Keys[(int)key] : throw new ArgumentOutOfRangeException(nameof(key));
        public ReadOnlyArray<KeyControl> allKeys => new ReadOnlyArray<KeyControl>(Array.FindAll(m_Keys, k => k != null));
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl tabKey => this[Key.Tab];
        public KeyControl escapeKey => this[Key.Escape];
        public KeyControl backspaceKey => this[Key.Backspace];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];
        public KeyControl rightShiftKey => this[Key.RightShift];
        public KeyControl aKey => this[Key.A]; public KeyControl dKey => this[Key.D];
        public KeyControl eKey => this[Key.E]; public KeyControl fKey => this[Key.F]; public KeyControl gKey => this[Key.G]; public KeyControl hKey => this[Key.H];
        public KeyControl iKey => this[Key.I]; public KeyControl jKey => this[Key.J]; public KeyControl kKey => this[Key.K]; public KeyControl lKey => this[Key.L];
        public KeyControl oKey => this[Key.O]; public KeyControl pKey => this[Key.P];
        public KeyControl qKey => this[Key.Q]; public KeyControl rKey => this[Key.R]; public KeyControl sKey => this[Key.S]; public KeyControl tKey => this[Key.T];
        public KeyControl uKey => this[Key.U]; public KeyControl wKey => this[Key.W];
        public KeyControl digit1Key => this[Key.Digit1]; public KeyControl digit2Key => this[Key.Digit2]; public KeyControl digit3Key => this[Key.Digit3];
        public KeyControl digit4Key => this[Key.Digit4]; public KeyControl digit5Key => this[Key.Digit5];
        public KeyControl f5Key => this[Key.F5]; public KeyControl f10Key => this[Key.F10]; public KeyControl f11Key => this[Key.F11];
    }

    public partial class Mouse : InputDevice
    {
        internal static Mouse s_Current;
        public static Mouse current { get { InputHost.EnsureDevices(); return s_Current; } }
        internal Mouse() { name = layout = displayName = "Mouse"; foreach (InputControl c in new InputControl[] { position, delta, scroll, leftButton, rightButton, middleButton }) c.m_Device = this; }
        /// <summary>In screen pixels, origin at the bottom left.</summary>
        public Vector2Control position { get; } = new Vector2Control { name = "position" };
        public Vector2Control delta { get; } = new Vector2Control { name = "delta" };
        public Vector2Control scroll { get; } = new Vector2Control { name = "scroll" };
        public ButtonControl leftButton { get; } = new ButtonControl { name = "leftButton" };
        public ButtonControl rightButton { get; } = new ButtonControl { name = "rightButton" };
        public ButtonControl middleButton { get; } = new ButtonControl { name = "middleButton" };
    }

    public partial class Gamepad : InputDevice
    {
        internal static readonly List<Gamepad> s_All = new List<Gamepad>();
        public static ReadOnlyArray<Gamepad> all => new ReadOnlyArray<Gamepad>(s_All.ToArray());
        public static Gamepad current { get; internal set; }
        internal Gamepad(int number)
        {
            name = "Gamepad" + (number > 1 ? (number - 1).ToString() : "");
            layout = "Gamepad"; displayName = "Gamepad";
            description = new InputDeviceDescription { interfaceName = "Player", product = "Gamepad", manufacturer = "", serial = "" };
            // Only the top-level controls listed by Controls() get this gamepad as their device;
            // the x, y and direction buttons inside the sticks and the d-pad keep a null device,
            // unlike Unity, where every control of a gamepad reports that gamepad.
            foreach (InputControl c in Controls()) c.m_Device = this;
        }
        public ButtonControl buttonSouth { get; } = new ButtonControl { name = "buttonSouth" };
        public ButtonControl buttonEast { get; } = new ButtonControl { name = "buttonEast" };
        public ButtonControl buttonWest { get; } = new ButtonControl { name = "buttonWest" };
        public ButtonControl buttonNorth { get; } = new ButtonControl { name = "buttonNorth" };
        public ButtonControl leftShoulder { get; } = new ButtonControl { name = "leftShoulder" };
        public ButtonControl rightShoulder { get; } = new ButtonControl { name = "rightShoulder" };
        public ButtonControl leftTrigger { get; } = new ButtonControl { name = "leftTrigger" };
        public ButtonControl rightTrigger { get; } = new ButtonControl { name = "rightTrigger" };
        public ButtonControl startButton { get; } = new ButtonControl { name = "start" };
        public ButtonControl selectButton { get; } = new ButtonControl { name = "select" };
        public ButtonControl leftStickButton { get; } = new ButtonControl { name = "leftStickPress" };
        public ButtonControl rightStickButton { get; } = new ButtonControl { name = "rightStickPress" };
        public StickControl leftStick { get; } = new StickControl { name = "leftStick" };
        public StickControl rightStick { get; } = new StickControl { name = "rightStick" };
        public DpadControl dpad { get; } = new DpadControl { name = "dpad" };
        internal InputControl[] Controls() => new InputControl[] { buttonSouth, buttonEast, buttonWest, buttonNorth, leftShoulder, rightShoulder, leftTrigger, rightTrigger, startButton, selectButton, leftStickButton, rightStickButton, leftStick, rightStick, dpad };
        /// <summary>Rumble: nothing shakes.</summary>
        public void SetMotorSpeeds(float lowFrequency, float highFrequency) { }
    }

    public partial class Touchscreen : InputDevice
    {
        public static Touchscreen current { get; internal set; }
        readonly TouchControl[] m_Touches = new TouchControl[10];
        internal Touchscreen()
        {
            name = layout = displayName = "Touchscreen";
            for (int i = 0; i < m_Touches.Length; i++) m_Touches[i] = new TouchControl { name = "touch" + i, m_Device = this };
        }
        public ReadOnlyArray<TouchControl> touches => new ReadOnlyArray<TouchControl>(m_Touches);
    }

    public static partial class InputSystem
    {
        internal static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        public static ReadOnlyArray<InputDevice> devices { get { InputHost.EnsureDevices(); return new ReadOnlyArray<InputDevice>(s_Devices.ToArray()); } }
        public static InputDevice GetDeviceById(int deviceId) { InputHost.EnsureDevices(); return s_Devices.Find(d => d.deviceId == deviceId); }
        internal static void Add(InputDevice device) { device.added = true; s_Devices.Add(device); }
    }
}
